/*
 * Prepares the local SQLite database. CreateDB turns a name into a file path under the user's
 * personal folder and creates an empty file there if none exists. CreateAllTables then asks each
 * table's DAO to create its table, passing true for the IF NOT EXISTS option.
 */
using App4.TrackViewShared.Model;
using App4.Utils;
using Mono.Data.Sqlite;
using System;
using System.Linq;
using System.IO;

namespace App4.Dao
{
    public class DaoMaster
    {
        public static string CreateDB(string db){

            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
               // For db "track" the path is the personal folder joined with "track.db"; the same
               // path is returned whether or not the file had to be created.
               string path = Path.Combine(folder, db + ".db");

               if (!System.IO.File.Exists(path))
               {
                   // path here is the file path for the local database
                   // This is used to create a new db file from sqlite
                   SqliteConnection.CreateFile(path);
                   return path;
               }
               else
               {
                   // dbase file exists 
                   return path;
               }

        }

        public static void CreateAllTables(string db)
        {
            GPSLocationDao.CreateTable(db, true);
            MobileStatusDao.CreateTable(db, true);
            ValidateMobileDao.CreateTable(db, true);
            TaskTodayDao.CreateTable(db, true);
            TaskNextSevenDao.CreateTable(db, true);
            TaskNextThirtyDao.CreateTable(db, true);
            TaskLastThirty.CreateTable(db, true);
            ChatDao.CreateTable(db, true);
            CommonChatDao.CreateTable(db, true);
        }

      
    }
}
