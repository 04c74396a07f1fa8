/*
 * Holds the System Manager settings with built-in defaults, using the same patterns as the Call
 * Assistant setup. These are substituted path methods beside raw …Unsubstituted properties, a
 * licence key and token that are persisted on update, and recording format tables. ReadDb loads
 * only SystemServer, which Form1 copies into each _CALBEZA_System. All other values keep their
 * field defaults unless a caller sets them.
 */
using System;

namespace _CALBEZA_Software
{
    public class _CALBEZA_SystemManagerSetup
    {
        private const String RootNodeName = "_CALBEZA_Software";
        private const String AppNodeName = "SystemManager";
        /// <summary>
        /// Passed first to every settings read and write in this class.
        /// </summary>
        private int _ThisApp = (int)_CALBEZA.AppCode.SystemManager;
        /// <summary>
        /// The field shares its type's name, so _CALBEZA.Result and .SettingType reach the type's
        /// nested types through it.
        /// </summary>
        private _CALBEZA _CALBEZA = new _CALBEZA();

        public String Pathname { get; set; }
        private bool _HideOnStartup = false;

        /// <summary>
        /// The default server, replaced by ReadDb. The property comes before its backing field on
        /// this line, which C# allows.
        /// </summary>
        public String SystemServer { get { return _SystemServer; } set { _SystemServer = value; } } String _SystemServer = "http://localhost:8070";
        /// <summary>
        /// DoSubstitutions runs on each call with "" as its second argument; the raw text stays in
        /// the field.
        /// </summary>
        public String SettingsMgrPathname() { return (_CALBEZA.DoSubstitutions(_SettingsMgrPathname, "")); }
        public String SettingsMgrPathnameUnsubstituted { get { return _SettingsMgrPathname; } set { _SettingsMgrPathname = value; } } String _SettingsMgrPathname = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86) + "\\CALBEZA Software\\Settings Mgr\\calbezaSettingsMgr.exe";
        public String EventMgrPathname() { return (_CALBEZA.DoSubstitutions(_EventMgrPathname, "")); }
        public String EventMgrPathnameUnsubstituted { get { return _EventMgrPathname; } set { _EventMgrPathname = value; } } String _EventMgrPathname = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86) + "\\CALBEZA Software\\Event Mgr\\calbezaEventMgr.exe";

        /// <summary>
        /// The setter changes memory only; use UpdateLicenseKey to persist the key as well.
        /// </summary>
        public String LicenseKey { get { return _LicenseKey; } set { _LicenseKey = value; } } String _LicenseKey = "";
        public void UpdateLicenseKey(String value) {
            LicenseKey = value;
            WriteStringSetting("LicenseKey", value);
        }
        public String LicenseServer { get { return _LicenseServer; } set { _LicenseServer = value; } } String _LicenseServer = "http://licensing.example:8080/v1/license";
        /// <summary>
        /// Every assignment is also written to the store through WriteStringSetting.
        /// </summary>
        public String LicenseToken { get { return _LicenseToken; } set { _LicenseToken = value; WriteStringSetting("LicenseToken", value); } } String _LicenseToken = "";

        /// <summary>
        /// The only getter here that forwards an argument to DoSubstitutions; it defaults to "", as
        /// the others pass.
        /// </summary>
        public String BackupFolder(String originalFilename = "") { return (_CALBEZA.DoSubstitutions(_BackupFolder, originalFilename)); }
        public String BackupFolderUnsubstituted { get { return _BackupFolder; } set { _BackupFolder = value; } } String _BackupFolder = "<programdata>\\CALBEZA Software\\Call Assistant\\Backup";
        public String PromptFolder() { return (_CALBEZA.DoSubstitutions(_PromptFolder, "")); }
        public String PromptFolderUnsubstituted { get { return _PromptFolder; } set { _PromptFolder = value; } } String _PromptFolder = "<programdata>\\CALBEZA Software\\Call Assistant\\Prompts";
        public String DictationFolder() { return (_CALBEZA.DoSubstitutions(_DictationFolder, "")); }
        public String DictationFolderUnsubstituted { get { return _DictationFolder; } set { _DictationFolder = value; } } String _DictationFolder = "<programdata>\\CALBEZA Software\\Call Assistant\\Dictations";
        public String LogFolder() { return (_CALBEZA.DoSubstitutions(_LogFolder, "")); }
        public String LogFolderUnsubstituted { get { return _LogFolder; } set { _LogFolder = value; } } String _LogFolder = "<programdata>\\CALBEZA Software\\Call Assistant\\Log";
        public String DatabaseFolder() { return (_CALBEZA.DoSubstitutions(_DatabaseFolder, "")); }
        public String DatabaseFolderUnsubstituted { get { return _DatabaseFolder; } set { _DatabaseFolder = value; } } String _DatabaseFolder = "<programdata>\\CALBEZA Software";

        public String RecordingFormatName { get; set; } = "ulaw";
        /// <summary>
        /// "case \"ulaw\": default:" share one return, so "MP3" gives 85 and an unmatched "flac"
        /// gives 7, like ulaw.
        /// </summary>
        public int RecordingFormat
        {
            get
            {
                switch(RecordingFormatName.ToLower())
                {
                    case "pcm16bit": return -2;
                    case "mp3": return 85;
                    case "gsm610": return 49;
                    case "g729a": return 131;
                    case "alaw": return 6;
                    case "ulaw": default: return 7;
                }
            }
        }

        /// <summary>
        /// Same values as the Call Assistant table; unmatched names give 8000.
        /// </summary>
        public int RecordingBytesPerSecond
        {
            get
            {
                switch(RecordingFormatName.ToLower())
                {
                    case "pcm16bit": return 16000;
                    case "mp3": return 1000;
                    case "gsm610": return 1625;
                    case "g729a": return 1000;
                    case "alaw": return 8000;
                    case "ulaw": default: return 8000;
                }
            }
        }

        /// <summary>
        /// Not loaded by ReadDb here, so it stays false unless a caller sets it.
        /// </summary>
        public bool HideOnStartup { get { return _HideOnStartup; } set { _HideOnStartup = value; } }

        //*******************************************************************************************************************************
        public _CALBEZA_SystemManagerSetup(String pathname)
        {
            Pathname = pathname;
            Initialize();
        }
        public void Initialize()
        {
        }
        
        //***************************************************************************************************************************************************
        public _CALBEZA.Result ReadDb()
        {
            string user = "";
            _SystemServer = _CALBEZA.GetStringSetting(_ThisApp, "SystemServer", user,
                _SystemServer, true, _CALBEZA.SettingType.URL.ToString());

            return _CALBEZA.Result.OK;
        }
        
        //***************************************************************************************************************************************************
        public _CALBEZA.Result WriteStringSetting(String key, String value)
        {
            string user = "";
            return _CALBEZA.SetStringSetting(_ThisApp, user, key, value);
        }
    }
}
