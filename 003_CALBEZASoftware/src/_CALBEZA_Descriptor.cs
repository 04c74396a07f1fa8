/*
 * Holds the state of one dictation job and stores it in an XML file whose Descriptor element sits
 * under a _CALBEZA_Software root. ReadXml loads the file at Pathname, empties the lists and fills
 * every field from the elements it finds. WriteXml writes all fields back as hand-built text,
 * either to Pathname or to a given path. UpdateStatus changes the status, its id and its stage,
 * then rewrites the file at Pathname. The outcome of each read or write is kept in LastError and
 * LastErrorStr, and IsAvailable uses the status fields to decide whether a given user at a given
 * stage may take the job.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software
{
	// Descriptor info:
	//    Descriptor paramters are used primarily to communicate essential object information, show progress and/or provide status.
	//    The descriptor stores the following information:
	//       PRESERVED INFORMATION
	//       ---------------------
	//       Dates              -> start and end date
	//       Job number
	//       Author Name 
	//       Priority
	//       Type of dictation
	//       File length in ms
	//       File length in bytes
	//       Encryption type
	//       OriginattingSource
	//       MetaData
	//       Transcription stage and position
	//       Status
	public class _CALBEZA_Descriptor
	{
		// XML tags:
		private static string RootNodeName = "_CALBEZA_Software";
		/// <summary>
		/// Together these two names give the path /_CALBEZA_Software/Descriptor, which IsDescriptor
		/// and ReadXml search for and which WriteXml writes as the outer elements, so renaming
		/// either one stops existing files from being read.
		/// </summary>
		private static string AppNodeName = "Descriptor";

		// Version information.
		public string Version { get { return _Version; } }
		/// <summary>
		/// This value is fixed and is never written to the file; Ver is the value that goes to and
		/// from the file's Version attribute.
		/// </summary>
		private string _Version = "1.0.0.0";
		public string Pathname { get; set; }
		/// <summary>
		/// ReadXml replaces this with the file's Version attribute, or with an empty string when
		/// the attribute is missing.
		/// </summary>
		public string Ver { get; set; } = "1.0.0";

		public EncryptionType EncryptionType = EncryptionType.None;
		public bool IsEncrypted { get { return EncryptionType == EncryptionType.None ? false : true; } }
		public string EncryptionKeyId { get; set; }
		public List<_CALBEZA_Metadata> MetaDataList = new List<_CALBEZA_Metadata>();
		public DictationType Type = DictationType.Dictation;
		/// <summary>
		/// The offset and its reference point are stored as attributes of the Type element; when
		/// the From attribute is missing, ReadXml sets "BEGIN".
		/// </summary>
		public double TypeOffsetMs = 0;
		public string TypeOffsetFrom = "START";
		public _CALBEZA_Author Author = new _CALBEZA_Author();
		public _CALBEZA_Transcriptionist Transcriptionist = new _CALBEZA_Transcriptionist();

		public string JobNumber = "";
		/// <summary>
		/// Both dates start at the time the object is built, and the file keeps only whole seconds
		/// in 24-hour invariant form, so any fraction of a second is lost when the file is written
		/// and read back.
		/// </summary>
		public DateTime StartDate = DateTime.Now;
		public DateTime EndDate = DateTime.Now;
		public double LengthMs = 0; // length in ms
		public uint LengthBytes = 0; // length in bytes
		public string Filename = "";

		/// <summary>
		/// Status holds the integer value of a _CALBEZA_Statuses member, while the file stores the
		/// member's name; StatusEnum converts between the two.
		/// </summary>
		public int Status { get; set; } = 0;
		public int StatusStage { get; set; } = 0;
		public string StatusId { get; set; } = "";
		/// <summary>
		/// The setter keeps the current StartDate when the text is empty or does not match the
		/// format exactly.
		/// </summary>
		private string StartDateStr
		{
			get { return StartDate.ToString("yyyy-MM-dd HH:mm:ss"); }
			set
			{
				try { StartDate = DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
				catch (Exception) { }
			}
		}
		private string EndDateStr
		{
			get { return EndDate.ToString("yyyy-MM-dd HH:mm:ss"); }
			set
			{
				try { EndDate = DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
				catch (Exception) { }
			}
		}
		/// <summary>
		/// The cast does not check the value, so an integer that no status defines is written by
		/// WriteXml as its number.
		/// </summary>
		public _CALBEZA_Statuses StatusEnum
		{
			get { _CALBEZA_Statuses s = (_CALBEZA_Statuses)Status; return s; }
		}

		// Priority
		public int Priority { get; set; } = 0;
		public int PriorityMin { get; set; } = 0;
		/// <summary>
		/// The minimum and maximum are saved as attributes of the Priority element, and this class
		/// does not hold Priority within them.
		/// </summary>
		public int PriorityMax { get; set; } = 16;

		public string MD5 = "";
		public string SignorId = "";

		public string OriginattingSource = "";

		public List<_CALBEZA_Index> IndexList = new List<_CALBEZA_Index>();
		public List<string> AttachmentList = new List<string>();
		public List<_CALBEZA_Comment> CommentList = new List<_CALBEZA_Comment>();

		public string CallHistory { get; set; } = "";

		// Last status
		public Result LastError { get; private set; }
		public string LastErrorStr { get; private set; } 

		/// <summary>
		/// Pathname stays null here, so UpdateStatus returns Undefined until Pathname is set or
		/// ReadXml(string) is called.
		/// </summary>
		public _CALBEZA_Descriptor() { }

		/// <summary>
		/// The file is read at once, and a load failure or a missing Descriptor element is recorded
		/// in LastError instead of being thrown.
		/// </summary>
		public _CALBEZA_Descriptor(string pathname)
		{
			Pathname = pathname;
			ReadXml();
		}

		/// <summary>
		/// The whole file at the given path is hashed into a 16-byte digest; the parameter hides
		/// the Pathname property.
		/// </summary>
		private byte[] CalculateMD5(string Pathname)
		{
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
				using (var stream = File.OpenRead(Pathname))
				{
					return md5.ComputeHash(stream);
				}
			}
		}

		/// <summary>
		/// A file that does not load for any reason, or that has no Descriptor element under the
		/// root, gives false; no other element is checked.
		/// </summary>
		public static bool IsDescriptor(string pathname)
		{
			XmlDocument xd = new XmlDocument();
			try { xd.Load(pathname); } catch (Exception) { return false; }

			// Locate nodes.
			XmlNode apnd = xd.SelectSingleNode("/" + RootNodeName + "/" + AppNodeName);
			if (apnd == null) return false;
			return true;
		}

		/// <summary>
		/// Reads descriptor information from its file.
		/// </summary>
		/// <param name="pathname">Pathname of the file to read</param>
		public Result ReadXml(string pathname)
		{
			// Pathname is set before reading, so later calls to UpdateStatus or WriteXml("") write
			// back to this same file.
			Pathname = pathname;
			return ReadXml();
		}

		/// <summary>
		/// Gets information about the descriptor using the values
		/// in the already opened descriptor file.
		/// </summary>
		public Result ReadXml()
		{
			// Local variables.
			_CALBEZA_XmlHelper _CALBEZA_XmlHelper = new _CALBEZA_XmlHelper(RootNodeName, AppNodeName);

			// Open XML document.
			XmlDocument xd = new XmlDocument();
			// A load failure returns Exception and leaves every field unchanged, because the lists
			// are only cleared after the Descriptor element has been found.
			try { xd.Load(Pathname); }
			catch (Exception ex) { LastErrorStr = ex.Message; LastError = Result.Exception; return LastError; }

			// Locate nodes.
			XmlNode apnd = xd.SelectSingleNode("/" + RootNodeName + "/" + AppNodeName);
			if (apnd == null)
			{
				LastErrorStr = "Root node " + RootNodeName + " or App node " + AppNodeName + " not found.";
				LastError = Result.FileTypeNotSupported;
				return LastError;
			}

			// Read values.
			Ver = _CALBEZA_XmlHelper.GetStringAttribute(apnd, "Version", "");

			// Clear lists
			MetaDataList.Clear();
			// The lists are cleared so that reading again replaces their contents instead of
			// adding to them.
			IndexList.Clear();
			CommentList.Clear();
			AttachmentList.Clear();

			// Read values
			Filename = _CALBEZA_XmlHelper.GetStringNode(apnd, "Filename", "");
			XmlNode n = apnd.SelectSingleNode("Encryption");
			// Enum.Parse matches the name exactly, so a Type attribute that names no member
			// throws; a missing attribute gives None.
			EncryptionType = (EncryptionType)Enum.Parse(typeof(EncryptionType), _CALBEZA_XmlHelper.GetStringAttribute(n, "Type", EncryptionType.None.ToString()));
			EncryptionKeyId = _CALBEZA_XmlHelper.GetStringAttribute(n, "KeyId", "");
			JobNumber = _CALBEZA_XmlHelper.GetStringNode(apnd, "JobNbr", "");
			CallHistory = _CALBEZA_XmlHelper.GetStringNode(apnd, "CallHistory", "");
			n = apnd.SelectSingleNode("Type");
			TypeOffsetMs = _CALBEZA_XmlHelper.GetDoubleAttribute(n, "OffsetMs", 0);
			TypeOffsetFrom = _CALBEZA_XmlHelper.GetStringAttribute(n, "From", "BEGIN");
			Type = (DictationType)Enum.Parse(typeof(DictationType), n.InnerText);
			// A status name that does not parse keeps the previous Status, and a missing Status
			// element gives Create.
			try { Status = (int)(_CALBEZA_Statuses)Enum.Parse(typeof(_CALBEZA_Statuses), _CALBEZA_XmlHelper.GetStringNode(apnd, "Status", _CALBEZA_Statuses.Create.ToString())); }
			catch (Exception) { }
			n = apnd.SelectSingleNode("Status");
			StatusId = _CALBEZA_XmlHelper.GetStringAttribute(n, "Id", "");
			StatusStage = _CALBEZA_XmlHelper.GetIntegerAttribute(n, "Stage", 0);
			n = apnd.SelectSingleNode("Author");
			Author.Name = n.InnerText;
			Author.Id = _CALBEZA_XmlHelper.GetStringAttribute(n, "Id", "");
			// The byte length is read as a signed integer and cast to uint.
			LengthBytes = (uint)_CALBEZA_XmlHelper.GetIntegerNode(apnd, "LengthBytes", 0);
			LengthMs = _CALBEZA_XmlHelper.GetDoubleNode(apnd, "LengthMs", 0);
			// Going through the string setter keeps StartDate unchanged when the element is
			// missing or badly formed, so the construction time or the previous value stays.
			StartDateStr = _CALBEZA_XmlHelper.GetStringNode(apnd, "StartDate", "");
			try { StartDate = DateTime.ParseExact(StartDateStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
			catch (Exception) { }
			EndDateStr = _CALBEZA_XmlHelper.GetStringNode(apnd, "EndDate", "");
			try { EndDate = DateTime.ParseExact(EndDateStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
			catch (Exception) { }
			n = apnd.SelectSingleNode("MD5");
			MD5 = n.InnerText;
			SignorId = _CALBEZA_XmlHelper.GetStringAttribute(n, "Signor", "");
			n = apnd.SelectSingleNode("Comments");
			// Only child elements named Comment are read; any other child node is skipped.
			foreach (XmlNode cn in n)
			{
				if (cn.Name.Equals("Comment"))
				{
					_CALBEZA_Comment _CALBEZA_Comment = new _CALBEZA_Comment();
					_CALBEZA_Comment.Comment = cn.InnerText;
					_CALBEZA_Comment.Id = _CALBEZA_XmlHelper.GetStringAttribute(cn, "UserId", "");
					CommentList.Add(_CALBEZA_Comment);
				}
			}
			n = apnd.SelectSingleNode("Priority");
			// Priority text that is not a number keeps the previous value, and missing Min or Max
			// attributes keep the current limits, which are 0 and 16 on a new object.
			try { Priority = Convert.ToInt32(n.InnerText); }
			catch (Exception) { }
			PriorityMin = _CALBEZA_XmlHelper.GetIntegerAttribute(n, "Min", PriorityMin);
			PriorityMax = _CALBEZA_XmlHelper.GetIntegerAttribute(n, "Max", PriorityMax);
			OriginattingSource = _CALBEZA_XmlHelper.GetStringNode(apnd, "OriginattingSource", "");
			n = apnd.SelectSingleNode("MetaData");
			foreach (XmlNode nn in n)
			{
				if (nn.Name.Equals("MetaData"))
				{
					_CALBEZA_Metadata md = new _CALBEZA_Metadata();
					md.Value = nn.InnerText;
					md.Name = _CALBEZA_XmlHelper.GetStringAttribute(nn, "Name", "");
					MetaDataList.Add(md);
				}
			}
			// Any exception in the transcription block is swallowed so that the sections after it
			// are still read; Stage defaults to 1 when its attribute is missing.
			try
			{
				n = apnd.SelectSingleNode("Transcription");
				Transcriptionist.Id = _CALBEZA_XmlHelper.GetStringAttribute(n, "UserId", "");
				Transcriptionist.Stage = _CALBEZA_XmlHelper.GetIntegerAttribute(n, "Stage", 1);
				try
				{
					XmlNode pnd = n.SelectSingleNode("PositionMs");
					// The position is parsed with the current culture, which matches the plain
					// ToString used by WriteXml on the same machine.
					Transcriptionist.PositionMs = Convert.ToDouble(pnd.InnerText);
				}
				catch (Exception) { }
			}
			catch (Exception) { }
			// The element name Indeces must match the name that WriteXml writes, or saved indexes
			// will not be read back.
			n = apnd.SelectSingleNode("Indeces");
			foreach (XmlNode inn in n)
			{
				if (inn.Name.Equals("Index"))
				{
					_CALBEZA_Index _CALBEZA_Index = new _CALBEZA_Index();
					_CALBEZA_Index.Note = inn.InnerText;
					// OffsetMs is read as an integer attribute, with 0 when it is missing.
					_CALBEZA_Index.OffsetMs = _CALBEZA_XmlHelper.GetIntegerAttribute(inn, "OffsetMs", 0);
					_CALBEZA_Index.UserId = _CALBEZA_XmlHelper.GetStringAttribute(inn, "UserId", "");
					_CALBEZA_Index.Type = _CALBEZA_XmlHelper.GetStringAttribute(inn, "Type", "Comment");
					IndexList.Add(_CALBEZA_Index);
				}
			}
			n = apnd.SelectSingleNode("Attachments");
			foreach (XmlNode an in n)
			{
				if (an.Name.Equals("Attachment")) AttachmentList.Add(an.InnerText);
			}

			// OK is set only after every section has been read.
			LastErrorStr = "OK";
			LastError = Result.OK;
			return LastError;
		}

		/// <summary>
		/// Updates the state of the dictation in the descriptor record.
		/// </summary>
		/// <param name="status">What stage did the file move to</param>
		/// <param name="id">Who moved the file to this next stage</param>
		/// <param name="stage">What integer is associated with this stage</param>
		public _CALBEZA.Result UpdateStatus(_CALBEZA_Statuses status, string id = "", int stage = 0)
		{
			// A null or empty Pathname returns Undefined before any field changes; otherwise the
			// three status values are set and the whole file is rewritten, and the result of that
			// write is returned.
			if (Pathname == null) return Result.Undefined;
			else if (Pathname.Length == 0) return Result.Undefined;

			this.Status = (int)status;
			this.StatusId = id;
			this.StatusStage = stage;
			WriteXml("");

			return LastError;
		}

		/// <summary>
		/// Writes the internal state to an XML file at the pathname provided.
		/// </summary>
		/// <param name="pathname">File to write</param>
		/// <returns>Result with LastError containing the value</returns>
		public Result WriteXml(string pathname = "")
		{
			// An empty argument falls back to Pathname; passing another path writes there but does
			// not change Pathname.
			if (pathname.Length == 0) pathname = Pathname;

			LastErrorStr = "OK";
			// The result is reset first so that an error from an earlier call is not reported
			// again after a successful write.
			LastError = Result.OK;
			_CALBEZA_XmlHelper x = new _CALBEZA_XmlHelper();
			try
			{
				// FileMode.Create empties any existing file, and FileShare.Read lets other readers
				// open the file while it is being written.
				using (FileStream fs = new FileStream(pathname, FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					using (StreamWriter sw = new StreamWriter(fs))
					{
						// Initial node
						WriteLine(sw, "<?xml version=\"1.0\" encoding=\"utf-8\"?>");
						// The XML is built by joining strings, so each value in an attribute or
						// element passes through DoXmlSubstitutions, and the element names must
						// match the ones ReadXml looks for.
						WriteLine(sw, "<" + RootNodeName + ">");
						WriteLine(sw, "  <" + AppNodeName + " Version=\"" + x.DoXmlSubstitutions(Ver) + "\">");

						// Write workflow info
						if(Filename.Length == 0) Filename = Path.GetFileNameWithoutExtension(Pathname);
						WriteLine(sw, "    <Filename>" + x.DoXmlSubstitutions(Filename) + "</Filename>");
						WriteLine(sw, "    <Encryption Type=\"" + EncryptionType.ToString() + "\" KeyId=\"" + x.DoXmlSubstitutions(EncryptionKeyId) + "\" />");
						WriteLine(sw, "    <JobNbr>" + x.DoXmlSubstitutions(JobNumber) + "</JobNbr>");
						// Numbers are written with the current culture's plain ToString, and the
						// enum members are written by name.
						WriteLine(sw, "    <Type OffsetMs=\"" + TypeOffsetMs.ToString() + "\" From=\"" + x.DoXmlSubstitutions(TypeOffsetFrom) + "\">" + Type.ToString() + "</Type>");
						WriteLine(sw, "    <Status Stage=\"" + StatusStage.ToString() + "\" Id=\"" + x.DoXmlSubstitutions(StatusId) + "\">" + StatusEnum.ToString() + "</Status>");
						WriteLine(sw, "    <Author Id=\"" + x.DoXmlSubstitutions(Author.Id) + "\">" + x.DoXmlSubstitutions(Author.Name) + "</Author>");
						WriteLine(sw, "    <LengthBytes>" + LengthBytes.ToString() + "</LengthBytes>");
						WriteLine(sw, "    <LengthMs>" + LengthMs.ToString() + "</LengthMs>");
						WriteLine(sw, "    <StartDate>" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "</StartDate>");
						WriteLine(sw, "    <EndDate>" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "</EndDate>");
						WriteLine(sw, "    <CallHistory>" + x.DoXmlSubstitutions(CallHistory) + "</CallHistory>");
						WriteLine(sw, "    <Comments>");
						foreach(_CALBEZA_Comment _CALBEZA_Comment in CommentList)
						{
							// Comment text goes inside CDATA, so it is written without
							// substitution and can hold markup characters.
							WriteLine(sw, "      <Comment UserId=\"" + x.DoXmlSubstitutions(_CALBEZA_Comment.Id) + "\"><![CDATA[" + _CALBEZA_Comment.Comment + "]]></Comment>");
						}
						WriteLine(sw, "    </Comments>");
						WriteLine(sw, "    <MD5 Signor=\"" + x.DoXmlSubstitutions(SignorId) + "\">" + x.DoXmlSubstitutions(MD5) + "</MD5>");
						WriteLine(sw, "    <Priority Min=\"" + PriorityMin.ToString() + "\" Max=\"" + PriorityMax.ToString() + "\">" + Priority.ToString() + "</Priority>");
						WriteLine(sw, "    <MetaData>");
						foreach (_CALBEZA_Metadata md in MetaDataList)
						{
							WriteLine(sw, "      <MetaData Name=\"" + x.DoXmlSubstitutions(md.Name) + "\"><![CDATA[" + md.Value + "]]></MetaData>");
						}
						WriteLine(sw, "    </MetaData>");

						WriteLine(sw, "    <OriginattingSource>" + x.DoXmlSubstitutions(OriginattingSource) + "</OriginattingSource>");

						WriteLine(sw, "    <Transcription Stage=\"" + Transcriptionist.Stage.ToString() + "\" UserId=\"" + x.DoXmlSubstitutions(Transcriptionist.Id) + "\">");
						// The playback position is written as a child element, not as an
						// attribute, matching the way ReadXml reads PositionMs.
						WriteLine(sw, "      <PositionMs>" + Transcriptionist.PositionMs.ToString() + "</PositionMs>");
						WriteLine(sw, "    </Transcription>");
						WriteLine(sw, "    <Indeces>");
						foreach(_CALBEZA_Index _CALBEZA_Index in IndexList)
						{
							WriteLine(sw, "      <Index OffsetMs=\"" + _CALBEZA_Index.OffsetMs.ToString() + "\" Type=\"" + x.DoXmlSubstitutions(_CALBEZA_Index.Type) + "\" UserId=\"" + x.DoXmlSubstitutions(_CALBEZA_Index.UserId) + "\"><![CDATA[" + _CALBEZA_Index.Note + "]]></Index>");
						}
						WriteLine(sw, "    </Indeces>");
						WriteLine(sw, "    <Attachments>");
						foreach (string attachment in AttachmentList)
						{
							WriteLine(sw, "      <Attachment>" + x.DoXmlSubstitutions(attachment) + "</Attachment>");
						}
						WriteLine(sw, "    </Attachments>");
						// Terminate final nodes
						WriteLine(sw, "  </" + AppNodeName + ">");
						WriteLine(sw, "</" + RootNodeName + ">");
					}
				}
			}
			catch (Exception ex) { LastErrorStr = ex.Message; LastError = Result.Exception; }
			return LastError;
		}

		/// <summary>
		/// Lines always end in CR LF, whatever Environment.NewLine is on the platform.
		/// </summary>
		private void WriteLine(StreamWriter sw, string str)
		{
			sw.Write(str + "\r\n");
		}

		/// <summary>
		/// A Queued job at the same stage is open to any id; an Opened, Wait or Hold job at the
		/// same stage is open only to the id that set it; a Complete job is open only to that id,
		/// at any stage, and only when allowComplete is true. For example, with Opened, stage 2 and
		/// id "A", the call ("A", 2) gives true and ("B", 2) gives false.
		/// </summary>
		public bool IsAvailable(string id, int stage, bool allowComplete = true)
		{
			// is the status correct
			if (Status == (int)_CALBEZA_Statuses.Queued && StatusStage == stage) return true;
			else if (Status == (int)_CALBEZA_Statuses.Opened && StatusStage == stage && StatusId == id) return true;
			else if ((Status == (int)_CALBEZA_Statuses.Wait || Status == (int)_CALBEZA_Statuses.Hold) && StatusStage == stage && StatusId == id) return true;
			else if (Status == (int)_CALBEZA_Statuses.Complete && StatusId == id && allowComplete) return true;
			return false;
		}
	}
}
