/*
 * Holds one task comment as six string properties, with no database code of its own.
 */
using Mono.Data;
using Mono.Data.Sqlite;
using App4.TrackViewShared.Model;
using App4.Utils;

namespace App4.Dao
{
    public class TaskChat
    {
        public string TaskId { get; set; }
        public string CommenterId { get; set; }
        public string CommenterName { get; set; }
        public string ChTime { get; set; }
        public string IsMe { get; set; }
        public string Comment { get; set; }
    }
}
