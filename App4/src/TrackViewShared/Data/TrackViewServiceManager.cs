/*
 * Gives the app one object for reaching an ITrackViewRestService. The constructor captures the
 * service, and each method hands its arguments to a service member of the same or nearly the same
 * name. Person-side calls identify the caller by a string trackerId, and admin-side calls use a
 * long userId. The offline calls return plain lists instead of tasks. The service reference is the
 * only state, so the one ordering rule is to construct the manager before calling anything on it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TrackViewShared.Data;
using TrackViewShared.Model;

using Android.OS;
using Android.Content;
using Android.App;
using TrackViewShared;
using Android.Graphics;

using Java.IO;
using Android.Net;
using Android.Widget;

using App4.TrackViewShared.Model;
using App4.Utils;
namespace TrackViewShared.Data
{
	/// <summary>
	/// Thin facade over ITrackViewRestService: every method forwards its arguments unchanged and
	/// returns the service's own task or list, so any result, exception or fault comes from the
	/// injected service and nothing here catches, retries or converts it.
	/// </summary>
	public class TrackViewServiceManager
	{	
		/// <summary>
		/// The field is assigned only in the constructor and read by every method, so all calls on
		/// one manager reach the same service instance.
		/// </summary>
		ITrackViewRestService trackViewService;

		/// <summary>
		/// The service is stored without a null check, so passing null only fails later, on the
		/// first call to any forwarding method.
		/// </summary>
		public TrackViewServiceManager (ITrackViewRestService service)
		{
			// Nothing is wrapped or copied here, so whatever configuration the injected service
			// carries applies unchanged to every later call.
			trackViewService = service;

		}
		/// <summary>
		/// The wrapper name is singular, but it calls the service's plural SaveLocationsAsync. A
		/// search for one name will not find the other.
		/// </summary>
		public Task<String> SaveLocationAsync(string locXML){
			
			return trackViewService.SaveLocationsAsync (locXML);

		}
		public Task<String> SaveMobileStatusAsync(string mobXML){

			// The status XML is forwarded as an opaque string. Building and escaping it is the
			// caller's job.
			return trackViewService.SaveMobileStatusAsync (mobXML);

		}
		/// <summary>
		/// Despite the missing Async suffix, this returns a Task that callers must await. The
		/// second argument is named db, not dbUrl, and goes second.
		/// </summary>
		public Task<String> ValidateMobile(string trackerId,string db)
		{
			return trackViewService.ValidateMobileAsync (trackerId, db);
		}
		/// <summary>
		/// All five arguments are strings in the order name, mobile, isd, imei, fforceid. Swapping
		/// any two still compiles, so callers must match this order exactly.
		/// </summary>
		public Task<String> JoinFieldForceAsync(String name,String mobile,String isd,String imei,String fforceid)
		{
			return trackViewService.JoinFieldForceAsync(name, mobile, isd, imei, fforceid);
		}

		/// <summary>
		/// Callers pass the language code before the database URL here, while most other methods
		/// put dbUrl first; the order must match the service signature exactly because both are
		/// strings and a swap still compiles.
		/// </summary>
		public  Task<List<Country>> GetCountryList(string lan, string dbUrl)
		{
			return trackViewService.GetCountryList (lan, dbUrl);
		}
		/// <summary>
		/// The person-side call takes a trailing db argument besides dbUrl, while
		/// GetRecentPersonnelTasksbyUserId takes none; both strings are passed straight through in
		/// the same position.
		/// </summary>
		public Task<RecentPersonnelTask> GetRecentPersonnelTasks(string dbUrl, string trackerId, string taskdate, int scopeId, string taskStageId, string taskStatus, string db)
		{
			// Here scopeId is an int, while CreatePersonTask and CreatePersonTaskAdmin take
			// scopeId as a long. A long value must be cast before being passed here.
			return trackViewService.GetRecentPersonnelTasks (dbUrl, trackerId, taskdate, scopeId, taskStageId, taskStatus, db);
		}

		/// <summary>
		/// The long taskId cannot be confused with the strings. However, trackerId and taskStatus
		/// are both strings, so swapping them compiles.
		/// </summary>
		public Task<string> UpdatePersonnelTaskStatus(string dbUrl, long taskId, string trackerId, string taskStatus)
		{
			return trackViewService.UpdatePersonnelTaskStatus (dbUrl, taskId, trackerId, taskStatus);
		}

		public Task<List<TaskStage>> GetPersonnelTaskStages(string dbUrl, string trackerId)
		{
			// Keyed by trackerId. The admin equivalent is GetPersonnelTaskStagesByUserId, which
			// takes a long userId instead.
			return trackViewService.GetPersonnelTaskStages (dbUrl, trackerId);
		}

		/// <summary>
		/// A single taskId still yields a List, so callers must handle an empty list or several
		/// entries rather than assume exactly one.
		/// </summary>
		public Task<List<PTask>> GetTasksById(string dbUrl, long taskId, string trackerId)
		{
			return trackViewService.GetTasksById (dbUrl, taskId, trackerId);
		}
		/// <summary>
		/// Here taskListId is a string, whereas DeleteStageAdmin and UpdateStageAdmin take
		/// taskListId as a long. A numeric stage id like 12 must be passed as "12" here.
		/// </summary>
		public Task<String> UpdatePersonTaskStage(string dbUrl, long taskid, string trackerId, string taskListId)
		{
			return trackViewService.UpdatePersonTaskStage(dbUrl, taskid, trackerId, taskListId);
		}
			
		/// <summary>
		/// The TimeZone type is fully qualified because the file also imports System, which has its
		/// own TimeZone class, so the bare name would be ambiguous. The argument order is lan then
		/// dbUrl, as in GetCountryList.
		/// </summary>
		public Task<List<App4.TrackViewShared.Model.TimeZone>> GetTimeZoneList(string lan, string dbUrl)
		{
			return trackViewService.GetTimeZoneList (lan, dbUrl);
		}

		/// <summary>
		/// The name matches the service member letter for letter, and the ByUserId variant keeps
		/// the same spelling. Renaming one side breaks the build.
		/// </summary>
		public Task<List<WayPoint>> GetPersonWayPoits(string dbUrl, string trackerId)
		{
			return trackViewService.GetPersonWayPoits (dbUrl, trackerId);
		}

		/// <summary>
		/// The datetime is passed as a string, so its format is whatever the service accepts.
		/// scopeId and taskTypeId are adjacent longs, so exchanging them compiles silently.
		/// </summary>
		public Task<String> CreatePersonTask(string dbUrl,  string trackerId,  string taskdesc,  string datetime, long waypointId,  string priority, long scopeId, long taskTypeId, string taskFullDesc)
		{
			return trackViewService.CreatePersonTask (dbUrl, trackerId, taskdesc, datetime, waypointId, priority, scopeId, taskTypeId, taskFullDesc);
		}

		/// <summary>
		/// Waypoint types come back as WayPoint objects, the same type that GetPersonWayPoits
		/// returns for actual waypoints.
		/// </summary>
		public Task<List<WayPoint>> GetPersonWayPointTypes(string dbUrl, string trackerId)
		{
			return trackViewService.GetPersonWayPointTypes (dbUrl, trackerId);
		}

		/// <summary>
		/// Latitude and longitude are adjacent doubles, so passing them in the wrong order
		/// compiles. The int buffer and long poitypeid follow them.
		/// </summary>
		public Task<String> CreatePersonWayPoint(string dbUrl,  string trackerId,  string waypointname,  double lat,  double lon,  int buffer, long poitypeid)
		{
			return trackViewService.CreatePersonWayPoint (dbUrl, trackerId, waypointname, lat, lon, buffer, poitypeid);
		}

		/// <summary>
		/// Takes taskId before trackerId. AddPersonTaskComment takes trackerId before taskId.
		/// Because one is long and one is string, a swapped call fails to compile rather than
		/// misbehaving.
		/// </summary>
		public Task<List<Comment>> GetPersonTaskCommentList(string dbUrl, long taskId, string trackerId)
		{
			return trackViewService.GetPersonTaskCommentList (dbUrl, taskId, trackerId);
		}
		public Task<String> AddPersonTaskComment(string dbUrl, string trackerId, long taskId, string comment)
		{
			// The comment text is the last string argument and is forwarded as given.
			return trackViewService.AddPersonTaskComment (dbUrl, trackerId, taskId, comment);
		}

		/// <summary>
		/// The date and the scope and stage filters are passed as strings in this order; since all
		/// are strings the compiler cannot catch a reordering.
		/// </summary>
		public Task<List<PersonnelTsk>> GetNextWeekTaskList(string dbUrl , string trackerId, string dateTime, string taskScopeId, string taskStageId , string db)
		{
			return trackViewService.GetNextWeekTaskList (dbUrl, trackerId, dateTime, taskScopeId, taskStageId, db);
		}

		/// <param name="dbUrl">DB ur.</param>
		/// <param name="taskId">Task Id</param>
		/// <param name="imageId">Image order Id</param>
		/// <param name="bitmap">Bitmap image</param>

		public Task<String> UploadBitmapAsync(string dbUrl, long taskId, long imageId, Bitmap bitmap)
		{
			// The Bitmap reference is handed straight on. Nothing in this class recycles or
			// disposes it, so its lifetime is managed outside this method.
			return trackViewService.UploadBitmapAsync (dbUrl, taskId, imageId, bitmap);
		}

		/// <summary>
		/// currPwd and newPwd are adjacent strings, so reversing them compiles and would send the
		/// new password as the current one.
		/// </summary>
		public Task<string> UpdateAdminPassword(string dbUrl,long userId, string currPwd, string newPwd)
		{
			return trackViewService.UpdateAdminPassword (dbUrl, userId, currPwd, newPwd);
		}
		/// <summary>
		/// Takes dbUrl last, unlike most methods here. The int ostype is forwarded untouched.
		/// </summary>
		public Task<string> UpldatePushNotificationKey(string trackerId,int ostype, string key, string dbUrl)
		{
			return trackViewService.UpldatePushNotificationKey (trackerId,ostype, key, dbUrl);
		}


		/// <summary>
		/// Same argument shape as UpldatePushNotificationKey, so the same key and ostype pair
		/// passed to both registers and then removes it, as far as this class is concerned.
		/// </summary>
		public Task<string> RemovePushNotificationKey(string trackerId,int ostype, string key, string dbUrl)
		{
			return trackViewService.RemovePushNotificationKey (trackerId,ostype, key, dbUrl);
		}

		/// <summary>
		/// Shares its exact parameter list with GetNextWeekTaskList and GetLastThirtyDaysTaskList.
		/// Only the method chosen decides the date range.
		/// </summary>
		public Task<List<PersonnelTsk>> GetNextThirtyDaysTaskList(string dbUrl , string trackerId, string dateTime, string taskScopeId, string taskStageId , string db)
		{
			return trackViewService.GetNextThirtyDaysTaskList (dbUrl, trackerId, dateTime, taskScopeId, taskStageId, db);
		}

		/// <summary>
		/// The trailing db argument is passed through just as in the next-week and next-thirty-days
		/// variants.
		/// </summary>
		public Task<List<PersonnelTsk>> GetLastThirtyDaysTaskList(string dbUrl , string trackerId, string dateTime, string taskScopeId, string taskStageId, string db)
		{
			return trackViewService.GetLastThirtyDaysTaskList (dbUrl, trackerId, dateTime, taskScopeId, taskStageId, db);
		}

		/// <summary>
		/// Argument order differs from its neighbours here: trackerId comes before dbUrl, and the
		/// same is true of GetAllTaskAttachedForms with taskId first.
		/// </summary>
		public Task<List<PersonForm>> GetAllCreatedForms(string trackerId, string dbUrl)
		{
			return trackViewService.GetAllCreatedForms (trackerId, dbUrl);
		}

		public Task<List<PersonForm>> GetAllTaskAttachedForms(long taskId, string dbUrl)
		{
			return trackViewService.GetAllTaskAttachedForms (taskId, dbUrl);
		}

		/// <summary>
		/// Returns a ReturnStatusMessage object rather than the plain string most creation calls
		/// return. dbUrl is the last of its seven arguments.
		/// </summary>
		public Task<ReturnStatusMessage>  CreateProfile(long userId,string trackerId, string fname, string lname, string isd, string mobile, string dbUrl)
		{
			return trackViewService.CreateProfile (userId, trackerId, fname, lname, isd, mobile, dbUrl);
		}

		/// <summary>
		/// Both this method and GetSavedFormDetailByFormId take a string and a long. Calling the
		/// wrong one with an attachment id versus a form id compiles and silently asks for a
		/// different record.
		/// </summary>
		public Task<PersonForm> GetSavedFormDetail(string dbUrl, long taskAttachmentId)
		{
			return trackViewService.GetSavedFormDetail (dbUrl, taskAttachmentId);
		}

		/// <summary>
		/// formId and taskId are adjacent longs, so exchanging them compiles. formXml is forwarded
		/// as raw text.
		/// </summary>
		public Task<String> AttachFormToTask(string dbUrl, long formId, long taskId, string formXml,string trackerId)
		{
			return trackViewService.AttachFormToTask (dbUrl, formId, taskId, formXml,trackerId);
		}

		public Task<PersonForm> GetSavedFormDetailByFormId(string dbUrl, long formId)
		{
			return trackViewService.GetSavedFormDetailByFormId (dbUrl, formId);
		}

		/// <summary>
		/// To submit the leave form entered through form
		/// </summary>
		/// <returns>The leave form.</returns>
		/// <param name="dbUrl">Database URL</param>
		/// <param name="imei">Unique device id</param>
		/// <param name="purpose">leave purpose</param>
		/// <param name="startDate">Leave start date</param>
		/// <param name="endDate">Leave end date</param>
		public Task<String> SubmitLeaveForm(string dbUrl, string imei, string purpose, string startDate, string endDate)
		{
			// The dates are passed as strings, so this class does not check that startDate
			// precedes endDate.
			return trackViewService.SubmitLeaveForm (dbUrl, imei, purpose, startDate, endDate);
		}

		/// <summary>
		/// For Edit attached form to the task
		/// </summary>
		/// <returns>string</returns>
		/// <param name="taskAttachmentId">long</param>
		/// <param name="formXml">string</param>
		/// <param name="dburl">string</param>
		public Task<String> EditAttachFormToTask(long taskAttachmentId, string formXml, string dburl)
		{
			// Places dburl last, after the attachment id and the XML, unlike AttachFormToTask,
			// which puts dbUrl first.
			return trackViewService.EditAttachFormToTask (taskAttachmentId, formXml, dburl);
		}

		public Task<string> UpdateTaskReadStatus(string dbUrl, long userId, long taskId)
		{
			// userId and taskId are both long and adjacent, so their order must match the service
			// exactly.
			return trackViewService.UpdateTaskReadStatus (dbUrl, userId, taskId);
		}

		// Offline Data

		public List<PersonnelTsk> GetNextWeekTaskListOffline(string db , string taskScopeId, string taskStageId)
		{
			// The offline methods return List directly rather than Task, so the call finishes on
			// the caller's thread before returning. They take db rather than dbUrl.
			return trackViewService.GetNextWeekTaskListOffline (db, taskScopeId, taskStageId);
		}

		public List<PersonnelTsk> GetNext30daysTaskListOffline(string db , string taskScopeId, string taskStageId)
		{
			// Same shape as the other offline task-list calls. Only the method name selects the
			// range.
			return trackViewService.GetNext30daysTaskListOffline (db, taskScopeId, taskStageId);
		}

		public List<PersonnelTsk> GetLast30daysTaskListOffline(string db , string taskScopeId, string taskStageId)
		{
			return trackViewService.GetLast30daysTaskListOffline (db, taskScopeId, taskStageId);
		}

		public Task<String> ValidateTrackId(string trackerId)
		{
			// The only validation call that takes no database argument, just the trackerId.
			return trackViewService.ValidateTrackId (trackerId);
		}

		/// <param name="dbUrl">DB ur.</param>
		/// <param name="taskId">Task Id</param>
		/// <param name="imageId">Image order Id</param>
		/// <param name="bitmap">Bitmap image</param>

		public Task<String> UploadTaskAttachBitmapAsync(string fileNameOriginal, string dbUrl, long taskAttachId, long imageId, Bitmap bitmap)
		{
			// fileNameOriginal comes first, before dbUrl. taskAttachId and imageId are adjacent
			// longs, so their order must match.
			return trackViewService.UploadTaskAttachBitmapAsync (fileNameOriginal, dbUrl, taskAttachId, imageId, bitmap);
		}
		/// <summary>
		/// The ImageManager is handed through to the service as is; this class does no caching or
		/// scaling itself, and width and height are forwarded unchecked.
		/// </summary>
		public Task<Bitmap> GetTaskAttachImage(string dbUrl, string imageId, int width, int height , ImageManager imgManager)
		{

			return trackViewService.GetTaskAttachImage(dbUrl, imageId, width, height, imgManager);
		}
		/// <summary>
		/// Private and never called in this class; it returns raw bytes where GetTaskAttachImage
		/// returns a Bitmap.
		/// </summary>
		private Task<byte[]> GetPersonTaskImage(string dbUrl, string taskImageId, int width, int height)
		{

			return trackViewService.GetPersonTaskImage (dbUrl, taskImageId, width, height);
		}

		public Task<String> DeleteTaskAttachmentImage(string dbUrl, long taskAttachImageId)
		{
			// The attachment image id is a long here, while GetTaskAttachImage takes its imageId
			// as a string.
			return trackViewService.DeleteTaskAttachmentImage (dbUrl, taskAttachImageId);
		}

		public List<PTask> GetTodayTasksByIdOffline(string db, string taskId)
		{
			// In these offline by-id calls, taskId is a string, whereas the online GetTasksById
			// takes a long. A numeric id like 42 must be passed as "42".
			return trackViewService.GetTodayTasksByIdOffline (db, taskId);
		}
		public List<PTask> GetNextSevenTasksByIdOffline(string db, string taskId)
		{
			return trackViewService.GetNextSevenTasksByIdOffline (db, taskId);
		}
		public List<PTask> GetNextThirtyTasksByIdOffline(string db, string taskId)
		{
			return trackViewService.GetNextThirtyTasksByIdOffline (db, taskId);
		}
		public List<PTask> GetLastThirtyTasksByIdOffline(string db, string taskId)
		{
			return trackViewService.GetLastThirtyTasksByIdOffline (db, taskId);
		}

		public List<PersonnelTsk> GetTodaysTaskOffline(string db , string taskScopeId, string taskStageId)
		{
			// Today's offline list uses the same db, scope and stage arguments as the other
			// offline list calls.
			return trackViewService.GetTodaysTaskOffline (db, taskScopeId, taskStageId);
		}

		public Task<List<LeaveList>>  GetLeaveList(string dbUrl, string trackerId)
		{
			// Lists leave entries by trackerId. DeleteLeaveItem and SubmitLeaveFormUpdate then
			// address a single entry by its long id.
			return trackViewService.GetLeaveList (dbUrl, trackerId);
		}

		public Task<string> DeleteLeaveItem(string dbUrl, long selectedleaveid)
		{
			return trackViewService.DeleteLeaveItem (dbUrl, selectedleaveid);
		}

		public Task<String> SubmitLeaveFormUpdate(string dbUrl, long leaveId, string reason, string fromDate, string toDate)
		{
			// Updates an existing leave by leaveId, whereas SubmitLeaveForm creates one keyed by
			// imei. fromDate and toDate are strings, as in that method.
			return trackViewService.SubmitLeaveFormUpdate (dbUrl, leaveId, reason, fromDate, toDate);
		}


		public Task<string> AddComment(string dbUrl, string trackerId, string message)
		{
			// The person-side comment call, keyed by trackerId. AddCommentAdmin is the admin form
			// keyed by a long userId.
			return trackViewService.AddComment (dbUrl, trackerId, message);
		}
		/// <summary>
		/// The offset and count page through messages; count is a long here but an int in
		/// GetMessageRecent.
		/// </summary>
		public Task<List<Chat>> GetMessage(string dbUrl, string trackerId, long offset, long count)
		{
			return trackViewService.GetMessage (dbUrl, trackerId, offset, count);
		}
		public Task<string>  AddCommentAdmin(string dbUrl, long userId, string message)
		{
			return trackViewService.AddCommentAdmin (dbUrl, userId, message);
		}
		/// <summary>
		/// Admin form of GetMessage. offset and count are both long, so swapping them compiles.
		/// </summary>
		public Task<List<Chat>> GetMessageAdmin(string dbUrl, long userId, long offset, long count)
		{
			return trackViewService.GetMessageAdmin (dbUrl, userId, offset, count);
		}
		/// <summary>
		/// Internal rather than public, so it is reachable only within this assembly, unlike its
		/// person-side counterpart GetMessageRecent.
		/// </summary>
		internal Task<List<Chat>> GetMessageRecentAdmin(string dbUrl, long userId, long count)
		{
			return trackViewService.GetMessageRecentAdmin (dbUrl, userId, count);
		}
		/// <summary>
		/// userId and chatid are both long but sit apart, with the message string between them.
		/// </summary>
		public Task<String> SendPushNotificationChatAdmin(string dbUrl, long userId, string message, long chatid)
		{
			return trackViewService.SendPushNotificationChatAdmin (dbUrl, userId, message, chatid);
		}

		/// <summary>
		/// The person-side counterpart takes a string trackerId in place of the long userId.
		/// </summary>
		public Task<String> SendPushNotificationChat(string dbUrl ,  string trackerId ,  string msg ,  long chatId)
		{
			return trackViewService.SendPushNotificationChat (dbUrl, trackerId, msg, chatId);
		}

		/// <summary>
		/// count is an int here. There is no offset, unlike GetMessage.
		/// </summary>
		public Task<List<Chat>> GetMessageRecent(string dbUrl, string trackerId, int count)
		{
			return trackViewService.GetMessageRecent (dbUrl, trackerId, count);
		}

		public Task<string> AddToActivityLog(string dbUrl ,   string trackerId , string msg)
		{
			return trackViewService.AddToActivityLog (dbUrl, trackerId, msg);
		}

		/// <summary>
		/// deviceInfo is a long, not a string, and sits between trackerId and msg.
		/// </summary>
		public Task<string> AddToDiagnosticsLog(string dbUrl ,   string trackerId ,   long deviceInfo , string msg)
		{
			return trackViewService.AddToDiagnosticsLog (dbUrl, trackerId, deviceInfo, msg);
		}

		/// <summary>
		/// The result is a string task. This class does not parse it into a number or a list.
		/// </summary>
		public Task<string> GetUnReadMsgs(string dbUrl, string trackerId)
		{
			return trackViewService.GetUnReadMsgs (dbUrl, trackerId);
		}

		public Task<string> m_GetAdminUnReadMessages(string dbUrl, long userId)
		{
			return trackViewService.m_GetAdminUnReadMessages (dbUrl, userId);
		}

		/// <summary>
		/// Takes no database URL, only credentials, so it can be called before any dbUrl is known.
		/// </summary>
		public Task<AdminUser> AdminLogin(string userName, string passWord)
		{
			return trackViewService.AdminLogin (userName, passWord);
		}
		/// <summary>
		/// countryId is an int while timeZoneId is a long. The remaining five arguments are
		/// strings, so their order must match exactly.
		/// </summary>
		public Task<AdminUser> AdminSignup(string fullName , string emailId , string password , string isdCode , string mobileNumber , int  countryId , long timeZoneId )
		{
			return trackViewService.AdminSignup (fullName, emailId, password, isdCode, mobileNumber, countryId, timeZoneId);
		}
		/// <summary>
		/// For example, GetPersonnel("u", 5) becomes service.GetPersonnel(5, "u").
		/// </summary>
		public Task<List<PersonnelList>> GetPersonnel(string dbUrl, long userId)
		{
			// The argument order flips here: this method takes dbUrl first, but the service's
			// GetPersonnel takes userId first, so the two must not be swapped when editing either
			// signature.
			return trackViewService.GetPersonnel (userId, dbUrl);
		}
		public Task<List<PersonSubscription>> GetPersonnelSubscrition(string dbUrl, long userId)
		{
			return trackViewService.GetPersonnelSubscrition (dbUrl, userId);
		}
		/// <summary>
		/// userId and subscriptionId are adjacent longs, followed by six strings and dbUrl last.
		/// Misordering the strings or the two longs compiles silently.
		/// </summary>
		public Task<ReturnStatusMessage> CreatePersonnel(long userId, long subscriptionId, string trackId, string firstName, string lastName, string gender, string isdCode, string mobile, string dbUrl)
		{
			return trackViewService.CreatePersonnel (userId, subscriptionId, trackId, firstName, lastName, gender, isdCode, mobile, dbUrl);
		}

		/// <summary>
		/// GetTaskSummary
		/// </summary>
		/// <param name="dbUrl">Database URL</param>
		/// <param name="userId">User ID</param>
		public Task<List<TaskSummary>> GetTaskSummary(string dbUrl, long userId)
		{
			return trackViewService.GetTaskSummary (dbUrl, userId);
		}
		/// <summary>
		/// The order differs from CreatePersonnel: subscriptionId comes after the names, groupId is
		/// added, and dbUrl stays last.
		/// </summary>
		public Task<string> UpdatePersonnel(long personId, string firstName, string lastName, long subscriptionId, string gender
			,long groupId, string trackId, string isdCode, string mobile, string dbUrl)
		{
			return trackViewService.UpdatePersonnel (personId, firstName, lastName, subscriptionId, gender, groupId, trackId, isdCode, mobile, dbUrl);
		}
		/// <summary>
		/// Same signature as UploadProfilePicBitmapAsync. Only the method chosen decides which
		/// upload the service performs.
		/// </summary>
		public Task<string> UploadPersonBitmapAsync(string fileNameOriginal, string dbUrl, long personId, Bitmap bitmap)
		{
			return trackViewService.UploadPersonBitmapAsync (fileNameOriginal, dbUrl, personId, bitmap);
		}
		/// <summary>
		/// colorCode is a plain string, forwarded without format checks.
		/// </summary>
		public Task<string> CreateAdminStage(string dbUrl, long userId, string stageName , string colorCode)
		{
			return trackViewService.CreateAdminStage (dbUrl, userId, stageName, colorCode);
		}

		/// <summary>
		/// The personIds value is a single string for several people, forwarded without parsing;
		/// its format is whatever the service expects.
		/// </summary>
		public Task<string> CreatePersonTaskAdmin(string dbUrl ,  long userId ,  string taskdesc ,  string datetime,  string personIds, long waypointId ,  string priority, long taskListId, string taskfullDesc, long scopeId)
		{
			return trackViewService.CreatePersonTaskAdmin (dbUrl, userId, taskdesc, datetime, personIds, waypointId, priority, taskListId, taskfullDesc, scopeId);
		}
		/// <summary>
		/// These ByUserId methods mirror the trackerId-keyed waypoint calls, taking a long userId
		/// in its place.
		/// </summary>
		public Task<List<WayPoint>> GetPersonWayPoitsByUserId(string dbUrl, long userId)
		{
			return trackViewService.GetPersonWayPoitsByUserId (dbUrl, userId);
		}

		public Task<List<WayPoint>> GetPersonWayPointTypesByUserId(string dbUrl, long userId)
		{
			return trackViewService.GetPersonWayPointTypesByUserId (dbUrl, userId);
		}

		public Task<string> CreatePersonWayPointByUserId(string dbUrl ,  long userId ,  string waypointname ,  double lat ,  double lon ,  int buffer , long poitypeid )
		{
			return trackViewService.CreatePersonWayPointByUserId (dbUrl, userId, waypointname, lat, lon, buffer, poitypeid);
		}

		public Task<RecentPersonnelTask> GetRecentPersonnelTasksbyUserId(string dbUrl , long userId , string taskdate, int scopeId,  string taskStageId, string taskStatus)
		{
			return trackViewService.GetRecentPersonnelTasksbyUserId (dbUrl, userId, taskdate, scopeId, taskStageId, taskStatus);
		}
		public Task<List<TaskStage>> GetPersonnelTaskStagesByUserId(string dbUrl, long userId)
		{
			return trackViewService.GetPersonnelTaskStagesByUserId (dbUrl, userId);
		}
		/// <summary>
		/// Unlike GetNextWeekTaskList, this has no trailing db argument.
		/// </summary>
		public Task<List<PersonnelTsk>> GetNextWeekTaskListByUserId(string dbUrl , long userId , string dateTime, string taskScopeId , string taskStageId)
		{
			return trackViewService.GetNextWeekTaskListByUserId (dbUrl, userId, dateTime, taskScopeId, taskStageId);
		}

		public Task<List<PersonnelTsk>> GetNextThirtyDaysTaskListByUserId(string dbUrl , long userId , string dateTime , string taskScopeId , string taskStageId )
		{
			return trackViewService.GetNextThirtyDaysTaskListByUserId (dbUrl, userId, dateTime, taskScopeId, taskStageId);
		}

		public Task<List<PersonnelTsk>> GetLastThirtyDaysTaskListByUserId(string dbUrl , long userId , string dateTime , string taskScopeId , string taskStageId)
		{
			return trackViewService.GetLastThirtyDaysTaskListByUserId (dbUrl, userId, dateTime, taskScopeId, taskStageId);
		}

		/// <summary>
		/// taskId comes before userId, and both are long, so a swap compiles.
		/// </summary>
		public Task<List<PTask>> GetTasksByIdAdmin(string dbUrl , long taskId , long userId)
		{
			return trackViewService.GetTasksByIdAdmin (dbUrl, taskId, userId);
		}

		/// <summary>
		/// Eleven positional arguments with several longs and strings in a row; userId, taskId,
		/// scopeId, waypointId and taskListId are all long, so a misordered call compiles silently.
		/// </summary>
		public Task<string> UpdatePersonTaskAdmin(string dbUrl , long userId , long taskId , string taskdesc , string datetime , string priority, long scopeId , string taskfullDesc , long waypointId , string personIds, long taskListId)
		{
			return trackViewService.UpdatePersonTaskAdmin (dbUrl, userId, taskId, taskdesc, datetime, priority, scopeId, taskfullDesc, waypointId, personIds, taskListId);
		}

		/// <summary>
		/// Takes only the database URL and task id, with no user id.
		/// </summary>
		public Task<string> DeleteTaskAdmin(string dbUrl, long taskId)
		{
			return trackViewService.DeleteTaskAdmin (dbUrl, taskId);
		}

		public Task<string> DeleteStageAdmin(string dbUrl, long taskListId)
		{
			return trackViewService.DeleteStageAdmin (dbUrl, taskListId);
		}

		public Task<List<TaskStage>> GetStageDetailsbyId(string dbUrl , long stageId)
		{
			return trackViewService.GetStageDetailsbyId (dbUrl, stageId);
		}

		public Task<string> UpdateStageAdmin(string dbUrl, long taskListId, string tasklistName, string colorCode)
		{
			return trackViewService.UpdateStageAdmin (dbUrl, taskListId, tasklistName, colorCode);
		}

		/// <summary>
		/// Like GetAllTaskAttachedForms, this takes taskId before dbUrl.
		/// </summary>
		public Task<List<PersonForm>> GetAllTaskAttachedFormsAdmin(long taskId, string dbUrl)
		{
			return trackViewService.GetAllTaskAttachedFormsAdmin (taskId, dbUrl);
		}

		public Task<PersonForm> GetSavedFormDetailAdmin(string dbUrl, long taskAttachmentId)
		{
			return trackViewService.GetSavedFormDetailAdmin (dbUrl, taskAttachmentId);
		}

		/// <summary>
		/// Admin twin of GetTaskAttachImage with the same parameters, forwarded the same way.
		/// </summary>
		public Task<Bitmap> GetTaskAttachImageAdmin(string dbUrl, string imageId, int width, int height , ImageManager imgManager)
		{
			return trackViewService.GetTaskAttachImageAdmin (dbUrl, imageId , width, height, imgManager);
		}
		/// <summary>
		/// personIds is one string, as in CreatePersonTaskAdmin, and is forwarded unparsed.
		/// </summary>
		public Task<List<PersonGCM>> GetRegistrationIds(string dbUrl, string personIds)
		{
			return trackViewService.GetRegistrationIds (dbUrl, personIds);
		}

		/// <summary>
		/// Registration ids go as an array here, but SendCommentPushNotifyByAdmin takes them as one
		/// string.
		/// </summary>
		public Task<string> SendPushNotificationByAdmin(string [] regIds , string taskId , string msg)
		{
			return trackViewService.SendPushNotificationByAdmin (regIds, taskId, msg);
		}

		public Task<List<Comment>> GetRecentCommentAdmin(string dbUrl, long taskId ,long userId)
		{
			return trackViewService.GetRecentCommentAdmin (dbUrl, taskId, userId);
		}
		public Task<List<Comment>> GetAllCommentAdmin(string dbUrl, long taskId ,long userId)
		{
			return trackViewService.GetAllCommentAdmin (dbUrl, taskId, userId);
		}
		/// <summary>
		/// Unlike the other admin methods, userId is a string here rather than a long.
		/// </summary>
		public Task<String> AddAdminTaskComment(string dbUrl, string userId, long taskId, string comment)
		{
			return trackViewService.AddAdminTaskComment (dbUrl, userId, taskId, comment);
		}
		/// <summary>
		/// personId comes first and dbUrl last, the reverse of DeletePersonAdmin.
		/// </summary>
		public Task<List<PersonnelList>> GetPersonnelByPersonId(long personId, string dbUrl)
		{
			return trackViewService.GetPersonnelByPersonId (personId, dbUrl);
		}
		public Task<string> DeletePersonAdmin(string dbUrl , long personId)
		{
			return trackViewService.DeletePersonAdmin (dbUrl, personId);
		}
		public Task<List<CommentGCM>> GetCommentAppKeys(string dbUrl , long taskCommentId)
		{
			return trackViewService.GetCommentAppKeys (dbUrl, taskCommentId);
		}
		/// <summary>
		/// Ids here are strings: commentId as well as regIds.
		/// </summary>
		public Task<string> SendCommentPushNotifyByAdmin(string regIds , string commentId , string msg)
		{
			return trackViewService.SendCommentPushNotifyByAdmin (regIds, commentId, msg);
		}

		/// <summary>
		/// The WebAPI notification calls take the id as a string first and dbUrl last.
		/// </summary>
		public Task<string> SendPushNotificationForTaskWebAPI (string taskId , string dbUrl)
		{
			return trackViewService.SendPushNotificationForTaskWebAPI (taskId, dbUrl);
		}

		public Task<string> SendPushNotificationForCommentWebAPI(string commentId, string dbUrl)
		{
			return trackViewService.SendPushNotificationForCommentWebAPI (commentId, dbUrl);
		}

		public Task<string> SendPushNotificationForPersonCommentWebAPI(string commentId, string dbUrl)
		{
			return trackViewService.SendPushNotificationForPersonCommentWebAPI (commentId, dbUrl);
		}

		/// <summary>
		/// Returns a list even though it is keyed by a single userId, so callers must handle an
		/// empty result.
		/// </summary>
		public Task<List<UserDetails>> GetAdminProfileDetails(string dbUrl, long userId)
		{
			return trackViewService.GetAdminProfileDetails(dbUrl, userId);
		}

		public Task<List<Designation>> GetDesignationList(string dbUrl, long userId)
		{
			return trackViewService.GetDesignationList (dbUrl, userId);
		}

		/// <summary>
		/// The mobile and email OTP generators share a signature and return type. Only the method
		/// chosen picks the channel.
		/// </summary>
		public Task<OTPSendDetails> GenerateMobileOTP(string dbUrl, long userId) {
			return trackViewService.GenerateMobileOTP (dbUrl, userId);
		}

		public Task<OTPSendDetails> GenerateEmailOTP(string dbUrl, long userId) {
			return trackViewService.GenerateEmailOTP (dbUrl,userId);
		}

		/// <summary>
		/// After userId come five adjacent strings, so their order must match the service exactly.
		/// </summary>
		public Task<string> UpdateAdminProfileDetails(string dbUrl, long userId , string firstname, string lastname, string designation, string company, string address){
			return trackViewService.UpdateAdminProfileDetails (dbUrl, userId, firstname, lastname, designation, company, address);
		}

		/// <summary>
		/// alert_enabled is a string rather than a bool, and is passed through as given.
		/// </summary>
		public Task<string> UpdateAdminEmail(string dbUrl, long userId, string currentPwd, string newEmail,string alert_enabled){
			return trackViewService.UpdateAdminEmail (dbUrl, userId, currentPwd, newEmail, alert_enabled);
		}

		public Task<string> UpdateAdminMobile(string dbUrl, long userId, string currentPwd, string newMobile, string isd,string alert_enabled){
			return trackViewService.UpdateAdminMobile (dbUrl, userId, currentPwd, newMobile, isd, alert_enabled);
		}

		/// <summary>
		/// otpin is the code the user entered, forwarded for the service to check.
		/// </summary>
		public Task<string> VerifyEmail(string dbUrl, long userId, string otpin){
			return trackViewService.VerifyEmail (dbUrl,userId, otpin);

		}

		public Task<string> VerifyMobile(string dbUrl, long userId, string otpin){
			return trackViewService.VerifyMobile (dbUrl,userId, otpin);

		}

		public Task<string> UploadProfilePicBitmapAsync(string fileNameOriginal, string dbUrl, long personId, Bitmap bitmap)
		{
			return trackViewService.UploadProfilePicBitmapAsync (fileNameOriginal, dbUrl, personId, bitmap);
		}

		/// <summary>
		/// After userId come six strings in a row, so otp, sender_id, msg, mobile and isd must stay
		/// in this order.
		/// </summary>
		public Task<string> SendOTPSMS(string dbUrl,long userId,string otp , string sender_id , string msg , string mobile , string isd){
			return trackViewService.SendOTPSMS (dbUrl, userId, otp,sender_id, msg, mobile, isd);
		}

		/// <summary>
		/// Takes a username instead of a database URL, and the SMTP settings including the password
		/// travel as plain string arguments to the service.
		/// </summary>
		public Task<string> SendOTPEmail(string username, long userId,string smtp_server_name , string smtp_server_port , string smtp_server_user_name , string smtp_server_password , string smtp_server_from_email_id , string sMTP_SERVER_SECURITY_PROTOCOL , string msg , string emailsender_id , string email , string firstname ){
			return trackViewService.SendOTPEmail (username, userId, smtp_server_name, smtp_server_port, smtp_server_user_name, smtp_server_password, smtp_server_from_email_id, sMTP_SERVER_SECURITY_PROTOCOL, msg, emailsender_id, email, firstname);
		}

		/// <summary>
		/// The last member. Like the rest, it returns the service's task untouched.
		/// </summary>
		public Task<string> CreateTrialSubscription(string dbUrl, long userId)
		{
			return trackViewService.CreateTrialSubscription (dbUrl, userId);
		}
	}

}
