/*
 * Stores chat messages in a local SQLite table named COMMON_CHAT and reads them back as Chat
 * objects. Each method builds a connection string from the db argument, opens its own connection,
 * runs one statement and disposes the connection, so calls share no state beyond the database
 * file. CreateTable must have run on a database before InsertChat, GetChatThread or DeleteAll can
 * succeed. Until then their statements fail, and every method except DeleteAll catches that
 * failure and returns a default result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Mono.Data;
using Mono.Data.Sqlite;
using App4.TrackViewShared.Model;
using App4.Utils;

namespace App4.Dao{
    public class CommonChatDao
    {
        /// <summary>
        /// Table name used by the insert, select and delete statements; CreateTable spells the same
        /// name out in its own SQL, so both must change together.
        /// </summary>
        private static readonly string TABLENAME = "COMMON_CHAT";

        public static void CreateTable(string db, bool ifNotExists)
        {
            // With ifNotExists false, an existing table makes the CREATE fail, and the catch below
            // keeps that exception from reaching the caller.
            string ifnotexists = (ifNotExists == true) ? "IF NOT EXISTS " : "";

            // _id is filled by AUTOINCREMENT; every other column is TEXT without NOT NULL, so an
            // insert may leave columns out.
            string dbquery = "CREATE TABLE " + ifnotexists + "'COMMON_CHAT' " +
                "('_id' INTEGER PRIMARY KEY AUTOINCREMENT," +
                "'CHAT_ID' TEXT," +
                "'MESSAGE' TEXT," +
                "'CHTIME' TEXT," +
                "'ME' TEXT," +
                "'SENDER_ID' TEXT," +
                "'SENDER_NAME' TEXT);";

            // db goes straight into Data Source, so it is the path of the database file, such as
            // the one DaoMaster.CreateDB returns.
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
        /// Adds one message row and returns what ExecuteNonQuery reports, the number of rows
        /// inserted: 1 on success, or 0 when an exception was caught. It is not the new _id.
        /// </summary>
        public int InsertChat(string db, Chat chat)
        {

            int id = 0;

            String dbPath =
                String.Format("Data Source={0};Version=3;", db);


            try
            {

                // CHAT_ID and SENDER_ID are not in this column list, so they stay NULL for rows
                // added here.
                String query = "INSERT INTO " + TABLENAME + "(" +
                    "MESSAGE," +
                    "CHTIME," +
                    "ME," +
                    "SENDER_NAME" +
                    ") VALUES (@message,@chtime,@me,@senderName)";

                using (SqliteConnection connection =
                        new SqliteConnection(dbPath))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;
                        // Null fields are stored as empty strings, so GetChatThread reads them
                        // back as "" rather than as NULL.
                        command.Parameters.AddWithValue("@message", chat.message ?? "");
                        command.Parameters.AddWithValue("@chtime", chat.date_time ?? "");
                        command.Parameters.AddWithValue("@me", chat.isMe ?? "");
                        command.Parameters.AddWithValue("@senderName", chat.sender_name ?? "");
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
        /// Reads every row of COMMON_CHAT into a list. There is no ORDER BY, so the order is
        /// whatever SQLite returns. If reading fails part way, the rows already added are still
        /// returned; a failure before the first row gives an empty list, not null.
        /// </summary>
        public List<Chat> GetChatThread(string db)
        {

            String dbPath =
                   String.Format("Data Source={0};Version=3;", db);

            List<Chat> list = new List<Chat>();
            try
            {

                String dbquery = "SELECT _id,MESSAGE,CHTIME,ME,SENDER_NAME FROM " + TABLENAME;
                Chat c = null;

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
                            c = new Chat();

                            if (c != null && list != null)
                            {
                                // DBNull.ToString() yields an empty string, so NULL MESSAGE,
                                // CHTIME and SENDER_NAME values also come back as "", matching the
                                // explicit check made for ME.
                                c.message = rd["MESSAGE"].ToString();
                                c.date_time = rd["CHTIME"].ToString();
                                c.isMe = (rd["ME"] == DBNull.Value) ? "" : rd["ME"].ToString();
                                c.sender_name = rd["SENDER_NAME"].ToString();
                                list.Add(c);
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
        /// Removes every chat row but keeps the table. Unlike the other methods in this class, it
        /// rethrows a failure, so the caller sees the exception.
        /// </summary>
        public void DeleteAll(string db)
        {

            String dbPath =
                   String.Format("Data Source={0};Version=3;", db);


            try
            {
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
                // A bare throw keeps the original exception and its stack trace.
                throw;
            }

        }
    }
}
