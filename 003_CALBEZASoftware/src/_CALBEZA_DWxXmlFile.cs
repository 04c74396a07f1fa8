/*
 * Loads a job descriptor XML file whose root path is /Dataworxs/Job into public fields, lets
 * callers change them, and writes them back to the same path or another one. Construction resolves
 * the full path, creates the ten input field slots and then calls Read, so a new object either
 * holds the file's values or has LastError set. Read and Write use the same element names, and
 * each FieldN child of InputFields maps to InputField[N]. The other methods translate numeric
 * status and priority codes to and from _CALBEZA_Statuses with a stage number, and test whether a
 * job may be taken at a given stage.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;


namespace _CALBEZA_Software
{
    public class _CALBEZA_DWxXmlFile
    {
        /// <summary>
        /// Set in Initialize. The parameterless Write overload saves back to this path.
        /// </summary>
        private string _Pathname = "";

        public string AudioFilename { get; set; } = "";
        /// <summary>
        /// Only Read fills this list, through AddInputField, with one entry per FieldN element. The
        /// list is cleared at each successful load.
        /// </summary>
        public List<_CALBEZA_Metadata> MetaDataList = new List<_CALBEZA_Metadata>();
        public string Comment = "";
        public int Priority = 0;
        /// <summary>
        /// Numeric status code as stored in the file, interpreted by IsAvailable and
        /// MapTo2RCStatus. If the Status element is not an integer, the field keeps its earlier
        /// value.
        /// </summary>
        public int Status = 0;

        public string AuthorId = "";
        public string AuthorName = "";
        public string TranId = "";
        public string TranStartDate = "";
        public string TranStopDate = "";

        public string JobGroup = "";
        public string JobSection = "";
        public string JobId = "";

        public string CreateDate = "";
        public string SaveDate = "";

        public string CallHistory = "";
        /// <summary>
        /// Joins group, section and id with dashes. For example, Group A, Section B and Id 7 give
        /// A-B-7, and empty parts still leave their dashes, so only an Id of 7 gives --7.
        /// </summary>
        public string JobNumber
        {
            get
            {
                return JobGroup + "-" + JobSection + "-" + JobId;
            }
        }

        public int LengthSecs = 0;

        /// <summary>
        /// Exactly ten slots, indexed by the digits after Field in the XML element names. The
        /// elements stay null until Initialize fills them.
        /// </summary>
        public _InputField[] InputField = new _InputField[10];

        /// <summary>
        /// Outcome of the last Read. LastErrorStr holds the load exception's message, a fixed text
        /// for a missing root, or OK.
        /// </summary>
        public _CALBEZA.Result LastError { get; private set; }
        public string LastErrorStr { get; private set; }

        public _CALBEZA_DWxXmlFile(string pathname)
        {
            // FileInfo resolves a relative path into FullName. A malformed path throws here
            // instead of being recorded in LastError.
            FileInfo file = new FileInfo(pathname);
            Initialize(file);
        }

        public _CALBEZA_DWxXmlFile(FileInfo file)
        {
            Initialize(file);
        }

        private void Initialize(FileInfo file)
        {
            // The full path is kept for the parameterless Write. The ten slots are created before
            // Read because AddInputField writes into InputField[idx] without creating the object.
            _Pathname = file.FullName;
            // create the InputField structs
            for (int count = 0; count < InputField.Length; count++)
                InputField[count] = new _InputField();

            // Load and format errors do not throw out of the constructor, so callers check
            // LastError afterwards.
            Read(_Pathname);
            return;
        }

        /// <summary>
        /// Quick test of whether a file is a descriptor. It returns true only if the file parses as
        /// XML and has a Job element under a Dataworxs root. Any load error, including a missing
        /// file or bad XML, returns false, and the object's fields are not touched.
        /// </summary>
        public static bool IsDescriptor(string pathname)
        {
            bool result = true;
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities that the file refers to are not fetched
            // during Load.
            doc.XmlResolver = null;
            try
            {
                doc.Load(pathname);
            }
            catch (Exception)
            {
                // IO or Invalid Format
                return (false);
            }
            XmlNode root = doc.SelectSingleNode("/Dataworxs/Job");            // Dataworxs Root Node
            if (root == null)
            {
                result = false;
            }

            return (result);
        }

        public _CALBEZA.Result Read(string pathname)
        {
            _CALBEZA_XmlHelper x = new _CALBEZA_XmlHelper("Dataworxs", "Job");
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            _CALBEZA.Result result;
            try
            {
                doc.Load(pathname);
            }
            catch (Exception e)
            {
                LastErrorStr = e.Message;
                result = LastError = _CALBEZA.Result.Exception;
                return result;
            }

            // The list is cleared only after a successful load, so a failed Read keeps the
            // previous metadata. The other fields are never reset, so an element missing from this
            // file leaves the value from an earlier read, or the default.
            MetaDataList.Clear();

            XmlNode root = doc.SelectSingleNode("/Dataworxs/Job");            // Dataworxs Root Node
            if (root == null)
            {
                LastErrorStr = "Root node Dataworxs not found.";
                result = LastError = _CALBEZA.Result.FileTypeNotSupported;
                return result;
            }

            // Children are matched by element name, so their order does not matter. If a scalar
            // element appears twice, the last one wins.
            foreach (XmlNode subNode in root) //Top level nodes
            {
                // match the element
                switch (subNode.Name)
                {
                    case "Status":
                        // A non-integer value is swallowed and the earlier number stays. Length
                        // and Priority below behave the same way.
                        try
                        {
                            Status = Convert.ToInt32(subNode.InnerText);
                        }
                        catch (Exception)
                        { }
                        break;
                    case "Length":
                        try
                        {
                            LengthSecs = Convert.ToInt32(subNode.InnerText);
                        }
                        catch (Exception)
                        { }
                        break;
                    case "Priority":
                        try
                        {
                            Priority = Convert.ToInt32(subNode.InnerText);
                        }
                        catch (Exception)
                        { }
                        break;

                    case "Comment":
                        Comment = subNode.InnerText;
                        break;

                    case "Group":      // group - Job
                        JobGroup = subNode.InnerText;
                        break;
                    case "Section":     // section - Job
                        JobSection = subNode.InnerText;
                        break;
                    case "Id":          // id - Job
                        JobId = subNode.InnerText;
                        break;
                    case "Author":
                        // Author supplies the author id and name, the create and save dates and
                        // the call history. Its Group and Section children are skipped.
                        foreach (XmlNode subSubNode in subNode.ChildNodes)
                        {
                            switch (subSubNode.Name)
                            {
                                case "Id":
                                    AuthorId = subSubNode.InnerText;
                                    break;
                                case "Name":
                                    AuthorName = subSubNode.InnerText;
                                    break;
                                case "Group":
                                    break;
                                case "Section":
                                    break;
                                case "CreateDate":
                                    CreateDate = subSubNode.InnerText;
                                    break;
                                case "SaveDate":
                                    SaveDate = subSubNode.InnerText;
                                    break;
                                case "CallHistory":
                                    CallHistory = subSubNode.InnerText;
                                    break;
                            }
                        }
                        break;

                    case "Tran":
                        // Tran supplies TranId and the start and stop dates. UserType and Group
                        // are skipped.
                        foreach (XmlNode subSubNode in subNode.ChildNodes)
                        {
                            switch (subSubNode.Name)
                            {
                                case "UserType":
                                    break;
                                case "Group":
                                    break;
                                case "Id":
                                    TranId = subSubNode.InnerText;
                                    break;
                                case "StartDate":
                                    TranStartDate = subSubNode.InnerText;
                                    break;
                                case "StopDate":
                                    TranStopDate = subSubNode.InnerText;
                                    break;
                            }
                        }
                        break;
                    case "InputFields":
                        foreach (XmlNode subSubNode in subNode.ChildNodes)
                        {
                            // Each FieldN child fills slot N, so Field3 fills InputField[3]. The
                            // text after Field must be an integer from 0 to 9 for that slot to
                            // exist.
                            if (subSubNode.Name.StartsWith("Field"))
                            {
                                int idx = Convert.ToInt32(subSubNode.Name.Substring(5));
                                AddInputField(subSubNode, idx);
                            }
                        }
                        break;

                    default:
                        // unknown element (not handled)
                        break;
                }
            }

            // Reaching this point only means the root was found. Unparsable numbers and unknown
            // elements are still reported as OK.
            LastErrorStr = "OK";
            result = LastError = _CALBEZA.Result.OK;

            return result;
        }

        /// <summary>
        /// Saves back to the path the object was loaded from. The return codes are the same as the
        /// other overload's.
        /// </summary>
        public int Write(bool PreserveWhitespace = true)
        {
            return (Write(_Pathname, PreserveWhitespace));
        }

        /// <summary>
        /// Builds a fresh document from the fields instead of editing the loaded one, so any
        /// element that Read skipped is not carried over. Returns 0 on success, and -10 if the
        /// folder cannot be created or the save fails.
        /// </summary>
        public int Write(string pathname, bool PreserveWhiteSpace = true)
        {
            // Missing parent folders are created first so that Save has somewhere to write.
            if (! Directory.Exists(Path.GetDirectoryName(pathname)))
            {       // create path
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(pathname));
                }
                catch (Exception)
                {
                    // MAKE DIRECTORY FAILURE
                    return (-10);
                }
            }

            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = PreserveWhiteSpace;

            XmlDeclaration xmldecl;
            // Declaration with version 1.0, no encoding attribute, and standalone set to yes.
            xmldecl = doc.CreateXmlDeclaration("1.0", null, "yes");
            // DocumentElement is still null in a new document, so InsertBefore appends the
            // declaration as the first node, ahead of the Dataworxs element added next.
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmldecl, root);

            XmlElement dataworxs = doc.CreateElement(string.Empty, "Dataworxs", string.Empty);
            doc.AppendChild(dataworxs);

            XmlElement job = doc.CreateElement(string.Empty, "Job", string.Empty);
            dataworxs.AppendChild(job);

            AddElement(doc, job, "Length", LengthSecs.ToString());
            AddElement(doc, job, "Group", JobGroup);
            AddElement(doc, job, "Section", JobSection);
            AddElement(doc, job, "Id", JobId);
            AddElement(doc, job, "Status", Status.ToString());
            AddElement(doc, job, "Priority", Priority.ToString());
            AddElement(doc, job, "Comment", Comment);

            XmlElement id = doc.CreateElement(string.Empty, "InputFields", string.Empty);
            // The Count attribute matches the ten-slot array. The loop below writes every slot,
            // Field0 to Field9, even when a slot's label and value are empty.
            id.SetAttribute("Count", "10");

            for (int i = 0; i < InputField.Length; i++)
            {
                XmlElement f = doc.CreateElement(string.Empty, "Field" + i.ToString(), string.Empty);
                // The label goes in an attribute and the value goes in as the element's own text,
                // the layout that AddInputField reads back.
                f.SetAttribute("Label", InputField[i].Label);
                AddText(doc, f, InputField[i].Value);
                id.AppendChild(f);
            }
            job.AppendChild(id);

            // Author child names match the ones Read looks for. Section is written empty.
            XmlElement author = doc.CreateElement(string.Empty, "Author", string.Empty);
            AddElement(doc, author, "Group", JobGroup);
            AddElement(doc, author, "Id", AuthorId);
            AddElement(doc, author, "Name", AuthorName);
            AddElement(doc, author, "Section", "");
            AddElement(doc, author, "CreateDate", CreateDate);
            AddElement(doc, author, "SaveDate", SaveDate);
            AddElement(doc, author, "CallHistory", CallHistory);
            job.AppendChild(author);

            // UserType and Group are written empty, and Read skips them on the way back in.
            XmlElement tran = doc.CreateElement(string.Empty, "Tran", string.Empty);
            AddElement(doc, tran, "UserType", "");
            AddElement(doc, tran, "Group", "");
            AddElement(doc, tran, "Id", TranId);
            AddElement(doc, tran, "StartDate", TranStartDate);
            AddElement(doc, tran, "StopDate", TranStopDate);
            job.AppendChild(tran);

            // AudioFilename goes under Documents/Audio/Track0/Filename, and the Tracks attribute
            // is fixed at 1.
            XmlElement docs = doc.CreateElement(string.Empty, "Documents", string.Empty);
            XmlElement aud = doc.CreateElement(string.Empty, "Audio", string.Empty);

            aud.SetAttribute("Tracks", "1");
            XmlElement track = doc.CreateElement(string.Empty, "Track0", string.Empty);
            AddElement(doc, track, "Filename", AudioFilename);
            aud.AppendChild(track);

            docs.AppendChild(aud);
            job.AppendChild(docs);

            try
            {
                doc.Save(pathname);
            }
            catch (Exception)
            {
                return (-10);
            }
            // success
            return (0);
        }

        /// <summary>
        /// Appends an element named elementName, holding elementText as a text node, to parent. An
        /// empty string gives an element with an empty text node.
        /// </summary>
        private void AddElement(XmlDocument doc, XmlElement parent, string elementName, string elementText)
        {
            XmlElement element = doc.CreateElement(string.Empty, elementName, string.Empty);
            XmlText text = doc.CreateTextNode(elementText);
            element.AppendChild(text);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Puts text directly inside parent with no wrapping element. The FieldN values are written
        /// this way.
        /// </summary>
        private void AddText(XmlDocument doc, XmlElement parent, string elementText)
        {
            XmlText text = doc.CreateTextNode(elementText);
            parent.AppendChild(text);
        }

        private void AddProperty(XmlDocument doc, XmlElement parent, string identifier, string value)
        {
            XmlElement element = doc.CreateElement(string.Empty, identifier, value);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Private helper called from AddInputField. It appends one entry to MetaDataList.
        /// </summary>
        private void AddMetadata(string name, string value, string mappedName, _CALBEZA_Metadata.Types type)
        {
            _CALBEZA_Metadata data = new _CALBEZA_Metadata();
            data.Value = value;
            data.Name = name;
            data.Type = type;
            data.MappedFieldName = mappedName;
            MetaDataList.Add(data);
            return;
        }

        /// <summary>
        /// Copies the node's text and its Label attribute into InputField[idx]. It then mirrors
        /// them into MetaDataList under the name InputField followed by idx, for example
        /// InputField3, with the label as the mapped name.
        /// </summary>
        private void AddInputField(XmlNode n1, int idx)
        {
            _CALBEZA_XmlHelper x = new _CALBEZA_XmlHelper();
            InputField[idx].Value = n1.InnerText;
            InputField[idx].Label = x.GetStringAttribute(n1, "Label", "");

            AddMetadata("InputField" + idx.ToString(), InputField[idx].Value, InputField[idx].Label, _CALBEZA_Metadata.Types.String);
            return;
        }

        /// <summary>
        /// Decides whether the user id may take this job at the given stage. Stage 0 uses 60, 70,
        /// 100 and 80 for ok, reserved, hold and done. Stage 1 uses 140, 150, 170 and 160. Stage 2
        /// uses 180, 190, 210 and 200. Any stage other than 1 or 2 falls back to the stage 0 codes.
        /// </summary>
        public bool IsAvailable(string id, int stage)
        {
            int ok = 60;
            int reserved = 70;
            int hold = 100;
            int done = 80;

            if (stage == 1)
            {        // these are the converted status for stages 1 and 2
                ok = 140;
                reserved = 150;
                hold = 170;
                done = 160;
            } else {
                if (stage == 2)
                {
                    ok = 180;
                    reserved = 190;
                    hold = 210;
                    done = 200;
                }
            }

            // ready for production
            if (Status == ok)
                return (true);
            // A job at the ok code is open to anyone, but a reserved, held or done job counts only
            // for the id stored in TranId. For example, at stage 1, Status 150 with TranId u1
            // gives true for u1 and false for u2.
            if (Status == reserved && TranId == id)
                // reserved for us again
                return (true);
            if ((Status == hold || Status == done) && TranId == id)
                // production is returning to us after a fallback
                return (true);

            return (false);
        }

        /// <summary>
        /// Splits a numeric status into a _CALBEZA_Statuses value and a stage from 0 to 2, returned
        /// through the ref parameter. For example, 170 gives Suspended with stage 1. Codes not
        /// listed map to Available with stage 0.
        /// </summary>
        public _CALBEZA_Statuses MapTo2RCStatus(int status, ref int stage)
        {
            switch (status)
            {
                case 0:  // Created
                    stage = 0;
                    return (_CALBEZA_Statuses.Create);
                case 20: // Pre - Process
                    stage = 0;
                    return (_CALBEZA_Statuses.PreProcess);
                case 60: // Available
                    stage = 0;
                    return (_CALBEZA_Statuses.Available);
                case 70: // Reserved
                    stage = 0;
                    return (_CALBEZA_Statuses.Reserved);
                case 80:  // In Progress
                    stage = 0;
                    return (_CALBEZA_Statuses.InProgress);
                case 100:  // Suspended
                    stage = 0;
                    return (_CALBEZA_Statuses.Suspended);

                case 140:  // Available
                    stage = 1;
                    return (_CALBEZA_Statuses.Available);
                case 150: // Reserved
                    stage = 1;
                    return (_CALBEZA_Statuses.Reserved);
                case 160:  // In Progress
                    stage = 1;
                    return (_CALBEZA_Statuses.InProgress);
                case 170:  // Suspended
                    stage = 1;
                    return (_CALBEZA_Statuses.Suspended);

                case 180:  // Available
                    stage = 2;
                    return (_CALBEZA_Statuses.Available);
                case 190: // Reserved
                    stage = 2;
                    return (_CALBEZA_Statuses.Reserved);
                case 200:  // In Progress
                    stage = 2;
                    return (_CALBEZA_Statuses.InProgress);
                case 210:  // Suspended
                    stage = 2;
                    return (_CALBEZA_Statuses.Suspended);

                case 230:  // Post - Process
                    stage = 0;
                    return (_CALBEZA_Statuses.PostProcess);
                case 250:  // Complete
                    stage = 0;
                    return (_CALBEZA_Statuses.Complete);
                case 255:  // Archived
                    stage = 0;
                    return (_CALBEZA_Statuses.Archived);

                default:
                    stage = 0;
                    return (_CALBEZA_Statuses.Available);
            }
        }

        /// <summary>
        /// Reverse of MapTo2RCStatus: Reserved at stage 2 gives 190. Available, Reserved,
        /// InProgress and Suspended need a stage from 0 to 2, otherwise the result is -1. The other
        /// statuses ignore stage, and any status not handled also gives -1.
        /// </summary>
        public int MapToDWxStatus(_CALBEZA_Statuses status, int stage)
        {
            switch (status)
            {
                case _CALBEZA_Statuses.Archived:
                    return (255);
                case _CALBEZA_Statuses.Available:
                    switch (stage)
                    {
                        case 0:
                            return (60);
                        case 1:
                            return (140);
                        case 2:
                            return (180);
                    }
                    return (-1);
                case _CALBEZA_Statuses.Complete:
                    return (250);
                case _CALBEZA_Statuses.Create:
                    return (0);
                case _CALBEZA_Statuses.InProgress:
                    switch (stage)
                    {
                        case 0:
                            return (80);
                        case 1:
                            return (160);
                        case 2:
                            return (200);
                    }
                    return (-1);
                case _CALBEZA_Statuses.Reserved:
                    switch (stage)
                    {
                        case 0:
                            return (70);
                        case 1:
                            return (150);
                        case 2:
                            return (190);
                    }
                    return (-1);
                case _CALBEZA_Statuses.Suspended:
                    switch (stage)
                    {
                        case 0:
                            return (100);
                        case 1:
                            return (170);
                        case 2:
                            return (210);
                    }
                    return (-1);
                case _CALBEZA_Statuses.PostProcess:
                    return (230);
                case _CALBEZA_Statuses.PreProcess:
                    return (20);
            }
            return (-1);    // can't translate status
        }

        /// <summary>
        /// Maps a 0 to 16 priority onto a 0 to 100 scale in bands. 0 gives 0, 1 to 3 give 10, 4 to
        /// 7 give 25, 8 to 11 give 50, 12 and above give 75, and 16 gives 100. Negative values fall
        /// through to 25, so 5 gives 25 and -2 also gives 25.
        /// </summary>
        public int MapToDWxPriority(int priority)
        {
            if (priority == 0)
                return (0);
            // 16 is tested before the band for 12 and above, which would otherwise return 75 for
            // it.
            if (priority == 16)
                return (100);
            if (priority > 0 && priority < 4)
                return (10);
            if (priority >= 4 && priority < 8)
                return (25);
            if (priority >= 8 && priority < 12)
                return (50);
            if (priority >= 12)
                return (75);
            // default
            return (25);
        }

        /// <summary>
        /// Reverse direction, though not an exact inverse. 1 to 10 give 2, 11 to 25 give 4, 26 to
        /// 50 give 6, 51 to 75 give 8, 100 gives 16, other values above 75 give 14, and negatives
        /// give 4. A round trip takes 5 to 25 and then to 4.
        /// </summary>
        public int MapTo2RCPriority(int priority)
        {
            if (priority == 0)
                return (0);
            if (priority == 100)
                return (16);
            if (priority > 0 && priority <= 10)
                return (2);
            if (priority > 10 && priority <= 25)
                return (4);
            if (priority > 25 && priority <= 50)
                return (6);
            if (priority > 50 && priority <= 75)
                return (8);
            if (priority > 75)
                return (14);
            // default
            return (4);        // normal
        }

        /// <summary>
        /// Sets a slot's value by name, ignoring case, so InputField3, if3 and IF3 all set slot 3.
        /// Labels are untouched, and any other name is ignored without an error.
        /// </summary>
        public void SetFieldValue(string fieldName, string value)
        {
            switch (fieldName.ToLower())
            {
                case "inputfield0":
                case "if0":
                    InputField[0].Value = value;
                    break;
                case "inputfield1":
                case "if1":
                    InputField[1].Value = value;
                    break;
                case "inputfield2":
                case "if2":
                    InputField[2].Value = value;
                    break;
                case "inputfield3":
                case "if3":
                    InputField[3].Value = value;
                    break;
                case "inputfield4":
                case "if4":
                    InputField[4].Value = value;
                    break;
                case "inputfield5":
                case "if5":
                    InputField[5].Value = value;
                    break;
                case "inputfield6":
                case "if6":
                    InputField[6].Value = value;
                    break;
                case "inputfield7":
                case "if7":
                    InputField[7].Value = value;
                    break;
                case "inputfield8":
                case "if8":
                    InputField[8].Value = value;
                    break;
                case "inputfield9":
                case "if9":
                    InputField[9].Value = value;
                    break;

            }
            return;
        }

        /// <summary>
        /// One input slot. Write stores the label as an attribute and the value as the element's
        /// text.
        /// </summary>
        public class _InputField
        {
            public string Label = "";
            public string Value = "";
        }
    }
}
