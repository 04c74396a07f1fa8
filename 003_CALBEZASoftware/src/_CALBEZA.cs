/*
 * Shared helper for the CALBEZA applications. It resolves the SQLite database path, using an INI
 * file when one is present, and expands placeholder tags in path templates. It also moves files,
 * writes event rows to tblEvents, and reads, writes and deletes per-application settings in
 * tblSettings. Each database method opens its own connection on _DatabasePathname and closes it
 * before returning, so the path must be settled by the constructor or the DatabasePathname setter
 * before those calls. Exceptions from the database calls are caught and their message is stored in
 * _LastErrorStr. Setting lookups fall back from the given user to the DEFAULT user's row.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SQLite;

namespace _CALBEZA_Software
{
    public class _CALBEZA
    {
        /// <summary>
        /// Login name of the application user, substituted for &lt;applogin&gt; in DoSubstitutions;
        /// it stays empty until a caller sets it.
        /// </summary>
        public string AppLogin = "";
        /// <summary>
        /// Holds the message from the most recent caught database exception. It is "OK" after a
        /// successful Log, SetSetting or DeleteSetting, and it is also set to "OK" at the start of
        /// GetSetting and RegisterApp.
        /// </summary>
        private string _LastErrorStr = "";
        /// <summary>
        /// Default database location under the all-users application data folder; the constructor
        /// may replace it with a path taken from the INI file.
        /// </summary>
        private string _DatabasePathname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\CALBEZA Software\CALBEZA.db";

        /// <summary>
        /// Status codes returned by the file and setting methods; ResultStr turns each one into a
        /// sentence, and Log returns the integer value of OK (0) on success.
        /// </summary>
        public enum Result
        {
            OK,
            Error, 
            Undefined, 
            Incomplete, 
            NotImplemented,
            Exception,
            UnableToConnectToServer,
            SourceFileNotFound,
            FileTypeNotSupported,
            DestinationFileAlreadyExists
        };

        /// <summary>
        /// Identifies the calling application; its integer value is stored in the appCode column by
        /// Log and the setting methods, so inserting a member in the middle would shift the numbers
        /// of every later member.
        /// </summary>
        public enum AppCode
        {
            Undefined, // 0
            EmailClient, // 1
            AuthorAssistant, // 2
            SettingsManager, // 3
            TimeLogger, // 4
            AudioFileManager, // 5
            DistributionManager, // 6
            MigrationAssistant, // 7
            EventManager, // 8
            TranscribeAssistant, // 9
            CallAssistant, // 10
            SystemServer, // 11
            LicenseServer, // 12
            LicenseManager, // 13
            NotificationAssistant, // 14
            ItemWatcher, // 15
            SpeexAssistant, // 16
            SystemManager, // 17
            MediaPlayer // 18
        };

        /// <summary>
        /// Event kinds written to the eventCode column of tblEvents; the explicit numbers are what
        /// gets stored, so existing rows keep whatever number a member had when it was logged.
        /// </summary>
        public enum EventCode
        {
            General = 1,
            Exception = 99,
            Debug = 999,
            Login = 1000,
            Logout = 1001,
            EmailSent = 1002, 
            AppStarted = 1003,
            AppStopped = 1004,
            License = 1005,
            Copy = 1006,
            Move = 1007,
            Delete = 1008,
            Upload = 1009,
            Download = 1010,
            Rename = 1011,
            Create = 1012,
            Abort = 1013,
            Save = 1014,
            Play = 1015,
            Select = 1016,
            Cancel = 1017,
            Finish = 1018,
            Suspend = 1019
        }

        public enum Permissions
        {
            Read,
            Create,
            Update,
            Delete,
            All
        };

        /// <summary>
        /// Kinds of setting value; the typed setters store the member name, such as "Integer" or
        /// "Boolean", in the type column of tblSettings.
        /// </summary>
        public enum SettingType
        {
            Other, 
            String, // "" when blank, single line
            Password,
            Boolean,
            Integer,
            Decimal,
            DateTime, // in UTC
            URL, // uniform resource locator
            Email,
            Folder,
            Pathname,
            Enum // a string with defined enumerations in the form of <type=Enum><enumerations=Enum1,Enum2,Enum3>
        };

        public enum EncryptionType
        {
            None
        };

        public enum DictationType
        {
            Dictation, 
            Comment,
            Insert,
            Addendum,
            Attachment,
            Instruction
        };

        /// <summary>
        /// Maps a Result to a user-facing sentence; an integer cast to Result that matches no
        /// member falls to the default message.
        /// </summary>
        public string ResultStr(Result result)
        {
            switch (result)
            {
                case Result.OK:
                    return "Processing finished successfully.";
                case Result.Error:
                    return "A general error occurred.";
                case Result.Exception:
                    return "An exception occured during processing.";
                case Result.NotImplemented:
                    return "The feature accessed is not yet implemented.";
                case Result.UnableToConnectToServer:
                    return "The server does not exist or is unreachable.";
                case Result.Undefined:
                    return "A unknown or unexpected parameter was provided.";
                case Result.Incomplete:
                    return "Some or all of the required values have not been provided.";
                case Result.SourceFileNotFound:
                    return "The specified source file does jot exist or is inaccessible.";
                case Result.FileTypeNotSupported:
                    return "Processing failed due to an unsupported file type.";
                case Result.DestinationFileAlreadyExists:
                    return "Destination file already exists.";
                default:
                    return "Undefined result code.";
            }
        }

        public string LastErrorStr
        {
            get { return _LastErrorStr; }
        }

        public string DatabasePathname
        {
            get 
            {
                return _DatabasePathname;
            }
            set
            {
                _DatabasePathname = value;
            }
        }

        /// <summary>
        /// Starts from the default path and lets GetDatabasePathname replace it with the INI entry
        /// looked up under "CALBEZA" and "Database".
        /// </summary>
        public _CALBEZA()
        {
            //Set the database path to the standard path or if defined in INI, then use that

            _DatabasePathname = GetDatabasePathname("CALBEZA", _DatabasePathname);
		}
        
        /// <summary>
        /// Returns defaultPathname unless the INI file exists and yields a path that, after
        /// DoSubstitutions, names an existing file. When the INI exists but lacks the entry, the
        /// default itself goes through DoSubstitutions and the existence check, and the default is
        /// returned either way.
        /// </summary>
        public string GetDatabasePathname(string dbName, string defaultPathname)
        {
            string retDBPathname = defaultPathname;
            //Get INI settings if available

            string iniPathname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\CALBEZA Software\CALBEZA.ini";
            if (File.Exists(iniPathname))
            {
                IniFile ini = new IniFile(iniPathname);
                if (ini.KeyExists(dbName, "Database"))
                {
                    retDBPathname = ini.Read(dbName, "Database");
                }
                retDBPathname = DoSubstitutions(retDBPathname, "");
                // A configured path that resolves to a missing file is dropped in favour of the
                // default; for example, "<programdata>\Data\X.db" expands first and then fails the
                // File.Exists check.
                if (!File.Exists(retDBPathname))
                {
                    retDBPathname = defaultPathname;
                }
            }
            return retDBPathname;
        }

        /// <summary>
        /// Expands tags in a template string, replacing them in the order listed; tags are
        /// case-sensitive. For example, "&lt;programdata&gt;\Logs\&lt;fn&gt;&lt;fe&gt;" with
        /// filename "C:\in\rec.wav" becomes the common application data folder followed by
        /// "\Logs\rec.wav". Each date or time tag reads the local clock separately.
        /// </summary>
        public string DoSubstitutions(string oldStr, string filename = "")
        {
            string newStr = oldStr;

            //Replace constructed values in the variable
            newStr = newStr.Replace("<fn>", Path.GetFileNameWithoutExtension(filename));
            newStr = newStr.Replace("<fe>", Path.GetExtension(filename));
            newStr = newStr.Replace("<programdata>", Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData));
            newStr = newStr.Replace("<userlocaldata>", Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData));
            newStr = newStr.Replace("<userroamingdata>", Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
            newStr = newStr.Replace("<winlogin>", Environment.UserName);
            newStr = newStr.Replace("<applogin>", AppLogin);
            newStr = newStr.Replace("<temp>", Path.GetTempPath());
            newStr = newStr.Replace("<yyyy-mm-dd>", DateTime.Now.ToString("yyyy-MM-dd"));
            newStr = newStr.Replace("<yyyymmdd>", DateTime.Now.ToString("yyyyMMdd"));
            // <hhmmss> uses the 12-hour clock with no AM/PM marker, while <HHmmss> uses the
            // 24-hour clock, so at 15:04:05 they give 030405 and 150405.
            newStr = newStr.Replace("<hhmmss>", DateTime.Now.ToString("hhmmss"));
            newStr = newStr.Replace("<HHmmss>", DateTime.Now.ToString("HHmmss"));
            int i;
            // Each <GUID> occurrence gets its own new GUID. The search restarts from the beginning
            // after every replacement and still ends, because the inserted GUID text contains no
            // angle brackets.
            i = newStr.IndexOf("<GUID>");
            while (i > -1)
            {
                newStr = (newStr.Remove(i, 6)).Insert(i, Guid.NewGuid().ToString());
                i = newStr.IndexOf("<GUID>");
            }
            // Every <guid> occurrence shares this one GUID, so "<guid>.wav|<guid>.txt" names a
            // matching pair.
            Guid guid = Guid.NewGuid();
            i = newStr.IndexOf("<guid>");
            while (i > -1)
            {
                newStr = (newStr.Remove(i, 6)).Insert(i, guid.ToString());
                i = newStr.IndexOf("<guid>");
            }
            //Trap goof-ups where mis-matched < and > may cause runaway pathnames and infinite loop of file pattern matching
            //Change any < or > to { and }
            newStr = newStr.Replace('<', '{');
            // Any tag left unexpanded keeps its text but with braces, so "<abc>" becomes "{abc}"
            // and the result never contains '<' or '>'.
            newStr = newStr.Replace('>', '}');

            return newStr;
        }
        
        /// <summary>
        /// Moves SourcePathname into DestinationFolder under the same file name, joined with a
        /// backslash. When a file with that name already exists, DeleteSourceFile decides the
        /// outcome: true deletes the existing destination file and continues, false returns
        /// DestinationFileAlreadyExists. DestinationPathname is set before any check, so it holds
        /// the intended target even on failure, and ResultStr receives the message or "OK".
        /// </summary>
        public Result MoveFileToFolder
        (
            string SourcePathname, 
            string DestinationFolder, 
            bool DeleteSourceFile, 
            ref string DestinationPathname, 
            ref string ResultStr
        )
        {
            DestinationPathname = DestinationFolder + @"\" + Path.GetFileName(SourcePathname);
            if (File.Exists(DestinationPathname))
            {
                if (DeleteSourceFile)
                {
                    try
                    {
                        File.Delete(DestinationPathname);
                    }
                    catch (Exception ex)
                    {
                        ResultStr = "Exception deleting existing destination file! " + ex.Message;
                        return Result.Exception;
                    }
                }
                else
                {
                    ResultStr = "Destination file already exists!";
                    return Result.DestinationFileAlreadyExists;
                }
            }

            try
            {
                File.Move(SourcePathname, DestinationPathname);
            }
            catch (Exception ex)
            {
                ResultStr = "Exception moving file! " + ex.Message;
                return Result.Exception;
            }
            ResultStr = "OK";
            return Result.OK;
        }  

        /// <summary>
        /// Casts both enums to their integer values and hands off to the integer overload.
        /// </summary>
        public int Log
        (
            AppCode appCode, 
            EventCode eventCode,
            string user,
            string note
        )
        {
            return Log((int)appCode, (int)eventCode, user, note);
        }

        /// <summary>
        /// Inserts one row into tblEvents and returns 0 (Result.OK) on success or -1 on any
        /// exception, whose message goes into _LastErrorStr. An empty user is replaced by the
        /// Windows user name, and the machine name is added to the row.
        /// </summary>
        public int Log
        (
            int appCode,
            int eventCode,
            string user,
            string note
        )
        {
             if (user.Length == 0)
            {
                user = Environment.UserName;
            }

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + _DatabasePathname + ";Version=3;"))
                {
                    conn.Open();

                    string sqlStr = "insert into tblEvents ";
                    sqlStr += "(eventCode,dateUtc,appCode,user,machineName,note) ";
                    sqlStr += "values ";
                    sqlStr += "(@eventCode,@dateUtc,@appCode,@user,@machineName,@note)";

                    using (SQLiteCommand cmd = new SQLiteCommand(sqlStr, conn))
                    {
                        cmd.CommandTimeout = 10;
                        cmd.Parameters.AddWithValue("@eventCode", eventCode);
                        // Stored as UTC text in year-month-day and 24-hour-clock order, so the
                        // rows sort chronologically as plain strings.
                        cmd.Parameters.AddWithValue("@dateUtc", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                        cmd.Parameters.AddWithValue("@appCode", appCode);
                        cmd.Parameters.AddWithValue("@user", user);
                        cmd.Parameters.AddWithValue("@machineName", Environment.MachineName);
                        cmd.Parameters.AddWithValue("@note", note);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                _LastErrorStr = ex.Message;
                return -1;
            }

            _LastErrorStr = "OK";
            return (int)Result.OK;
        }

        /// <summary>
        /// Thin wrapper over GetSetting; user defaults to the DEFAULT row, and a missing setting is
        /// created with def unless addIfDoesNotExist is false.
        /// </summary>
        public string GetStringSetting
        (
            int appCode, 
            string key,
            string user = "DEFAULT", 
            string def = "",
            bool addIfDoesNotExist = true,
            string type = "String"

            
        )
        {
            return GetSetting(appCode, key, user, def, addIfDoesNotExist, type);
        }

        /// <summary>
        /// Passes def to GetSetting as text and converts the result. A stored value that is not an
        /// Int32, such as "12.5" or "abc", gives 0 rather than def.
        /// </summary>
        public int GetIntSetting
        (
            int appCode, 
            string key,
            string user = "DEFAULT", 
            int def = 0,
            bool addIfDoesNotExist = true,
            string type = "Integer"
        )
        {
            string retStr = GetSetting(appCode, key, user, def.ToString(), addIfDoesNotExist, type);
            int retInt;
            try
            {
                retInt = Convert.ToInt32(retStr);
            }
            catch (Exception)
            {
                retInt = 0;
            }
            return retInt;
        }

        /// <summary>
        /// Reads the value as true when its first character is '1', 't' or 'y' in either case, so
        /// "True", "yes" and "1" are true while "False", "no" and "0" are false. def.ToString()
        /// yields "True" or "False", so a newly created default reads back as the value given.
        /// </summary>
        public bool GetBoolSetting
        (
            int appCode, 
            string key,
            string user = "DEFAULT",
            bool def = false,
            bool addIfDoesNotExist = true,
            string type = "Boolean"
        )
        {
            string retStr = GetSetting(appCode, key, user, def.ToString(), addIfDoesNotExist, type);
           
            // An empty stored value is false whatever def was.
            if (retStr.Length == 0)
                return false;

            if 
            (
                retStr.ToLower()[0] == '1' || 
                retStr.ToLower()[0] == 't' ||
                retStr.ToLower()[0] == 'y' 
            )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a setting based on appCode, user, and key.
        /// If not found, then tries the DEFAULT user.
        /// If not found, then adds the default if addIfDoesNotExist=true.
        /// Returns the default if the setting can't be read.
        /// </summary>
        private string GetSetting
        (
            int appCode,
            string key,
            string user,
            string def,
            bool addIfDoesNotExist,
            string type = "String" 
        )
        {
            // The row stored under this user name holds the fallback value that every user of the
            // same appCode sees.
            const string globalUser = "DEFAULT";

            string value = def;

            if (user.Length == 0)
            {
                user = globalUser;
            }

            string connStr = "Data Source=" + _DatabasePathname + ";Version=3;";
            _LastErrorStr = "OK";

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();

                    string sqlStr = "select value from tblSettings where ";
                    // appCode is an int and is formatted straight into the SQL, while user and key
                    // are passed as parameters. whereUser is changed later so that the same WHERE
                    // text can target the DEFAULT row.
                    string whereStr = string.Format("appCode={0} and user=@user and key=@key", appCode);
                    string whereUser = user;

                    Int32 count = 0;
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select count(id) from tblSettings where " + whereStr + ";";
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@user", whereUser);
                        cmd.Parameters.AddWithValue("@key", key);
                        count = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    
                    //Found it
                    if (count > 0)
                    {
                        using (SQLiteCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = sqlStr + whereStr;
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.AddWithValue("@user", whereUser);
                            cmd.Parameters.AddWithValue("@key", key);

                            // Only the first matching row is read; if several rows share the same
                            // appCode, user and key, SQLite decides which one comes back.
                            SQLiteDataReader r = cmd.ExecuteReader();

                            if (r.Read())
                            {
                                value = r["value"].ToString();
                            }
                            r.Dispose();
                        }
                    }

                    //Not found for this user
                    else
                    {
                        //Try the global user with the same appCode
                        if (user != globalUser)
                        {
                            // Runs only when the requested user is not already DEFAULT; otherwise
                            // count stays 0 and control goes straight to the insert branch.
                            using (SQLiteCommand cmd = conn.CreateCommand())
                            {
                                // Switched before the query so that both this count and the read
                                // below target the DEFAULT row.
                                whereUser = globalUser;

                                cmd.CommandType = CommandType.Text;
                                cmd.CommandText = "select count(id) from tblSettings where " + whereStr + ";";
                                cmd.Parameters.AddWithValue("@user", whereUser);
                                cmd.Parameters.AddWithValue("@key", key);
                                count = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                        }

                        //Found it -- look it up
                        if (count > 0)
                        {
                            using (SQLiteCommand cmd = conn.CreateCommand())
                            {
                                cmd.CommandText = sqlStr + whereStr;
                                cmd.Parameters.AddWithValue("@user", whereUser);
                                cmd.Parameters.AddWithValue("@key", key);

                                SQLiteDataReader r = cmd.ExecuteReader();
                                if (r.Read())
                                {
                                    value = r["value"].ToString();
                                }
                                r.Dispose();
                            }
                        }
                        else
                        {
                            //Can't find it at all -- add the default setting
                            if (addIfDoesNotExist)
                            {
                                // The new row is written under the requested user, not DEFAULT,
                                // and value still equals def. For example, GetIntSetting(5,
                                // "Volume", "ann", 7) on an empty table inserts (5, "ann",
                                // "Volume", "7", "Integer") and returns "7".
                                using (SQLiteCommand cmd = conn.CreateCommand())
                                {
                                    sqlStr = "insert into tblSettings (appCode,user,key,value,type) ";
                                    sqlStr += "values (@appCode,@user,@key,@value,@type);";
                                    cmd.CommandText = sqlStr;
                                    cmd.Parameters.AddWithValue("@appCode", appCode);
                                    cmd.Parameters.AddWithValue("@user", user);
                                    cmd.Parameters.AddWithValue("@key", key);
                                    cmd.Parameters.AddWithValue("@value", value);
                                    cmd.Parameters.AddWithValue("@type", type);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the method still returns value, which is def unless a row had
                // already been read; the exception is also logged as a Debug event under the same
                // appCode.
                _LastErrorStr = ex.Message;
                Log(appCode, (int)EventCode.Debug, user, "Exception getting setting <" + ex.Message + ">");
            }

            return value;
        }

        /// <summary>
        /// Each typed setter turns its value into text and passes the matching SettingType name as
        /// the type; a bool is stored as "True" or "False", which GetBoolSetting reads back by its
        /// first letter.
        /// </summary>
        public Result SetStringSetting(int appCode, string user, string key, string value)
        {
            return SetSetting(appCode, user, key, value, _CALBEZA.SettingType.String.ToString());
        }

        public Result SetIntSetting(int appCode, string user, string key, Int32 value)
        {
            return SetSetting(appCode, user, key, value.ToString(), _CALBEZA.SettingType.Integer.ToString());
        }

        public Result SetBoolSetting(int appCode, string user, string key, bool value)
        {
            return SetSetting(appCode, user, key, value.ToString(), _CALBEZA.SettingType.Boolean.ToString());
        }

        /// <summary>
        /// Insert-or-update for one appCode, user and key. It counts matching rows, then either
        /// updates value and type on all of them or inserts one new row. An empty user writes the
        /// DEFAULT row, which GetSetting uses as the fallback for every user. On failure it returns
        /// Exception and logs a Debug event.
        /// </summary>
        private Result SetSetting(int appCode, string user, string key, string value, string type = "String")
        {
            const string globalUser = "DEFAULT";

             if (user.Length == 0)
            {
                user = globalUser;
            }

            string connStr = "Data Source=" + _DatabasePathname + ";Version=3;";

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();

                    //See if it exists, insert or update
                    string sqlStr = "select value from tblSettings where ";
                    string whereStr = "appCode=@appCode and user=@user and key=@key";

                    int count = 0;
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select count(id) from tblSettings where " + whereStr + ";";
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@appCode", appCode);
                        cmd.Parameters.AddWithValue("@user", user);
                        cmd.Parameters.AddWithValue("@key", key);
                        count = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    
                    //Found it -- update it
                    if (count > 0)
                    {
                        using (SQLiteCommand cmd = conn.CreateCommand())
                        {
                            sqlStr = "update tblSettings set value=@value, type=@type where ";
                            sqlStr += whereStr;
                            cmd.CommandText = sqlStr;
                            cmd.Parameters.AddWithValue("@value", value);
                            cmd.Parameters.AddWithValue("@type", type);
                            cmd.Parameters.AddWithValue("@appCode", appCode);
                            cmd.Parameters.AddWithValue("@user", user);
                            cmd.Parameters.AddWithValue("@key", key);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    //Didn't find it -- insert it
                    else
                    {
                        using (SQLiteCommand cmd = conn.CreateCommand())
                        {
                            sqlStr = "insert into tblSettings (appCode,user,key,value,type) ";
                            sqlStr += "values (@appCode,@user,@key,@value,@type);";
                            cmd.CommandText = sqlStr;
                            cmd.Parameters.AddWithValue("@appCode", appCode);
                            cmd.Parameters.AddWithValue("@user", user);
                            cmd.Parameters.AddWithValue("@key", key);
                            cmd.Parameters.AddWithValue("@value", value);
                            cmd.Parameters.AddWithValue("@type", type);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _LastErrorStr = ex.Message;
                Log(appCode, (int)EventCode.Debug, user, "Exception getting setting <" + ex.Message + ">");
                return Result.Exception;
            }

            _LastErrorStr = "OK";
            return Result.OK;
        }

        /// <summary>
        /// Deletes rows for one appCode and user, with an empty user targeting DEFAULT; it returns
        /// OK even when nothing matched.
        /// </summary>
        public Result DeleteSetting(int appCode, string user, string key)
        {
            const string globalUser = "DEFAULT";

            if (user.Length == 0)
            {
                user = globalUser;
            }

            string connStr = "Data Source=" + _DatabasePathname + ";Version=3;";

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();

                    string sqlStr = "delete from tblSettings where ";
                    string whereStr = "";

                    //Check if LIKE or =
                    if (key.IndexOfAny("%_".ToCharArray()) != -1)
                    {
                        // A key containing '%' or '_' is used as a LIKE pattern, so "Win%" removes
                        // every key starting with "Win". Because '_' matches any single character,
                        // a plain key "last_dir" also removes "lastXdir", and SQLite's LIKE
                        // ignores ASCII case by default.
                        whereStr = "appCode=@appCode and user=@user and key LIKE @key";
                    }
                    else
                    {
                        whereStr = "appCode=@appCode and user=@user and key=@key";
                    }

                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlStr + whereStr;
                        cmd.Parameters.AddWithValue("@appCode", appCode);
                        cmd.Parameters.AddWithValue("@user", user);
                        cmd.Parameters.AddWithValue("@key", key);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                _LastErrorStr = ex.Message;
                Log(appCode, (int)EventCode.Debug, user, "Exception deleting setting <" + ex.Message + ">");
                return Result.Exception;
            }

            _LastErrorStr = "OK";
            return Result.OK;
        }

        /// <summary>
        /// Adds appCode to tblAppCodes once; later calls find the existing row and return OK
        /// without changing its description. When the database file is absent, it returns
        /// SourceFileNotFound before opening any connection.
        /// </summary>
        public Result RegisterApp(AppCode appCode, string description)
        {
            if (!File.Exists(_DatabasePathname))
            {
                return Result.SourceFileNotFound;
            }

            int code = (int)appCode;
            string connStr = "Data Source=" + _DatabasePathname + ";Version=3;";
            _LastErrorStr = "OK";

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();

                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        // The integer code is formatted into the SQL; the same command object is
                        // then reused for the insert, with new text and parameters.
                        cmd.CommandText = "select count(id) from tblAppCodes where appCode=" + code.ToString() + ";";
                        cmd.CommandType = CommandType.Text;
                        int count = Convert.ToInt32(cmd.ExecuteScalar());

                        //Found it -- done.
                        if (count > 0)
                        {
                            return Result.OK;
                        }

                        //Didn't find it -- register it
                        string sqlStr = "insert into tblAppCodes (appCode,description) ";
                        sqlStr += "values (@appCode,@description);";

                        cmd.CommandText = sqlStr;
                        cmd.Parameters.AddWithValue("@appCode", code);
                        cmd.Parameters.AddWithValue("@description", description);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                _LastErrorStr = ex.Message;
                return Result.Exception;
            }

            return Result.OK;
        }
 
        /// <summary>
        /// True only when the creation, last access and last write times are all earlier than now
        /// minus seconds, compared in local time. With seconds at 60 and the time at 12:00:00, the
        /// cutoff is 11:59:00, so a file written at 11:59:30 returns false.
        /// </summary>
        public static bool FileOldEnough(FileInfo file, uint seconds)
        {
            DateTime now = DateTime.Now;
            DateTime cutOffTime = now.AddSeconds(-seconds);

            if (file.CreationTime < cutOffTime && file.LastAccessTime < cutOffTime && file.LastWriteTime < cutOffTime)
            {
                return true;
            }

            return false;
        }
    }
}
