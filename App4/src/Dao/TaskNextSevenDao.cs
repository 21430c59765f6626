/*
 * Stores person tasks in a local SQLite table named PERSON_TASK_SEVEN, with the same columns and
 * statements as TaskLastThirty in this document but a separate table. CreateTable must be called
 * before the instance methods, which assume the table exists. No state is kept between calls:
 * every method opens a fresh connection from the supplied path and disposes it before returning.
 * InsertTask chooses between UPDATE and INSERT after a lookup by TASKID and binds both through
 * AddTaskParameters. GetTasks and GetTasksByTaskId rebuild model objects with NULL columns mapped
 * to 0 or "", and they report an empty result as null.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using TrackViewShared.Model;

namespace App4.Dao
{
    /// <summary>
    /// Has no instance fields, so its methods depend only on their arguments and the database file.
    /// </summary>
    public class TaskNextSevenDao
    {

        /// <summary>
        /// CreateTable writes this name literally in its SQL instead of using the field, so the two
        /// must be kept in step.
        /// </summary>
        static readonly string TABLENAME = "PERSON_TASK_SEVEN";
        /// <summary>
        /// Static. Passing ifNotExists true makes repeated calls harmless. With false, an existing
        /// table makes the CREATE fail inside the try, and the failure is absorbed there.
        /// </summary>
        public static void CreateTable(string db, bool ifNotExists)
        {
            // The only key is the autoincrement _id. Task ids, coordinates and stage ids are
            // stored as TEXT, and comment counts and scope ids as INTEGER.
            string sql = @"CREATE TABLE " + (ifNotExists ? "IF NOT EXISTS " : "") + "'PERSON_TASK_SEVEN' ('_id' INTEGER PRIMARY KEY AUTOINCREMENT ,'TASKID' TEXT,'LATITUDE' TEXT,'LONGITUDE' TEXT,'TASKSTATUS' TEXT,'TASKSTAGE' TEXT,'TASKSTAGEID' TEXT,'TASKDATE' TEXT,'COMMENTS' INTEGER,'TASKSCOPE' INTEGER,'TASKDESC' TEXT,'TASKNAME' TEXT,'TASKDUE' TEXT,'COLORCODE' TEXT,'LOCNAME' TEXT);";
            // Version=3 selects SQLite 3. Every method in the class builds this same string.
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
                        // Runs the DDL and ignores its returned count.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The formatted text is kept only in a local variable, so failures here never
                // reach the caller.
                string message = string.Format("Failed to insert into the database - reason = {0}", ex.Message);
            }
        }


        /// <summary>
        /// Update-or-insert keyed on TASKID. Returns 1 only when a new row was inserted and 0
        /// after an update; failures are thrown to the caller.
        /// </summary>
        public int InsertTask(string db, global::TrackViewShared.Model.PersonnelTsk personTask)
        {
            // Stays 0 unless the INSERT branch runs, where one new row sets it to 1.
            int rowinsert = 0;
            // Assigned inside the using blocks and closed on each branch before the command is
            // reused.
            SqliteDataReader reader = null;
            string connectionString = string.Format("Data Source={0};Version=3;", db);
            try
            {
                // Tests only for existence. A taskId of 9 becomes the quoted literal '9' to match
                // the TEXT column, and TASKNAME is just a column to select.
                string sql = "SELECT TASKNAME FROM " + TABLENAME + " WHERE TASKID = '" + personTask.taskId.ToString() + "'";
                using (var cn = new SqliteConnection(connectionString))
                {
                    cn.Open();
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = System.Data.CommandType.Text;
                        reader = cmd.ExecuteReader();
                        // A match means the task is already stored, so it is overwritten instead
                        // of a second row being added.
                        if (reader.HasRows)
                        {
                            // Closed before the command is given new text, because an open reader
                            // would still hold the command and connection.
                            reader.Close();
                            // Replaces all 13 data columns of the matching row with personTask's
                            // values. TASKID is used only to locate the row.
                            sql = "UPDATE " + TABLENAME + " SET " + " LATITUDE " + "= @lat,"
                                    + "LONGITUDE = @lon," + "TASKSTATUS = @taskStatus," + "TASKSTAGE = @taskStage," + "TASKSTAGEID = @taskStageId,"
                                    + "TASKDATE = @taskDate," + "COMMENTS = @comments," + "TASKSCOPE = @taskScope," + "TASKDESC = @taskDesc," + "TASKNAME = @taskName," + "TASKDUE = @taskDue"
                                    + "," + "COLORCODE = @colorCode," + "LOCNAME = @locName WHERE TASKID = @taskId";

                            // The SELECT bound no parameters, so after this call the collection
                            // holds exactly the 14 from AddTaskParameters.
                            cmd.CommandText = sql;
                            AddTaskParameters(cmd, personTask);
                            // The row count from the UPDATE is dropped, leaving rowinsert at 0.
                            cmd.ExecuteNonQuery();
                        }

                        else
                        {
                            reader.Close();
                            // Inserts TASKID along with the 13 columns the UPDATE sets, each
                            // taking its value from the parameter of the same name.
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
                            // ExecuteNonQuery reports the affected rows, 1 for this single-row
                            // INSERT.
                            rowinsert = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as a null task or a locked database, are passed on to the
                // caller.
                string message = string.Format("Failed to select from the database - reason = {0}", ex.Message);
                throw;
            }
            return rowinsert;
        }

        /// <summary>
        /// Supplies one value for each of the 14 placeholders used by InsertTask's UPDATE and
        /// INSERT, so a placeholder renamed in either statement must be renamed here too. Several
        /// columns take differently named model properties, for example TASKSTAGE from taskListDesc
        /// and TASKDESC from taskFullDesc.
        /// </summary>
        private static void AddTaskParameters(SqliteCommand cmd, PersonnelTsk personTask)
        {
            // Text form of the id, matching how the SELECT in InsertTask quotes it and how
            // GetTasksByTaskId compares it.
            cmd.Parameters.AddWithValue("@taskId", personTask.taskId.ToString());
            // Latitude and longitude become text through ToString in the current culture, and the
            // read methods parse them back in that same culture.
            cmd.Parameters.AddWithValue("@lat", personTask.lat.ToString());
            cmd.Parameters.AddWithValue("@lon", personTask.lon.ToString());
            cmd.Parameters.AddWithValue("@taskStatus", personTask.taskStatus);
            cmd.Parameters.AddWithValue("@taskStage", personTask.taskListDesc);
            // The stage id is stored as text; GetTasks's numeric filter still matches it through
            // SQLite's text affinity on that column.
            cmd.Parameters.AddWithValue("@taskStageId", personTask.taskListId.ToString());
            cmd.Parameters.AddWithValue("@taskDate", personTask.taskdate);
            // Comment count and scope id are bound as numbers for the INTEGER columns.
            cmd.Parameters.AddWithValue("@comments", personTask.comments);
            cmd.Parameters.AddWithValue("@taskScope", personTask.taskScopeId);
            cmd.Parameters.AddWithValue("@taskDesc", personTask.taskFullDesc);
            cmd.Parameters.AddWithValue("@taskName", personTask.taskName);
            cmd.Parameters.AddWithValue("@taskDue", personTask.taskDueStatus);
            cmd.Parameters.AddWithValue("@colorCode", personTask.colorCode);
            cmd.Parameters.AddWithValue("@locName", personTask.locName);
        }


        /// <summary>
        /// Blank scope or stage skips that filter; a non-numeric value throws to the caller. No
        /// matches returns null.
        /// </summary>
        public List<PersonnelTsk> GetTasks(string db, string scope, string stage)
        {
            // Connection string for this call only; the connection is disposed when the using
            // block ends.
            string connectionString = string.Format("Data Source={0};Version=3;", db);


            // Collects one PersonnelTsk per row read and is returned only when at least one row
            // was added.
            List<global::TrackViewShared.Model.PersonnelTsk> personTaskList = new List<global::TrackViewShared.Model.PersonnelTsk>();
            try
            {

                string sql = "";
                string extra = "";
                // Only "" leaves out the scope filter. A null scope goes to Convert.ToInt32, which
                // yields 0 for null, so it filters on TASKSCOPE = 0.
                if (scope == "")
                {
                    extra = "";
                }
                else
                {
                    // Appends the parsed number, not the raw text, so scope "2" yields " WHERE
                    // TASKSCOPE = 2".
                    extra = extra + " WHERE TASKSCOPE = " + Convert.ToInt32(scope);
                }

                // Same rule for stage: "" skips the filter, and null becomes a filter on 0.
                if (stage == "")
                {
                    extra = (extra ?? "");
                }
                else if (extra != "")
                {
                    // The scope clause already began the WHERE, so the stage test is added with
                    // AND; scope "2" and stage "11" give " WHERE TASKSCOPE = 2 AND TASKSTAGEID =
                    // 11".
                    extra = extra + " AND TASKSTAGEID = " + Convert.ToInt32(stage);
                }
                else
                {
                    // With no scope clause, the stage test starts the WHERE itself; stage "11"
                    // gives " WHERE TASKSTAGEID = 11".
                    extra = extra + " WHERE TASKSTAGEID = " + Convert.ToInt32(stage);
                }
                // With both filters empty, nothing is appended and the whole table is read.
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
                        // Each column is fetched by name, so the order of the SELECT list can
                        // change without affecting the mapping.
                        SqliteDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            result = new global::TrackViewShared.Model.PersonnelTsk();
                            if (result != null && personTaskList != null)
                            {



                                // TASKID has no DBNull guard, so a bad row stops the loop and the
                                // failure reaches the caller.
                                result.taskId = Convert.ToInt64((reader["TASKID"]).ToString());
                                result.lat = reader["LATITUDE"] == DBNull.Value ? 0.0000 : Convert.ToDouble(reader["LATITUDE"].ToString());
                                result.lon = reader["LONGITUDE"] == DBNull.Value ? 00.0000 : Convert.ToDouble(reader["LONGITUDE"].ToString());
                                result.taskStatus = reader["TASKSTATUS"] == DBNull.Value ? "" : reader["TASKSTATUS"].ToString();
                                result.taskListDesc = reader["TASKSTAGE"] == DBNull.Value ? "" : reader["TASKSTAGE"].ToString();
                                // NULL numeric columns default to 0 and NULL text columns to "",
                                // which a caller cannot tell apart from stored zeros or empty
                                // strings.
                                result.taskListId = reader["TASKSTAGEID"] == DBNull.Value ? 0 : Convert.ToInt64(reader["TASKSTAGEID"]);
                                result.taskdate = reader["TASKDATE"] == DBNull.Value ? "" : reader["TASKDATE"].ToString();
                                // COMMENTS is converted to Int32, so a value outside that range
                                // throws an OverflowException.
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
                // Only a local message is built; the bare throw passes on the same exception
                // object and its stack trace.
                string message = string.Format("Failed to select from the database - reason = {0}", ex.Message);
                throw;
            }
            // An empty list becomes null, so callers must check for null before iterating.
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
        /// Matches the stored TASKID text exactly, so the string passed in must be in the same form
        /// taskId.ToString() produced. Returns null when nothing is found; a failed query throws.
        /// </summary>
        public List<PTask> GetTasksByTaskId(string db, string taskId)
        {
            // Each call opens its own connection from the given path.
            string connectionString = string.Format("Data Source={0};Version=3;", db);


            // Receives PTask objects, a different model type from the one GetTasks returns.
            List<global::TrackViewShared.Model.PTask> personTaskList = new List<global::TrackViewShared.Model.PTask>();
            try
            {

                string sql = "";
                string extra = "";

                // The id is compared through the @taskId parameter. The extra string appended next
                // is empty and changes nothing.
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



                                // TASKID is the only column without a DBNull check, so a NULL or
                                // non-numeric id throws out of the loop.
                                result.taskId = Convert.ToInt64((reader["TASKID"]).ToString());
                                result.lat = reader["LATITUDE"] == DBNull.Value ? 0.0000 : Convert.ToDouble(reader["LATITUDE"].ToString());
                                result.lon = reader["LONGITUDE"] == DBNull.Value ? 00.0000 : Convert.ToDouble(reader["LONGITUDE"].ToString());
                                result.taskStatus = reader["TASKSTATUS"] == DBNull.Value ? "" : reader["TASKSTATUS"].ToString();
                                result.taskListDesc = reader["TASKSTAGE"] == DBNull.Value ? "" : reader["TASKSTAGE"].ToString();
                                result.taskListId = reader["TASKSTAGEID"] == DBNull.Value ? 0 : Convert.ToInt64(reader["TASKSTAGEID"]);
                                result.taskdate = reader["TASKDATE"] == DBNull.Value ? "" : reader["TASKDATE"].ToString();
                                result.comments = reader["COMMENTS"] == DBNull.Value ? 0 : Convert.ToInt32(reader["COMMENTS"]);
                                result.taskName = reader["TASKNAME"] == DBNull.Value ? "" : reader["TASKNAME"].ToString();
                                result.taskFullDesc = reader["TASKDESC"] == DBNull.Value ? "" : reader["TASKDESC"].ToString();
                                // Scope falls back to 0 when NULL, like the other numeric columns.
                                result.taskScopeId = reader["TASKSCOPE"] == DBNull.Value ? 0 : Convert.ToInt64(reader["TASKSCOPE"]);
                                result.colorCode = reader["COLORCODE"] == DBNull.Value ? "" : reader["COLORCODE"].ToString();
                                result.locName = reader["LOCNAME"] == DBNull.Value ? "" : reader["LOCNAME"].ToString();


                                // TASKDUE is part of the SELECT but is not assigned to the PTask,
                                // so callers of this method do not receive the stored due status.
                                personTaskList.Add(result);
                            }

                        }
                    }
                }
            }

            catch (Exception ex)
            {
                string message = string.Format("Failed to select from the database - reason = {0}", ex.Message);
                throw;
            }
            // Because InsertTask updates an existing id instead of adding a row, tasks stored only
            // through it yield at most one item here.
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
