/*
 * Fetches personnel records from the tracking web service as JSON over HTTP GET. The two public
 * personnel queries each build a relative path from an id and the escaped database URL.
 * GetPersonnelList appends that path to Constants.WebServiceUrl, sends the request and
 * deserializes the body into a list of PersonnelList. Failures inside the request (a bad address,
 * a network error, a non-success status or unreadable JSON) end in an empty list rather than an
 * exception. Each call uses its own HttpClient, and no state is kept between calls.
 */
using Android.Graphics;
using App4.TrackViewShared.Model;
using App4.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TrackViewShared.Model;

namespace TrackViewShared.Data
{
    /// <summary>
    /// ITrackViewRestService over HTTP against Constants.WebServiceUrl. Only GetPersonnelByPersonId
    /// and GetPersonnel are called by the app; the other members have no caller and are not implemented.
    /// </summary>
    public class TrackViewRestService : ITrackViewRestService
    {
        /// <summary>
        /// The person's current state as the service reports it; an empty list when the request fails.
        /// </summary>
        public Task<List<PersonnelList>> GetPersonnelByPersonId(long personId, string dbUrl) =>
            GetPersonnelList(String.Format("mobile_personnel_by_id?personId={0}&dbUrl={1}", personId, Uri.EscapeDataString(dbUrl ?? "")));

        /// <summary>
        /// The people the user tracks, as the service reports them; an empty list when the request fails.
        /// </summary>
        public Task<List<PersonnelList>> GetPersonnel(long userId, string dbUrl) =>
            GetPersonnelList(String.Format("mobile_personnel?userId={0}&dbUrl={1}", userId, Uri.EscapeDataString(dbUrl ?? "")));

        private async Task<List<PersonnelList>> GetPersonnelList(string path)
        {
            // Starts empty, so every path that does not reach a successful parse returns an empty
            // list and never null.
            List<PersonnelList> list = new List<PersonnelList>();
            // The try covers building the Uri, the request and the parse. A malformed address, a
            // network or timeout error, and JSON that is not an array of these objects are all
            // caught and become the empty list.
            try
            {
                // A new client is made for each call and disposed when the block ends, so headers
                // added below never pile up across calls.
                using (HttpClient httpClient = new HttpClient())
                {
                    // Plain concatenation: this relies on WebServiceUrl ending in "/", which
                    // Constants.Setting adds when the setting lacks it, and on path having no
                    // leading slash.
                    Uri uri = new Uri(Constants.WebServiceUrl + path);
                    // Asks the service for JSON, the only format the parse below reads.
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // GetAsync does not throw for an error status; a 404 or 500 comes back as a
                    // response and is handled by the status check.
                    HttpResponseMessage response = await httpClient.GetAsync(uri);
                    // Only a 2xx status reads the body; any other status leaves the list empty and
                    // writes nothing to the console.
                    if (response.IsSuccessStatusCode)
                    {
                        // Json.NET maps JSON properties to PersonnelList by name, ignoring case. A
                        // body of literally null deserializes to null, and ?? keeps the empty list
                        // instead. An empty JSON array gives an empty list as well.
                        list = JsonConvert.DeserializeObject<List<PersonnelList>>(await response.Content.ReadAsStringAsync()) ?? list;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message goes to the console. The caller still gets the empty
                // list and cannot tell a failure from a reply with no entries.
                System.Console.WriteLine("Service get Exception :" + ex.Message);
            }
            // Either the parsed list or the empty one made at the start.
            return list;
        }

        public Task<string> SaveLocationsAsync(string locXML) => throw new NotImplementedException();
        public Task<string> SaveMobileStatusAsync(string mobXML) => throw new NotImplementedException();
        public Task<string> ValidateMobileAsync(string trackerId, string db) => throw new NotImplementedException();
        public Task<string> JoinFieldForceAsync(string name, string mobile, string isd, string imei,string fforceid) => throw new NotImplementedException();
        public Task<List<Country>> GetCountryList(string lan,string dbUrl) => throw new NotImplementedException();
        public Task<RecentPersonnelTask> GetRecentPersonnelTasks(string dbUrl,string trackerId,string taskdate,int scopeId,string taskStageId,string taskStatus,string db) => throw new NotImplementedException();
        public Task<string> UpdatePersonnelTaskStatus(string dbUrl, long taskId, string trackerId, string taskStatus) => throw new NotImplementedException();
        public Task<List<TaskStage>> GetPersonnelTaskStages(string dbUrl, string trackerId) => throw new NotImplementedException();
        public Task<List<PTask>> GetTasksById(string dbUrl, long taskId, string trackerId) => throw new NotImplementedException();
        public Task<string> UpdatePersonTaskStage(string dbUrl, long taskid, string trackerId,string taskListId) => throw new NotImplementedException();
        public Task<List<WayPoint>> GetPersonWayPoits(string dbUrl,string trackerId) => throw new NotImplementedException();
        public Task<string> CreatePersonTask(string dbUrl, string trackerId, string taskdesc, string datetime, long waypointId, string priority, long scopeId,long taskTypeId,string taskFullDesc) => throw new NotImplementedException();
        public Task<List<WayPoint>> GetPersonWayPointTypes(string dbUrl, string trackerId) => throw new NotImplementedException();
        public Task<string> CreatePersonWayPoint(string dbUrl, string trackerId, string waypointname, double lat, double lon, int buffer, long poitypeid) => throw new NotImplementedException();
        public Task<List<App4.TrackViewShared.Model.TimeZone>> GetTimeZoneList(string lan, string dbUrl) => throw new NotImplementedException();
        public Task<List<Comment>> GetPersonTaskCommentList(string dbUrl, long taskId,string trackerId) => throw new NotImplementedException();
        public Task<string> AddPersonTaskComment(string dbUrl, string trackerId, long taskId, string comment) => throw new NotImplementedException();
        public Task<List<PersonnelTsk>> GetNextWeekTaskList(string dbUrl, string trackerId, string dateTime, string taskScopeId, string taskStageId, string db) => throw new NotImplementedException();
        public Task<string> UploadBitmapAsync(string dbUrl, long taskId, long imageId, Bitmap bitmap) => throw new NotImplementedException();
        public Task<string> UpldatePushNotificationKey(string trackerId, int ostype, string key, string dbUrl) => throw new NotImplementedException();
        public Task<string> RemovePushNotificationKey(string trackerId, int ostype, string key, string dbUrl) => throw new NotImplementedException();
        public Task<byte[]> GetPersonTaskImage(string dbUrl, string taskImageId, int width, int height) => throw new NotImplementedException();
        public Task<List<PersonnelTsk>> GetLastThirtyDaysTaskList(string dbUrl, string trackerId, string dateTime, string taskScopeId, string taskStageId, string db) => throw new NotImplementedException();
        public Task<List<PersonnelTsk>> GetNextThirtyDaysTaskList(string dbUrl, string trackerId, string dateTime, string taskScopeId, string taskStageId, string db) => throw new NotImplementedException();
        public Task<List<PersonForm>> GetAllCreatedForms(string trackerId, string dbUrl) => throw new NotImplementedException();
        public Task<List<PersonForm>> GetAllTaskAttachedForms(long taskId,string dbUrl) => throw new NotImplementedException();
        public Task<PersonForm> GetSavedFormDetail(string dbUrl, long formId) => throw new NotImplementedException();
        public Task<string> AttachFormToTask(string dbUrl, long formId,long taskId, string formXml,string trackerId) => throw new NotImplementedException();
        public Task<PersonForm> GetSavedFormDetailByFormId(string dbUrl, long formId) => throw new NotImplementedException();
        public Task<string> SubmitLeaveForm(string dbUrl, string trackerId, string purpose, string startDate, string endDate) => throw new NotImplementedException();
        public Task<string> EditAttachFormToTask(long taskAttachmentId, string formXml,string dburl) => throw new NotImplementedException();
        public Task<string> UpdateTaskReadStatus(string dbUrl, long userId,long taskId) => throw new NotImplementedException();
        public List<PersonnelTsk> GetNextWeekTaskListOffline(string db, string taskScopeId, string taskStageId) => throw new NotImplementedException();
        public List<PersonnelTsk> GetNext30daysTaskListOffline(string db, string taskScopeId, string taskStageId) => throw new NotImplementedException();
        public List<PersonnelTsk> GetLast30daysTaskListOffline(string db, string taskScopeId, string taskStageId) => throw new NotImplementedException();
        public Task<string> ValidateTrackId(string trackerId) => throw new NotImplementedException();
        public Task<string> UploadTaskAttachBitmapAsync(string fileNameOriginal, string dbUrl, long taskAttachId, long imageId, Bitmap bitmap) => throw new NotImplementedException();
        public Task<Bitmap> GetTaskAttachImage(string dbUrl, string imageId, int width, int height,ImageManager imgManager) => throw new NotImplementedException();
        public Task<string> DeleteTaskAttachmentImage(string dbUrl, long taskAttachImageId) => throw new NotImplementedException();
        public List<PTask> GetTodayTasksByIdOffline(string db, string taskId) => throw new NotImplementedException();
        public List<PTask> GetNextSevenTasksByIdOffline(string db, string taskId) => throw new NotImplementedException();
        public List<PTask> GetNextThirtyTasksByIdOffline(string db, string taskId) => throw new NotImplementedException();
        public List<PTask> GetLastThirtyTasksByIdOffline(string db, string taskId) => throw new NotImplementedException();
        public List<PersonnelTsk> GetTodaysTaskOffline(string db, string taskScopeId, string taskStageId) => throw new NotImplementedException();
        public Task<ReturnStatusMessage> CreateProfile(long userId, string trackerId, string fname, string lname, string isd, string mobile, string dbUrl) => throw new NotImplementedException();
        public Task<List<LeaveList>> GetLeaveList(string dbUrl, string trackerId) => throw new NotImplementedException();
        public Task<string> DeleteLeaveItem(string dbUrl, long selectedleaveid) => throw new NotImplementedException();
        public Task<string> SubmitLeaveFormUpdate(string dbUrl, long leaveId, string reason, string fromDate, string toDate) => throw new NotImplementedException();
        public Task<string> SendPushNotificationChatAdmin(string dbUrl, long userId, string message, long chatid) => throw new NotImplementedException();
        public Task<string> SendPushNotificationChat(string dbUrl, string trackerId, string msg, long chatId) => throw new NotImplementedException();
        public Task<AdminUser> AdminLogin(string userName, string passWord) => throw new NotImplementedException();
        public Task<AdminUser> AdminSignup(string fullName, string emailId, string password, string isdCode, string mobileNumber, int countryId, long timeZoneId) => throw new NotImplementedException();
        public Task<List<PersonSubscription>> GetPersonnelSubscrition(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<ReturnStatusMessage> CreatePersonnel(long userId, long subscriptionId, string trackId, string firstName, string lastName, string gender, string isdCode, string mobile, string dbUrl) => throw new NotImplementedException();
        public Task<List<TaskSummary>> GetTaskSummary(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<string> UpdatePersonnel(long personId, string firstName, string lastName, long subscriptionId, string gender, long groupId, string trackId, string isdCode, string mobile, string dbUrl) => throw new NotImplementedException();
        public Task<string> UploadPersonBitmapAsync(string fileNameOriginal, string dbUrl, long personId, Bitmap bitmap) => throw new NotImplementedException();
        public Task<string> CreateAdminStage(string dbUrl, long userId, string stageName, string colorCode) => throw new NotImplementedException();
        public Task<string> CreatePersonTaskAdmin(string dbUrl, long userId, string taskdesc, string datetime, string personIds, long waypointId, string priority, long taskListId, string taskfullDesc, long scopeId) => throw new NotImplementedException();
        public Task<List<WayPoint>> GetPersonWayPoitsByUserId(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<List<WayPoint>> GetPersonWayPointTypesByUserId(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<string> CreatePersonWayPointByUserId(string dbUrl, long userId, string waypointname, double lat, double lon, int buffer , long poitypeid) => throw new NotImplementedException();
        public Task<RecentPersonnelTask> GetRecentPersonnelTasksbyUserId(string dbUrl, long userId, string taskdate , int scopeId, string taskStageId, string taskStatus) => throw new NotImplementedException();
        public Task<List<TaskStage>> GetPersonnelTaskStagesByUserId(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<List<PersonnelTsk>> GetNextWeekTaskListByUserId(string dbUrl, long userId , string dateTime, string taskScopeId, string taskStageId) => throw new NotImplementedException();
        public Task<List<PersonnelTsk>> GetNextThirtyDaysTaskListByUserId(string dbUrl, long userId, string dateTime , string taskScopeId, string taskStageId) => throw new NotImplementedException();
        public Task<List<PersonnelTsk>> GetLastThirtyDaysTaskListByUserId(string dbUrl, long userId, string dateTime , string taskScopeId, string taskStageId) => throw new NotImplementedException();
        public Task<List<Chat>> GetMessage(string dbUrl, string trackerId, long offset, long count) => throw new NotImplementedException();
        public Task<List<PTask>> GetTasksByIdAdmin(string dbUrl, long taskId, long userId) => throw new NotImplementedException();
        public Task<string> AddCommentAdmin(string dbUrl, long userId, string message) => throw new NotImplementedException();
        public Task<List<Chat>> GetMessageAdmin(string dbUrl, long userId, long offset, long count) => throw new NotImplementedException();
        public Task<List<Chat>> GetMessageRecentAdmin(string dbUrl, long userId, long count) => throw new NotImplementedException();
        public Task<string> UpdatePersonTaskAdmin(string dbUrl, long userId, long taskId, string taskdesc, string datetime, string priority , long scopeId, string taskfullDesc, long waypointId,string personIds,long taskListId) => throw new NotImplementedException();
        public Task<List<Chat>> GetMessageRecent(string dbUrl, string trackerId, int count) => throw new NotImplementedException();
        public Task<string> AddToActivityLog(string dbUrl, string trackerId, string msg) => throw new NotImplementedException();
        public Task<string> DeleteTaskAdmin(string dbUrl, long taskId) => throw new NotImplementedException();
        public Task<string> DeleteStageAdmin(string dbUrl, long taskListId) => throw new NotImplementedException();
        public Task<List<TaskStage>> GetStageDetailsbyId(string dbUrl, long stageId) => throw new NotImplementedException();
        public Task<string> UpdateStageAdmin(string dbUrl, long taskListId, string tasklistName, string colorCode) => throw new NotImplementedException();
        public Task<List<PersonForm>> GetAllTaskAttachedFormsAdmin(long taskId, string dbUrl) => throw new NotImplementedException();
        public Task<PersonForm> GetSavedFormDetailAdmin(string dbUrl, long taskAttachmentId) => throw new NotImplementedException();
        public Task<Bitmap> GetTaskAttachImageAdmin(string dbUrl, string imageId, int width, int height, ImageManager imgManager) => throw new NotImplementedException();
        public Task<string> SendPushNotificationByAdmin(string[] regIds, string taskId, string msg) => throw new NotImplementedException();
        public Task<List<PersonGCM>> GetRegistrationIds(string dbUrl, string personIds) => throw new NotImplementedException();
        public Task<List<Comment>> GetRecentCommentAdmin(string dbUrl, long taskId, long userId) => throw new NotImplementedException();
        public Task<List<Comment>> GetAllCommentAdmin(string dbUrl, long taskId, long userId) => throw new NotImplementedException();
        public Task<string> AddAdminTaskComment(string dbUrl, string userId, long taskId, string comment) => throw new NotImplementedException();
        public Task<string> DeletePersonAdmin(string dbUrl, long personId) => throw new NotImplementedException();
        public Task<List<CommentGCM>> GetCommentAppKeys(string dbUrl, long taskCommentId) => throw new NotImplementedException();
        public Task<string> SendCommentPushNotifyByAdmin(String regIds, string commentId, string msg) => throw new NotImplementedException();
        public Task<String> SendPushNotificationForTaskWebAPI(String taskId, string dbUrl) => throw new NotImplementedException();
        public Task<String> SendPushNotificationForCommentWebAPI(String commentId, string dbUrl) => throw new NotImplementedException();
        public Task<List<UserDetails>> GetAdminProfileDetails(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<List<Designation>> GetDesignationList(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<OTPSendDetails> GenerateMobileOTP(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<OTPSendDetails> GenerateEmailOTP(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<string> UpdateAdminProfileDetails(string dbUrl, long userId, string firstname, string lastname, string designation, string company, string address) => throw new NotImplementedException();
        public Task<string> UpdateAdminEmail(string dbUrl, long userId, string currentPwd, string newEmail,string alert_enabled) => throw new NotImplementedException();
        public Task<string> UpdateAdminMobile(string dbUrl, long userId, string currentPwd, string newMobile, string isd,string alert_enabled) => throw new NotImplementedException();
        public Task<string> UpdateAdminPassword(string dbUrl, long userId, string currPwd, string newPwd) => throw new NotImplementedException();
        public Task<string> VerifyEmail(string dbUrl, long userId, string otpin) => throw new NotImplementedException();
        public Task<string> VerifyMobile(string dbUrl, long userId, string otpin) => throw new NotImplementedException();
        public Task<string> UploadProfilePicBitmapAsync(string fileNameOriginal, string dbUrl, long personId, Bitmap bitmap) => throw new NotImplementedException();
        public Task<string> SendOTPSMS(string dbUrl, long userId, string otp, string sender_id, string msg, string mobile, string isd) => throw new NotImplementedException();
        public Task<string> AddComment(string dbUrl, string trackerId, string message) => throw new NotImplementedException();
        public Task<string> SendPushNotificationForPersonCommentWebAPI(String commentId, string dbUrl) => throw new NotImplementedException();
        public Task<string> CreateTrialSubscription(string dbUrl, long userId) => throw new NotImplementedException();
        public Task<string> AddToDiagnosticsLog(string dbUrl, string trackerId, long deviceInfo, string msg) => throw new NotImplementedException();
        public Task<string> SendOTPEmail(string username, long userId, string smtp_server_name, string smtp_server_port, string smtp_server_user_name, string smtp_server_password, string smtp_server_from_email_id, string sMTP_SERVER_SECURITY_PROTOCOL, string msg, string emailsender_id, string email,string firstname) => throw new NotImplementedException();
        public Task<string> GetUnReadMsgs(string dbUrl, string trackerId) => throw new NotImplementedException();
        public Task<string> m_GetAdminUnReadMessages(string dbUrl, long userId) => throw new NotImplementedException();
    }
}
