/*
 * Wraps a JSON-over-HTTP manager service for user and metadata records. Each call builds its
 * request body by hand, sends it with WebClient or HttpWebRequest, and copies the deserialized
 * reply into objects the caller supplies. Each method that contacts the server writes its outcome
 * into the shared _LastError/_LastErrorStr pair, replacing what the previous call left, and also
 * returns the code. The server signals success with status 0 and failure with any other status,
 * using statusStr as the message. Transport and parse failures are turned into Error or Exception
 * codes instead of being thrown. Server and SystemId are read fresh on each call, so they may
 * change between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace _CALBEZA_Software
{
    /// <summary>
    /// _CALBEZA_System is the class for accessing the CALBEZA System Manager API.
    /// </summary>
    public class _CALBEZA_System
    {
        // update this version id to match the build version.
        public const string _Version = "1.0.0.18018";

        /// <summary>
        /// HTTP Basic Auth header given to each request.
        /// </summary>
        string userpass = "YOUR_API_KEY" 
                        + ":" 
                        + "YOUR_API_SECRET";

        /// <summary>
        /// If true, indicates that an authentication call was successful.
        /// </summary>
        public bool Valid
        {
            get { return _Valid; }
        }
        /// <summary>
        /// Starts false and is set back to false at the top of every Authenticate call, so a failed
        /// attempt clears an earlier success. The six write methods for users and metadata also set
        /// it to true when the server answers with status 0. No method here checks it before
        /// sending.
        /// </summary>
        private bool _Valid = false;

        /// <summary>
        /// Gets or sets the CALBEZA system id.
        /// </summary>
        public int SystemId
        {
            get { return _SystemId; }
            // Takes effect on the next request. GetUser(string...), Authenticate and GetUsers read
            // _SystemId while building their bodies and write it unquoted, so 12 becomes
            // "systemid":12. The metadata bodies and the insert, update and delete bodies don't
            // carry it.
            set { _SystemId = value; }
        }

        /// <summary>
        /// CALBEZA system id.
        /// </summary>
        private int _SystemId = 0;

        /// <summary>
        /// The record id of this system.
        /// </summary>
        public int Id { get; private set; } = -1;

        /// <summary>
        /// Gets or sets the system manager server url.
        /// </summary>
        public string Server
        {
            get { return _Server; }
            set { _Server = value; }
        }
        private string _Server = "http://localhost:8070";

        /// <summary>
        /// Gets or sets the last standard error as a string.
        /// </summary>
        public string LastErrorStr
        {
            get { return _LastErrorStr; }
            // The public setter lets a caller clear or replace the message, but every network
            // method below overwrites it. It becomes "OK" on success, the server's statusStr on a
            // status failure, or an exception message.
            set { _LastErrorStr = value; }
        }

        private string _LastErrorStr = "";

        /// <summary>
        /// Gets the last result code as an enumerated value.
        /// </summary>
        public _CALBEZA.Result LastError { get { return _LastError;} }

        /// <summary>
        /// Starts at OK. Every method that assigns it assigns _LastErrorStr next to it, so
        /// LastError and LastErrorStr describe the same call.
        /// </summary>
        private _CALBEZA.Result _LastError = _CALBEZA.Result.OK;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public _CALBEZA_System(int systemId)
        {
            // Only the system id is taken here. Server keeps its default until set, and nothing is
            // sent until a method is called.
            _SystemId = systemId;
        }

        /// <summary>
        /// Returns the API version.
        /// </summary>
        /// <returns></returns>
        public string GetApiVersion()
        {
            // Starts as a default struct so the catch path needs no assignment. On any failure the
            // method returns an empty string, so callers must read LastError to tell a failure
            // from an empty version.
            var r = new SimpleResult();

            try
            {
                // This is a plain GET with no Authorization header, unlike the WebClient methods
                // that attach Basic credentials.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(_Server + "/v1/user/version ");
                // GetResponse throws WebException for non-success HTTP statuses as well as for
                // network failures. Both cases land in the catch below as Result.Exception, and no
                // reply body is read.
                HttpWebResponse httpResponse = (HttpWebResponse)req.GetResponse();
                string respStr = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(respStr);

                // On status 0 the server returns the version text in statusStr. That is why the
                // same field is an error message on failure and the return value on success.
                if (0 != r.status)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = r.statusStr;
                    return "";
                }

                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
                // Success returns statusStr directly; LastErrorStr holds "OK", not the version.
                return r.statusStr;
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return "";
        }

        /// <summary>
        /// Gets a user record by facility code or user id.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public _CALBEZA.Result GetUser(string facilityCode, string username, string userId, ref _calbezaUser user)
        {
            // All three lookup keys always go into the body. A null or unused one is sent as an
            // empty JSON string by JsonText rather than being left out.
            string url = _Server + "/v1/user/get";

            // Worked example: facilityCode "F1", username null, userId "u7" and system id 3 give
            // {"facilitycode":"F1","username":"","userid":"u7","systemid":3}.
            string postData = "{\"facilitycode\":" + JsonText(facilityCode) + ",";
            postData += "\"username\":" + JsonText(username) + ",";
            postData += "\"userid\":" + JsonText(userId) + ",";
            postData += "\"systemid\":" + _SystemId;
            postData += "}";

            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // userpass joins key and secret with a colon. Its ISO-8859-1 bytes are
                // Base64-encoded for HTTP Basic auth, so "ab:cd" becomes YWI6Y2Q= and the header
                // reads "Basic YWI6Y2Q=". The same steps are repeated in each method that sends an
                // Authorization header.
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                try
                {
                    // UploadString throws WebException on connection failures and on non-success
                    // HTTP statuses. Either way the method returns Result.Error with the exception
                    // message, and any error body from the server is not parsed.
                    response = client.UploadString(url, "POST", postData);
                }
                catch (WebException wex)
                {
                    response = "";
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
             }

            var r = new UserResult();

            try
            {
                // A status other than 0 returns Result.Error with the server's statusStr before
                // any field is copied. The ref user therefore keeps the values the caller passed
                // in.
                r = Newtonsoft.Json.JsonConvert.DeserializeObject<UserResult>(response);

                if (0 != r.status)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = r.statusStr;
                    return _LastError;
                }

                // Fields are copied one by one from the wire struct into the caller's object. A
                // field added to User needs a matching line here, in the GetUsers loop and in
                // GetUser(int).
                user.Id = r.user.id;
                user.Username = r.user.username;
                user.UserId = r.user.userId;
                user.Password = r.user.password;
                user.Pin = r.user.pin;
                user.FacilityCode = r.user.facilityCode;
                user.IssueDate = r.user.issueDate;
                user.PriorityNormal = r.user.priorityNormal;
                user.PriorityHigh = r.user.priorityHigh;
                user.LastName = r.user.lastName;
                user.FirstName = r.user.firstName;
                user.Salutation = r.user.salutation;
                user.Email = r.user.email;
                user.ToneMapName = r.user.toneMapName;
                user.Enabled = r.user.enabled;
                user.TranRoleEnabled = r.user.tranRoleEnabled;
                user.AuthorRoleEnabled = r.user.authorRoleEnabled;
                user.AdminRoleEnabled = r.user.adminRoleEnabled;
                user.DescriptorType = r.user.descriptorType;
                user.LanguageCode = r.user.languageCode;
                user.RewSecs = r.user.rewSecs;
                user.FfwdSecs = r.user.ffwdSecs;
                user.AuthorSaveFolder = r.user.authorSaveFolder;
                user.AuthorSaveStage = r.user.authorSaveStage;
                user.AuthorSaveStatus = r.user.authorSaveStatus;
                user.MetadataList = r.user.metadataList;
                user.TranSaveFolder = r.user.tranSaveFolder;
                user.TranSaveStage = r.user.tranSaveStage;
                user.TranSaveStatus = r.user.tranSaveStatus;
                user.AllowedStages = r.user.allowedStages;
                user.DateCreated = r.user.dateCreated;
                user.DateModified = r.user.dateModified;

                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
            }
            catch (Exception ex)
            {
                // Malformed JSON and any other failure after the upload end here as
                // Result.Exception, which callers can tell apart from a status failure reported as
                // Result.Error.
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            // Returns whichever code the paths above stored, so the return value and LastError
            // always agree.
            return _LastError;
        }

        /// <summary>
        /// Authenticates the user credentials.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public _CALBEZA.Result Authenticate(string facilityCode, string username, string userId, string password, string pin)
        {
            // Reset before anything else so that every return path, including the early ones,
            // leaves Valid false unless the server answers with status 0.
            _Valid = false;
            _LastError = _CALBEZA.Result.OK;
            _LastErrorStr = "OK";

            try
            {
                // The credentials travel in the JSON body. Unlike the other POST methods, no
                // Authorization header is added to this request.
                string url = _Server + "/v1/user/authenticate";

                string postData = "{\"facilitycode\":" + JsonText(facilityCode) + ",";
                postData += "\"username\":" + JsonText(username) + ",";
                postData += "\"userid\":" + JsonText(userId) + ",";
                // Password and pin are escaped by JsonText like the other strings, so a quote
                // inside a password is sent as \" and cannot end the JSON value.
                postData += "\"password\":" + JsonText(password) + ",";
                postData += "\"pin\":" + JsonText(pin) + ",";
                postData += "\"systemid\":" + _SystemId;
                postData += "}";

                string response = "";
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";

                    try
                    {
                        response = client.UploadString(url, "POST", postData);
                    }
                    catch (WebException wex)
                    {
                        response = "";
                        _LastError = _CALBEZA.Result.Error;
                        _LastErrorStr = wex.Message;
                        // Transport failures return Result.Error and Valid stays false from the
                        // reset above.
                        return _LastError;
                    }
                }

                // An empty body is treated as a failure before any parsing, so a success HTTP
                // status with no content still leaves Valid false.
                if (0 >= response.Length)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = "No response from server!";
                    return _LastError;
                }

                var r = new SimpleResult();

                try
                {
                    r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(response);

                    // Any non-zero status is a rejected login. statusStr becomes the error text
                    // and Valid stays false.
                    if (0 != r.status)
                    {
                        _LastError = _CALBEZA.Result.Error;
                        _LastErrorStr = r.statusStr;
                        return _LastError;
                    }

                    // Within this method, this is the only place Valid becomes true, and it
                    // happens only after a parsed status of 0.
                    _Valid = true;
                    _LastError = _CALBEZA.Result.OK;
                    _LastErrorStr = "OK";
                }
                catch (Exception ex)
                {
                    _LastError = _CALBEZA.Result.Exception;
                    _LastErrorStr = ex.Message;
                    // A reply that cannot be parsed returns Result.Exception immediately, skipping
                    // the outer catch.
                    return _LastError;
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers anything thrown outside the inner blocks, such as an
                // exception from WebClient that is not a WebException. It also reports
                // Result.Exception.
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }



        /// <summary>
        /// A collection of user objects returned from the server.
        /// </summary>
        private class UsersResult
        {
            /// <summary>
            /// Mirrors the list reply. Json.NET matches JSON keys to these property names without
            /// regard to case, so the server's camelCase keys bind here.
            /// </summary>
            public int status { get; set; }        // pass or fail
            public string statusStr { get; set; }  // description of error if failed

            public int count { get; set; }      // how many records returned
            /// <summary>
            /// GetUsers loops over this array directly. If a reply omits it, the foreach throws and
            /// the call ends with Result.Exception.
            /// </summary>
            public User[] users { get; set; }   // array of returned records
        }

        /// <summary>
        /// User record as returned by the server.
        /// </summary>
        public struct User
        {
            /// <summary>
            /// Wire shape of one user record, with fields named after the JSON keys. The int flags
            /// such as enabled and the role fields are copied verbatim into _calbezaUser without
            /// being interpreted.
            /// </summary>
            public int id;
            public string username;
            public string userId;
            public string password;
            public string pin;
            public string facilityCode;
            public string issueDate;
            public int priorityNormal;
            public int priorityHigh;
            public string lastName;
            public string firstName;
            public string salutation;
            public string email;
            public string toneMapName;
            public int enabled;
            public int tranRoleEnabled;
            public int authorRoleEnabled;
            public int adminRoleEnabled;
            public string descriptorType;
            public string languageCode;
            public int rewSecs;
            public int ffwdSecs;
            public string authorSaveFolder;
            public int authorSaveStage;
            public int authorSaveStatus;
            public string metadataList;
            public string tranSaveFolder;
            public int tranSaveStage;
            public int tranSaveStatus;
            public string allowedStages;
            /// <summary>
            /// Dates arrive and stay as strings. Nothing here parses them, so their format is
            /// whatever the server sends.
            /// </summary>
            public string dateCreated;
            public string dateModified;
        }

        private struct UserResult
        {
            /// <summary>
            /// Reply shape for a single-user lookup. Because User is a struct, user is never null,
            /// and a reply without a user object leaves its fields at their defaults.
            /// </summary>
            public int status;
            public string statusStr;
            public User user;
        }

        /// <summary>
        /// Gets all user records.
        /// </summary>
        /// <param name="count"></param>
        /// <param name="userList"></param>
        /// <returns></returns>
        public _CALBEZA.Result GetUsers(string whereStr, string sortStr, ref List<_calbezaUser> userList)
        {
            // whereStr and sortStr are passed as JSON strings to the list endpoint. GetUser(int)
            // routes its id lookup through here with a filter such as Id=5.
            string url = _Server + "/v1/user/getlist";

            // Worked example: whereStr "Id=5", an empty sortStr and system id 2 give
            // {"where":"Id=5","sort":"","systemid":2}.
            string postData = "{\"where\":" + JsonText(whereStr) + ",";
            postData += "\"sort\":" + JsonText(sortStr) + ",";
            postData += "\"systemid\":" + _SystemId;
            postData += "}";

            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                try
                {
                    response = client.UploadString(url, "POST", postData);
                }
                catch (WebException wex)
                {
                    response = "";
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
            }

            // UsersResult is a class, so a reply that deserializes to null makes the status read
            // below throw, which ends in the catch as Result.Exception.
            var r = new UsersResult();

            try
            {
                r = Newtonsoft.Json.JsonConvert.DeserializeObject<UsersResult>(response);

                // On a non-zero status the caller's list is left unchanged, because nothing has
                // been added yet.
                if (0 != r.status)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = r.statusStr;
                    return _LastError;
                }

                // Records are appended to the caller's list, which is not cleared first, so
                // reusing one list collects results across calls. If an exception occurs partway
                // through, the records already added stay in the list.
                foreach (var user in r.users)
                {
                    _calbezaUser u = new _calbezaUser();

                    u.Id = user.id;
                    u.Username = user.username;
                    u.UserId = user.userId;
                    u.Password = user.password;
                    u.Pin = user.pin;
                    u.FacilityCode = user.facilityCode;
                    u.IssueDate = user.issueDate;
                    u.PriorityNormal = user.priorityNormal;
                    u.PriorityHigh = user.priorityHigh;
                    u.LastName = user.lastName;
                    u.FirstName = user.firstName;
                    u.Salutation = user.salutation;
                    u.Email = user.email;
                    u.ToneMapName = user.toneMapName;
                    u.Enabled = user.enabled;
                    u.TranRoleEnabled = user.tranRoleEnabled;
                    u.AuthorRoleEnabled = user.authorRoleEnabled;
                    u.AdminRoleEnabled = user.adminRoleEnabled;
                    u.DescriptorType = user.descriptorType;
                    u.LanguageCode = user.languageCode;
                    u.RewSecs = user.rewSecs;
                    u.FfwdSecs = user.ffwdSecs;
                    u.AuthorSaveFolder = user.authorSaveFolder;
                    u.AuthorSaveStage = user.authorSaveStage;
                    u.AuthorSaveStatus = user.authorSaveStatus;
                    u.MetadataList = user.metadataList;
                    u.TranSaveFolder = user.tranSaveFolder;
                    u.TranSaveStage = user.tranSaveStage;
                    u.TranSaveStatus = user.tranSaveStatus;
                    u.AllowedStages = user.allowedStages;
                    u.DateCreated = user.dateCreated;
                    u.DateModified = user.dateModified;

                    userList.Add(u);
                }

                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            // OK here means every returned record was added. The list may still be empty if the
            // server returned zero records.
            return _LastError;
        }

        /// <summary>
        /// Gets a user record by id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public _CALBEZA.Result GetUser(int id, ref _calbezaUser user)
        {
            _LastError = _CALBEZA.Result.OK;
            _LastErrorStr = "OK";

            // A fresh list is used so the count check below sees only what this one query
            // returned.
            var users = new List<_calbezaUser>();

            // the record id is the one field we can't pass in the query to the server so we'll need to do a list and get ther first user.
            var ret = GetUsers("Id=" + id, "", ref users);

            if (ret != _CALBEZA.Result.OK)
            {
                // Transport, status and parse failures from GetUsers are returned unchanged, with
                // its message left in LastErrorStr.
                return ret;
            }

            // If several records match, only the first is copied. Zero matches become Result.Error
            // with "Record not found!" even though the list request itself succeeded.
            if (users.Count > 0)
            {
                user.Id = users[0].Id;
                user.Username = users[0].Username;
                user.UserId = users[0].UserId;
                user.Password = users[0].Password;
                user.Pin = users[0].Pin;
                user.FacilityCode = users[0].FacilityCode;
                user.IssueDate = users[0].IssueDate;
                user.PriorityNormal = users[0].PriorityNormal;
                user.PriorityHigh = users[0].PriorityHigh;
                user.LastName = users[0].LastName;
                user.FirstName = users[0].FirstName;
                user.Salutation = users[0].Salutation;
                user.Email = users[0].Email;
                user.ToneMapName = users[0].ToneMapName;
                user.Enabled = users[0].Enabled;
                user.TranRoleEnabled = users[0].TranRoleEnabled;
                user.AuthorRoleEnabled = users[0].AuthorRoleEnabled;
                user.AdminRoleEnabled = users[0].AdminRoleEnabled;
                user.DescriptorType = users[0].DescriptorType;
                user.LanguageCode = users[0].LanguageCode;
                user.RewSecs = users[0].RewSecs;
                user.FfwdSecs = users[0].FfwdSecs;
                user.AuthorSaveFolder = users[0].AuthorSaveFolder;
                user.AuthorSaveStage = users[0].AuthorSaveStage;
                user.AuthorSaveStatus = users[0].AuthorSaveStatus;
                user.MetadataList = users[0].MetadataList;
                user.TranSaveFolder = users[0].TranSaveFolder;
                user.TranSaveStage = users[0].TranSaveStage;
                user.TranSaveStatus = users[0].TranSaveStatus;
                user.AllowedStages = users[0].AllowedStages;
                user.DateCreated = users[0].DateCreated;
                user.DateModified = users[0].DateModified;
            }
            else
            {
                _LastError = _CALBEZA.Result.Error;
                _LastErrorStr = "Record not found!";
            }

            // When a record is found, this is the OK stored by GetUsers.
            return _LastError;
        }

        /// <summary>
        /// Escapes backslash and quote characters.  Per RFC 4627 (JSON RFC)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string EscapeJsonString(string str)
        {
            // backslashes first
            str = (str ?? "").Replace("\\", "\\\\");
            // Quotes are escaped after the backslashes so that the backslash added before each
            // quote isn't doubled again. For example, a\b"c becomes a\\b\"c. Null becomes an empty
            // string, and the result carries no surrounding quotes, so callers write those
            // themselves.
            str = str.Replace("\"", "\\\"");
            return str;
        }

        /// <summary>
        /// Returns the value as a quoted and fully escaped JSON string.
        /// </summary>
        private static string JsonText(string value)
        {
            // JsonConvert.ToString returns a complete JSON string literal, quotes included, with
            // quotes, backslashes and control characters escaped. Null is mapped to an empty
            // string first, so a missing value is sent as "" rather than null. For example, a"b
            // becomes "a\"b" with its quotes.
            return Newtonsoft.Json.JsonConvert.ToString(value ?? "");
        }

        /// <summary>
        /// Updates a user record by id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public _CALBEZA.Result UpdateUser(_calbezaUser user)
        {
            // escape quotes and back slashes
            string authorSaveFolder = EscapeJsonString(user.AuthorSaveFolder);
            // The two folder paths go through EscapeJsonString and are quoted by hand below, while
            // every other string field uses JsonText. Either way, a path such as C:\x reaches the
            // body as C:\\x.
            string tranSaveFolder = EscapeJsonString(user.TranSaveFolder);

            // build the post data
            string url = _Server + "/v1/user/update";

            // Numeric fields are concatenated unquoted through their string form, so Id 42 and
            // Enabled 1 give "id":42 and "enabled":1.
            string postData = "{\"id\":" + user.Id + ",";
            postData += "\"authorRoleEnabled\":" + user.AuthorRoleEnabled + ",";
            postData += "\"adminRoleEnabled\":" + user.AdminRoleEnabled + ",";
            postData += "\"descriptorType\":" + JsonText(user.DescriptorType) + ",";
            postData += "\"email\":" + JsonText(user.Email) + ",";
            postData += "\"enabled\":" + user.Enabled + ",";
            postData += "\"facilityCode\":" + JsonText(user.FacilityCode) + ",";
            postData += "\"ffwdSecs\":" + user.FfwdSecs + ",";
            postData += "\"firstName\":" + JsonText(user.FirstName) + ",";
            postData += "\"languageCode\":" + JsonText(user.LanguageCode) + ",";
            postData += "\"lastName\":" + JsonText(user.LastName) + ",";
            postData += "\"metadataList\":" + JsonText(user.MetadataList) + ",";
            postData += "\"password\":" + JsonText(user.Password) + ",";
            postData += "\"pin\":" + JsonText(user.Pin) + ",";
            postData += "\"priorityHigh\":" + user.PriorityHigh + ",";
            postData += "\"priorityNormal\":" + user.PriorityNormal + ",";
            postData += "\"rewSecs\":" + user.RewSecs + ",";
            postData += "\"salutation\":" + JsonText(user.Salutation) + ",";
            postData += "\"authorSaveFolder\":\"" + authorSaveFolder + "\",";
            postData += "\"authorSaveStage\":" + user.AuthorSaveStage + ",";
            postData += "\"authorSaveStatus\":" + user.AuthorSaveStatus + ",";
            postData += "\"toneMapName\":" + JsonText(user.ToneMapName) + ",";
            postData += "\"tranRoleEnabled\":" + user.TranRoleEnabled + ",";
            postData += "\"userId\":" + JsonText(user.UserId) + ",";
            postData += "\"username\":" + JsonText(user.Username) + ",";
            postData += "\"tranSaveFolder\":\"" + tranSaveFolder + "\",";
            postData += "\"tranSaveStage\":" + user.TranSaveStage + ",";
            postData += "\"tranSaveStatus\":" + user.TranSaveStatus + ",";
            postData += "\"allowedStages\":" + JsonText(user.AllowedStages) + ",";
            postData += "\"dateCreated\":" + JsonText(user.DateCreated) + ",";
            // The last key is written without a comma so that the closing brace completes the
            // object. A field added after it needs a comma added on this line.
            postData += "\"dateModified\":" + JsonText(user.DateModified);
            postData += "}";

            // set the http client headers and auth header
            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                // send the update request
                try
                {
                    // Sent as PUT to the update endpoint.
                    response = client.UploadString(url, "PUT", postData);
                }
                catch (WebException wex)
                {
                    // A WebException is reported as Result.Exception with a "POST exception! "
                    // prefix, while most other methods report the same failure as Result.Error.
                    _LastError = _CALBEZA.Result.Exception;
                    _LastErrorStr = "POST exception! " + wex.Message;
                    return _LastError;
                }
            }

            try
            {
                // A success status with an empty body becomes Result.Error with "No response from
                // server!". Only a parsed status of 0 counts as success.
                if (response.Length > 0)
                {
                    var r = new SimpleResult();

                    try
                    {
                        r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(response);

                        // A non-zero status returns Result.Error with the server's statusStr,
                        // leaving Valid unchanged.
                        if (0 != r.status)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = r.statusStr;
                            return _LastError;
                        }

                        // A successful write also sets Valid to true, the same flag Authenticate
                        // sets.
                        _Valid = true;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception ex)
                    {
                        // Malformed JSON lands here as Result.Exception and falls through to the
                        // return below.
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = ex.Message;
                    }
                }
                else
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = "No response from server!";
                }
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }



        /// <summary>
        /// Inserts a user record by id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public _CALBEZA.Result InsertUser(_calbezaUser user)
        {
            // escape quotes and back slashes
            string authorSaveFolder = EscapeJsonString(user.AuthorSaveFolder);
            string tranSaveFolder = EscapeJsonString(user.TranSaveFolder);

            // build the post data
            string url = _Server + "/v1/user/insert";

            // The body is built key for key like UpdateUser, id included, so a change to the user
            // fields must be made in both. Only the endpoint and the verb differ.
            string postData = "{\"id\":" + user.Id + ",";
            postData += "\"authorRoleEnabled\":" + user.AuthorRoleEnabled + ",";
            postData += "\"adminRoleEnabled\":" + user.AdminRoleEnabled + ",";
            postData += "\"descriptorType\":" + JsonText(user.DescriptorType) + ",";
            postData += "\"email\":" + JsonText(user.Email) + ",";
            postData += "\"enabled\":" + user.Enabled + ",";
            postData += "\"facilityCode\":" + JsonText(user.FacilityCode) + ",";
            postData += "\"ffwdSecs\":" + user.FfwdSecs + ",";
            postData += "\"firstName\":" + JsonText(user.FirstName) + ",";
            postData += "\"languageCode\":" + JsonText(user.LanguageCode) + ",";
            postData += "\"lastName\":" + JsonText(user.LastName) + ",";
            postData += "\"metadataList\":" + JsonText(user.MetadataList) + ",";
            postData += "\"password\":" + JsonText(user.Password) + ",";
            postData += "\"pin\":" + JsonText(user.Pin) + ",";
            postData += "\"priorityHigh\":" + user.PriorityHigh + ",";
            postData += "\"priorityNormal\":" + user.PriorityNormal + ",";
            postData += "\"rewSecs\":" + user.RewSecs + ",";
            postData += "\"salutation\":" + JsonText(user.Salutation) + ",";
            postData += "\"authorSaveFolder\":\"" + authorSaveFolder + "\",";
            postData += "\"authorSaveStage\":" + user.AuthorSaveStage + ",";
            postData += "\"authorSaveStatus\":" + user.AuthorSaveStatus + ",";
            postData += "\"toneMapName\":" + JsonText(user.ToneMapName) + ",";
            postData += "\"tranRoleEnabled\":" + user.TranRoleEnabled + ",";
            postData += "\"userId\":" + JsonText(user.UserId) + ",";
            postData += "\"username\":" + JsonText(user.Username) + ",";
            postData += "\"tranSaveFolder\":\"" + tranSaveFolder + "\",";
            postData += "\"tranSaveStage\":" + user.TranSaveStage + ",";
            postData += "\"tranSaveStatus\":" + user.TranSaveStatus + ",";
            postData += "\"allowedStages\":" + JsonText(user.AllowedStages) + ",";
            postData += "\"dateCreated\":" + JsonText(user.DateCreated) + ",";
            postData += "\"dateModified\":" + JsonText(user.DateModified);
            postData += "}";

            // set the http client headers and auth header
            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                // send the update request
                try
                {
                    // POST to the insert endpoint. A WebException here returns Result.Exception
                    // with the bare message, while DeleteUser returns Result.Error for the same
                    // failure.
                    response = client.UploadString(url, "POST", postData);
                }
                catch (WebException wex)
                {
                    _LastError = _CALBEZA.Result.Exception;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
            }

            try
            {
                // Reply handling matches UpdateUser: an empty body is an Error, status 0 is OK and
                // sets Valid, and any other status takes statusStr as the message.
                if (response.Length > 0)
                {
                    var r = new SimpleResult();

                    try
                    {
                        r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(response);

                        if (0 != r.status)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = r.statusStr;
                            return _LastError;
                        }

                        _Valid = true;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception ex)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = ex.Message;
                    }
                }
                else
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = "No response from server!";
                }
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }


        /// <summary>
        /// Deletes a user record by id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public _CALBEZA.Result DeleteUser(int id)
        {
            // build the post data
            string url = _Server + "/v1/user/delete";

            // For id 42 the body is {"id":42}.
            string postData = "{\"id\":" + id ?? "";
            postData += "}";

            // set the http client headers and auth header
            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                // send the update request
                try
                {
                    // WebClient.UploadString accepts the DELETE verb together with a request body,
                    // so the id travels in the body rather than in the URL.
                    response = client.UploadString(url, "DELETE", postData);
                }
                catch (WebException wex)
                {
                    response = "";
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
            }

            try
            {
                // Empty replies are a failure here too, so a server that answers a delete with no
                // body produces Result.Error.
                if (response.Length > 0)
                {
                    var r = new SimpleResult();

                    try
                    {
                        r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(response);

                        if (0 != r.status)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = r.statusStr;
                            return _LastError;
                        }

                        // A confirmed delete also sets Valid to true, as the other write methods
                        // do.
                        _Valid = true;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception ex)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = ex.Message;
                    }
                }
                else
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = "No response from server!";
                }
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }



        /// <summary>
        /// A collection of metadata descriptor objects returned from the server.
        /// </summary>
        private class MetadatasResult
        {
            /// <summary>
            /// Reply shape for the metadata list. The array property is named metadata, so the
            /// reply must use that key for the records to bind.
            /// </summary>
            public int status { get; set; }        // pass or fail
            public string statusStr { get; set; }  // description of error if failed

            public int count { get; set; }      // how many records returned
            /// <summary>
            /// GetMetadata loops over this array directly. A reply without it makes the loop throw,
            /// and the call ends with Result.Exception.
            /// </summary>
            public Metadata[] metadata { get; set; }   // array of returned records
        }

        /// <summary>
        /// Metadata descriptor.
        /// </summary>
        public struct Metadata
        {
            /// <summary>
            /// Wire shape of one metadata descriptor. require is an int flag, and minLength and
            /// maxLength are ints, all copied to _calbezaMetadata as they arrive without range
            /// checks.
            /// </summary>
            public int id;
            public string name;
            public string value;
            public string mask;
            public string allowedValues;
            public int minLength;
            public int maxLength;
            public int require;
            public string mappedFieldName;

            public string dateCreated;
            public string dateModified;
        }

        private struct MetadataResult
        {
            /// <summary>
            /// Reply shape for a single descriptor, used by GetMetadataById. Because Metadata is a
            /// struct, a missing metadata object leaves default field values.
            /// </summary>
            public int status;
            public string statusStr;
            public Metadata metadata;
        }

        /// <summary>
        /// Gets metadata records based on a where/sort.
        /// </summary>
        /// <param name="count"></param>
        /// <param name="metadataList"></param>
        /// <returns></returns>
        public _CALBEZA.Result GetMetadata(string whereStr, string sortStr, ref List<_calbezaMetadata> metadataList)
        {
            // Unlike GetUsers, the body carries only where and sort, with no systemid. Null
            // arguments give {"where":"","sort":""}.
            string url = _Server + "/v1/metadata/get";

            string postData = "{\"where\":" + JsonText(whereStr) + ",";
            postData += "\"sort\":" + JsonText(sortStr);
            postData += "}";

            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                try
                {
                    // A WebException returns Result.Error with its message, and the caller's list
                    // is untouched.
                    response = client.UploadString(url, "POST", postData);
                }
                catch (WebException wex)
                {
                    response = "";
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
            }

            var r = new MetadatasResult();

            try
            {
                // MetadatasResult is a class, so a reply that yields null makes the status read
                // throw and end as Result.Exception.
                r = Newtonsoft.Json.JsonConvert.DeserializeObject<MetadatasResult>(response);

                if (0 != r.status)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = r.statusStr;
                    return _LastError;
                }

                // Entries are appended to the caller's list without clearing it. Entries added
                // before a failure remain there.
                foreach (var metadata in r.metadata)
                {
                    _calbezaMetadata u = new _calbezaMetadata();

                    u.Id = metadata.id;
                    u.Name = metadata.name;
                    u.Value = metadata.value;
                    u.Mask = metadata.mask;
                    u.AllowedValues = metadata.allowedValues;
                    u.MinLength = metadata.minLength;
                    u.MaxLength = metadata.maxLength;
                    u.Require = metadata.require;
                    u.MappedFieldName = metadata.mappedFieldName;
                    u.DateCreated = metadata.dateCreated;
                    u.DateModified = metadata.dateModified;

                    metadataList.Add(u);
                }

                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            // OK may still leave the list unchanged when the server returned no records.
            return _LastError;
        }

        /// <summary>
        /// Retrieve a specific metadata field by its id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public _CALBEZA.Result GetMetadataById(int id, ref _calbezaMetadata metadata)
        {
            var r = new MetadataResult();

            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(_Server + "/v1/metadata/get/" + id);
                // Non-success HTTP statuses throw here and are reported as Result.Exception, not
                // the Error that the WebClient methods use for transport failures.
                HttpWebResponse httpResponse = (HttpWebResponse)req.GetResponse();
                string respStr = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                r = Newtonsoft.Json.JsonConvert.DeserializeObject<MetadataResult>(respStr);

                if (0 != r.status)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = r.statusStr;
                    return _LastError;
                }

                // Fields are copied only after status 0, so on any failure the caller's metadata
                // keeps its previous values.
                metadata.Id = r.metadata.id;
                metadata.Name = r.metadata.name;
                metadata.Value = r.metadata.value;
                metadata.Mask = r.metadata.mask;
                metadata.AllowedValues = r.metadata.allowedValues;
                metadata.MinLength = r.metadata.minLength;
                metadata.MaxLength = r.metadata.maxLength;
                metadata.Require = r.metadata.require;
                metadata.MappedFieldName = r.metadata.mappedFieldName;
                metadata.DateCreated = r.metadata.dateCreated;
                metadata.DateModified = r.metadata.dateModified;

                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }

        /// <summary>
        /// Updates a metadata field record by id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public _CALBEZA.Result UpdateMetadata(_calbezaMetadata metadata)
        {
            // escape quotes and backslashes
            string name = EscapeJsonString(metadata.Name);
            // Every string field goes through EscapeJsonString and is quoted by hand below, so
            // null values are sent as empty strings.
            string value = EscapeJsonString(metadata.Value);
            string mask = EscapeJsonString(metadata.Mask);
            string allowedValues = EscapeJsonString(metadata.AllowedValues);
            string mappedFieldName = EscapeJsonString(metadata.MappedFieldName);

            // build the post data
            string url = _Server + "/v1/metadata/update";

            // Worked example: Id 3, Name a"b, MinLength 0, MaxLength 10, Require 1 and null text
            // fields give
            // {"id":3,"name":"a\"b","value":"","mask":"","allowedValues":"","minLength":0,"maxLength":10,"require":1,"mappedFieldName":""}.
            string postData = "{\"id\":" + metadata.Id + ",";
            postData += "\"name\":\"" + name + "\",";
            postData += "\"value\":\"" + value + "\",";
            postData += "\"mask\":\"" + mask + "\",";
            postData += "\"allowedValues\":\"" + allowedValues + "\",";
            postData += "\"minLength\":" + metadata.MinLength + ",";
            postData += "\"maxLength\":" + metadata.MaxLength + ",";
            postData += "\"require\":" + metadata.Require + ",";
            // The last key has no trailing comma so that the closing brace completes the object.
            // Any field added after it needs one.
            postData += "\"mappedFieldName\":\"" + mappedFieldName + "\"";
            postData += "}";

            // set the http client headers and auth header
            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                // send the update request
                try
                {
                    // PUT to the metadata update endpoint. A WebException here gives Result.Error,
                    // while UpdateUser reports Exception for the same failure.
                    response = client.UploadString(url, "PUT", postData);
                }
                catch (WebException wex)
                {
                    response = "";
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
            }

            try
            {
                // An empty body is an Error. Only a parsed status of 0 yields OK.
                if (response.Length > 0)
                {
                    var r = new SimpleResult();

                    try
                    {
                        r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(response);

                        if (0 != r.status)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = r.statusStr;
                            return _LastError;
                        }

                        // A successful update also sets Valid to true.
                        _Valid = true;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception ex)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = ex.Message;
                    }
                }
                else
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = "No response from server!";
                }
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }


        /// <summary>
        /// Inserts a metadata field record by id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public _CALBEZA.Result InsertMetadata(_calbezaMetadata metadata)
        {
            // escape quotes and backslashes
            string name = EscapeJsonString(metadata.Name);
            string value = EscapeJsonString(metadata.Value);
            string mask = EscapeJsonString(metadata.Mask);
            string allowedValues = EscapeJsonString(metadata.AllowedValues);
            string mappedFieldName = EscapeJsonString(metadata.MappedFieldName);

            // build the post data
            string url = _Server + "/v1/metadata/insert";

            // Same body as UpdateMetadata, id included, sent by POST to the insert endpoint. Keep
            // the two key lists in step when fields change.
            string postData = "{\"id\":" + metadata.Id + ",";
            postData += "\"name\":\"" + name + "\",";
            postData += "\"value\":\"" + value + "\",";
            postData += "\"mask\":\"" + mask + "\",";
            postData += "\"allowedValues\":\"" + allowedValues + "\",";
            postData += "\"minLength\":" + metadata.MinLength + ",";
            postData += "\"maxLength\":" + metadata.MaxLength + ",";
            postData += "\"require\":" + metadata.Require + ",";
            postData += "\"mappedFieldName\":\"" + mappedFieldName + "\"";
            postData += "}";

            // set the http client headers and auth header
            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                // send the update request
                try
                {
                    response = client.UploadString(url, "POST", postData);
                }
                catch (WebException wex)
                {
                    response = "";
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
            }

            try
            {
                if (response.Length > 0)
                {
                    var r = new SimpleResult();

                    try
                    {
                        // Reply handling matches UpdateMetadata: status 0 gives OK and sets Valid,
                        // and any other status returns statusStr as Result.Error.
                        r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(response);

                        if (0 != r.status)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = r.statusStr;
                            return _LastError;
                        }

                        _Valid = true;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception ex)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = ex.Message;
                    }
                }
                else
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = "No response from server!";
                }
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }


        /// <summary>
        /// Deletes a metadata field by id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public _CALBEZA.Result DeleteMetadata(int id)
        {
            // build the post data
            string url = _Server + "/v1/metadata/delete";

            // For id 9 the body is {"id":9}, sent with the DELETE verb to the metadata delete
            // endpoint.
            string postData = "{\"id\":" + id ?? "";
            postData += "}";

            // set the http client headers and auth header
            string response = "";
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string credentials = Convert.ToBase64String(
                        Encoding.GetEncoding("ISO-8859-1").GetBytes(userpass));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;

                // send the update request
                try
                {
                    response = client.UploadString(url, "DELETE", postData);
                }
                catch (WebException wex)
                {
                    response = "";
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = wex.Message;
                    return _LastError;
                }
            }

            try
            {
                // An empty reply to a delete is reported as Result.Error with "No response from
                // server!".
                if (response.Length > 0)
                {
                    var r = new SimpleResult();

                    try
                    {
                        r = Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleResult>(response);

                        if (0 != r.status)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = r.statusStr;
                            return _LastError;
                        }

                        // A confirmed delete also sets Valid to true, as the other write methods
                        // do.
                        _Valid = true;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception ex)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = ex.Message;
                    }
                }
                else
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = "No response from server!";
                }
            }
            catch (Exception ex)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = ex.Message;
            }

            return _LastError;
        }


        /// <summary>
        /// Shared reply shape for the version, authenticate, write and delete calls. statusStr
        /// holds the failure message, or the version text in GetApiVersion.
        /// </summary>
        private struct SimpleResult
        {
            /// <summary>
            /// A reply that omits status leaves it at 0, which every check in this class treats as
            /// success.
            /// </summary>
            public int status;
            public string statusStr;
            public string infoStr;
        }
    }
}
