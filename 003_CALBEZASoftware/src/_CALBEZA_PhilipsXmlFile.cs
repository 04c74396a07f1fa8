/*
 * Loads and saves a dictation descriptor: an XML document whose NewDataSet root holds a flat list
 * of DictationProperties entries, each a PropertyIdentifier and PropertyValue pair. Constructing
 * an instance sets the three date fields to the current time and then calls Read. Read fills
 * MetaDataList with every pair and copies known identifiers into the public fields, reporting
 * failure through LastError and LastErrorStr rather than throwing. Callers change fields directly
 * or through SetFieldValue, then call Write, which rebuilds the whole document from the fields in
 * a fixed order. The mapping methods translate status and priority numbers between this format and
 * _CALBEZA_Statuses.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software
{
	///////////////////////////////////////////////////////////////////////	
	public class _CALBEZA_PhilipsXmlFile
	{
		/// <summary>
		/// Set by Read to OK, Exception or FileTypeNotSupported. Only Read changes it; Write
		/// reports failure through its return value and leaves this untouched.
		/// </summary>
		public _CALBEZA.Result LastError { get; private set; }
		public string LastErrorStr { get; private set; }
		/// <summary>
		/// Set once in Initialize to the full path of the file that was read; the parameterless
		/// Write saves back to this path.
		/// </summary>
		private string _Pathname = "";

		/// <summary>
		/// Holds every identifier/value pair from the last successful Read in document order,
		/// including identifiers the switch ignores and repeated identifiers. Write does not use
		/// it, so editing this list changes nothing on disk.
		/// </summary>
		public List<_CALBEZA_Metadata> MetaDataList = new List<_CALBEZA_Metadata>();

		public string Comment = "";
		public string DPMKeywordContent1 = "";
		public string DPMKeywordContent2 = "";
		public string DPMKeywordContent3 = "";
		public string DPMKeywordContent4 = "";
		public string DPMKeywordContent5 = "";
		public string DPMLabel1 = "";
		public string DPMLabel2 = "";
		public string DPMBarcode = "";
		public string AuthorId = "";
		public string WorkType = "";
		public string CreationDate = "";
		public string LastModifiedDate = "";
		public string DownloadDate = "";
		public string Transcriptionist = "";
		public string DictationId = "";
		/// <summary>
		/// Stays 0 unless the file holds a value that Convert.ToInt32 accepts; a bad value leaves
		/// the previous number in place.
		/// </summary>
		public int DictationLength = 0;
		public int SpecialInstructionsLength = 0;
		public int Priority = 0;
		public string Custom1 = "";
		public string Custom2 = "";
		public string Custom3 = "";
		public string Custom4 = "";
		public string Custom5 = "";

		public string ListColumn1Content = "";
		public string ListColumn2Content = "";
		public string ListColumn3Content = "";
		public string ListColumn4Content = "";
		public string ListColumn5Content = "";
		public string ListColumn6Content = "";
		public string ListColumn7Content = "";
		public string ListColumn8Content = "";
		public string ListColumn9Content = "";
		public string ListColumn10Content = "";

		public string SRServerRecognitionResultCode = "";
		public string SRServerRecognitionResultText = "";

		/// <summary>
		/// Kept as text because Read copies the stored string as is and Write writes it back
		/// unchanged; "0" is what Write emits when the file had no such property.
		/// </summary>
		public string DictationPosition = "0";
		public string TranscriptionPosition = "0";

		public string Department = "";
		public string Workstation = "";
		public string RevisionAuthor = "";
		public string Title = "";
		public string Keyword = "";

		public bool EOL = false;
		public string Status = "";
		public string LastUserName = "";
		public string Delivery = "";

		public bool NotificationAskForAttachments = false;

		/////////////////////////////////////////////////////////////////////
		// Class initializer
		public _CALBEZA_PhilipsXmlFile(string pathname)
		{
			// The path is wrapped in a FileInfo so that both constructors share Initialize.
			FileInfo file = new FileInfo(pathname);
			Initialize(file);
		}

		/////////////////////////////////////////////////////////////////////
		// Overloaded class initializer
		public _CALBEZA_PhilipsXmlFile(FileInfo file)
		{
			Initialize(file);
		}

		/////////////////////////////////////////////////////////////////////
		// Class initializer
		private void Initialize(FileInfo file)
		{
			// The full name is stored before Read so that Write() later targets the same absolute
			// path even if the current directory changes.
			_Pathname = file.FullName;
			// The three dates get the current time before reading, so a descriptor that lacks
			// CreationDateTime, LastModified or DPMDownloadDate keeps these values. One DateTime
			// is used so all three strings match to the second.
			DateTime curDate = DateTime.Now;
			CreationDate = curDate.ToString("yyyy-MM-dd HH:mm:ss");
			LastModifiedDate = curDate.ToString("yyyy-MM-dd HH:mm:ss");
			DownloadDate = curDate.ToString("yyyy-MM-dd HH:mm:ss");
			// The Read result is not returned from the constructor; callers must inspect LastError
			// to learn whether loading worked.
			Read(_Pathname);
		}

		/////////////////////////////////////////////////////////////////////
		// Return true if the file is a supported Philips descriptor file format
		public static bool IsDescriptor(string pathname)
		{
			// Setting XmlResolver to null stops Load from fetching external DTDs or entities, so
			// the check reads only the named file.
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				// Any load failure, whether a missing file, denied access or malformed XML, makes
				// the file count as not a descriptor.
				doc.Load(pathname);
			}
			catch (Exception)
			{
				return false;
			}
			// Only the root element's name is checked; a NewDataSet document with no
			// DictationProperties still counts as a descriptor.
			XmlNode root = doc.SelectSingleNode("/NewDataSet");
			if (root == null)
				return false;
			return true;
		}

		/////////////////////////////////////////////////////////////////////
		// Parses a XML file for values.
		public _CALBEZA.Result Read(string pathname)
		{
			_CALBEZA_XmlHelper xml = new _CALBEZA_XmlHelper("NewDataSet", "");
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(pathname);
			}
			catch (Exception ex)
			{
				LastErrorStr = ex.Message;
				LastError = _CALBEZA.Result.Exception;
				return LastError;
			}
			// The list is cleared only after Load succeeds, so a failed read keeps the pairs from
			// the previous read. Public fields are never reset, so a property missing from this
			// file keeps its earlier value.
			MetaDataList.Clear();

			XmlNode root = doc.SelectSingleNode("/NewDataSet");
			if (root == null)
			{
				LastErrorStr = "Root node NewDataSet not found.";
				LastError = _CALBEZA.Result.FileTypeNotSupported;
				return LastError;
			}

			// Children other than DictationProperties are skipped. SelectSingleNode takes the
			// first matching child, so an entry with two PropertyValue nodes uses the first one.
			foreach (XmlNode child in root)
			{
				if (child.Name.Equals("DictationProperties"))
				{
					XmlNode id = child.SelectSingleNode("PropertyIdentifier");
					XmlNode val = child.SelectSingleNode("PropertyValue");

					// An entry missing either node is dropped entirely; it reaches neither
					// MetaDataList nor any field.
					if (id == null || val == null)
						continue;

					_CALBEZA_Metadata metadata = new _CALBEZA_Metadata();
					metadata.Name = id.InnerText;
					metadata.Value = val.InnerText;
					// Every complete pair is recorded before the switch, so unknown identifiers
					// are still kept here. Matching is case-sensitive: "worktype" would be listed
					// but would not set WorkType.
					MetaDataList.Add(metadata);

					// If an identifier appears twice, the later entry overwrites the field, while
					// MetaDataList keeps both pairs.
					switch(id.InnerText)
					{
						case "SpecialInstructionsLength":
							try
							{
								// A FormatException or OverflowException, for example from "12abc"
								// or "99999999999", is swallowed and the field keeps its prior
								// value. An empty PropertyValue also throws and is ignored.
								SpecialInstructionsLength = Convert.ToInt32(val.InnerText);
							}
							catch (Exception) { }
							break;

						case "DictationLength":
							try
							{
								DictationLength = Convert.ToInt32(val.InnerText);
							}
							catch (Exception) { }
							break;

						case "CreationDateTime":
							CreationDate = val.InnerText;
							break;

						case "LastModified":
							LastModifiedDate = val.InnerText;
							break;

						case "Status":
							Status = val.InnerText;
							break;

						case "LastUserName":
							LastUserName = val.InnerText;
							break;

						// These identifiers are recognized but their values are not kept in
						// fields. On Write they are replaced by the fixed placeholders, so
						// whatever the file held is lost on rewrite.
						case "Encrypted":
							break;

						case "SendNotifications":
							break;

						case "NotificationAskForAttachments":
                            // Only a case-insensitive "false" gives false; any other text,
                            // including an empty value or "0", gives true. Write emits "True" or
                            // "False", which read back unchanged.
                            NotificationAskForAttachments = val.InnerText.ToLower() == "false" ? false : true;
							break;

						case "NotificationReplyToAddresses":
							break;

						case "Author":
							AuthorId = val.InnerText;
							break;

						case "RevisionAuthor":
							RevisionAuthor = val.InnerText;
							break;

						case "Title":
							Title = val.InnerText;
							break;

						case "Keyword":
							Keyword = val.InnerText;
							break;

						case "Comments":
							Comment = val.InnerText;
							break;

						case "Priority":
							try
							{
								Priority = Convert.ToInt32(val.InnerText);
							}
							catch (Exception) { }
							break;

						case "EOL":
							// Parsed like NotificationAskForAttachments: "False" gives false,
							// while "" or "no" give true.
							EOL = val.InnerText.ToLower() == "false" ? false : true;
							break;

						case "DPMKeywordContent1":
							DPMKeywordContent1 = val.InnerText;
							break;

						case "DPMKeywordContent2":
							DPMKeywordContent2 = val.InnerText;
							break;

						case "DPMKeywordContent3":
							DPMKeywordContent3 = val.InnerText;
							break;

						case "DPMKeywordContent4":
							DPMKeywordContent4 = val.InnerText;
							break;

						case "DPMKeywordContent5":
							DPMKeywordContent5 = val.InnerText;
							break;

						case "DPMLabel1":
							DPMLabel1 = val.InnerText;
							break;

						case "DPMLabel2":
							DPMLabel2 = val.InnerText;
							break;

						case "DPMBarcode":
							DPMBarcode = val.InnerText;
							break;

						case "DPMDownloadDate":
							DownloadDate = val.InnerText;
							break;

						case "Delivery":
							Delivery = val.InnerText;
							break;

						case "DictationPosition":
							DictationPosition = val.InnerText;
							break;

						case "TranscriptionPosition":
							TranscriptionPosition = val.InnerText;
							break;

						case "Worktype":
							WorkType = val.InnerText;
							break;

						case "Transcriptionist":
							Transcriptionist = val.InnerText;
							break;

						case "DictationId":
							DictationId = val.InnerText;
							break;

						case "Department":
							Department = val.InnerText;
							break;

						case "Workstation":
							Workstation = val.InnerText;
							break;

						case "Custom1":
							Custom1 = val.InnerText;
							break;

						case "Custom2":
							Custom2 = val.InnerText;
							break;

						case "Custom3":
							Custom3 = val.InnerText;
							break;

						case "Custom4":
							Custom4 = val.InnerText;
							break;

						case "Custom5":
							Custom5 = val.InnerText;
							break;

						case "DictationHistory":
							break;

						case "MainDocumentFileName":
							break;

						case "IsSrDictation":
							break;

						case "IsQueuedForRecognition":
							break;

						case "QueuedForRecognitionBy":
							break;

						case "RecognitionPosition":
							break;

						case "CorrectionPosition":
							break;

						case "SRInformation":
							break;

						case "RecordedWith":
							break;

						case "WordAnalyzingDone":
							break;

						case "ReadOnlySimpleEditStrings":
							break;

						case "DictationType":
							break;

						case "EncryptedFields":
							break;

						case "DictationPluginID":
							break;

						case "ListColumn1Content":
							ListColumn1Content = val.InnerText;
							break;

						case "ListColumn2Content":
							ListColumn2Content = val.InnerText;
							break;

						case "ListColumn3Content":
							ListColumn3Content = val.InnerText;
							break;

						case "ListColumn4Content":
							ListColumn4Content = val.InnerText;
							break;

						case "ListColumn5Content":
							ListColumn5Content = val.InnerText;
							break;

						case "ListColumn6Content":
							ListColumn6Content = val.InnerText;
							break;

						case "ListColumn7Content":
							ListColumn7Content = val.InnerText;
							break;

						case "ListColumn8Content":
							ListColumn8Content = val.InnerText;
							break;

						case "ListColumn9Content":
							ListColumn9Content = val.InnerText;
							break;

						case "ListColumn10Content":
							ListColumn10Content = val.InnerText;
							break;

						case "SRServerRecognitionResultCode":
							SRServerRecognitionResultCode = val.InnerText;
							break;

						case "SRServerRecognitionResultText":
							SRServerRecognitionResultText = val.InnerText;
							break;
					}



				}
			}

			// Reached even when the root has no DictationProperties children, so an empty data set
			// reads as OK with the fields left as they were.
			LastErrorStr = "OK";
			LastError = _CALBEZA.Result.OK;
			return LastError;
		}

		/////////////////////////////////////////////////////////////////////
		// Write or update the XML file.
		public int Write()
		{
			// Returns the same codes as Write(string): 0 on success, -10 on failure.
			return Write(_Pathname);
		}

		/////////////////////////////////////////////////////////////////////
		// Write or update the XML file.
		public int Write(string pathname)
		{
			// The existence check uses the absolute form of the path so that a relative pathname
			// is judged against the current directory.
			if( !Directory.Exists( Path.GetDirectoryName(Path.GetFullPath(pathname))) )
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(pathname));
				}
				catch (Exception)
				{
					// A directory that cannot be created yields -10, the same code as a failed
					// save, so callers cannot tell the two apart.
					return -10;
				}
			}
			// Create the overall document and add the declaration node.
			XmlDocument doc = new XmlDocument();
			// The declaration has no encoding and standalone="yes"; Save then writes the document
			// in its default encoding.
			XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", null, "yes");

			XmlElement root = doc.DocumentElement;
			// DocumentElement is still null here, so InsertBefore with a null reference appends
			// the declaration, making it the first node before NewDataSet is added.
			doc.InsertBefore(dec, root);
			XmlElement dataSet = doc.CreateElement(string.Empty, "NewDataSet", string.Empty);
			doc.AppendChild(dataSet);

			// Every property is written on each save, in this fixed order, whether or not the file
			// had it. Numbers and booleans are written with ToString, so a true EOL becomes
			// "True".
			AddProperty(doc, dataSet, "SpecialInstructionsLength", SpecialInstructionsLength.ToString() );
			AddProperty(doc, dataSet, "DictationLength", DictationLength.ToString() );
			AddProperty(doc, dataSet, "CreationDateTime", CreationDate );
			AddProperty(doc, dataSet, "LastModified", LastModifiedDate );
			AddProperty(doc, dataSet, "Status", Status );
			AddProperty(doc, dataSet, "LastUserName", LastUserName );
			AddProperty(doc, dataSet, "Encrypted", "" );
			AddProperty(doc, dataSet, "SendNotifications", "" );
			AddProperty(doc, dataSet, "NotificationAskForAttachments", NotificationAskForAttachments.ToString() );
			AddProperty(doc, dataSet, "NotificationReplyToAddresses", "" );
			AddProperty(doc, dataSet, "Author", AuthorId );
			AddProperty(doc, dataSet, "RevisionAuthor", RevisionAuthor );
			AddProperty(doc, dataSet, "Title", Title );
			AddProperty(doc, dataSet, "Keyword", Keyword );
			AddProperty(doc, dataSet, "Comments", Comment );
			AddProperty(doc, dataSet, "Priority", Priority.ToString() );
			AddProperty(doc, dataSet, "EOL", EOL.ToString() );
			AddProperty(doc, dataSet, "DPMKeywordContent1", DPMKeywordContent1 );
			AddProperty(doc, dataSet, "DPMKeywordContent2", DPMKeywordContent2 );
			AddProperty(doc, dataSet, "DPMKeywordContent3", DPMKeywordContent3 );
			AddProperty(doc, dataSet, "DPMKeywordContent4", DPMKeywordContent4 );
			AddProperty(doc, dataSet, "DPMKeywordContent5", DPMKeywordContent5 );
			AddProperty(doc, dataSet, "DPMLabel1", DPMLabel1 );
			AddProperty(doc, dataSet, "DPMLabel2", DPMLabel2 );
			AddProperty(doc, dataSet, "DPMBarcode", DPMBarcode );
			AddProperty(doc, dataSet, "DPMDownloadDate", DownloadDate );
			AddProperty(doc, dataSet, "Delivery", Delivery );
			AddProperty(doc, dataSet, "DictationPosition", DictationPosition );
			AddProperty(doc, dataSet, "TranscriptionPosition", TranscriptionPosition );
			AddProperty(doc, dataSet, "Worktype", WorkType );
			AddProperty(doc, dataSet, "Transcriptionist", Transcriptionist );
			AddProperty(doc, dataSet, "DictationId", DictationId );
			AddProperty(doc, dataSet, "Department", Department );
			AddProperty(doc, dataSet, "Workstation", Workstation );
			AddProperty(doc, dataSet, "Custom1", Custom1 );
			AddProperty(doc, dataSet, "Custom2", Custom2 );
			AddProperty(doc, dataSet, "Custom3", Custom3 );
			AddProperty(doc, dataSet, "Custom4", Custom4 );
			AddProperty(doc, dataSet, "Custom5", Custom5 );
			// Properties that Read skips get constant values here: empty strings, "0" or "False".
			AddProperty(doc, dataSet, "DictationHistory", "" );
			AddProperty(doc, dataSet, "MainDocumentFileName", "" );
			AddProperty(doc, dataSet, "IsSrDictation", "" );
			AddProperty(doc, dataSet, "IsQueuedForRecognition", "" );
			AddProperty(doc, dataSet, "QueuedForRecognitionBy", "" );
			AddProperty(doc, dataSet, "RecognitionPosition", "0" );
			AddProperty(doc, dataSet, "CorrectionPosition", "0" );
			AddProperty(doc, dataSet, "SRInformation", "" );
			AddProperty(doc, dataSet, "RecordedWith", "0" );
			AddProperty(doc, dataSet, "WordAnalyzingDone", "False" );
			AddProperty(doc, dataSet, "ReadOnlySimpleEditStrings", "0" );
			AddProperty(doc, dataSet, "DictationType", "0" );
			AddProperty(doc, dataSet, "EncryptedFields", "" );
			AddProperty(doc, dataSet, "DictationPluginID", "" );
			AddProperty(doc, dataSet, "ListColumn1Content", ListColumn1Content );
			AddProperty(doc, dataSet, "ListColumn2Content", ListColumn2Content );
			AddProperty(doc, dataSet, "ListColumn3Content", ListColumn3Content );
			AddProperty(doc, dataSet, "ListColumn4Content", ListColumn4Content );
			AddProperty(doc, dataSet, "ListColumn5Content", ListColumn5Content );
			AddProperty(doc, dataSet, "ListColumn6Content", ListColumn6Content );
			AddProperty(doc, dataSet, "ListColumn7Content", ListColumn7Content );
			AddProperty(doc, dataSet, "ListColumn8Content", ListColumn8Content );
			AddProperty(doc, dataSet, "ListColumn9Content", ListColumn9Content );
			AddProperty(doc, dataSet, "ListColumn10Content", ListColumn10Content );
			AddProperty(doc, dataSet, "SRServerRecognitionResultCode", SRServerRecognitionResultCode );
			AddProperty(doc, dataSet, "SRServerRecognitionResultText", SRServerRecognitionResultText );

			try
			{
				// Save overwrites an existing file completely; nothing from the old document is
				// merged in. Any exception, such as an invalid path or denied access, becomes -10.
				doc.Save(pathname);
			}
			catch (Exception)
			{
				return -10;
			}
			return 0;
		}

		/////////////////////////////////////////////////////////////////////
		private void AddProperty(XmlDocument doc, XmlElement parent, string identifier, string value)
		{
			// Builds one DictationProperties element holding a PropertyIdentifier and
			// PropertyValue pair and appends it to parent, the shape Read expects. CreateTextNode
			// escapes characters such as < and &, so any string round-trips through Read.
			XmlElement properties = doc.CreateElement(string.Empty, "DictationProperties", string.Empty);
			parent.AppendChild(properties);
			XmlElement identifierElement = doc.CreateElement(string.Empty, "PropertyIdentifier", string.Empty);
			XmlText identifierText = doc.CreateTextNode(identifier);
			identifierElement.AppendChild(identifierText);
			properties.AppendChild(identifierElement);
			XmlElement valueElement = doc.CreateElement(string.Empty, "PropertyValue", string.Empty);
			XmlText valueText = doc.CreateTextNode(value);
			valueElement.AppendChild(valueText);
			properties.AppendChild(valueElement);
		}

		/////////////////////////////////////////////////////////////////////
		public bool IsAvailable(string id, int stage)
		{
			// The result depends only on Status: an empty status or "0", "1" or "2" gives true,
			// while "4" or " 2" gives false.
			if (Status.Length == 0 || Status == "0" || Status == "1" || Status == "2")
			{
				return true;
			}
			return false;
		}

		/////////////////////////////////////////////////////////////////////
		public _CALBEZA_Statuses MapTo2RCStatus(int status , ref int stage)
		{
			// Only 0 maps to Create; every other number, for example 4 or -1, maps to Available.
			// Stage is always set to 0.
			switch(status)
			{
				case 0:
					stage = 0;
					return _CALBEZA_Statuses.Create;

				case 2:
					stage = 0;
					return _CALBEZA_Statuses.Available;

				default:
					stage = 0;
					return _CALBEZA_Statuses.Available;
			}
		}

		/// <summary>
		/// Returns -1 for any combination with no descriptor status. Available with stage 0 to 2
		/// gives 2, InProgress with stage 0 to 2 gives 4, and Create gives 0. Going back through
		/// MapTo2RCStatus, 2 returns Available and 0 returns Create, while 4 also returns
		/// Available.
		/// </summary>
		public int MapToPhilipsStatus(_CALBEZA_Statuses status, int stage)
		{
			switch (status)
			{
				case _CALBEZA_Statuses.Archived:
					return -1;

				case _CALBEZA_Statuses.Available:
					// Stages outside 0 to 2, such as 3 or -1, give -1 even though the status maps.
					switch(stage)
					{
						case 0:
							return 2;
						case 1:
							return 2;
						case 2:
							return 2;
						default:
							return -1;
					}

				case _CALBEZA_Statuses.Complete:
					return -1;

				case _CALBEZA_Statuses.Create:
					return 0;

				case _CALBEZA_Statuses.InProgress:
					switch( stage )
					{
						case 0:
							return 4;
						case 1:
							return 4;
						case 2:
							return 4;
						default:
							return -1;
					}

				// Every stage of Reserved and Suspended gives -1, so these statuses have no
				// descriptor value.
				case _CALBEZA_Statuses.Reserved:
					switch( stage )
					{
						case 0:
							return -1;
						case 1:
							return -1;
						case 2:
							return -1;
						default:
							return -1;
					}

				case _CALBEZA_Statuses.Suspended:
					switch( stage )
					{
						case 0:
							return -1;
						case 1:
							return -1;
						case 2:
							return -1;
						default:
							return -1;
					}

				case _CALBEZA_Statuses.PostProcess:
					return -1;

				case _CALBEZA_Statuses.PreProcess:
					return -1;

				default:
					return -1;
			}
		}

		/// <summary>
		/// Values up to 16 pass through unchanged, including 0 and negatives (-3 stays -3);
		/// anything above 16 becomes 4, for example 20 gives 4.
		/// </summary>
		public int MapToPhilipsPriority(int priority)
		{
            if (priority <= 16)
                return priority;
			return 4;
		}

		/// <summary>
		/// Uses the same rule as MapToPhilipsPriority, so mapping a priority in either direction
		/// gives the same number.
		/// </summary>
		public int MapTo2RCPriority(int priority)
		{
            if (priority <= 16)
                return priority;
            return 4;
        }

		/////////////////////////////////////////////////////////////////////
		public void SetFieldValue(string fieldName, string value)
		{
			// Field names match case-insensitively, so "Custom1" and "CUSTOM1" both set Custom1. A
			// name outside this list changes nothing, and no error is raised. A null fieldName
			// throws NullReferenceException from ToLower.
			switch (fieldName.ToLower())
			{
				case "custom1":
					Custom1 = value;
					break;
				case "custom2":
					Custom2 = value;
					break;
				case "custom3":
					Custom3 = value;
					break;
				case "custom4":
					Custom4 = value;
					break;
				case "custom5":
					Custom5 = value;
					break;
				case "workstation":
					Workstation = value;
					break;
				case "worktype":
					WorkType = value;
					break;
				case "department":
					Department = value;
					break;
				case "listcolumn1content":
					ListColumn1Content = value;
					break;
				case "listcolumn2content":
					ListColumn2Content = value;
					break;
				case "listcolumn3content":
					ListColumn3Content = value;
					break;
				case "listcolumn4content":
					ListColumn4Content = value;
					break;
				case "listcolumn5content":
					ListColumn5Content = value;
					break;
				case "listcolumn6content":
					ListColumn6Content = value;
					break;
				case "listcolumn7content":
					ListColumn7Content = value;
					break;
				case "listcolumn8content":
					ListColumn8Content = value;
					break;
				case "listcolumn9content":
					ListColumn9Content = value;
					break;
				case "listcolumn10content":
					ListColumn10Content = value;
					break;
			}
		}


	}
}
