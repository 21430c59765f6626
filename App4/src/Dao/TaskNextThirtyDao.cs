/*
 * Stores task records in the SQLite table PERSON_TASK_NEXT_THIRTY and reads them back, with one
 * column per task field. CreateTable is static and sets up the table; the insert and query methods
 * are instance methods that assume the table already exists. Each method builds its own connection
 * from the database path it is given, so no connection or other state is shared between calls.
 * InsertTask writes through AddTaskParameters, which fixes how task fields map to columns.
 * GetTasks and GetTasksByTaskId reverse that mapping when reading, turning NULL columns into 0 or
 * empty strings.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using TrackViewShared.Model;
using Android.Widget;

namespace App4.Dao
{
    public class TaskNextThirtyDao
    {
        /// <summary>
        /// Table name used by the insert and query SQL; CreateTable spells the same name out
        /// literally, so the two must change together.
        /// </summary>
        static readonly string TABLENAME = "PERSON_TASK_NEXT_THIRTY";
        /// <summary>
        /// Builds and runs the CREATE TABLE statement. With ifNotExists true an existing table is
        /// left alone; with false, running it against an existing table raises an SQLite error that
        /// ends in the catch below. LATITUDE and LONGITUDE are TEXT columns, while COMMENTS and
        /// TASKSCOPE are INTEGER.
        /// </summary>
        public static void CreateTable(string db, bool ifNotExists)
        {
            string ifNotExistsSql = ifNotExists ? "IF NOT EXISTS " : String.Empty;
            string sql = "CREATE TABLE "
                    + ifNotExistsSql
                    + "'PERSON_TASK_NEXT_THIRTY' ('_id' INTEGER PRIMARY KEY AUTOINCREMENT " +
                ",'TASKID' TEXT" +
                ",'LATITUDE' TEXT" +
                ",'LONGITUDE' TEXT" +
                ",'TASKSTATUS' TEXT" +
                ",'TASKSTAGE' TEXT" +
                ",'TASKSTAGEID' TEXT" +
                ",'TASKDATE' TEXT" +
                ",'COMMENTS' INTEGER" +
                ",'TASKSCOPE' INTEGER" +
                ",'TASKDESC' TEXT" +
                ",'TASKNAME' TEXT" +
                ",'TASKDUE' TEXT" +
                ",'COLORCODE' TEXT" +
                ",'LOCNAME' TEXT);";

            // Every method in this class rebuilds the same connection string from the path passed
            // in.
            string cs = string.Format("Data Source={0};Version=3;", db);
            try
            {
                using (SqliteConnection cn = new SqliteConnection(cs))
                {
                    cn.Open();
                    using (SqliteCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception err)
            {
                // The exception is not rethrown, so a failed create returns normally and the
                // problem only shows up later, when an insert or query on the missing table
                // throws.
                string msg = String.Format("Failed to insert into the database - reason = {0}", err.Message);
            }
        }

        private static void AddTaskParameters(SqliteCommand cmd, PersonnelTsk personTask)
        {
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@taskId", personTask.taskId.ToString());
            cmd.Parameters.AddWithValue("@lat", personTask.lat.ToString());
            cmd.Parameters.AddWithValue("@lon", personTask.lon.ToString());
            cmd.Parameters.AddWithValue("@taskStatus", personTask.taskStatus ?? "");
            // Field and column names differ here: taskListDesc goes to TASKSTAGE, taskListId to
            // TASKSTAGEID, taskFullDesc to TASKDESC and taskDueStatus to TASKDUE. The read methods
            // reverse the same pairs.
            cmd.Parameters.AddWithValue("@taskStage", personTask.taskListDesc ?? "");
            cmd.Parameters.AddWithValue("@taskStageId", personTask.taskListId.ToString());
            cmd.Parameters.AddWithValue("@taskDate", personTask.taskdate ?? "");
            // comments and taskScopeId are bound as numbers, not text, to match the INTEGER
            // columns.
            cmd.Parameters.AddWithValue("@comments", personTask.comments);
            cmd.Parameters.AddWithValue("@taskScope", personTask.taskScopeId);
            cmd.Parameters.AddWithValue("@taskDesc", personTask.taskFullDesc ?? "");
            cmd.Parameters.AddWithValue("@taskName", personTask.taskName ?? "");
            cmd.Parameters.AddWithValue("@taskDue", personTask.taskDueStatus ?? "");
            cmd.Parameters.AddWithValue("@colorCode", personTask.colorCode ?? "");
            cmd.Parameters.AddWithValue("@locName", personTask.locName ?? "");
        }

        /// <summary>
        /// This is an upsert keyed on task id. It returns 1 only when a new row is inserted. An
        /// update returns 0; failures are thrown to the caller.
        /// </summary>
        public int InsertTask(string db, PersonnelTsk personTask)
        {
            int result = 0;
            string cs = string.Format("Data Source={0};Version=3;", db);
            try
            {
                // TASKID is compared as text, so a task whose taskId is 42 matches a stored "42".
                string sql = "SELECT TASKNAME FROM " + TABLENAME + " WHERE TASKID = @taskId";
                using (SqliteConnection cn = new SqliteConnection(cs))
                {
                    cn.Open();
                    using (SqliteCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@taskId", personTask.taskId.ToString());
                        SqliteDataReader dr = cmd.ExecuteReader();
                        // Only whether any row exists decides the branch. If several rows share
                        // the TASKID, the UPDATE below changes all of them.
                        if (dr.HasRows)
                        {
                            // The reader is closed before the same command is reused for the write
                            // on this connection.
                            dr.Close();
                            sql = "UPDATE " + TABLENAME + " SET LATITUDE = @lat" +
                                ",LONGITUDE = @lon" +
                                ",TASKSTATUS = @taskStatus" +
                                ",TASKSTAGE = @taskStage" +
                                ",TASKSTAGEID = @taskStageId" +
                                ",TASKDATE = @taskDate" +
                                ",COMMENTS = @comments" +
                                ",TASKSCOPE = @taskScope" +
                                ",TASKDESC = @taskDesc" +
                                ",TASKNAME = @taskName" +
                                ",TASKDUE = @taskDue" +
                                ",COLORCODE = @colorCode" +
                                ",LOCNAME = @locName" +
                                " WHERE TASKID = @taskId";

                            cmd.CommandText = sql;
                            AddTaskParameters(cmd, personTask);
                            // The affected-row count is dropped here, so result stays 0 after an
                            // update.
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            dr.Close();
                            sql = "INSERT INTO " + TABLENAME + "(TASKID,LATITUDE,LONGITUDE,TASKSTATUS,TASKSTAGE,TASKSTAGEID,TASKDATE,COMMENTS,TASKSCOPE,TASKDESC,TASKNAME,TASKDUE,COLORCODE,LOCNAME) " +
                                "VALUES (@taskId" +
                                ",@lat" +
                                ",@lon" +
                                ",@taskStatus" +
                                ",@taskStage" +
                                ",@taskStageId" +
                                ",@taskDate" +
                                ",@comments" +
                                ",@taskScope" +
                                ",@taskDesc" +
                                ",@taskName" +
                                ",@taskDue" +
                                ",@colorCode" +
                                ",@locName" +
                                ")";
                            cmd.CommandText = sql;
                            AddTaskParameters(cmd, personTask);
                            // ExecuteNonQuery returns the number of rows written, which is 1 for
                            // this single-row INSERT.
                            result = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception, including a failed open, is passed on to the caller.
                string msg = String.Format("Failed to select from the database - reason = {0}", err.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns tasks filtered by scope and stage. Each argument is a numeric string, or "" to
        /// skip that filter. A null argument is not treated like "": it takes the else branch, and
        /// Convert.ToInt32(null) gives 0, so a null scope filters on TASKSCOPE = 0.
        /// </summary>
        public List<PersonnelTsk> GetTasks(string db, string scope, string stage)
        {
            string cs = string.Format("Data Source={0};Version=3;", db);
            List<PersonnelTsk> lt = new List<PersonnelTsk>();
            try
            {
                string sql = "";

                string filterScopeStage = "";

                if (scope == "")
                {
                    filterScopeStage = "";
                }
                else if (scope != "")
                {
                    // Values are put into the SQL as text, not bound as parameters.
                    // Convert.ToInt32 restricts them to integers, and a non-numeric string throws
                    // FormatException, which the catch below passes on to the caller. For
                    // example, scope "2" and stage "5" give " WHERE TASKSCOPE = 2 AND TASKSTAGEID
                    // = 5".
                    filterScopeStage = filterScopeStage + " WHERE TASKSCOPE = " + Convert.ToInt32(scope);
                }

                // With stage "" the filter is left unchanged. A non-empty stage adds AND after a
                // scope filter or starts its own WHERE, so scope "" and stage "5" give " WHERE
                // TASKSTAGEID = 5".
                if (stage == "")
                {
                    filterScopeStage = filterScopeStage == null ? "" : filterScopeStage;
                }
                else if (stage != "")
                {
                    if (filterScopeStage != "")
                        filterScopeStage = filterScopeStage + " AND TASKSTAGEID = " + Convert.ToInt32(stage);
                    else
                        filterScopeStage = filterScopeStage + " WHERE TASKSTAGEID = " + Convert.ToInt32(stage);
                }

                // Columns are read by name below, so their order in this list does not matter.
                sql = "SELECT TASKID,LATITUDE,LONGITUDE,TASKSTATUS,TASKSTAGE,TASKSTAGEID,TASKDATE,COMMENTS,TASKDESC,TASKNAME,TASKSCOPE,TASKDUE,COLORCODE,LOCNAME FROM " + TABLENAME;
                sql = sql + filterScopeStage;
                PersonnelTsk pTask = null;

                using (SqliteConnection cn = new SqliteConnection(cs))
                {
                    cn.Open();
                    using (SqliteCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        SqliteDataReader dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            pTask = new PersonnelTsk();
                            if (pTask != null && lt != null)
                            {
                                // TASKID has no DBNull check. It holds the text of a number and is
                                // parsed back with Convert.ToInt64, which throws on text that is
                                // not an integer.
                                pTask.taskId = Convert.ToInt64(dr["TASKID"].ToString());
                                pTask.lat = dr["LATITUDE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["LATITUDE"].ToString());
                                pTask.lon = dr["LONGITUDE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["LONGITUDE"].ToString());
                                pTask.taskStatus = dr["TASKSTATUS"] == DBNull.Value ? "" : dr["TASKSTATUS"].ToString();
                                pTask.taskListDesc = dr["TASKSTAGE"] == DBNull.Value ? "" : dr["TASKSTAGE"].ToString();
                                // TASKSTAGEID is TEXT but is passed straight to Convert.ToInt64,
                                // which parses the stored string, so "7" gives 7.
                                pTask.taskListId = dr["TASKSTAGEID"] == DBNull.Value ? 0 : Convert.ToInt64(dr["TASKSTAGEID"]);
                                pTask.taskdate = dr["TASKDATE"] == DBNull.Value ? "" : dr["TASKDATE"].ToString();
                                pTask.comments = dr["COMMENTS"] == DBNull.Value ? 0 : Convert.ToInt32(dr["COMMENTS"]);
                                pTask.taskName = dr["TASKNAME"] == DBNull.Value ? "" : dr["TASKNAME"].ToString();
                                pTask.taskScopeId = dr["TASKSCOPE"] == DBNull.Value ? 0 : Convert.ToInt64(dr["TASKSCOPE"]);
                                pTask.taskDueStatus = dr["TASKDUE"] == DBNull.Value ? "" : dr["TASKDUE"].ToString();
                                pTask.taskFullDesc = dr["TASKDESC"] == DBNull.Value ? "" : dr["TASKDESC"].ToString();
                                pTask.colorCode = dr["COLORCODE"] == DBNull.Value ? "" : dr["COLORCODE"].ToString();
                                pTask.locName = dr["LOCNAME"] == DBNull.Value ? "" : dr["LOCNAME"].ToString();
                                lt.Add(pTask);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                string msg = String.Format("Failed to select from the database - reason = {0}", err.Message);
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
            // An empty result gives null, not an empty list, so callers must check for null before
            // iterating.
            if (lt.Count > 0)
            {
                return lt;
            }
            else
                return null;
        }
        /// <summary>
        /// Looks up rows by TASKID, binding taskId exactly as given. Because TASKID holds the text
        /// of a number, "42" matches but "042" does not. Rows are mapped into PTask the same way
        /// GetTasks maps them into PersonnelTsk.
        /// </summary>
        public List<PTask> GetTasksByTaskId(string db, string taskId)
        {
            string cs = string.Format("Data Source={0};Version=3;", db);
            List<PTask> lt = new List<PTask>();
            try
            {
                string sql = "";

                string filterScopeStage = "";

                sql = "SELECT TASKID,LATITUDE,LONGITUDE,TASKSTATUS,TASKSTAGE,TASKSTAGEID,TASKDATE,COMMENTS,TASKDESC,TASKNAME,TASKDUE,TASKSCOPE,COLORCODE,LOCNAME FROM " + TABLENAME + " WHERE TASKID = @taskId";
                sql = sql + filterScopeStage;
                PTask pTask = null;

                using (SqliteConnection cn = new SqliteConnection(cs))
                {
                    cn.Open();
                    using (SqliteCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@taskId", taskId);
                        SqliteDataReader dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            pTask = new PTask();
                            if (pTask != null && lt != null)
                            {
                                pTask.taskId = Convert.ToInt64(dr["TASKID"].ToString());
                                pTask.lat = dr["LATITUDE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["LATITUDE"].ToString());
                                pTask.lon = dr["LONGITUDE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["LONGITUDE"].ToString());
                                pTask.taskStatus = dr["TASKSTATUS"] == DBNull.Value ? "" : dr["TASKSTATUS"].ToString();
                                pTask.taskListDesc = dr["TASKSTAGE"] == DBNull.Value ? "" : dr["TASKSTAGE"].ToString();
                                pTask.taskListId = dr["TASKSTAGEID"] == DBNull.Value ? 0 : Convert.ToInt64(dr["TASKSTAGEID"]);
                                pTask.taskdate = dr["TASKDATE"] == DBNull.Value ? "" : dr["TASKDATE"].ToString();
                                pTask.comments = dr["COMMENTS"] == DBNull.Value ? 0 : Convert.ToInt32(dr["COMMENTS"]);
                                pTask.taskName = dr["TASKNAME"] == DBNull.Value ? "" : dr["TASKNAME"].ToString();
                                pTask.taskFullDesc = dr["TASKDESC"] == DBNull.Value ? "" : dr["TASKDESC"].ToString();
                                pTask.taskScopeId = dr["TASKSCOPE"] == DBNull.Value ? 0 : Convert.ToInt64(dr["TASKSCOPE"]);
                                pTask.colorCode = dr["COLORCODE"] == DBNull.Value ? "" : dr["COLORCODE"].ToString();
                                pTask.locName = dr["LOCNAME"] == DBNull.Value ? "" : dr["LOCNAME"].ToString();
                                lt.Add(pTask);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                string msg = String.Format("Failed to select from the database - reason = {0}", err.Message);
                throw;
            }
            // This returns null, not an empty list, when nothing matches; a failed query throws.
            if (lt.Count > 0)
            {
                return lt;
            }
            else
                return null;
        }

    }
}
