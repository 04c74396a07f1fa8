using System;
using System.Data.SqlClient;
using System.IO;
using System.Collections.Generic;

namespace _CALBEZA_Software 
{
	public class Author {
		public int SystemId { get; set; }
		_CALBEZA  _CALBEZA = new _CALBEZA();
		_calbezaUser User = new _calbezaUser();
	    public string LastErrorStr { get; private set; }
		public List<_calbezaMetadata> MetadataList = new List<_calbezaMetadata>();

		private _CALBEZA_System    Users; // handles on _CALBEZA_System for this author
		public  string     _SaveFolder = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
										  @"\CALBEZA Software\LanvoDex\Dictations\Saved");

		public ToneMap     ToneMap { get; private set; } = new ToneMap();

		public Author()
		{
            LastErrorStr = "OK";
        }

		public int Initialize(string  facilityCode, string  id)
		{                               //   fetch author, metadata and tone map objects from back-end for this author (file version)
		  this.Valid = false;          // a failed fetch must not leave the previous author in use
		  try {         // ensure select _CALBEZA_System connection
				if (Users == null)  					
					Users = new _CALBEZA_System(SystemId);
				}
		  catch (Exception  exc) { LastErrorStr = exc.Message;  return -10; }

		  string  userName = "";
		  
		  try {
			  if (Users.GetUser(facilityCode, userName, id, ref User) != 0) 
				{ return -1; } // user not found or error fetching it
			}
		  catch (Exception  exc) { LastErrorStr = exc.Message;  return -10; }

		  // fetch tonemap from a file with filename {ToneMapName}.json
		  string  TonemapFn = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
							   @"\CALBEZA Software\LanvoDex\" + User.ToneMapName + ".json");
		  if (File.Exists(TonemapFn)) 
		    {
		      string  TonemapStr = "";
		      try {
				      TonemapStr = File.ReadAllText(TonemapFn);
		             this.ToneMap.Load(TonemapStr);
		          }
		      catch (Exception  exc) { LastErrorStr = "ToneMap.Load(" + TonemapStr + "): " + exc.Message;  return -10; }
		    }
		  else
			{ try {       // hard-coded default
							this.ToneMap.Load ("{ \"ToneMap\":  { \"Name\": \"MyToneMap\", \"Main\": {\"T0\":\"SaveAndHangup\",\"T1\":\"Pause\",\"T2\":\"Play\",\"T3\":\"Record\",\"T4\":\"Rewind\",\"T5\":\"\",\"T6\":\"FFWD\",\"T7\":\"GotoStart\",\"T8\":\"\",\"T9\":\"GotoEnd\",\"Star\":\"PriToggle\",\"Pound\":\"\",\"A\":\"\",\"B\":\"\",\"C\":\"\",\"D\":\"\"} } }");
						}
		      catch (Exception  exc) { LastErrorStr = "ToneMap.Load(default): " + exc.Message;  return -10; }
			}

		  _SaveFolder = User.AuthorSaveFolder;
		  if (_SaveFolder.Length == 0)
		    {
			    _SaveFolder = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
							       @"\CALBEZA Software\LanvoDex\Dictations\Saved");
		    }

		  try {

			  MetadataList.Clear();
			  foreach (int  Id in User.GetMetadataIdList())
			  {
                  _calbezaMetadata  Metadata = new _calbezaMetadata ();
					try { if (Users.GetMetadataById (Id, ref Metadata) == 0)
									{ MetadataList.Add(Metadata); }
						} // fetch metadata object
					catch (Exception) { }   // skip unsuccessful fetches
    			} // fetch metadata for each id in User.metadatalist
		    }
		  catch (Exception  exc) { MetadataList.Clear();  LastErrorStr = "Metadata: " + exc.Message;  return -10; }

		  this.Valid = true;

		  return 0;
		} // Author.Initialize()

		public string  FacilityCode { get { return User.FacilityCode; } }
		public string  UserId       { get { return User.UserId; } }
		public string  Pin          { get { return User.Pin; } }
		
		public string  Language
			{ get { if (User.LanguageCode.Length > 0)  return User.LanguageCode;  return "en"; } }
		
		public int     PriorityNormal  { get { return User.PriorityNormal; } }
		public int     PriorityHigh    { get { return User.PriorityHigh; } }
		public bool    Valid { get; private set; }      // set once Initialize() succeeds
		public string  Name
			{ get { return User.FullName(false); } }  // "first last"  or blank if no name in object

		public _CALBEZA_DescriptorTypes  DescriptorType
		  {
			get { switch (User.DescriptorType.ToLower())
				  {
					case "philips":  return _CALBEZA_DescriptorTypes.Philips;
					case "dwx":
					case "dataworxs":  return _CALBEZA_DescriptorTypes.DWx;
					case "calbeza":               
					case "_calbeza":
					default:         return _CALBEZA_DescriptorTypes._CALBEZA;
				  }
			      }
		  }   // defaults to "calbeza"

		public _CALBEZA_Statuses  SaveStatus
		{
		  get { try { return (_CALBEZA_Statuses)User.AuthorSaveStatus;  }
		        catch (Exception ) { return _CALBEZA_Statuses.Complete; }   // ignore any exception and assume complete
			}
		}   // output file creation status

		public int   SaveStage
		  {
			get { return User.AuthorSaveStage; }
		  } // default or last save status

		public string  SaveFolder()
			{ return _CALBEZA.DoSubstitutions(_SaveFolder, ""); }  // return directory name with substitutions applied

		public string  SaveFolderUnsubstituted
		{
			get { return _SaveFolder; }
			set { _SaveFolder = value; }
		} // directory name without substitutions

		public int   RewSecs
				{get { return User.RewSecs; } }

		public int   FfwdSecs
				{get { return User.FfwdSecs; } }

		public bool  Authenticate(string  pin)
			{ if (!Valid)  return false;  // object must be in-use
			  if (!pin.Equals(User.Pin))  return false;
			  return true;
			}

	} // class Author

  public static class  RecordParams0  {  
		public static shpa3api.RECORDMEMBLOCKHANDLER  RecMemBlockHandler;
		public static uint  RecordedBytesWritten = 0;
		public static int   RecordEndReason     = 0;
		public static byte[]  RecBuffer   = new byte[16384];  // record buffer area;
		public static int  RecBufferId = 0;	
	} // class
  public static class RecordParams1 {  
		public static shpa3api.RECORDMEMBLOCKHANDLER  RecMemBlockHandler;
		public static uint  RecordedBytesWritten = 0;
		public static int   RecordEndReason     = 0;
		public static byte[]  RecBuffer   = new byte[16384];  // record buffer area;
		public static int  RecBufferId = 1;
		} // class

	public class ChannelArgs : EventArgs {
				public enum  Statuses
				{
				  INITIALIZING     = 0,
				  WAITING_FOR_CALL = 1,
				  CALL_ACTIVE      = 2,
				  CALL_ANSWERED    = 3,
				}
				public int      Port = 0;
				public int      Status;
				public string   StatusStr       = "";
			    public string   CallerId        = "";
			    public string   Event = ""; // name of event that caused this call to be made

			public ChannelArgs (ChannelArgs prevArgs)
			  { CallerId = prevArgs.CallerId;
			    Event    = prevArgs.Event;
			    Port     = prevArgs.Port;
			    Status   = prevArgs.Status;
				StatusStr = prevArgs.StatusStr;
			  } // clone constructor copies all elements
		public ChannelArgs ()
			{ }  // no-arg constructor

	} // class ChannelArgs
}
