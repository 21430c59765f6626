/*
 * Exercises the DAO classes against a real SQLite file. Each test instance makes its own database
 * through DaoMaster.CreateDB, builds all tables in the constructor and deletes the file in
 * Dispose, so no rows carry over between tests. The task DAOs for four date windows share one
 * theory through dynamic calls, and a further test checks that the windows keep separate rows and
 * filter by scope and stage. GPS locations, mobile status, mobile validation and the two chat
 * stores are each written and read back, with the purge, update and delete steps they offer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App4.Dao;
using App4.TrackViewShared.Model;
using App4.Utils;
using TrackViewShared.Model;
using Xunit;

namespace App4.Tests.Dao
{
    /// <summary>Each test works on its own SQLite file, made and filled with tables by DaoMaster.</summary>
    public class DaoTests : IDisposable
    {
        /// <summary>
        /// The Guid's "N" form is 32 hex digits with no hyphens, so every instance gets a distinct
        /// file; the returned path is what each DAO call and Dispose use.
        /// </summary>
        readonly string db = DaoMaster.CreateDB("dao-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Tables must exist before any DAO call; this runs once per test because xUnit builds one
        /// instance per test.
        /// </summary>
        public DaoTests() => DaoMaster.CreateAllTables(db);

        /// <summary>
        /// File.Delete raises no error when the file is already gone.
        /// </summary>
        public void Dispose() => File.Delete(db);

        /// <summary>
        /// Only id, name, scope (taskScopeId) and stage (taskListId) vary; scope and stage are the
        /// filters GetTasks takes later.
        /// </summary>
        static PersonnelTsk Task(long id, string name, long scope, long stage) =>
            new PersonnelTsk { taskId = id, taskName = name, taskScopeId = scope, taskListId = stage, lat = 12.5, lon = 77.25, taskStatus = "O" };

        /// <summary>
        /// Four DAO types, so the theory runs four times.
        /// </summary>
        public static TheoryData<Type> TaskWindows => new TheoryData<Type> { typeof(TaskTodayDao), typeof(TaskNextSevenDao), typeof(TaskNextThirtyDao), typeof(TaskLastThirty) };

        [Theory, MemberData(nameof(TaskWindows))]
        public void TaskDaoStoresAndReadsBackTasks(Type window)
        {
            // dynamic binds the calls at run time, letting the same body call InsertTask and
            // GetTasks on each window type without a shared type.
            dynamic dao = Activator.CreateInstance(window);
            // InsertTask answers the number of rows it added: 1 for a new id.
            Assert.Equal(1, (int)dao.InsertTask(db, Task(7, "Deliver", 2, 5)));
            // Two empty strings mean no scope and no stage filter.
            PersonnelTsk stored = Assert.Single((List<PersonnelTsk>)dao.GetTasks(db, "", ""));
            Assert.Equal(("Deliver", 12.5, 5L), (stored.taskName, stored.lat, stored.taskListId));
            Assert.Equal("Deliver", Assert.Single((List<PTask>)dao.GetTasksByTaskId(db, "7")).taskName);
        }

        [Fact]
        public void EachDateWindowKeepsItsOwnTasksOnceEachAndFiltersByScopeAndStage()
        {
            var today = new TaskTodayDao();
            today.InsertTask(db, Task(1, "Today", 2, 5));
            new TaskNextSevenDao().InsertTask(db, Task(2, "Week", 2, 5));
            // A second insert of id 1 answers 0, yet the read-back below has one "Today moved"
            // row, so the stored row is replaced, not duplicated.
            Assert.Equal(0, today.InsertTask(db, Task(1, "Today moved", 3, 5)));
            today.InsertTask(db, Task(3, "Other", 2, 6));

            Assert.Equal(new[] { "Today moved", "Other" }, today.GetTasks(db, "", "").Select(t => t.taskName));
            Assert.Equal("Week", Assert.Single(new TaskNextSevenDao().GetTasks(db, "", "")).taskName);
            // A window with no rows answers null, not an empty list.
            Assert.Null(new TaskNextThirtyDao().GetTasks(db, "", ""));
            Assert.Null(new TaskLastThirty().GetTasks(db, "", ""));
            // Scope "" and stage "5": "Today moved" has stage 5, "Other" has 6, so one row.
            Assert.Equal("Today moved", Assert.Single(today.GetTasks(db, "", "5")).taskName);
            Assert.Equal("Other", Assert.Single(today.GetTasks(db, "2", "6")).taskName);
            // Scope 3 with stage 6 matches neither row ("Today moved" is scope 3 but stage 5),
            // giving null.
            Assert.Null(today.GetTasks(db, "3", "6"));
        }

        [Fact]
        public void GpsLocationsAreStoredMarkedAndTheNewestReadBack()
        {
            var dao = new GPSLocationDao();
            // Times are epoch milliseconds, so the first fix is 60000 ms, one minute, older.
            long now = GeneralUtil.ToEpochTime(DateTime.Now);
            dao.InsertLocation(db, new GPSLocation { UserId = "kk", Lattitude = "12.9", Longitude = "77.6", Status = "N", Time = now - 60000, Source = "N" });
            dao.InsertLocation(db, new GPSLocation { UserId = "kk", Lattitude = "13.0", Longitude = "77.7", Status = "N", Time = now, Source = "G", Cid = "17" });

            var pending = dao.GetLocationForUpdate(db, "N");
            Assert.Equal(new[] { "12.9", "13.0" }, pending.Select(l => l.Lattitude));
            Assert.Equal("17", pending[1].Cid);
            pending[0].Status = "S";
            // UpdateLocationStatus answers 1 changed row and saves the new status, so only the
            // newer fix stays pending.
            Assert.Equal(1, dao.UpdateLocationStatus(db, pending[0]));
            Assert.Equal("13.0", Assert.Single(dao.GetLocationForUpdate(db, "N")).Lattitude);
            Assert.Equal(("13.0", now, "G"), (dao.GetRecentLocation(db).Lattitude, dao.GetRecentLocation(db).Time, dao.GetRecentLocation(db).Source));
        }

        [Fact]
        public void ReadingTheRecentLocationPurgesFixesFromBeforeThreeHoursBeforeMidnight()
        {
            var dao = new GPSLocationDao();
            long midnight = GeneralUtil.ToEpochTime(DateTime.Today);
            // 10800000 ms is three hours, so the limit is 21:00 of the day before; the first fix
            // is 1 ms older than that and is purged, the second sits exactly on it and stays.
            dao.InsertLocation(db, new GPSLocation { Lattitude = "1", Longitude = "1", Status = "N", Time = midnight - 10800000 - 1 });
            dao.InsertLocation(db, new GPSLocation { Lattitude = "2", Longitude = "2", Status = "N", Time = midnight - 10800000 });

            Assert.Equal("2", dao.GetRecentLocation(db).Lattitude);
            // The purge deletes rows, since the pending list also has only the second fix.
            Assert.Equal("2", Assert.Single(dao.GetLocationForUpdate(db, "N")).Lattitude);
        }

        [Fact]
        public void MobileStatusIsStoredReadAndCleared()
        {
            var dao = new MobileStatusDao();
            dao.SaveMobileStatus(db, new MobileStatus { IMEI = "356938035643809", GPRS = 1, GPRSTime = 1700000000000, SW = 0, SWTime = 1700000001000 });
            var stored = Assert.Single(dao.GetLatestMobileStatusRecords(db));
            Assert.Equal(("356938035643809", 1, 1700000000000L, 1700000001000L), (stored.IMEI, stored.GPRS, stored.GPRSTime, stored.SWTime));
            dao.DeleteAll(db);
            // After DeleteAll the read answers an empty list, not null.
            Assert.Empty(dao.GetLatestMobileStatusRecords(db));
        }

        [Fact]
        public void MobileValidationIsStoredAndUpdated()
        {
            var dao = new ValidateMobileDao();
            dao.SaveMobileValidState(db, new ValidateMobile { Valid = 1, LastCheckedDate = "2024-05-01" });
            Assert.Equal((1, "2024-05-01"), (dao.GetLatestMobileValidRecords(db).Valid, dao.GetLatestMobileValidRecords(db).LastCheckedDate));
            // The update takes the flag and date directly and changes the one stored record.
            dao.UpdateMobileValidStatus(db, 0, "2024-05-02");
            Assert.Equal((0, "2024-05-02"), (dao.GetLatestMobileValidRecords(db).Valid, dao.GetLatestMobileValidRecords(db).LastCheckedDate));
        }

        [Fact]
        public void TaskChatIsKeptPerTask()
        {
            var dao = new ChatDao();
            dao.InsertChat(db, new Comment { taskId = "7", comment = "On my way", dateTime = "10:00", isMe = "Y", commenterName = "Asha" });
            dao.InsertChat(db, new Comment { taskId = "8", comment = "Done", dateTime = "11:00", isMe = "N", commenterName = "Ravi" });
            // The thread is filtered by task id, so the comment on task 8 is left out.
            var thread = Assert.Single(dao.GetChatThread(db, "7"));
            Assert.Equal(("On my way", "10:00", "Y", "Asha"), (thread.comment, thread.dateTime, thread.isMe, thread.commenterName));
        }

        [Fact]
        public void CommonChatIsStoredReadAndCleared()
        {
            var dao = new CommonChatDao();
            dao.InsertChat(db, new Chat { message = "Hello all", date_time = "09:30", isMe = "Y", sender_name = "Asha" });
            // Common chat has no task key; every stored message is read.
            var chat = Assert.Single(dao.GetChatThread(db));
            Assert.Equal(("Hello all", "09:30", "Y", "Asha"), (chat.message, chat.date_time, chat.isMe, chat.sender_name));
            dao.DeleteAll(db);
            Assert.Empty(dao.GetChatThread(db));
        }
    }
}
