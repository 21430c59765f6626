/*
 * Stores a mobile validity flag and a last-checked date in the SQLite table VALIDATE_MOB, opening
 * a new connection for each call from the database path passed in. CreateTable must run before the
 * other methods. SaveMobileValidState inserts a row, while GetLatestMobileValidRecords and
 * UpdateMobileValidStatus both address only the row whose _id is 1, so the table serves as a
 * single status record. Every method catches its own exceptions, so callers see a failure only as
 * a zero count, an unfilled object or no change.
 */
using System;
using System.Data;
using TrackViewShared.Data;
using Mono.Data.Sqlite;

namespace App4.Dao
{
    public class ValidateMobileDao
    {

        /// <summary>
        /// The table name is concatenated into every SQL string, so only the row values pass
        /// through parameters.
        /// </summary>
        private static readonly String TABLENAME = "VALIDATE_MOB";
        public static void CreateTable(string db, bool ifNotExists)
        {

            // With ifNotExists true the statement becomes CREATE TABLE IF NOT EXISTS
            // 'VALIDATE_MOB' (...), so repeated calls succeed. With false, a second call throws
            // and the catch below absorbs the error.
            String dropQuery = ifNotExists ? "IF NOT EXISTS " : "";
            String sql = "CREATE TABLE " + dropQuery + "'" + TABLENAME + "' ('_id' INTEGER PRIMARY KEY AUTOINCREMENT "
                        + ",'Valid' INTEGER,'LastCheckedDate' TEXT" + ");";

            var connstr = string.Format("Data Source={0};Version=3;", db);

            try
            {
                using (SqliteConnection conn = new SqliteConnection(connstr))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                string.Format("Failed to insert into the database - reason = {0}", ex.Message);
            }
        }

        /// <summary>
        /// Inserts one new row and returns the count from ExecuteNonQuery: 1 on success, 0 if
        /// anything throws. Because _id is AUTOINCREMENT, only the first insert into a new table
        /// gets _id 1, which is the row the read and update methods use.
        /// </summary>
        public int SaveMobileValidState(string db,ValidateMobile mob)
        {

            var insertedCount = 0;
            var connstr = string.Format("Data Source={0};Version=3;", db);

            try
            {
                string sql = "INSERT INTO "+TABLENAME+"(Valid,LastCheckedDate) VALUES (@valid,@lastCheckedDate)";
                using (SqliteConnection conn = new SqliteConnection(connstr))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@valid", mob.Valid);
                        // A null date is stored as an empty string, and
                        // GetLatestMobileValidRecords returns it unchanged.
                        cmd.Parameters.AddWithValue("@lastCheckedDate", mob.LastCheckedDate ?? "");
                        insertedCount = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                string.Format("Failed to select from the database - reason = {0}", ex.Message);
            }
            return insertedCount;
         }

        /// <summary>
        /// Reads the row with _id 1 into a new ValidateMobile. If that row is absent or the query
        /// fails, the object comes back as constructed, never null.
        /// </summary>
        public ValidateMobile GetLatestMobileValidRecords(string db)
        {
            var connstr = string.Format("Data Source={0};Version=3;", db);
            ValidateMobile validMob = new ValidateMobile();
            try
            {
                string sql = "SELECT _id,Valid,LastCheckedDate FROM " + TABLENAME + " WHERE _id=1";

                using (SqliteConnection conn = new SqliteConnection(connstr))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        var dr = cmd.ExecuteReader();

                        // _id is the primary key, so the loop body runs zero or one time.
                        while (dr.Read())
                        {
                            if (validMob != null)
                            {
                                validMob.Id = System.Convert.ToInt32(dr["_id"]);
                                validMob.Valid = dr["Valid"] == DBNull.Value ? 0 : System.Convert.ToInt32(dr["Valid"]);
                                validMob.LastCheckedDate = dr["LastCheckedDate"] == DBNull.Value ? "" : dr["LastCheckedDate"].ToString();
                                
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                String.Format("Failed to select from the database - reason = {0}", ex.Message);
            }
            
            return validMob;
        }

        /// <summary>
        /// Overwrites Valid and LastCheckedDate on row 1 only. If that row has not been inserted
        /// yet, zero rows change and the caller is not told, so SaveMobileValidState must have run
        /// first.
        /// </summary>
        public void UpdateMobileValidStatus(string db,int valid,string lastCheckDate)
        {
            var connstr = string.Format("Data Source={0};Version=3;", db);
            try
            {
                string sql = "UPDATE " + TABLENAME + " SET Valid = @valid, LastCheckedDate = @lastCheckDate WHERE _id= 1";

                using (SqliteConnection conn = new SqliteConnection(connstr))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@valid", valid);
                        cmd.Parameters.AddWithValue("@lastCheckDate", lastCheckDate ?? "");
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                String.Format("Failed to select from the database - reason = {0}", ex.Message);
            }

        }

    }
}
