/*
 * Stores today's tasks in a local SQLite table named PERSON_TASK and reads them back. CreateTable
 * builds the table. InsertTask writes one PersonnelTsk by first looking up its TASKID and then
 * updating or inserting; both write statements are bound through AddTaskParameters. GetTasks and
 * GetTasksByTaskId turn rows back into PersonnelTsk or PTask objects. No connection or other state
 * is shared: each method builds a connection string from the db path and opens and disposes its
 * own connection. CreateTable has to run first, because the other methods query PERSON_TASK and
 * throw if it does not exist.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using TrackViewShared.Model;
using Android.Widget;

namespace App4.Dao
{
    /// <summary>
    /// Same schema and behaviour as the thirty-day store, but for today's tasks in PERSON_TASK.
    /// Changes to one class usually need mirroring in the other.
    /// </summary>
    public class TaskTodayDao
    {
        /// <summary>
        /// InsertTask, GetTasks and GetTasksByTaskId build their SQL from this name, but
        /// CreateTable spells PERSON_TASK out in its own statement. A rename must change both
        /// places.
        /// </summary>
        static readonly string TABLENAME = "PERSON_TASK";
        /// <summary>
        /// Without ifNotExists, a second call fails on the existing table and the error is
        /// swallowed.
        /// </summary>
        public static void CreateTable(string db, bool ifNotExists)
        {
            // With ifNotExists true the statement reads "CREATE TABLE IF NOT EXISTS 'PERSON_TASK'
            // ...", so a repeat call does nothing. The trailing space keeps the clause from
            // running into the table name.
            string ifNotExistsSql = ifNotExists ? "IF NOT EXISTS " : String.Empty;
            // TASKID has no unique constraint. InsertTask's lookup is what keeps one row per id.
            string sql = "CREATE TABLE "
                    + ifNotExistsSql
                    + "'PERSON_TASK' ('_id' INTEGER PRIMARY KEY AUTOINCREMENT " +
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

            // The same connection string is rebuilt from the db path in every method of this
            // class, and nothing is cached between calls.
            string cs = string.Format("Data Source={0};Version=3;", db);
            try
            {
                using (SqliteConnection cn = new SqliteConnection(cs))
                {
                    // A failed open is caught below, like any other failure in this method.
                    // InsertTask and the readers rethrow the same kind of failure instead.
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
                // The error text is formatted and then discarded, so creation failures are not
                // reported.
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
            cmd.Parameters.AddWithValue("@taskStage", personTask.taskListDesc ?? "");
            // taskListId is stored as text in TASKSTAGEID. When GetTasks filters with "TASKSTAGEID
            // = 5", SQLite applies the column's TEXT affinity to the literal, so the comparison is
            // made against the stored "5".
            cmd.Parameters.AddWithValue("@taskStageId", personTask.taskListId.ToString());
            cmd.Parameters.AddWithValue("@taskDate", personTask.taskdate ?? "");
            // comments and taskScopeId are bound with their own numeric types to match the INTEGER
            // columns, and the readers convert them with Convert.ToInt32 and Convert.ToInt64.
            cmd.Parameters.AddWithValue("@comments", personTask.comments);
            cmd.Parameters.AddWithValue("@taskScope", personTask.taskScopeId);
            cmd.Parameters.AddWithValue("@taskDesc", personTask.taskFullDesc ?? "");
            cmd.Parameters.AddWithValue("@taskName", personTask.taskName ?? "");
            cmd.Parameters.AddWithValue("@taskDue", personTask.taskDueStatus ?? "");
            cmd.Parameters.AddWithValue("@colorCode", personTask.colorCode ?? "");
            cmd.Parameters.AddWithValue("@locName", personTask.locName ?? "");
        }

        /// <summary>
        /// This upserts by task id. It returns 1 only on insert. Updates return 0, and exceptions
        /// propagate to the caller.
        /// </summary>
        public int InsertTask(string db, PersonnelTsk personTask)
        {
            // result stays 0 unless the insert branch runs.
            int result = 0;
            string cs = string.Format("Data Source={0};Version=3;", db);
            try
            {
                // The check and the write are separate statements with no transaction. Concurrent
                // callers can insert the same id twice.
                string sql = "SELECT TASKNAME FROM " + TABLENAME + " WHERE TASKID = @taskId";
                using (SqliteConnection cn = new SqliteConnection(cs))
                {
                    cn.Open();
                    using (SqliteCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        // Only HasRows is checked below, so the selected TASKNAME is never read.
                        // One matching row or several both lead to the update.
                        cmd.Parameters.AddWithValue("@taskId", personTask.taskId.ToString());
                        // The reader must be closed before the command is reused. Both branches
                        // call Close() because there is no using block.
                        SqliteDataReader dr = cmd.ExecuteReader();
                        // HasRows reports whether at least one row matched without advancing the
                        // reader. If several rows share this TASKID, the UPDATE rewrites all of
                        // them with the same values.
                        if (dr.HasRows)
                        {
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

                            // The command keeps its connection and CommandType, and only its text
                            // and parameters are replaced.
                            cmd.CommandText = sql;
                            AddTaskParameters(cmd, personTask);
                            // The update's row count is not captured, so result remains 0.
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            dr.Close();
                            // _id is left out of the column list, so SQLite assigns it through
                            // AUTOINCREMENT.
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
                            // A single-row INSERT reports 1 affected row, and that becomes the
                            // return value.
                            result = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                string msg = String.Format("Failed to select from the database - reason = {0}", err.Message);
                // A bare throw rethrows the same exception and keeps its original stack trace.
                throw;
            }
            return result;
        }

        /// <summary>
        /// An empty scope or stage means no filter. Both empty returns the whole table. A null
        /// value is treated as non-empty and converts to 0.
        /// </summary>
        public List<PersonnelTsk> GetTasks(string db, string scope, string stage)
        {
            string cs = string.Format("Data Source={0};Version=3;", db);
            List<PersonnelTsk> lt = new List<PersonnelTsk>();
            try
            {
                string sql = "";

                string filterScopeStage = "";

                // Trace for scope "2" and stage "5": this check builds " WHERE TASKSCOPE = 2", and
                // the stage check then appends " AND TASKSTAGEID = 5".
                if (scope == "")
                {
                    filterScopeStage = "";
                }
                else if (scope != "")
                {
                    // The integers are put into the SQL as text. A non-numeric string throws and
                    // the failure propagates to the caller. For example, scope "" and stage "3" give "
                    // WHERE TASKSTAGEID = 3".
                    filterScopeStage = filterScopeStage + " WHERE TASKSCOPE = " + Convert.ToInt32(scope);
                }

                if (stage == "")
                {
                    filterScopeStage = filterScopeStage == null ? "" : filterScopeStage;
                }
                else if (stage != "")
                {
                    // The stage clause joins with AND only if a scope clause already started the
                    // WHERE.
                    if (filterScopeStage != "")
                        filterScopeStage = filterScopeStage + " AND TASKSTAGEID = " + Convert.ToInt32(stage);
                    else
                        filterScopeStage = filterScopeStage + " WHERE TASKSTAGEID = " + Convert.ToInt32(stage);
                }

                // Columns are read by name below, so their order in this list does not matter.
                // There is no ORDER BY, so rows come back in whatever order SQLite returns them.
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
                            // A new object is created for each row so the list entries stay
                            // distinct. Reusing one instance would leave every entry holding the
                            // last row's values.
                            pTask = new PersonnelTsk();
                            if (pTask != null && lt != null)
                            {
                                // TASKID is read through ToString(), so it parses whether it is
                                // stored as text or as an integer. A NULL TASKID gives "", and
                                // Convert.ToInt64 throws FormatException; that ends the read and
                                // is rethrown to the caller.
                                pTask.taskId = Convert.ToInt64(dr["TASKID"].ToString());
                                // NULL coordinates become 0. Stored text is parsed with the
                                // current culture, as written by AddTaskParameters.
                                pTask.lat = dr["LATITUDE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["LATITUDE"].ToString());
                                pTask.lon = dr["LONGITUDE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["LONGITUDE"].ToString());
                                pTask.taskStatus = dr["TASKSTATUS"] == DBNull.Value ? "" : dr["TASKSTATUS"].ToString();
                                pTask.taskListDesc = dr["TASKSTAGE"] == DBNull.Value ? "" : dr["TASKSTAGE"].ToString();
                                // An empty TASKSTAGEID string is not DBNull and makes
                                // Convert.ToInt64 throw.
                                pTask.taskListId = dr["TASKSTAGEID"] == DBNull.Value ? 0 : Convert.ToInt64(dr["TASKSTAGEID"]);
                                pTask.taskdate = dr["TASKDATE"] == DBNull.Value ? "" : dr["TASKDATE"].ToString();
                                // The stored value goes straight to Convert.ToInt32, so a value
                                // outside the Int32 range throws OverflowException.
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
                throw;
            }
            // Callers get null, never an empty list, when there are no rows.
            if (lt.Count > 0)
            {
                return lt;
            }
            else
                return null;
        }
        /// <summary>
        /// This fills PTask, and taskDueStatus is left unset even though TASKDUE is selected.
        /// </summary>
        public List<PTask> GetTasksByTaskId(string db, string taskId)
        {
            // This returns every row with the given TASKID, and there is more than one only if
            // duplicates exist. taskId is bound exactly as given, with no numeric check, so "007"
            // never matches a row stored as "7".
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
                        // This is a string match against TEXT. The id must be formatted the way
                        // InsertTask wrote it.
                        cmd.Parameters.AddWithValue("@taskId", taskId);
                        SqliteDataReader dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            pTask = new PTask();
                            if (pTask != null && lt != null)
                            {
                                // Each column here follows the same NULL and parsing rules as in
                                // GetTasks, so a NULL TASKID or an empty TASKSTAGEID throws.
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
            // When nothing matches, the result is null rather than an empty list, so callers must
            // test for null before reading Count or taking the first entry.
            if (lt.Count > 0)
            {
                return lt;
            }
            else
                return null;
        }

    }
}
