/*
 * Keeps location fixes in a local SQLite table named GPSLOCATION, using GPSLocation as the row
 * object passed in and out. InsertLocation stores a fix with a caller-chosen STATUS,
 * GetLocationForUpdate returns the rows carrying a given STATUS, and UpdateLocationStatus rewrites
 * the STATUS of one row found by _id. GetRecentLocation first calls DeleteAll to drop rows whose
 * TIME is below a cutoff derived from today's local midnight, then returns the fix with the
 * greatest TIME. Each call opens and disposes its own connection, so the database file is the only
 * shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Mono.Data;
using Mono.Data.Sqlite;
using App4.TrackViewShared.Model;
using App4.Utils;

namespace App4.Dao
{
    /// <summary>
    /// Row object for GPSLOCATION; each query fills only the properties it selects, and the rest
    /// keep their defaults (null, 0 or 0.0).
    /// </summary>
    public class GPSLocation
    {
        public long Id { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Lattitude holds the LATITUDE column; property and column are spelled differently, so new
        /// queries must map them by hand.
        /// </summary>
        public string Lattitude { get; set; }
        public string Longitude { get; set; }
        public string Status { get; set; }
        public double Altitude { get; set; }
        public string Accuracy { get; set; }
        public double Speed { get; set; }
        public long Time { get; set; }
        public string Address { get; set; }
        public string Source { get; set; }
        public int BatteryLevel { get; set; }
        public double Distance { get; set; }
        public string Cid { get; set; }
        public string Lac { get; set; }
        public string Mcc { get; set; }
        public string Mnc { get; set; }

       
    }

    public class GPSLocationDao
    {
        private static readonly string TABLENAME = "GPSLOCATION";

        public static void CreateTable(string db, bool ifNotExists)
        {
            string ifnotexists = (ifNotExists == true) ? "IF NOT EXISTS " : "";

            // USER_ID, LATITUDE, LONGITUDE and STATUS are NOT NULL, which InsertLocation meets by
            // writing an empty string for any null value. TIME is an INTEGER that DeleteAll and
            // GetRecentLocation compare numerically.
            string dbquery = "CREATE TABLE " + ifnotexists + "'GPSLOCATION' " +
                "('_id' INTEGER PRIMARY KEY AUTOINCREMENT " +
                ",'USER_ID' TEXT NOT NULL " +
                ",'LATITUDE' TEXT NOT NULL " +
                ",'LONGITUDE' TEXT NOT NULL " +
                ",'STATUS' TEXT NOT NULL " +
                ",'ALTITUDE' REAL" +
                ",'SPEED' REAL" +
                ",'TIME' INTEGER" +
                ",'ADDRESS' TEXT" +
                ",'SOURCE' TEXT" +
                ",'BATTERYLEVEL' INTEGER" +
                ",'DISTANCE' REAL" +
                ",'ACCURACY' TEXT" +
                ",'CID' TEXT" +
                ",'LAC' TEXT" +
                ",'MCC' TEXT" +
                ",'MNC' TEXT);";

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
        /// Returns all rows whose STATUS equals status, with NULL columns mapped to 0, 0.0 or "".
        /// STATUS itself is not selected, so Status is null on every returned item; before passing
        /// one to UpdateLocationStatus the caller must set Status, or that row's status becomes "".
        /// A failure part way returns the rows read so far.
        /// </summary>
        public List<GPSLocation> GetLocationForUpdate(string db, string status)
        {

            String dbPath =
                   String.Format("Data Source={0};Version=3;", db);
            List<GPSLocation> list = new List<GPSLocation>();

            try
            {

                 String dbquery = "SELECT _id,USER_ID,LATITUDE,LONGITUDE,TIME,ADDRESS,SOURCE,ALTITUDE,SPEED,BATTERYLEVEL,DISTANCE,ACCURACY,CID,LAC,MCC,MNC FROM " + TABLENAME + " WHERE STATUS = @status"; 
                GPSLocation p = null;

                using (SqliteConnection connection =
                        new SqliteConnection(dbPath))  // open the db connection
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = dbquery;
                        command.CommandType = CommandType.Text;
                        // A null status is matched as "", which finds the rows InsertLocation
                        // stored with a null Status.
                        command.Parameters.AddWithValue("@status", status ?? "");
                        SqliteDataReader rd = command.ExecuteReader();

                        while (rd.Read())
                        {
                            p = new GPSLocation();

                            if (p != null && list != null)
                            {
                                // _id goes through Convert.ToInt32 before widening to long, so ids
                                // must fit in an int.
                                p.Id = Convert.ToInt32(rd["_id"]);
                                p.UserId = rd["USER_ID"].ToString();
                                p.Lattitude = rd["LATITUDE"].ToString();
                                p.Longitude = rd["LONGITUDE"].ToString();
                                p.Time = (rd["TIME"] == DBNull.Value) ? 0 : Convert.ToInt64(rd["TIME"]);
                                p.Address = (rd["ADDRESS"] == DBNull.Value) ? "" : rd["ADDRESS"].ToString();
                                p.Source = (rd["SOURCE"] == DBNull.Value) ? "" : rd["SOURCE"].ToString();
                                // InsertLocation never writes ALTITUDE, DISTANCE or ACCURACY, so
                                // for its rows these checks give 0.0, 0.0 and "".
                                p.Altitude = (rd["ALTITUDE"] == DBNull.Value) ? 0.0 : Convert.ToDouble(rd["ALTITUDE"]);
                                p.Speed = (rd["SPEED"] == DBNull.Value) ? 0.0 : Convert.ToDouble(rd["SPEED"]);
                                p.BatteryLevel = (rd["BATTERYLEVEL"] == DBNull.Value) ? 0 : Convert.ToInt32(rd["BATTERYLEVEL"]);
                                p.Distance = (rd["DISTANCE"] == DBNull.Value) ? 0.0 : Convert.ToDouble(rd["DISTANCE"]);
                                p.Accuracy = (rd["ACCURACY"] == DBNull.Value) ? "" : rd["ACCURACY"].ToString();
                                p.Cid = (rd["CID"] == DBNull.Value) ? "" : rd["CID"].ToString();
                                p.Lac = (rd["LAC"] == DBNull.Value) ? "" : rd["LAC"].ToString();
                                p.Mcc = (rd["MCC"] == DBNull.Value) ? "" : rd["MCC"].ToString();
                                p.Mnc = (rd["MNC"] == DBNull.Value) ? "" : rd["MNC"].ToString();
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
        /// Removes only rows whose TIME is below a cutoff, not the whole table, and swallows any
        /// failure. GetRecentLocation calls it before every lookup.
        /// </summary>
        public static void DeleteAll(string db)
        {
            // The cutoff is today's local midnight passed through GeneralUtil.ToEpochTime, minus
            // 10800000 in the same units; a midnight value of 1000000000 gives a cutoff of
            // 989200000. Stored TIME values must use those same units for the comparison to hold.
            long tday = GeneralUtil.ToEpochTime(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0));
            tday = tday - 10800000;

            String dbPath =
                   String.Format("Data Source={0};Version=3;", db);


            try
            {
                // The cutoff is a long concatenated into the SQL text. Rows with NULL TIME are
                // kept, because NULL < cutoff is not true in SQL.
                String query = "DELETE FROM " + TABLENAME + " WHERE TIME < " + tday;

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
            }

        }
        /// <summary>
        /// Inserts one fix and returns ExecuteNonQuery's row count: 1 on success, or 0 if an
        /// exception was caught. The new _id is not returned.
        /// </summary>
        public int InsertLocation(string db, GPSLocation loc)
        {

            int id = 0;

            String dbPath =
                String.Format("Data Source={0};Version=3;", db);


            try
            {



                String query = "INSERT INTO " + TABLENAME + "(" +
                    "USER_ID," +
                    "LATITUDE," +
                    "LONGITUDE," +
                    "TIME," +
                    "ADDRESS," +
                    "SOURCE," +
                    "STATUS," +
                    "SPEED," +
                    "BATTERYLEVEL," +
                    "CID," +
                    "LAC," +
                    "MCC," +
                    "MNC" +
                    ") " +
                    "VALUES (@userId,@latitude,@longitude,@time,@address,@source,@status,@speed,@batteryLevel,@cid,@lac,@mcc,@mnc)";

                using (SqliteConnection connection =
                        new SqliteConnection(dbPath))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;
                        // Null strings become "", which satisfies the NOT NULL columns and stores
                        // a null Status as an empty status.
                        command.Parameters.AddWithValue("@userId", loc.UserId ?? "");
                        command.Parameters.AddWithValue("@latitude", loc.Lattitude ?? "");
                        command.Parameters.AddWithValue("@longitude", loc.Longitude ?? "");
                        // Time, Speed and BatteryLevel are value types bound as they are, so an
                        // unset Time is stored as 0, which falls below any positive DeleteAll
                        // cutoff and is pruned on the next GetRecentLocation.
                        command.Parameters.AddWithValue("@time", loc.Time);
                        command.Parameters.AddWithValue("@address", loc.Address ?? "");
                        command.Parameters.AddWithValue("@source", loc.Source ?? "");
                        command.Parameters.AddWithValue("@status", loc.Status ?? "");
                        command.Parameters.AddWithValue("@speed", loc.Speed);
                        command.Parameters.AddWithValue("@batteryLevel", loc.BatteryLevel);
                        command.Parameters.AddWithValue("@cid", loc.Cid ?? "");
                        command.Parameters.AddWithValue("@lac", loc.Lac ?? "");
                        command.Parameters.AddWithValue("@mcc", loc.Mcc ?? "");
                        command.Parameters.AddWithValue("@mnc", loc.Mnc ?? "");
                        id = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                String.Format("Failed to select from the database - reason = {0}", e.Message);
            }

            return id;
        }

        /// <summary>
        /// Sets STATUS on the row whose _id equals loc.Id and returns the rows changed: 1 when the
        /// id exists, or 0 when it does not or an exception was caught. Only Id and Status of loc
        /// are used.
        /// </summary>
        public int UpdateLocationStatus(string db, GPSLocation loc)
        {
            int id = 0;

            String dbPath =
                String.Format("Data Source={0};Version=3;", db);


            try
            {
                String query = "UPDATE " + TABLENAME + " SET STATUS =@status WHERE _id=@id";

                using (SqliteConnection connection =
                        new SqliteConnection(dbPath))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;
                        command.Parameters.AddWithValue("@status", loc.Status ?? "");
                        command.Parameters.AddWithValue("@id", loc.Id);
                        id = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                String.Format("Failed to select from the database - reason = {0}", e.Message);
            }

            return id;
        }

        /// <summary>
        /// Returns the fix with the largest TIME, or null when the table is empty, every row was
        /// pruned, or the query failed. Only _id, USER_ID, LATITUDE, LONGITUDE, TIME, ADDRESS and
        /// SOURCE are filled in.
        /// </summary>
        public GPSLocation GetRecentLocation(string db)
        {
            // Pruning runs first, so rows below the DeleteAll cutoff are never returned, and every
            // call here also deletes them from the table.
            DeleteAll(db);

            String dbPath = 
                   String.Format("Data Source={0};Version=3;", db);
            List<GPSLocation> list = new List<GPSLocation>();
            try
            {

                // The subquery finds the maximum TIME and the outer query keeps every row equal to
                // it. If every TIME is NULL, the maximum is NULL, nothing matches, and the method
                // returns null.
                String dbquery = "SELECT _id,USER_ID,LATITUDE,LONGITUDE,TIME,ADDRESS,SOURCE FROM " + TABLENAME + " WHERE TIME=(select max(TIME) FROM GPSLOCATION ) ORDER by TIME DESC";
                GPSLocation p = null;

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
                            p = new GPSLocation();

                            if (p != null && list != null)
                            {
                                p.Id = Convert.ToInt32(rd["_id"]);
                                p.UserId = rd["USER_ID"].ToString();
                                p.Lattitude = rd["LATITUDE"].ToString();
                                p.Longitude = rd["LONGITUDE"].ToString();
                                p.Time = (rd["TIME"] == DBNull.Value) ? 0 : Convert.ToInt64(rd["TIME"]);
                                p.Address = (rd["ADDRESS"] == DBNull.Value) ? "" : rd["ADDRESS"].ToString();
                                p.Source = (rd["SOURCE"] == DBNull.Value) ? "" : rd["SOURCE"].ToString();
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

            // When several rows share the maximum TIME, the first one the reader produced is
            // returned.
            if (list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }

        }
    }
}
