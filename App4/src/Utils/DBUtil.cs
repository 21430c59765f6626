using System;
using App4.Dao;

namespace App4.Utils
{
    /// <summary>
    /// Holds the path of the app's local SQLite file, made with all its tables on first use.
    /// </summary>
    public class DBUtil
    {
        static DBUtil instance;

        public string DB { get; private set; }

        public static DBUtil GetInstance()
        {
            if (instance == null)
            {
                // DaoMaster puts the file in the personal folder, which Android always provides;
                // elsewhere it may not exist yet.
                Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
                instance = new DBUtil { DB = DaoMaster.CreateDB("TrackView") };
                DaoMaster.CreateAllTables(instance.DB);
            }
            return instance;
        }
    }
}
