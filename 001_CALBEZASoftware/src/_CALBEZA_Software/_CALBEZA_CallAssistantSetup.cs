/*
 * Holds the Call Assistant settings, starting from built-in defaults, and loads them through the
 * shared _CALBEZA settings calls. After construction, ReadDb assigns each field from
 * GetStringSetting or GetBoolSetting. Each call passes the app code, the setting name, an empty
 * user, the field's current raw value, true and a SettingType name. Paths and folders are kept
 * raw. Their method forms run DoSubstitutions on each call, and the …Unsubstituted properties
 * expose or replace the raw text. LicenseKey's setter changes memory only, while UpdateLicenseKey
 * and LicenseToken's setter also write through WriteStringSetting. RecordingFormatName selects
 * both a format code and a byte rate.
 */
using System;
using _CALBEZA_Software;

namespace _CALBEZA_Software
{
    public class _CALBEZA_CallAssistantSetup
    {
        private const string RootNodeName = "_CALBEZA_Software";
        private const string AppNodeName = "CallAssistant";

        /// <summary>
        /// Passed first to every settings read and write in this class.
        /// </summary>
        private int _ThisApp = (int)_CALBEZA.AppCode.CallAssistant;
        /// <summary>
        /// The field shares its type's name, so _CALBEZA.Result, .AppCode and .SettingType reach
        /// the type's nested types through it.
        /// </summary>
        private _CALBEZA _CALBEZA = new _CALBEZA();

        public string Pathname
        { get; set; }

        #region Properties

        // Other Apps
        private string _SettingsMgrPathname = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\CALBEZA Software\Settings Mgr\calbezaSettingsMgr.exe";
        /// <summary>
        /// DoSubstitutions runs on every call with "" as its second argument, so changes to the raw
        /// value take effect on the next read; the same pattern holds for each path and folder
        /// method below.
        /// </summary>
        public string SettingsMgrPathname()
        { return (_CALBEZA.DoSubstitutions(_SettingsMgrPathname, "")); }
        public string SettingsMgrPathnameUnsubstituted
        {
            get { return _SettingsMgrPathname; }
            set { _SettingsMgrPathname = value; }
        }
        private string _EventMgrPathname = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\CALBEZA Software\Event Mgr\calbezaEventMgr.exe";
        public string EventMgrPathname()
        { return (_CALBEZA.DoSubstitutions(_EventMgrPathname, "")); }
        public string EventMgrPathnameUnsubstituted
        {
            get { return _EventMgrPathname; }
            set { _EventMgrPathname = value; }
        }
        /// <summary>
        /// A fixed default. ReadDb replaces it from the SynwayConfigPathname setting, and
        /// SynwayConfigPathname() substitutes on each use.
        /// </summary>
        private string _SynwayConfigPathname = "C:\\ShCti\\ShConfig.ini";
        public string SynwayConfigPathname()
        { return (_CALBEZA.DoSubstitutions(_SynwayConfigPathname, "")); }
        public string SynwayConfigPathnameUnsubstituted
        {
            get { return _SynwayConfigPathname; }
            set { _SynwayConfigPathname = value; }
        }
        private string _SynwayIndexPathname = "C:\\ShCti\\ShIndex.ini";
        public string SynwayIndexPathname()
        { return (_CALBEZA.DoSubstitutions(_SynwayIndexPathname, "")); }
        public string SynwayIndexPathnameUnsubstituted
        {
            get { return _SynwayIndexPathname; }
            set { _SynwayIndexPathname = value; }
        }



        private string _LicenseKey = "";
        public string LicenseKey
        {
            get { return _LicenseKey; }
            set { _LicenseKey = value; }
        }
        /// <summary>
        /// Unlike the LicenseKey setter, this also persists the key, which lets the phone tester's
        /// License menu restart the card with it.
        /// </summary>
        public void UpdateLicenseKey(string value)
        {
            LicenseKey = value;
            WriteStringSetting("LicenseKey", value); 
        }

        private string _LicenseServer = "http://licensing.example:8080/v1/license";
        public string LicenseServer
        {
            get { return _LicenseServer; }
            set { _LicenseServer = value; }
        }
        private string _LicenseToken = "";
        public string LicenseToken
        {
            get { return _LicenseToken; }
            // Every assignment writes to the store. ReadDb assigns _LicenseToken directly instead,
            // so loading does not write the value back.
            set
            {
                _LicenseToken = value;
                WriteStringSetting("LicenseToken", value);
            }
        }

        /// <summary>
        /// Kept with its &lt;programdata&gt; token; only PromptFolder() passes it through
        /// DoSubstitutions.
        /// </summary>
        private string _PromptFolder = "<programdata>\\CALBEZA Software\\LanvoDex\\Prompts";
        public string PromptFolder()
        { return (_CALBEZA.DoSubstitutions(_PromptFolder, "")); }
        public string PromptFolderUnsubstituted
        {
            get { return _PromptFolder; }
            set { _PromptFolder = value; }
        }


        private string _DictationFolder = "<programdata>\\CALBEZA Software\\LanvoDex\\Dictations";
        public string DictationFolder()
        {
            return (_CALBEZA.DoSubstitutions(_DictationFolder, ""));
        }
        public string DictationFolderUnsubstituted
        {
            get { return _DictationFolder; }
            set { _DictationFolder = value; }
        }


        private string _LogFolder = "<programdata>\\CALBEZA Software\\LanvoDex\\Log";
        public string LogFolder()
        {
            return (_CALBEZA.DoSubstitutions(_LogFolder, ""));
        }
        public string LogFolderUnsubstituted
        {
            get { return _LogFolder; }
            set { _LogFolder = value; }
        }

        private string _DatabaseFolder = "<programdata>\\CALBEZA Software";
        public string DatabaseFolder()
        { return (_CALBEZA.DoSubstitutions(_DatabaseFolder, "")); }
        public string DatabaseFolderUnsubstituted
        {
            get { return _DatabaseFolder; }
            set { _DatabaseFolder = value; }
        }


        // Miscellaneous


        public string RecordingFormatName { get; set; } = "ulaw";
        /// <summary>
        /// Returns the file format of the messages left by callers in the Synway channel
        /// </summary>
        public int RecordingFormat
        {
            get
            {
                switch (RecordingFormatName.ToLower())
                {
                    case "pcm16bit":
                        return (-2);
                    case "mp3":
                        return (85);
                    case "gsm610":
                        return (49);
                    case "g729a":
                        return (131);
                    case "alaw":
                        return (6);
                    case "ulaw":
                        return (7);
                    default:
                        return (7);
                }
            }
        }

        /// <summary>
        /// Example: "GSM610" gives 1625 and "pcm16bit" gives 16000, twice ulaw's 8000; unmatched
        /// names give 8000.
        /// </summary>
        public int RecordingBytesPerSecond
        {
            get
            {
                switch (RecordingFormatName.ToLower())
                {
                    case "pcm16bit":
                        return (16000);
                    case "mp3":
                        return (1000);
                    case "gsm610":
                        return (1625);
                    case "g729a":
                        return (1000);
                    case "alaw":
                        return (8000);
                    case "ulaw":
                        return (8000);
                    default:
                        return (8000);
                }
            }
        }

        private bool _HideOnStartup = false;
        public bool HideOnStartup
        {
            get { return _HideOnStartup; }
            set { _HideOnStartup = value; }
        }

        public bool PromptForFacility { get; set; } = false;

        public string DefaultFacilityCode { get; set; } = "";

        #endregion

        #region Constructors, Initializers, Destructor

        /// <summary>
        /// Initialize is empty, so a new object holds only the field defaults until ReadDb runs.
        /// </summary>
        public _CALBEZA_CallAssistantSetup(string pathname)
        {
            Pathname = pathname;
            Initialize();
        }
        public void Initialize()
        { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Paths are passed to the settings calls in raw form through the …Unsubstituted
        /// properties, so placeholders are stored, not expanded. The result is OK whatever the
        /// individual reads do.
        /// </summary>
        public _CALBEZA.Result ReadDb()
        {
            string user = "";

            _HideOnStartup = _CALBEZA.GetBoolSetting(_ThisApp, "HideOnStartup", user, _HideOnStartup, true, _CALBEZA.SettingType.Boolean.ToString());
            _SettingsMgrPathname = _CALBEZA.GetStringSetting(_ThisApp, "SettingsMgr", user, SettingsMgrPathnameUnsubstituted, true, _CALBEZA.SettingType.Pathname.ToString());
            // Assigned to the field, not through UpdateLicenseKey, so reading does not write the
            // key back.
            _LicenseKey = _CALBEZA.GetStringSetting(_ThisApp, "LicenseKey", user, _LicenseKey, true, _CALBEZA.SettingType.String.ToString());
            _LicenseServer = _CALBEZA.GetStringSetting(_ThisApp, "LicenseServer", user, _LicenseServer, true, _CALBEZA.SettingType.URL.ToString());
            _LicenseToken = _CALBEZA.GetStringSetting(_ThisApp, "LicenseToken", user, _LicenseToken, true, _CALBEZA.SettingType.String.ToString());
            _PromptFolder = _CALBEZA.GetStringSetting(_ThisApp, "PromptFolder", user, PromptFolderUnsubstituted, true, _CALBEZA.SettingType.Folder.ToString());
            _DatabaseFolder = _CALBEZA.GetStringSetting(_ThisApp, "DatabaseFolder", user, DatabaseFolderUnsubstituted, true, _CALBEZA.SettingType.Folder.ToString());
            _DictationFolder = _CALBEZA.GetStringSetting(_ThisApp, "DictationFolder", user, DictationFolderUnsubstituted, true, _CALBEZA.SettingType.Folder.ToString());
            _LogFolder = _CALBEZA.GetStringSetting(_ThisApp, "LogFolder", user, LogFolderUnsubstituted, true, _CALBEZA.SettingType.Folder.ToString());
            // Only the name is stored; the format code and byte rate are worked out from it each
            // time they are read.
            RecordingFormatName = _CALBEZA.GetStringSetting(_ThisApp, "RecordingFormatName", user, RecordingFormatName, true, _CALBEZA.SettingType.String.ToString());
            _SynwayConfigPathname = _CALBEZA.GetStringSetting(_ThisApp, "SynwayConfigPathname", user, SynwayConfigPathnameUnsubstituted, true, _CALBEZA.SettingType.Pathname.ToString());
            _SynwayIndexPathname = _CALBEZA.GetStringSetting(_ThisApp, "SynwayIndexPathname", user, SynwayIndexPathnameUnsubstituted, true, _CALBEZA.SettingType.Pathname.ToString());
            PromptForFacility = _CALBEZA.GetBoolSetting(_ThisApp, "PromptForFacility", user, PromptForFacility, true, _CALBEZA.SettingType.Boolean.ToString());
            DefaultFacilityCode = _CALBEZA.GetStringSetting(_ThisApp, "DefaultFacilityCode", user, DefaultFacilityCode, true, _CALBEZA.SettingType.String.ToString());

            return (_CALBEZA.Result.OK);
        }

        #endregion



        /// <summary>
        /// Argument order here is app, user, key, value, whereas the Get calls take the key before
        /// the user. UpdateLicenseKey and the LicenseToken setter discard the Result.
        /// </summary>
        public _CALBEZA.Result WriteStringSetting(string key, string value)
        {
            string user = "";
            return (_CALBEZA.SetStringSetting(_ThisApp, user, key, value));
        }



    }
    public class Metadata
    {
        public Metadata()
        {
        }
    }
}
