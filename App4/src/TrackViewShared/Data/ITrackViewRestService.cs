/*
 * Declares the asynchronous client contract between the app and its remote services. It covers
 * location and status upload, device validation, tasks and stages, waypoints, forms, leave, chat,
 * images, push notifications, admin accounts and OTP verification. Most members take a dbUrl and
 * return a Task, so callers await them; the Offline members are synchronous and take a local db
 * instead. Tracker-side members identify the user by a trackerId string and admin-side ones by a
 * long userId. Many results are plain strings whose format is set by the implementation.
 */
using Android.Graphics;
using App4.TrackViewShared.Model;
using App4.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TrackViewShared.Model;

namespace TrackViewShared.Data
{
    public interface ITrackViewRestService
    {
        /// <summary>
        /// Takes the locations already serialised as XML text, so the caller builds the XML itself.
        /// </summary>
        Task<string> SaveLocationsAsync(string locXML);

        Task<string> SaveMobileStatusAsync(string mobXML);

        /// <summary>
        /// One of the few members with no dbUrl; it receives db alongside the tracker id.
        /// </summary>
        Task<string> ValidateMobileAsync(string trackerId, string db);

        /// <summary>
        /// All five values arrive as strings in the order name, mobile, isd, imei, fforceid, so a
        /// swapped argument still compiles. There is no dbUrl.
        /// </summary>
        Task<string> JoinFieldForceAsync(string name, string mobile, string isd, string imei,string fforceid);

        /// <summary>
        /// Here dbUrl comes last, after the language code, which is the reverse of most other
        /// members.
        /// </summary>
        Task<List<Country>> GetCountryList(string lan,string dbUrl);

        /// <summary>
        /// Takes both dbUrl and a local db, plus filters: scopeId is an int, while taskStageId and
        /// taskStatus are strings.
        /// </summary>
        Task<RecentPersonnelTask> GetRecentPersonnelTasks(string dbUrl,string trackerId,string taskdate,int scopeId,string taskStageId,string taskStatus,string db);

        Task<string> UpdatePersonnelTaskStatus(string dbUrl, long taskId, string trackerId, string taskStatus);

        Task<List<TaskStage>> GetPersonnelTaskStages(string dbUrl, string trackerId);

        /// <summary>
        /// Returns a list even though it takes a single task id, so callers must handle zero or
        /// several entries.
        /// </summary>
        Task<List<PTask>> GetTasksById(string dbUrl, long taskId, string trackerId);

        Task<string> UpdatePersonTaskStage(string dbUrl, long taskid, string trackerId,string taskListId);

        Task<List<WayPoint>> GetPersonWayPoits(string dbUrl,string trackerId);

        /// <summary>
        /// Nine positional arguments mix strings and longs; datetime and priority are strings, so
        /// their format is whatever the implementation expects.
        /// </summary>
        Task<string> CreatePersonTask(string dbUrl, string trackerId, string taskdesc, string datetime, long waypointId, string priority, long scopeId,long taskTypeId,string taskFullDesc);
        Task<List<WayPoint>> GetPersonWayPointTypes(string dbUrl, string trackerId);
        Task<string> CreatePersonWayPoint(string dbUrl, string trackerId, string waypointname, double lat, double lon, int buffer, long poitypeid);
        /// <summary>
        /// Fully qualified because System is also imported, and System.TimeZone would otherwise
        /// make the name ambiguous.
        /// </summary>
        Task<List<App4.TrackViewShared.Model.TimeZone>> GetTimeZoneList(string lan, string dbUrl);
        Task<List<Comment>> GetPersonTaskCommentList(string dbUrl, long taskId,string trackerId);
        Task<string> AddPersonTaskComment(string dbUrl, string trackerId, long taskId, string comment);
        /// <summary>
        /// Like GetRecentPersonnelTasks, this takes both dbUrl and db. Scope and stage ids are
        /// strings here, unlike the numeric scopeId elsewhere.
        /// </summary>
        Task<List<PersonnelTsk>> GetNextWeekTaskList(string dbUrl, string trackerId, string dateTime, string taskScopeId, string taskStageId, string db);

        /// <summary>
        /// The caller supplies a decoded Bitmap, not a file path or bytes, together with the task
        /// and image ids.
        /// </summary>
        Task<string> UploadBitmapAsync(string dbUrl, long taskId, long imageId, Bitmap bitmap);

        /// <summary>
        /// Takes the same four arguments, in the same order, as RemovePushNotificationKey below, so
        /// both can be called with one set of values.
        /// </summary>
        Task<string> UpldatePushNotificationKey(string trackerId, int ostype, string key, string dbUrl);

        Task<string> RemovePushNotificationKey(string trackerId, int ostype, string key, string dbUrl);

        /// <summary>
        /// Returns raw bytes sized by width and height, whereas GetTaskAttachImage returns a ready
        /// Bitmap. The image id is a string here but a long in UploadBitmapAsync.
        /// </summary>
        Task<byte[]> GetPersonTaskImage(string dbUrl, string taskImageId, int width, int height);

        Task<List<PersonnelTsk>> GetLastThirtyDaysTaskList(string dbUrl, string trackerId, string dateTime, string taskScopeId, string taskStageId, string db);
        Task<List<PersonnelTsk>> GetNextThirtyDaysTaskList(string dbUrl, string trackerId, string dateTime, string taskScopeId, string taskStageId, string db);
        Task<List<PersonForm>> GetAllCreatedForms(string trackerId, string dbUrl);
        Task<List<PersonForm>> GetAllTaskAttachedForms(long taskId,string dbUrl);
        Task<PersonForm> GetSavedFormDetail(string dbUrl, long formId);
        Task<string> AttachFormToTask(string dbUrl, long formId,long taskId, string formXml,string trackerId);
        Task<PersonForm> GetSavedFormDetailByFormId(string dbUrl, long formId);
        Task<string> SubmitLeaveForm(string dbUrl, string trackerId, string purpose, string startDate, string endDate);
        Task<string> EditAttachFormToTask(long taskAttachmentId, string formXml,string dburl);

        Task<string> UpdateTaskReadStatus(string dbUrl, long userId,long taskId);

        //Offline

        List<PersonnelTsk> GetNextWeekTaskListOffline(string db, string taskScopeId, string taskStageId);
        /// <summary>
        /// These Offline list members take only db and the string filters, with no dbUrl or
        /// trackerId, and return their lists directly rather than through a Task.
        /// </summary>
        List<PersonnelTsk> GetNext30daysTaskListOffline(string db, string taskScopeId, string taskStageId);
        List<PersonnelTsk> GetLast30daysTaskListOffline(string db, string taskScopeId, string taskStageId);

        /// <summary>
        /// Takes only the tracker id, with neither dbUrl nor db.
        /// </summary>
        Task<string> ValidateTrackId(string trackerId);


        Task<string> UploadTaskAttachBitmapAsync(string fileNameOriginal, string dbUrl, long taskAttachId, long imageId, Bitmap bitmap);

        /// <summary>
        /// Needs an ImageManager from App4.Utils as well as the size; GetTaskAttachImageAdmin has
        /// the same parameters.
        /// </summary>
        Task<Bitmap> GetTaskAttachImage(string dbUrl, string imageId, int width, int height,ImageManager imgManager);
        Task<string> DeleteTaskAttachmentImage(string dbUrl, long taskAttachImageId);


        /// <summary>
        /// Synchronous like the other Offline members; taskId is a string here, although the online
        /// GetTasksById takes a long.
        /// </summary>
        List<PTask> GetTodayTasksByIdOffline(string db, string taskId);

        List<PTask> GetNextSevenTasksByIdOffline(string db, string taskId);

        List<PTask> GetNextThirtyTasksByIdOffline(string db, string taskId);

        List<PTask> GetLastThirtyTasksByIdOffline(string db, string taskId);

        List<PersonnelTsk> GetTodaysTaskOffline(string db, string taskScopeId, string taskStageId);


        /// <summary>
        /// Returns a ReturnStatusMessage object rather than a string, and dbUrl is the last
        /// argument.
        /// </summary>
        Task<ReturnStatusMessage> CreateProfile(long userId, string trackerId, string fname, string lname,
                                                                        string isd, string mobile, string dbUrl);

        Task<List<LeaveList>> GetLeaveList(string dbUrl, string trackerId);

        Task<string> DeleteLeaveItem(string dbUrl, long selectedleaveid);

        Task<string> SubmitLeaveFormUpdate(string dbUrl, long leaveId, string reason, string fromDate, string toDate);

        Task<string> SendPushNotificationChatAdmin(string dbUrl, long userId, string message, long chatid);


        Task<string> SendPushNotificationChat(string dbUrl, string trackerId, string msg, long chatId);

        /// <summary>
        /// Neither AdminLogin nor AdminSignup takes dbUrl or userId. Most admin members below are
        /// keyed by a long userId instead of trackerId.
        /// </summary>
        Task<AdminUser> AdminLogin(string userName, string passWord);

        Task<AdminUser> AdminSignup(string fullName, string emailId, string password, string isdCode, string mobileNumber, int countryId, long timeZoneId);

        Task<List<PersonnelList>> GetPersonnel(long userId, string dbUrl);

        Task<List<PersonSubscription>> GetPersonnelSubscrition(string dbUrl, long userId);

        /// <summary>
        /// Nine positional arguments, seven of them strings, with dbUrl last, so the argument order
        /// must match exactly.
        /// </summary>
        Task<ReturnStatusMessage> CreatePersonnel(long userId, long subscriptionId, string trackId, string firstName,
                                                            string lastName, string gender, string isdCode, string mobile, string dbUrl);

        Task<List<TaskSummary>> GetTaskSummary(string dbUrl, long userId);

        /// <summary>
        /// dbUrl again comes last, after nine values that mix longs and strings.
        /// </summary>
        Task<string> UpdatePersonnel(long personId, string firstName, string lastName, long subscriptionId,
                                            string gender, long groupId, string trackId, string isdCode,
                                                string mobile, string dbUrl);


        Task<string> UploadPersonBitmapAsync(string fileNameOriginal, string dbUrl, long personId, Bitmap bitmap);

        Task<string> CreateAdminStage(string dbUrl, long userId, string stageName, string colorCode);

        /// <summary>
        /// personIds is one string rather than a collection. The argument order differs from
        /// UpdatePersonTaskAdmin, which places taskfullDesc, waypointId and personIds elsewhere.
        /// </summary>
        Task<string> CreatePersonTaskAdmin(string dbUrl, long userId, string taskdesc, string datetime, string personIds, long waypointId, string priority,
                                                    long taskListId, string taskfullDesc, long scopeId);
       
        Task<List<WayPoint>> GetPersonWayPoitsByUserId(string dbUrl, long userId);


        Task<List<WayPoint>> GetPersonWayPointTypesByUserId(string dbUrl, long userId);

        Task<string> CreatePersonWayPointByUserId(string dbUrl, long userId, string waypointname, double lat, double lon, int buffer
                                                                                                            , long poitypeid);

        Task<RecentPersonnelTask> GetRecentPersonnelTasksbyUserId(string dbUrl, long userId, string taskdate
                                                , int scopeId, string taskStageId, string taskStatus);

        Task<List<TaskStage>> GetPersonnelTaskStagesByUserId(string dbUrl, long userId);
       
        Task<List<PersonnelTsk>> GetNextWeekTaskListByUserId(string dbUrl, long userId
                                                , string dateTime, string taskScopeId, string taskStageId);
        
        Task<List<PersonnelTsk>> GetNextThirtyDaysTaskListByUserId(string dbUrl, long userId, string dateTime
                                                    , string taskScopeId, string taskStageId);
        
        Task<List<PersonnelTsk>> GetLastThirtyDaysTaskListByUserId(string dbUrl, long userId, string dateTime
                                                    , string taskScopeId, string taskStageId);

        /// <summary>
        /// Pages chat messages using offset and count as longs; GetMessageRecent takes only a
        /// count, as an int.
        /// </summary>
        Task<List<Chat>> GetMessage(string dbUrl, string trackerId, long offset, long count);

        Task<List<PTask>> GetTasksByIdAdmin(string dbUrl, long taskId, long userId);

        Task<string> AddCommentAdmin(string dbUrl, long userId, string message);

        Task<List<Chat>> GetMessageAdmin(string dbUrl, long userId, long offset, long count);

        Task<List<Chat>> GetMessageRecentAdmin(string dbUrl, long userId, long count);


        /// <summary>
        /// Shares most fields with CreatePersonTaskAdmin but in a different order, so arguments
        /// must be matched by name rather than copied positionally.
        /// </summary>
        Task<string> UpdatePersonTaskAdmin(string dbUrl, long userId, long taskId, string taskdesc, string datetime, string priority
                                                        , long scopeId, string taskfullDesc, long waypointId,string personIds,long taskListId);

        Task<List<Chat>> GetMessageRecent(string dbUrl, string trackerId, int count);

        Task<string> AddToActivityLog(string dbUrl, string trackerId, string msg);

        Task<string> DeleteTaskAdmin(string dbUrl, long taskId);

        Task<string> DeleteStageAdmin(string dbUrl, long taskListId);

        Task<List<TaskStage>> GetStageDetailsbyId(string dbUrl, long stageId);

        Task<string> UpdateStageAdmin(string dbUrl, long taskListId, string tasklistName, string colorCode);

        Task<List<PersonForm>> GetAllTaskAttachedFormsAdmin(long taskId, string dbUrl);
        Task<PersonForm> GetSavedFormDetailAdmin(string dbUrl, long taskAttachmentId);
        Task<Bitmap> GetTaskAttachImageAdmin(string dbUrl, string imageId, int width, int height, ImageManager imgManager);
        /// <summary>
        /// Takes a string array of registration ids, while SendCommentPushNotifyByAdmin takes a
        /// single string. GetRegistrationIds yields PersonGCM entries for a personIds string.
        /// </summary>
        Task<string> SendPushNotificationByAdmin(string[] regIds, string taskId, string msg);


        Task<List<PersonGCM>> GetRegistrationIds(string dbUrl, string personIds);

        Task<List<Comment>> GetRecentCommentAdmin(string dbUrl, long taskId, long userId);

        Task<List<Comment>> GetAllCommentAdmin(string dbUrl, long taskId, long userId);
        
        /// <summary>
        /// Unlike the other admin members, userId is a string here.
        /// </summary>
        Task<string> AddAdminTaskComment(string dbUrl, string userId, long taskId, string comment);

        Task<List<PersonnelList>> GetPersonnelByPersonId(long personId, string dbUrl);

        Task<string> DeletePersonAdmin(string dbUrl, long personId);

        Task<List<CommentGCM>> GetCommentAppKeys(string dbUrl, long taskCommentId);

        Task<string> SendCommentPushNotifyByAdmin(String regIds, string commentId, string msg);

        Task<String> SendPushNotificationForTaskWebAPI(String taskId, string dbUrl);

        Task<String> SendPushNotificationForCommentWebAPI(String commentId, string dbUrl);

        Task<List<UserDetails>> GetAdminProfileDetails(string dbUrl, long userId);

        Task<List<Designation>> GetDesignationList(string dbUrl, long userId);

        /// <summary>
        /// Both OTP generators return OTPSendDetails; VerifyEmail and VerifyMobile then take the
        /// entered otpin for the same userId.
        /// </summary>
        Task<OTPSendDetails> GenerateMobileOTP(string dbUrl, long userId);

        Task<OTPSendDetails> GenerateEmailOTP(string dbUrl, long userId);

        Task<string> UpdateAdminProfileDetails(string dbUrl, long userId, string firstname, string lastname, string designation, string company, string address);

        /// <summary>
        /// Email and mobile changes both require the current password, and alert_enabled is passed
        /// as a string, not a bool.
        /// </summary>
        Task<string> UpdateAdminEmail(string dbUrl, long userId, string currentPwd, string newEmail,string alert_enabled);

        Task<string> UpdateAdminMobile(string dbUrl, long userId, string currentPwd, string newMobile, string isd,string alert_enabled);

        Task<string> UpdateAdminPassword(string dbUrl, long userId, string currPwd, string newPwd);

        Task<string> VerifyEmail(string dbUrl, long userId, string otpin);

        Task<string> VerifyMobile(string dbUrl, long userId, string otpin);

        Task<string> UploadProfilePicBitmapAsync(string fileNameOriginal, string dbUrl, long personId, Bitmap bitmap);

        /// <summary>
        /// The caller supplies the SMS sender id and message text along with mobile and isd.
        /// </summary>
        Task<string> SendOTPSMS(string dbUrl, long userId, string otp, string sender_id, string msg, string mobile, string isd);

        Task<string> AddComment(string dbUrl, string trackerId, string message);

        Task<string> SendPushNotificationForPersonCommentWebAPI(String commentId, string dbUrl);
        
        Task<string> CreateTrialSubscription(string dbUrl, long userId);
        /// <summary>
        /// deviceInfo is a long here, not a string.
        /// </summary>
        Task<string> AddToDiagnosticsLog(string dbUrl, string trackerId, long deviceInfo, string msg);

        /// <summary>
        /// Every SMTP setting, including port and security protocol, is passed per call as a
        /// string, and there is no dbUrl.
        /// </summary>
        Task<string> SendOTPEmail(string username, long userId, string smtp_server_name, string smtp_server_port, 
                                                string smtp_server_user_name, string smtp_server_password, 
               string smtp_server_from_email_id, string sMTP_SERVER_SECURITY_PROTOCOL, string msg, 
               string emailsender_id, string email,string firstname);
        Task<string> GetUnReadMsgs(string dbUrl, string trackerId);
        /// <summary>
        /// Admin counterpart of GetUnReadMsgs, keyed by userId instead of trackerId.
        /// </summary>
        Task<string> m_GetAdminUnReadMessages(string dbUrl, long userId);
    }
}
