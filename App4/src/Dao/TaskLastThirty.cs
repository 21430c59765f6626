/*
 * Stores person tasks in a local SQLite table named PERSON_TASK_LAST_THIRTY and maps its rows to
 * and from the shared PersonnelTsk and PTask models. CreateTable has to run first, because the
 * other methods expect the table to exist. The class keeps no instance state. Each method builds a
 * connection from the database path it is given and disposes it before returning, so nothing
 * carries over between calls. InsertTask writes one task through AddTaskParameters, which binds
 * the same named parameters for both its UPDATE and INSERT statements. GetTasks reads rows back
 * with optional scope and stage filters, and GetTasksByTaskId reads them by id; both turn NULL
 * columns into 0 or "" and return null rather than an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;


namespace App4.Dao
{
   /// <summary>
   /// Holds no fields besides the static table name, so a single instance can serve any database
   /// path passed to its methods.
   /// </summary>
   public  class TaskLastThirty
    {
        /// <summary>
        /// Used by every statement except CreateTable, which spells the table name out in its SQL,
        /// so renaming the table means changing both places.
        /// </summary>
        static readonly string TABLENAME = "PERSON_TASK_LAST_THIRTY";
        /// <summary>
        /// Static and takes the database file path. Called with ifNotExists false on a database
        /// that already has the table, SQLite reports an error, which the catch below absorbs, so
        /// repeated start-up calls should pass true.
        /// </summary>
        public static void CreateTable(string db, bool ifNotExists)
        {
            // _id is the only key and nothing in the schema stops two rows from sharing a TASKID.
            // TASKID, the coordinates and TASKSTAGEID are TEXT columns, while COMMENTS and
            // TASKSCOPE are INTEGER columns.
            string sql = @"CREATE TABLE " + (ifNotExists ? "IF NOT EXISTS " : "") + "'PERSON_TASK_LAST_THIRTY' ('_id' INTEGER PRIMARY KEY AUTOINCREMENT ,'TASKID' TEXT,'LATITUDE' TEXT,'LONGITUDE' TEXT,'TASKSTATUS' TEXT,'TASKSTAGE' TEXT,'TASKSTAGEID' TEXT,'TASKDATE' TEXT,'COMMENTS' INTEGER,'TASKSCOPE' INTEGER,'TASKDESC' TEXT,'TASKNAME' TEXT,'TASKDUE' TEXT,'COLORCODE' TEXT,'LOCNAME' TEXT);";
            // The same "Data Source=path;Version=3;" string is rebuilt in every method of the
            // class.
            string connectionString = string.Format("Data Source={0};Version=3;", db);
            try
            {
                using (var cn = new SqliteConnection(connectionString))
                {
                    cn.Open();
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        // The DDL runs as a non-query, and its return value is not used.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is only stored in a local variable. The method then returns
                // normally, so the caller gets no sign of whether the table exists.
                string message = string.Format("Failed to insert into the database - reason = {0}", ex.Message);
            }
        }


        /// <summary>
        /// Upserts by TASKID: one row per task id is kept only because an existing id is updated
        /// instead of inserted. Returns the number of rows inserted, so an update returns 0; any
        /// failure is rethrown to the caller.
        /// </summary>
        public int InsertTask(string db, global::TrackViewShared.Model.PersonnelTsk personTask)
        {
            // Only the INSERT branch assigns this. A task not yet stored makes the INSERT affect
            // one row, so 1 is returned.
            int rowinsert = 0;
            // Declared outside the using blocks but used only inside them. It is closed on both
            // branches before the command runs its next statement.
            SqliteDataReader reader = null;
            string connectionString = string.Format("Data Source={0};Version=3;", db);
            try
            {
                // The id is quoted as a text literal to match the TEXT column; for example, taskId
                // 42 gives WHERE TASKID = '42'. Only TASKNAME is selected because the code checks
                // only whether a row exists.
                string sql = "SELECT TASKNAME FROM " + TABLENAME + " WHERE TASKID = '" + personTask.taskId.ToString() + "'";
                using (var cn = new SqliteConnection(connectionString))
                {
                    cn.Open();
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        reader = cmd.ExecuteReader();
                        // HasRows answers whether the id is already stored without reading any
                        // row.
                        if (reader.HasRows)
                        {
                            // The open reader is closed first because the same command and
                            // connection are about to run a second statement.
                            reader.Close();
                            // Overwrites every column except _id and TASKID with the values from
                            // personTask. @taskId is used only in the WHERE clause to locate the
                            // row.
                            sql = "UPDATE " + TABLENAME + " SET " + " LATITUDE " + "= @lat,"
                                    + "LONGITUDE = @lon," + "TASKSTATUS = @taskStatus," + "TASKSTAGE = @taskStage," + "TASKSTAGEID = @taskStageId,"
                                    + "TASKDATE = @taskDate," + "COMMENTS = @comments," + "TASKSCOPE = @taskScope," + "TASKDESC = @taskDesc," + "TASKNAME = @taskName," + "TASKDUE = @taskDue"
                                    + "," + "COLORCODE = @colorCode," + "LOCNAME = @locName WHERE TASKID = @taskId" ;

                            // The command can be reused here because the SELECT added no
                            // parameters, so its collection holds only what AddTaskParameters adds
                            // next.
                            cmd.CommandText = sql;
                            AddTaskParameters(cmd, personTask);
                            // The affected-row count is discarded, which is why rowinsert stays 0
                            // on this path.
                            cmd.ExecuteNonQuery();
                        }

                        else
                        {
                            reader.Close();
                            // Lists the 13 columns the UPDATE sets plus TASKID, each bound from a
                            // parameter of the same name.
                            sql = "INSERT INTO " + TABLENAME + "(TASKID,"

                                    + "LATITUDE,"
                                    + "LONGITUDE," + "TASKSTATUS," + "TASKSTAGE," + "TASKSTAGEID," + "TASKDATE," + "COMMENTS," + "TASKSCOPE," + "TASKDESC," + "TASKNAME," + "TASKDUE"
                                    + ",COLORCODE," + "LOCNAME) VALUES (@taskId,"
                                    + "@lat,@lon,@taskStatus,"
                                    + "@taskStage,@taskStageId,@taskDate,@comments,@taskScope,"
                                    + "@taskDesc,@taskName,@taskDue,"
                                    + "@colorCode,@locName)";

                            cmd.CommandText = sql;
                            AddTaskParameters(cmd, personTask);
                            rowinsert = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null personTask, lands here and is rethrown so it is
                // not mistaken for a successful update.
                string message = string.Format("Failed to select from the database - reason = {0}", ex.Message);
                throw;
            }
            return rowinsert;
        }

        /// <summary>
        /// Adds the 14 parameters named by both InsertTask statements, so renaming a placeholder in
        /// either statement means renaming it here. Model names differ from column names:
        /// taskListDesc goes to TASKSTAGE, taskListId to TASKSTAGEID, taskScopeId to TASKSCOPE,
        /// taskFullDesc to TASKDESC and taskDueStatus to TASKDUE.
        /// </summary>
        private static void AddTaskParameters(SqliteCommand cmd, global::TrackViewShared.Model.PersonnelTsk personTask)
        {
            // The id is bound as text so that it compares equal to stored TASKID values and to the
            // quoted literal in InsertTask's SELECT.
            cmd.Parameters.AddWithValue("@taskId", personTask.taskId.ToString());
            cmd.Parameters.AddWithValue("@lat", personTask.lat.ToString());
            cmd.Parameters.AddWithValue("@lon", personTask.lon.ToString());
            cmd.Parameters.AddWithValue("@taskStatus", personTask.taskStatus);
            cmd.Parameters.AddWithValue("@taskStage", personTask.taskListDesc);
            // taskListId is stored as text, so a stage id of 7 is kept as '7'.
            cmd.Parameters.AddWithValue("@taskStageId", personTask.taskListId.ToString());
            cmd.Parameters.AddWithValue("@taskDate", personTask.taskdate);
            // comments and taskScopeId go into the INTEGER columns COMMENTS and TASKSCOPE as
            // numbers.
            cmd.Parameters.AddWithValue("@comments", personTask.comments);
            cmd.Parameters.AddWithValue("@taskScope", personTask.taskScopeId);
            cmd.Parameters.AddWithValue("@taskDesc", personTask.taskFullDesc);
            cmd.Parameters.AddWithValue("@taskName", personTask.taskName);
            cmd.Parameters.AddWithValue("@taskDue", personTask.taskDueStatus);
            cmd.Parameters.AddWithValue("@colorCode", personTask.colorCode);
            cmd.Parameters.AddWithValue("@locName", personTask.locName);
        }


        /// <summary>
        /// An empty scope or stage means that filter is left out; anything else must parse as an
        /// Int32, or the FormatException is thrown to the caller. Returns null,
        /// never an empty list, when no rows match.
        /// </summary>
        public List<global::TrackViewShared.Model.PersonnelTsk> GetTasks(string db, string scope, string stage)
        {
            string connectionString = string.Format("Data Source={0};Version=3;", db);


            // Filled row by row and handed back only if it ends up non-empty.
            List<global::TrackViewShared.Model.PersonnelTsk> personTaskList = new List<global::TrackViewShared.Model.PersonnelTsk>();
            try
            {

                string sql = "";
                string extra = "";
                // Only the empty string skips the scope filter. A null scope is not equal to "",
                // so it reaches Convert.ToInt32, which returns 0 for null, and the query then
                // filters on TASKSCOPE = 0.
                if (scope == "")
                {
                    extra = "";
                }
                else
                {
                    // The parsed integer is appended instead of the caller's text; for example,
                    // scope "05" gives " WHERE TASKSCOPE = 5".
                    extra = extra + " WHERE TASKSCOPE = " + Convert.ToInt32(scope);
                } 

                // Stage follows the same rule as scope: "" skips the filter, and null filters on
                // 0.
                if (stage == "")
                {
                    extra = (extra ?? "");
                }
                else if (extra != "")
                { 
                    // A scope clause has already opened the WHERE, so the stage test is joined
                    // with AND; for example, scope "3" and stage "7" give " WHERE TASKSCOPE = 3
                    // AND TASKSTAGEID = 7".
                    extra = extra + " AND TASKSTAGEID = " + Convert.ToInt32(stage); 
                } 
                else
                {
                    // No scope clause was added, so the stage test opens the WHERE itself.
                    // TASKSTAGEID has text affinity, and SQLite applies it to the numeric literal,
                    // so 7 matches a stored '7'.
                    extra = extra + " WHERE TASKSTAGEID = " + Convert.ToInt32(stage);
                }
                // When both filters are "", no WHERE clause is appended and every row of the table
                // is read.
                sql = "SELECT TASKID,LATITUDE,LONGITUDE,TASKSTATUS,TASKSTAGE,TASKSTAGEID,TASKDATE,COMMENTS,TASKDESC,TASKNAME,TASKSCOPE,TASKDUE,COLORCODE,LOCNAME FROM " + TABLENAME;
                sql = sql + extra; 
                global::TrackViewShared.Model.PersonnelTsk result = null;

                using (var cn = new SqliteConnection(connectionString))
                {
                    cn.Open();
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        // Columns are read by name below, so their order in the SELECT list does
                        // not matter.
                        SqliteDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            result = new global::TrackViewShared.Model.PersonnelTsk();
                            if (result != null && personTaskList != null)
                            {
                                

                                // TASKID has no null guard: a NULL or non-numeric id throws, and
                                // the catch passes the failure on to the caller.
                                result.taskId = Convert.ToInt64((reader["TASKID"]).ToString());
                                result.lat = reader["LATITUDE"] == DBNull.Value ? 0.0000 : Convert.ToDouble(reader["LATITUDE"].ToString());
                                result.lon = reader["LONGITUDE"] == DBNull.Value ? 00.0000 : Convert.ToDouble(reader["LONGITUDE"].ToString());
                                result.taskStatus = reader["TASKSTATUS"] == DBNull.Value ? "" : reader["TASKSTATUS"].ToString();
                                result.taskListDesc = reader["TASKSTAGE"] == DBNull.Value ? "" : reader["TASKSTAGE"].ToString();
                                // Numeric columns fall back to 0 and text columns to "", so a
                                // caller cannot tell a NULL from a stored 0 or empty string.
                                result.taskListId = reader["TASKSTAGEID"] == DBNull.Value ? 0 : Convert.ToInt64(reader["TASKSTAGEID"]);
                                result.taskdate = reader["TASKDATE"] == DBNull.Value ? "" : reader["TASKDATE"].ToString();
                                // COMMENTS is narrowed to Int32, so a stored value outside that
                                // range makes Convert.ToInt32 throw an OverflowException.
                                result.comments = reader["COMMENTS"] == DBNull.Value ? 0 : Convert.ToInt32(reader["COMMENTS"]);
                                result.taskName = reader["TASKNAME"] == DBNull.Value ? "" : reader["TASKNAME"].ToString();
                                result.taskScopeId = reader["TASKSCOPE"] == DBNull.Value ? 0 : Convert.ToInt64(reader["TASKSCOPE"]);
                                result.taskDueStatus = reader["TASKDUE"] == DBNull.Value ? "" : reader["TASKDUE"].ToString();
                                result.taskFullDesc = reader["TASKDESC"] == DBNull.Value ? "" : reader["TASKDESC"].ToString();
                                result.colorCode = reader["COLORCODE"] == DBNull.Value ? "" : reader["COLORCODE"].ToString();
                                result.locName = reader["LOCNAME"] == DBNull.Value ? "" : reader["LOCNAME"].ToString();
                                personTaskList.Add(result);
                            }
 
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // The bare throw rethrows the original exception with its stack trace. The
                // formatted message stays local and is never used.
                string message = string.Format("Failed to select from the database - reason = {0}", ex.Message);
                throw;
            }
            // An empty result becomes null, so callers must test for null before using Count or
            // iterating.
            if (personTaskList.Count > 0)
            {
                return personTaskList;
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// Same lookup as GetTasks, but keyed on a single id and filling PTask objects instead of
        /// PersonnelTsk.
        /// </summary>
        public List<global::TrackViewShared.Model.PTask> GetTasksByTaskId(string db, string taskId)
        {
            string connectionString = string.Format("Data Source={0};Version=3;", db);


            List<global::TrackViewShared.Model.PTask> personTaskList = new List<global::TrackViewShared.Model.PTask>();
            try
            {

                string sql = "";
                string extra = "";

                // TASKID is bound as a parameter, so the caller's string is compared to the stored
                // text exactly as given: "42" matches, but "042" or " 42" does not.
                sql = "SELECT TASKID,LATITUDE,LONGITUDE,TASKSTATUS,TASKSTAGE,TASKSTAGEID,TASKDATE,COMMENTS,TASKDESC,TASKNAME,TASKDUE,TASKSCOPE,COLORCODE,LOCNAME FROM " + TABLENAME + " WHERE TASKID = @taskId";
                sql = sql + extra;
                global::TrackViewShared.Model.PTask result = null;

                using (var cn = new SqliteConnection(connectionString))
                {
                    cn.Open();
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@taskId", taskId);
                        SqliteDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            result = new global::TrackViewShared.Model.PTask();
                            if (result != null && personTaskList != null)
                            {



                                // Unlike the other columns, TASKID has no DBNull check, so a row
                                // whose id is NULL or not a whole number throws.
                                result.taskId = Convert.ToInt64((reader["TASKID"]).ToString());
                                result.lat = reader["LATITUDE"] == DBNull.Value ? 0.0000 : Convert.ToDouble(reader["LATITUDE"].ToString());
                                result.lon = reader["LONGITUDE"] == DBNull.Value ? 00.0000 : Convert.ToDouble(reader["LONGITUDE"].ToString());
                                result.taskStatus = reader["TASKSTATUS"] == DBNull.Value ? "" : reader["TASKSTATUS"].ToString();
                                result.taskListDesc = reader["TASKSTAGE"] == DBNull.Value ? "" : reader["TASKSTAGE"].ToString();
                                result.taskListId = reader["TASKSTAGEID"] == DBNull.Value ? 0 : Convert.ToInt64(reader["TASKSTAGEID"]);
                                result.taskdate = reader["TASKDATE"] == DBNull.Value ? "" : reader["TASKDATE"].ToString();
                                // As in GetTasks, a COMMENTS value beyond the Int32 range throws
                                // during the conversion.
                                result.comments = reader["COMMENTS"] == DBNull.Value ? 0 : Convert.ToInt32(reader["COMMENTS"]);
                                result.taskName = reader["TASKNAME"] == DBNull.Value ? "" : reader["TASKNAME"].ToString();
                                result.taskFullDesc = reader["TASKDESC"] == DBNull.Value ? "" : reader["TASKDESC"].ToString();
                                result.taskScopeId = reader["TASKSCOPE"] == DBNull.Value ? 0 : Convert.ToInt64(reader["TASKSCOPE"]);
                                result.colorCode = reader["COLORCODE"] == DBNull.Value ? "" : reader["COLORCODE"].ToString();
                                result.locName = reader["LOCNAME"] == DBNull.Value ? "" : reader["LOCNAME"].ToString();


                                // TASKDUE is selected but never assigned to the PTask, so the
                                // stored due status does not reach the caller from this method.
                                personTaskList.Add(result);
                            }

                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Errors are passed on; a missing task returns null.
                string message = string.Format("Failed to select from the database - reason = {0}", ex.Message);
                throw;
            }
            // InsertTask updates an existing TASKID instead of adding a second row, so tasks
            // written only through it give at most one match here.
            if (personTaskList.Count > 0)
            {
                return personTaskList;
            }
            else
            {
                return null;
            }
        }
    }
}
