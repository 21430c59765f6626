/*
 * Stores and reads chat comments for tasks in a SQLite table named TASK_CHAT. Each call opens its
 * own connection from the database file path it is given. CreateTable builds the table, and
 * InsertChat and GetChatThread then write and read rows keyed by the task id text. Exceptions are
 * caught inside each method. A failed insert therefore reports 0 rows, and a failed read returns
 * the comments gathered before the error, which may be none.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using TrackViewShared.Model;

namespace App4.Dao
{
    public class ChatDao
    {
        /// <summary>
        /// Shared by every statement below, so all three methods work on the same table.
        /// </summary>
        static readonly string TABLENAME = "TASK_CHAT";

        #region CREATE

        /// <summary>
        /// Static, unlike the insert and read methods, so the table can be created without an
        /// instance.
        /// </summary>
        public static void CreateTable(string db, bool ifNotExists)
        {
            // The trailing space keeps the SQL well formed, giving "CREATE TABLE IF NOT EXISTS
            // 'TASK_CHAT'". With false, a second call fails because the table already exists, and
            // that exception is swallowed below.
            string condition = ifNotExists ? "IF NOT EXISTS " : "";
            // Every chat column is TEXT, including the time and the ME flag, so values are
            // compared and returned as strings. _id is assigned by SQLite.
            string sqlStatement = "CREATE TABLE "+condition+"'"+TABLENAME+"' ('_id' INTEGER PRIMARY KEY AUTOINCREMENT,'TASK_ID' TEXT,'COMMENT' TEXT,'CHTIME' TEXT,'ME' TEXT,'COMMENTERID' TEXT,'COMMENTER' TEXT);";

            // Version=3 selects the SQLite 3 file format for the given path.
            string ConnectionString = string.Format("Data Source={0};Version=3;", db);

            try
            {
                #region Database Process

                using (SqliteConnection sqlConnection = new SqliteConnection(ConnectionString))
                {
                    sqlConnection.Open();

                    using (SqliteCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.CommandText = sqlStatement;
                        sqlCommand.CommandType = System.Data.CommandType.Text;
                        sqlCommand.ExecuteNonQuery();
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Failed to insert into the database - reason = {0}", ex.Message);
            }
        }

        #endregion CREATE

        #region CREATE

                /// <summary>
        /// Insert a single Chat
        /// </summary>
        /// <param name="Chat"></param>
        public int InsertChat(string db,Comment chat)
        {
            // Stays 0 unless ExecuteNonQuery completes, so 0 means nothing was stored.
            int result = 0;
            string ConnectionString = string.Format("Data Source={0};Version=3;", db);

            try
            {
                #region InsertChat

                // _id is left to AUTOINCREMENT, and COMMENTERID is not set by this statement.
                string sqlQuery = "INSERT INTO " + TABLENAME + "(TASK_ID,COMMENT,CHTIME,ME,COMMENTER" +
                                                " ) VALUES (@taskId,@comment,@dateTime,@isMe,@commenterName)";

                #region Database Process

                using (SqliteConnection sqlConnection = new SqliteConnection(ConnectionString))
                {
                    sqlConnection.Open();

                    using (SqliteCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.CommandText = sqlQuery;
                        sqlCommand.CommandType = System.Data.CommandType.Text;
                        // Each null field is stored as an empty string, so rows written here never
                        // hold NULL in these five columns.
                        sqlCommand.Parameters.AddWithValue("@taskId", chat.taskId ?? "");
                        sqlCommand.Parameters.AddWithValue("@comment", chat.comment ?? "");
                        sqlCommand.Parameters.AddWithValue("@dateTime", chat.dateTime ?? "");
                        sqlCommand.Parameters.AddWithValue("@isMe", chat.isMe ?? "");
                        sqlCommand.Parameters.AddWithValue("@commenterName", chat.commenterName ?? "");
                        // Number of rows affected, which is 1 for a successful single-row insert.
                        result = sqlCommand.ExecuteNonQuery();
                    }
                }

                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Failed to select from the database - reason = {0}", ex.Message);
            }

            return result;
        }


        /// <summary>
        /// Returns every comment whose TASK_ID equals taskId, in the order SQLite yields them,
        /// since the query has no ORDER BY. A null taskId is sent as "", which matches rows that
        /// InsertChat wrote with a null task id.
        /// </summary>
        public List<Comment> GetChatThread(string db, string taskId)
        {
            string ConnectionString = string.Format("Data Source={0};Version=3;", db);

            List<Comment> lstChat = new List<Comment>();

            try
            {
                #region GetChatThread

                string sqlQuery = "SELECT _id,TASK_ID,COMMENT,CHTIME,ME,COMMENTER FROM " + TABLENAME + " WHERE TASK_ID = @taskId";

                Comment chat = null;

                #region Database Process

                using (SqliteConnection sqlConnection = new SqliteConnection(ConnectionString))
                {
                    sqlConnection.Open();

                    using (SqliteCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.CommandText = sqlQuery;
                        sqlCommand.CommandType = System.Data.CommandType.Text;
                        sqlCommand.Parameters.AddWithValue("@taskId", taskId ?? "");

                        // Rows are read one at a time while the connection is still open inside
                        // the using block.
                        SqliteDataReader recordSet = sqlCommand.ExecuteReader();
                        while (recordSet.Read())
                        {
                            chat = new Comment();

                            if (chat != null && lstChat != null)
                            {
                                chat.taskId = recordSet["TASK_ID"].ToString();
                                chat.comment = recordSet["COMMENT"].ToString();
                                chat.dateTime = recordSet["CHTIME"].ToString();
                                // ME is checked for NULL explicitly, so rows written outside
                                // InsertChat still yield "" instead of a null field.
                                chat.isMe = (recordSet["ME"] == DBNull.Value) ? "" : recordSet["ME"].ToString();
                                chat.commenterName = recordSet ["COMMENTER"].ToString ();
                                lstChat.Add(chat);
                            }
                        }
                    }
                }

                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Failed to select from the database - reason = {0}", ex.Message);
            }

            // Empty when no row matches the task or when the query failed before the first row.
            return lstChat;
        }

        #endregion CREATE


    }
}
