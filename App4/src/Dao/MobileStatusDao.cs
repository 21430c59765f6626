/*
 * Stores device connectivity snapshots in a SQLite table, one row per save. CreateTable must run
 * first, because the other methods assume MOBILE_STAT exists. Each method builds the same
 * connection string from db, then opens and disposes its own connection, so calls share nothing
 * but the database file. SaveMobileStatus writes rows, GetLatestMobileStatusRecords reads them all
 * back into MobileStatus objects with NULLs mapped to defaults, and DeleteAll clears them. Create,
 * save and read failures are caught and yield 0 or an empty list, while DeleteAll rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Mono.Data;
using Mono.Data.Sqlite;
using App4.TrackViewShared.Model;

namespace App4.Dao
{
    /// <summary>
    /// One connectivity snapshot. GPRS and SW are integer flags, each with its own time value.
    /// </summary>
    public class MobileStatus
    {
        public long Id { get; set; }
        public string IMEI { get; set; }
        /// <summary>
        /// GPRS and SW are INTEGER columns, and each reads back as 0 when stored as NULL.
        /// </summary>
        public int GPRS{ get; set; }
        public long GPRSTime { get; set; }
        public int SW { get; set; }
        public long SWTime { get; set; }

    }

    /// <summary>
    /// Data access for the MOBILE_STAT table.
    /// </summary>
    public class MobileStatusDao
    {
        private static readonly string TABLENAME = "MOBILE_STAT";

        /// <summary>
        /// With ifNotExists false, a second call fails because the table already exists. The catch
        /// absorbs that, so the method returns normally either way.
        /// </summary>
        public static void CreateTable(string db, bool ifNotExists)
        {
            // The trailing space matters: the concatenation yields "CREATE TABLE IF NOT EXISTS
            // 'MOBILE_STAT' (...", or "CREATE TABLE 'MOBILE_STAT' (..." when false.
            string ifnotexists = (ifNotExists == true) ? "IF NOT EXISTS " : "";

            string dbquery = "CREATE TABLE " + ifnotexists + "'MOBILE_STAT' " +
                "('_id' INTEGER PRIMARY KEY AUTOINCREMENT " +
                ",'IMEI' TEXT," +
                "'GPRS' INTEGER," +
                "'GPRSTIME' INTEGER," +
                "'SW' INTEGER," +
                "'SWTIME' INTEGER);";

            // Version=3 selects the SQLite 3 format. Every method repeats this string, so a change
            // to the connection options has to be made in each one.
            String dbPath = String.Format("Data Source={0};Version=3;", db);


            try
            {
                using (SqliteConnection connection = new SqliteConnection(dbPath))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = dbquery;
                        command.CommandType = CommandType.Text;
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                String.Format("Failed to insert into the database - reason = {0}", e.Message);
            }
        }

        /// <summary>
        /// Inserts one snapshot. Only IMEI is a bound parameter; a null IMEI is stored as an empty
        /// string. The four numeric values are written as literals in the SQL text.
        /// </summary>
        public int SaveMobileStatus(string db, MobileStatus mob)
        {

            int id = 0;

            String dbPath =
                String.Format("Data Source={0};Version=3;", db);


            try
            {

                // The numeric fields are turned into text by C# formatting. For example, GPRS 1,
                // GPRSTime 1500, SW 0 and SWTime 1600 give "VALUES (@imei,1,1500,0,1600)".
                String query = "INSERT INTO " + TABLENAME + "(" +
                    "IMEI," +
                    "GPRS," +
                    "GPRSTIME," +
                    "SW," +
                    "SWTIME" +
                    ") VALUES (@imei," + mob.GPRS + "," + mob.GPRSTime + "," + mob.SW + "," + mob.SWTime + ")";

                using (SqliteConnection connection =
                        new SqliteConnection(dbPath))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;
                        // Null becomes "", so rows written here never reach the "0" fallback for a
                        // NULL IMEI when read. An empty IMEI reads back as "".
                        command.Parameters.AddWithValue("@imei", mob.IMEI ?? "");
                        // Affected-row count, 1 on success and 0 on failure, not the new _id.
                        id = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                String.Format("Failed to select from the database - reason = {0}", e.Message);
            }

            // Stays 0 when Open or the insert throws, so callers can test for 1 to confirm the
            // write.
            return id;
        }

        /// <summary>
        /// Despite the name, this returns every stored row in no defined order. An empty table or a
        /// failure gives an empty list.
        /// </summary>
        public List<MobileStatus> GetLatestMobileStatusRecords(string db)
        {

            String dbPath =
                   String.Format("Data Source={0};Version=3;", db);

            List<MobileStatus> list = new List<MobileStatus>();
            try
            {

                // Columns are selected and then read by name below, so adding a column needs a
                // change in both places.
                String dbquery = "SELECT _id,IMEI,GPRS,GPRSTIME,SW,SWTIME FROM " + TABLENAME; 
                MobileStatus p = null;

                using (SqliteConnection connection =
                        new SqliteConnection(dbPath))  // open the db connection
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = dbquery;
                        command.CommandType = CommandType.Text;
                        SqliteDataReader rd = command.ExecuteReader();

                        while (rd.Read())
                        {
                            p = new MobileStatus();

                            if (p != null && list != null)
                            {
                                // Convert.ToInt32 narrows the 64-bit _id into the long Id. Past
                                // int.MaxValue it throws, and the catch returns whatever rows were
                                // read so far.
                                p.Id = Convert.ToInt32(rd["_id"]);
                                // A NULL IMEI reads back as "0", while other NULL numerics read
                                // back as 0.
                                p.IMEI =(rd["IMEI"]== DBNull.Value)?"0":rd["IMEI"].ToString();
                                p.GPRS = (rd["GPRS"] == DBNull.Value) ? 0 : Convert.ToInt32(rd["GPRS"]);
                                p.SW = (rd["SW"] == DBNull.Value) ? 0 : Convert.ToInt32(rd["SW"]);
                                // The time columns use Convert.ToInt64 to keep full 64-bit values,
                                // while the flags above go through Convert.ToInt32.
                                p.SWTime = (rd["SWTIME"] == DBNull.Value) ? 0 : Convert.ToInt64(rd["SWTIME"]);
                                p.GPRSTime = (rd["GPRSTIME"] == DBNull.Value) ? 0 : Convert.ToInt64(rd["GPRSTIME"]);
                                list.Add(p);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                String.Format("Failed to select from the database - reason = {0}", e.Message);
            }

            return list;

        }

        /// <summary>
        /// Removes every status row. The table itself is kept.
        /// </summary>
        public void DeleteAll(string db)
        {

            String dbPath =
                   String.Format("Data Source={0};Version=3;", db);


            try
            {
                // With no WHERE clause every row goes. AUTOINCREMENT keeps its counter, so new _id
                // values continue past the deleted ones instead of restarting at 1.
                String query = "DELETE FROM " + TABLENAME;

                using (SqliteConnection connection =
                        new SqliteConnection(dbPath))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                String.Format("Failed to select from the database - reason = {0}", e.Message);
                // Unlike the other methods, this rethrows after the catch, so callers see open or
                // delete failures.
                throw;
            }

        }
    }
}
