/*
 * Client for a license server reached over HTTP, plus local encrypted license files. An instance
 * holds the key, owner, app id, app version, token and expiry. Validate and Release post these as
 * JSON and update the token, expiry, Valid flag and the LastError/LastErrorStr pair, while the GET
 * helpers fetch key and feature details. Token and expiry can be packed into one encrypted string
 * for storage and restored later, so a cached token can carry an offline Validate.
 * _CALBEZA_LicenseValues is stored as XML encrypted by CryptoProvider, which derives its Rijndael
 * key and IV from a password.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;

namespace _CALBEZA_Software
{
    /// <summary>
    /// Most server calls record their outcome in LastError and LastErrorStr, so read those right
    /// after the call they describe, before another call overwrites them.
    /// </summary>
    public class _CALBEZA_License
    {
        // Library version
        public const string _Version = "1.0.0.17326";

        //Values for encrypting license data
        private const string _LICENSE_PWD = "<license-password>";
        private const string _LICENSE_SALT = "<license-salt>";

        #region Properties

        // Read-only
        public bool Valid { get { return _Valid; } }

        // Read-write
        public int AppId { get { return _AppId; } set { _AppId = value; } }
        /// <summary>
        /// Becomes true only when the server accepts a Validate call; Validate clears it on entry
        /// and a successful Release clears it again.
        /// </summary>
        private bool _Valid = false;
        private int _AppId = 0;

        /// <summary>
        /// Server-side license id, -1 until a successful Validate looks it up; because
        /// GetLicenseKeyId also returns -1 on failure, the lookup is tried again on the next
        /// successful Validate.
        /// </summary>
        public int Id { get; private set; } = -1;
        public string Key { get { return _Key; } set { _Key = value; } }
        public string Expires { get { return _Expires; } set { _Expires = value; } }
        public string Owner { get { return _Owner; } set { _Owner = value; } }
        /// <summary>
        /// Fixed by the constructor and sent with every Validate and Release request.
        /// </summary>
        public string AppVersion { get { return _AppVersion; } }
        public string Token { get { return _Token; } set { _Token = value; } }
        /// <summary>
        /// Joins token and expiry with '|' and encrypts the text with the class password and salt,
        /// so both can be stored as one opaque string and restored by SetTokenAndExpires. A null
        /// from the encryptor becomes an empty string. Example: token abc and expiry x give the
        /// plaintext abc|x before encryption.
        /// </summary>
        public string GetTokenAndExpires()
        {
            string decoded = _Token + "|" + _Expires;

            _CALBEZA_Crypto crypto = new _CALBEZA_Crypto();
            crypto.Salt = _LICENSE_SALT;
            string encoded = crypto.EncryptStringAES(decoded, _LICENSE_PWD);
            string result;
            if (encoded != null)
            {
                result = encoded;
            }
            else
            {
                result = "";
            }
            return result;
        }
        /// <summary>
        /// Reverses GetTokenAndExpires. The fields change only when decryption returns non-null and
        /// the text splits into exactly two parts: |x still gives two parts (an empty token and x),
        /// while a '|' inside the token gives three and leaves both fields as they were.
        /// </summary>
        public void SetTokenAndExpires(string encodedStr)
        {
            _CALBEZA_Crypto crypto = new _CALBEZA_Crypto();
            crypto.Salt = _LICENSE_SALT;
            string s = crypto.DecryptStringAES(encodedStr, _LICENSE_PWD);
            if (s != null)
            {
                try
                {
                    string[] s0 = s.Split('|');
                    if (s0.Length == 2)
                    {
                        _Token = s0[0];
                        _Expires = s0[1];
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Base endpoint; each request appends a path such as /validate or /feature/get to it, so a
        /// trailing slash here would double up before that path.
        /// </summary>
        public string Server { get { return _Server; } set { _Server = value; } }
        public string LastErrorStr { get { return _LastErrorStr; } set { _LastErrorStr = value; } }
        public _CALBEZA.Result LastError { get { return _LastError; } }

        // Private
        private string _Key = "";
        private string _Expires = "";
        private string _Owner = "";
        private string _AppVersion = "";
        private string _Token = "";
        private string _Server = "http://localhost:8080/v1/license";
        private string _LastErrorStr = "";
        private _CALBEZA.Result _LastError = _CALBEZA.Result.OK;
        #endregion

        #region Structs
        /// <summary>
        /// Feature, License and the two private result structs mirror the server's JSON; Json.NET
        /// binds reply properties to these public fields by name and ignores properties it cannot
        /// match, so renaming a field drops that value without an error.
        /// </summary>
        public struct Feature
        {
            public int id;
            public int licenseId;
            public int featureNbr;
            public string description;
            public int type;
            public string value;
        }

        /// <summary>
        /// Reply of the feature GET; only when status is 0 does GetFeatureValue read the embedded
        /// feature.
        /// </summary>
        public struct FeatureResult
        {
            public int status;
            public string statusStr;
            public Feature feature;
        }

        /// <summary>
        /// GetKeyInfo copies only id and key out of this struct, and GetLicenseKeyId reads only id;
        /// the other fields are filled by deserialization but not read in this class.
        /// </summary>
        public struct License
        {
            public int id;
            public string key;
            public int appId;
            public string maxVersion;
            public int status;
            public string createdDate;
            public int issuedToId;
            public string issueDate;
            public int customerId;
            public string customerDate;
            public int reserveMinutes;
            public string displayStr;
            public string validatedDate;
            public string currentOwner;
            public string currentAppVersion;
            public string expirationDate;
            public string releaseDate;
            public string releaseReason;
            public string token;
            public string note;
            public int syncState;
            public string validUntilDate;
        }

        private struct LicenseResult
        {
            public int status;
            public string statusStr;
            public License license;
        }

        /// <summary>
        /// Shared reply shape. On success statusStr carries the payload (the version for
        /// GetApiVersion, the new token for Validate) and infoStr the expiry from Validate; on
        /// failure statusStr holds the error text.
        /// </summary>
        private struct SimpleResult
        {
            public int status;				// 0 = OK, 1 = Error
            public string statusStr;
            public string infoStr;
        }
        #endregion
        /// <summary>
        /// Owner defaults to the machine name, which Validate and Release send to the server as the
        /// holder of the key.
        /// </summary>
        public _CALBEZA_License(int appId, string appVersion)
        {
            _AppId = appId;
            _AppVersion = appVersion;
            _Owner = System.Environment.MachineName;
        }

        /// <summary>
        /// GETs the version endpoint and returns the server's statusStr when status is 0, or an
        /// empty string otherwise. The request and response reading sit outside the try, so an
        /// unreachable server or an HTTP error status throws to the caller instead of setting
        /// LastError.
        /// </summary>
        public string GetApiVersion()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_Server + "/version ");
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string result = new StreamReader(response.GetResponseStream()).ReadToEnd();
            SimpleResult simpleResult = new SimpleResult();
            try
            {
                simpleResult = JsonConvert.DeserializeObject<SimpleResult>(result);
                // A reply that parses but has non-zero status sets Error with the server's text.
                if (simpleResult.status != 0)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = simpleResult.statusStr;
                    return "";
                }
                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
                return simpleResult.statusStr;
            }
            catch (Exception e)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = e.Message;
            }
            return "";
        }

        /// <summary>
        /// Looks up the current Key, not a key passed in. On status 0 it copies id and key into the
        /// caller's struct, and all other fields keep the values they had. Request errors are not
        /// caught here.
        /// </summary>
        public _CALBEZA.Result GetKeyInfo(ref License license)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_Server + "/get/" + _Key);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string result = new StreamReader(response.GetResponseStream()).ReadToEnd();
            LicenseResult licenseResult = new LicenseResult();
            try
            {
                licenseResult = JsonConvert.DeserializeObject<LicenseResult>(result);
                if (licenseResult.status != 0)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = licenseResult.statusStr;
                    return _LastError;
                }
                license.id = licenseResult.license.id;
                license.key = licenseResult.license.key;
                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
            }
            catch (Exception e)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = e.Message;
                return _CALBEZA.Result.OK;
            }
            return _CALBEZA.Result.OK;
        }

        /// <summary>
        /// Same lookup as GetKeyInfo but quiet: it returns the license id on status 0 and -1 on a
        /// server error or unreadable reply, and leaves LastError untouched so Validate's outcome
        /// survives it.
        /// </summary>
        private int GetLicenseKeyId()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_Server + "/get/" + _Key);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string result = new StreamReader(response.GetResponseStream()).ReadToEnd();
            int r = -1;
            LicenseResult licenseResult = new LicenseResult();
            try
            {
                licenseResult = JsonConvert.DeserializeObject<LicenseResult>(result);
                if (licenseResult.status == 0)
                {
                    r = licenseResult.license.id;
                }
            }
            catch (Exception e)
            {
            }
            return r;
        }

        // Validate license key
        // ====================
        public _CALBEZA.Result Validate()
        {
            _CALBEZA.Result res = Validate(_Key);
            return res;
        }

        /// <summary>
        /// Posts key, owner, app id, app version and current token to /validate. On status 0 the
        /// reply replaces token and expiry and sets Valid; on non-zero status the expiry is cleared
        /// but the token kept. An empty reply falls back to the cached token: no token or an
        /// expired one is an Error, while an unexpired one keeps the OK set at entry and Valid
        /// stays false.
        /// </summary>
        public _CALBEZA.Result Validate(string key)
        {
            // Reset first, so a failed or offline call never shows Valid from an earlier call.
            _Valid = false;
            _LastError = _CALBEZA.Result.OK;
            _LastErrorStr = "OK";
            try
            {
                string url = _Server + "/validate";
                // Hand-built body: appid goes in unquoted as a JSON number, the other values are
                // inserted as strings exactly as they are.
                string json = "{\"key\":\"" + key + "\",";
                json += "\"owner\":\"" + _Owner + "\",";
                json += "\"appid\":" + _AppId.ToString() + ",";
                json += "\"appversion\":\"" + _AppVersion + "\",";
                json += "\"token\":\"" + _Token + "\"";
                json += "}";
                string result = "";
                using (var w = new WebClient())
                {
                    w.Headers[HttpRequestHeader.ContentType] = "application/json";
                    try
                    {
                        result = w.UploadString(url, "POST", json);
                    }
                    catch (WebException e)
                    {
                        // Any WebException, including an HTTP error status, becomes an empty reply
                        // so the offline branch below handles it.
                        result = "";
                    }
                }

                if (result.Length > 0)
                {
                    SimpleResult simpleResult = new SimpleResult();
                    try
                    {
                        simpleResult = JsonConvert.DeserializeObject<SimpleResult>(result);
                        if (simpleResult.status != 0)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = simpleResult.statusStr;
                            _Expires = "";
                            return _LastError;
                        }
                        // The fresh token and its expiry; TokenExpired later parses that expiry as
                        // yyyy-MM-dd HH:mm:ss.
                        _Token = simpleResult.statusStr;
                        _Expires = simpleResult.infoStr;
                        _Valid = true;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                        if (Id == -1)						// Do this if Id hasn't been set
                        {
                            // This lookup runs inside the try, so if its request throws, the catch
                            // below reports Exception even though Valid is already true.
                            Id = GetLicenseKeyId();
                        }
                    }
                    catch (Exception e)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = e.Message;
                    }
                    return _LastError;
                }
                else               // No response from server
                {
                    // An empty cached token means there is nothing to fall back on.
                    if (_Token.Length > 0)    // Check if there's a valid token
                    {
                        // TokenExpired also reports true for an empty or unparsable expiry, so the
                        // cached token counts only while the expiry is a readable future time.
                        if (TokenExpired())
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = "No response from server and token has expired."; ;
                        }
                    }
                    else
                    {
                        _LastError = _CALBEZA.Result.Error;
                        _LastErrorStr = "No response from server!";
                    }
                }
            }
            catch (Exception e)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = e.Message;
            }
            return _LastError;
        }

        /// <summary>
        /// The expiry must match yyyy-MM-dd HH:mm:ss exactly, with 24-hour time, and carries no
        /// zone, so it is compared as local time with DateTime.Now. Empty or unparsable text counts
        /// as expired.
        /// </summary>
        private bool TokenExpired()
        {
            if (_Expires.Length == 0)
            {
                return true;
            }
            try
            {
                DateTime dt = DateTime.ParseExact(_Expires, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                // An expiry equal to the current time already counts as expired.
                if (dt <= DateTime.Now)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                return true;
            }
        }

        // Release license key
        public _CALBEZA.Result Release()
        {
            _CALBEZA.Result res = Release(_Key);
            return res;
        }


        /// <summary>
        /// Posts key, owner, version and token to /release. Only status 0 clears token, expiry and
        /// Valid, so after a refused release the cached token can still carry an offline Validate.
        /// An empty reply leaves state and the OK result unchanged, and errors thrown by
        /// UploadString reach the outer catch as Exception.
        /// </summary>
        public _CALBEZA.Result Release(string key)
        {
            _LastError = _CALBEZA.Result.OK;
            _LastErrorStr = "OK";
            try
            {
                string url = _Server + "/release";
                string json = "{\"key\":\"" + key + "\",";
                json += "\"owner\":\"" + _Owner + "\",";
                json += "\"appversion\":\"" + _AppVersion + "\",";
                json += "\"token\":\"" + _Token + "\"";
                json += "}";
                string result = "";

                using (var w = new WebClient())
                {
                    w.Headers[HttpRequestHeader.ContentType] = "application/json";

                    result = w.UploadString(url, "POST", json);
                }

                if (result.Length > 0)
                {
                    SimpleResult simpleResult = new SimpleResult();
                    try
                    {
                        simpleResult = JsonConvert.DeserializeObject<SimpleResult>(result);
                        if (simpleResult.status != 0)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = simpleResult.statusStr;
                            return _LastError;
                        }
                        _Token = "";
                        _Expires = "";
                        _Valid = false;
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception e)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = e.Message;
                    }
                }
            }
            catch (Exception e)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = e.Message;
            }
            return _LastError;
        }

        // Decrement License Feature
        public _CALBEZA.Result DecFeature(int licenseId, int featureNbr)
        {
            // Posts a license id and feature number to the feature/dec endpoint and only reports
            // the outcome; the class keeps no feature state. An empty reply counts as OK.
            _LastError = _CALBEZA.Result.OK;
            _LastErrorStr = "OK";
            try
            {
                string url = _Server + "/feature/dec";

                // Both values go in as unquoted JSON numbers.
                string json = "{\"licenseid\":" + licenseId.ToString() + ",";
                json += "\"featurenbr\":" + featureNbr.ToString();
                json += "}";
                string result = "";

                using (var w = new WebClient())
                {
                    w.Headers[HttpRequestHeader.ContentType] = "application/json";
                    result = w.UploadString(url, "POST", json);
                }

                if (result.Length > 0)
                {
                    SimpleResult simpleResult = new SimpleResult();
                    try
                    {
                        simpleResult = JsonConvert.DeserializeObject<SimpleResult>(result);
                        if (simpleResult.status != 0)
                        {
                            _LastError = _CALBEZA.Result.Error;
                            _LastErrorStr = simpleResult.statusStr;
                            return _LastError;
                        }
                        _LastError = _CALBEZA.Result.OK;
                        _LastErrorStr = "OK";
                    }
                    catch (Exception e)
                    {
                        _LastError = _CALBEZA.Result.Exception;
                        _LastErrorStr = e.Message;
                    }
                }
            }
            catch (Exception e)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = e.Message;
            }
            return _LastError;
        }

        // Get feature value
        public _CALBEZA.Result GetFeatureValue(int licenseId, int featureNbr, ref string valueStr)
        {
            // Builds the path from both numbers: license 12 and feature 3 give /feature/get/12/3.
            // On status 0 valueStr receives the feature's value; otherwise it stays as passed in.
            // Request errors are not caught here.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_Server + "/feature/get/" + licenseId.ToString() + "/" + featureNbr.ToString());
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string result = new StreamReader(response.GetResponseStream()).ReadToEnd();
            FeatureResult featureResult = new FeatureResult();
            try
            {
                featureResult = JsonConvert.DeserializeObject<FeatureResult>(result);
                if (featureResult.status != 0)
                {
                    _LastError = _CALBEZA.Result.Error;
                    _LastErrorStr = featureResult.statusStr;
                    return _LastError;
                }
                valueStr = featureResult.feature.value;
                _LastError = _CALBEZA.Result.OK;
                _LastErrorStr = "OK";
            }
            catch (Exception e)
            {
                _LastError = _CALBEZA.Result.Exception;
                _LastErrorStr = e.Message;
            }
            return _CALBEZA.Result.OK;
        }

        /// <summary>
        /// Get a License Int value
        /// </summary>
        /// <param name="LicenseId">The Id of the License</param>
        /// <param name="FeatureNbr">The feature number</param>
        /// <param name="DefaultValue">The value to return on error</param>
        /// <returns>The License Feature value</returns>
        public int GetLicenseFeature(int LicenseId, int FeatureNbr, int DefaultValue)
        {
            // Falls back to DefaultValue when the lookup does not return OK or the text is not an
            // integer; with valueStr starting empty, an unchanged value makes Convert.ToInt32
            // throw and the default is kept. A JSON null value differs, because
            // Convert.ToInt32(null) returns 0.
            int value = DefaultValue;
            string valueStr = "";
            _CALBEZA.Result result = GetFeatureValue(LicenseId, FeatureNbr, ref valueStr);
            if (result == _CALBEZA.Result.OK)
            {
                try
                {
                    value = Convert.ToInt32(valueStr);
                }
                catch (Exception e)
                {
                }
            }
            return value;
        }

        /// <summary>
        /// Get a License bool value
        /// </summary>
        /// <param name="LicenseId">The Id of the License</param>
        /// <param name="FeatureNbr">The feature number</param>
        /// <param name="DefaultValue">The value to return on error</param>
        /// <returns>The License Feature value</returns>
        public bool GetLicenseFeature(int LicenseId, int FeatureNbr, bool DefaultValue)
        {
            // Convert.ToBoolean accepts only True or False, in any letter case, so a value such as
            // 1 or yes falls back to DefaultValue; a JSON null value gives false.
            bool b = DefaultValue;
            string valueStr = "";
            _CALBEZA.Result result = GetFeatureValue(LicenseId, FeatureNbr, ref valueStr);
            if (result == _CALBEZA.Result.OK)
            {
                try
                {
                    b = Convert.ToBoolean(valueStr);
                }
                catch (Exception e)
                {
                }
            }
            return b;
        }

        /// <summary>
        /// Loads and returns a License File value object based on the key set on the license object
        /// </summary>
        /// <returns>The license file contents</returns>
        public _CALBEZA_LicenseValues LoadLicenseValues()
        {
            // The file is named after Key inside a fixed subfolder of the common application data
            // folder, the same path the one-argument SaveLicenseValues writes.
            string licensePathname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\CALBEZA Software\\" + Key + ".lic";
            return LoadLicenseValues(licensePathname);
        }

        /// <summary>
        /// Loads and returns a License File value object based on the specified key and file
        /// </summary>
        /// <param name="filename">The license pathname</param>
        public _CALBEZA_LicenseValues LoadLicenseValues(string filename)
        {
            // Read file
            byte[] fileContents = File.ReadAllBytes(filename);

            // Decrypt file contents
            CryptoProvider cryptoProvider = new CryptoProvider();
            // A missing file, bytes that fail to decrypt or malformed XML throw out of this
            // method; nothing here catches them.
            byte[] innerBytes = cryptoProvider.DecryptData(fileContents, _LICENSE_PWD);

            using (MemoryStream stream = new MemoryStream(innerBytes))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(_CALBEZA_LicenseValues));
                return xmlSerializer.Deserialize(stream) as _CALBEZA_LicenseValues;
            }
        }

        /// <summary>
        /// Saves a license value object to file using the current values defined in the object
        /// </summary>
        /// <param name="licenseValues">The license values to save</param>
        public _CALBEZA.Result SaveLicenseValues(_CALBEZA_LicenseValues licenseValues)
        {
            // The key is needed to form the file name; AppId is only checked here and is not part
            // of the path.
            if ((Key.Length == 0) || (AppId < 0))
            {
                return _CALBEZA.Result.Incomplete;
            }

            string licensePathname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\CALBEZA Software\\" + Key + ".lic";
            // Creates the folder on first save; CreateDirectory does nothing when it already
            // exists.
            Directory.CreateDirectory(Path.GetDirectoryName(licensePathname));

            return SaveLicenseValues(licenseValues, licensePathname);
        }

        /// <summary>
        /// Saves a license value object to file using the current values defined in the object
        /// </summary>
        /// <param name="licenseValues">The license values to save</param>
        public _CALBEZA.Result SaveLicenseValues(_CALBEZA_LicenseValues licenseValues, string filename)
        {
            // Serializes to XML in memory, copies the bytes out, encrypts them and overwrites the
            // file. Any error throws to the caller, so OK is the only value this overload returns.
            using (MemoryStream stream = new MemoryStream())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(_CALBEZA_LicenseValues));
                xmlSerializer.Serialize(stream, licenseValues);
                // Rewind after writing, so the Read below starts at byte 0 and gets the whole
                // document.
                stream.Seek(0, SeekOrigin.Begin);

                byte[] fileContents = new byte[stream.Length];
                stream.Read(fileContents, 0, (int)stream.Length);

                CryptoProvider cryptoProvider = new CryptoProvider();
                byte[] cryptoData = cryptoProvider.EncryptData(fileContents, "<license-file-password>");

                File.WriteAllBytes(filename, cryptoData);
            }

            return _CALBEZA.Result.OK;
        }
    }

    // Containing class for license values
    public class _CALBEZA_LicenseValues
    {
        public string Key = "";
        /// <summary>
        /// -1 marks Id and AppId as not set.
        /// </summary>
        public int Id = -1;
        public string Token = "";
        public int AppId = -1;
        public System.Collections.Generic.List<object> FeatureList = new System.Collections.Generic.List<object>();

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild the object when a license
        /// file is loaded.
        /// </summary>
        public _CALBEZA_LicenseValues()
        {
        }

        public _CALBEZA_LicenseValues(string key)
        {
            Key = key;
        }
    }

    // Crypto class
    public class CryptoProvider
    {
        /// <summary>
        /// One algorithm instance per provider. GetKey overwrites its Key and IV before every
        /// transform, so one provider can serve different passwords in turn. RijndaelManaged
        /// defaults to a 256-bit key and a 128-bit block.
        /// </summary>
        private System.Security.Cryptography.SymmetricAlgorithm _algorithm = new System.Security.Cryptography.RijndaelManaged();

        /// <summary>
        /// Key and IV come only from the password, so the same data and password always give the
        /// same bytes; TransformFinalBlock pads the last block under the default PKCS7 mode.
        /// </summary>
        public byte[] EncryptData(byte[] data, string password)
        {
            this.GetKey(password);
            System.Security.Cryptography.ICryptoTransform encryptor = this._algorithm.CreateEncryptor();
            byte[] encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);
            byte[] result = encrypted;
            return result;
        }

        /// <summary>
        /// Needs the password used for EncryptData, since key and IV are rebuilt from it here.
        /// </summary>
        public byte[] DecryptData(byte[] cryptoData, string password)
        {
            this.GetKey(password);
            System.Security.Cryptography.ICryptoTransform decryptor = this._algorithm.CreateDecryptor();
            byte[] decrypted = decryptor.TransformFinalBlock(cryptoData, 0, cryptoData.Length);
            byte[] result = decrypted;
            return result;
        }

        /// <summary>
        /// The salt is the first up to 8 ASCII bytes of the password, zero-padded; abc gives a, b,
        /// c and five zero bytes. Eight bytes is also the smallest salt Rfc2898DeriveBytes accepts.
        /// </summary>
        private void GetKey(string password)
        {
            byte[] salt = new byte[8];
            byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(password);
            int length = System.Math.Min(passwordBytes.Length, salt.Length);
            for (int i = 0; i < length; i++)
            {
                salt[i] = passwordBytes[i];
            }
            System.Security.Cryptography.Rfc2898DeriveBytes key_iv = new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt);
            // Both values come from one PBKDF2 byte stream: the first KeySize/8 bytes (32 by
            // default) are the key and the next BlockSize/8 (16) the IV, so these two calls must
            // stay in this order.
            this._algorithm.Key = key_iv.GetBytes(this._algorithm.KeySize / 8);
            this._algorithm.IV = key_iv.GetBytes(this._algorithm.BlockSize / 8);
        }
    }
}
