/*
 * Loads, edits and saves the distribution definitions kept in an XML file whose entries sit under
 * /_CALBEZA_Software/Distribution. Open records the path and calls ReadXml, which turns each
 * Definition element into a _CALBEZA_DistributionDefinition. The type-specific settings come from
 * a child element named after the type, read through helpers that fall back to defaults instead of
 * throwing. Callers then change the in-memory list by name with the lookup, update, delete and add
 * methods. WriteXml builds the XML text line by line, escaping values, for all or selected
 * definitions. Failures come back as a Result value, with LastError and LastErrorStr kept in step,
 * so callers check return codes rather than catch exceptions.
 */
using static _CALBEZA_Software._CALBEZA;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace _CALBEZA_Software
{
    /// <summary>
    /// One instance owns one file path, one list of definitions and the status of the last file
    /// operation. Pathname is only set through Open, so Open must run before WriteXml is called
    /// without an explicit path.
    /// </summary>
    public class _CALBEZA_DistributionDefinitions
    {
        public const string Version = "1.0.0.0";

        /// <summary>
        /// Together with AppNodeName this builds the XPath "/_CALBEZA_Software/Distribution" used
        /// by ReadXml and GetAppNode, and the element names WriteXml emits. Changing either
        /// constant changes both reading and writing, so files written with the old names would no
        /// longer be found.
        /// </summary>
        const string RootNodeName = "_CALBEZA_Software";
        const string AppNodeName = "Distribution";

        /// <summary>
        /// Only a ReadXml that gets past the load step sets this to true, and nothing in the class
        /// sets it back to false. A later failed reload therefore leaves it true.
        /// </summary>
        public bool Initialized { get; private set; }           // True after successful read
        public string Pathname { get; private set; }            // Path name of the XML file
        /// <summary>
        /// Open, GetListOfDefinitions, ReadXml and WriteXml set this together with LastError. The
        /// lookup and edit methods leave both untouched and report only through their return
        /// values.
        /// </summary>
        public string LastErrorStr { get; private set; }        // String associated with the last error
        public Result LastError { get; private set; }           // Code associated with last error

        /// <summary>
        /// Holds the Name attribute of the Distribution element. ReadXml reads it and WriteXml
        /// writes it back, so it survives a round trip even though no public member exposes it.
        /// </summary>
        private string _Name = "";
        /// <summary>
        /// Definitions in document order, then in the order AddDefinition appends them. When
        /// WriteXml is given no name list, it writes them in this order. Names are not required to
        /// be unique.
        /// </summary>
        List<_CALBEZA_DistributionDefinition> _DefnList = new List<_CALBEZA_DistributionDefinition>();

        /// <summary>
        /// The list starts empty and Pathname starts null until Open is called.
        /// </summary>
        public _CALBEZA_DistributionDefinitions()
        {
            Initialized = false;
        }
        //
        // Open - Open an XML file containing the deployment definitions
        //
        // Inputs:
        //	pathname	- The full pathname to the file to open
        //
        // Outputs:
        //	none
        //
        // Returns:
        //	OK				- Successful completion
        //	Exception		- Error other than that listed below
        //	FileNotFound	- The named file was not found
        //
        public Result Open(string pathname)
        {
            // Status is reset before reading, so a success from ReadXml and a failure both leave a
            // fresh LastError rather than one from an earlier call.
            LastError = Result.OK;
            LastErrorStr = "OK";
            Pathname = pathname;

            // The result of ReadXml is passed straight through. Any load failure, whether the file
            // is missing, cannot be opened or is not well-formed XML, comes back as
            // Result.Exception with the exception text in LastErrorStr.
            return ReadXml();
        }
        //
        // GetListOfDefinitions - Get all deployment definitions
        //
        // Inputs:
        //	none
        //
        // Outputs:
        //	none
        //
        // Returns:
        //	A reference to the list of definitions.
        //
        public List<_CALBEZA_DistributionDefinition> GetListOfDefinitions()
        {
            LastError = Result.OK;
            LastErrorStr = "OK";
            // Returns the internal list itself, not a copy. Adding, removing or changing entries
            // through this reference changes what lookups find and what WriteXml saves.
            return _DefnList;
        }
        //
        // GetDefinitionByName - Get a specific deployment definition
        //
        // Inputs:
        //	targetName	    - The name of the definition object to get
        //
        // Outputs:
        //	none
        //
        // Returns:
        //	A reference to the definition or null if not found.
        //
        public _CALBEZA_DistributionDefinition GetDefinitionByName(string targetName)
        {
            // Linear scan using string.Equals, which is ordinal and case-sensitive. With duplicate
            // names the first match wins, so "Backup" and "backup" are different definitions.
            foreach (_CALBEZA_DistributionDefinition defn in _DefnList)
            {
                if (defn.Name.Equals(targetName))
                {
                    return defn;
                }
            }
            // Returned when no name matches, including when targetName is null, because
            // Equals(null) is false.
            return null;
        }
        //
        // UpdateDefinition - Update a definition
        //
        // Inputs:
        //	name    - The name that identifies the defn to be udpated
        //	newDefn	- The udpated deployment definition object
        //
        // Outputs:
        //	none
        //
        // Returns:
        //	OK			- Successful completion
        //	Undefined	- The definition to be updated could not be found
        //
        public Result UpdateDefinition(string name, _CALBEZA_DistributionDefinition newDefn)
        {
            // Only the first definition whose name matches is replaced; any later duplicates stay
            // as they are.
            for (int i = 0; i < _DefnList.Count; ++i)
            {
                if (_DefnList[i].Name.Equals(name))
                {
                    // The new object takes the old one's position, so write order is preserved.
                    // Its own Name is not checked, so if it differs, later lookups must use the
                    // new name.
                    _DefnList[i] = newDefn;
                    return Result.OK;
                }
            }
            // No entry is added when the name is not found; the list is unchanged.
            return Result.Undefined;
        }
        //
        // DeleteDefinition - Delete a definition
        //
        // Inputs:
        //	name    - The name that identifies the defn to be deleted
        //
        // Outputs:
        //	none
        //
        // Returns:
        //	OK			- Successful completion
        //	Undefined	- The definition to be delete could not be found
        //
        public Result DeleteDefinition(string name)
        {
            // Removes only the first matching definition. Deleting every copy of a duplicated name
            // takes repeated calls until Undefined comes back.
            for (int i = 0; i < _DefnList.Count; ++i)
            {
                if (_DefnList[i].Name.Equals(name))
                {
                    // RemoveAt shifts later entries down by one. Returning right after it means
                    // the loop index is never used again after the shift.
                    _DefnList.RemoveAt(i);
                    return Result.OK;
                }
            }
            return Result.Undefined;
        }
        //
        // AddDefinition - Add a definition
        //
        // Inputs:
        //	defn    - The definition to be added
        //
        // Outputs:
        //	none
        //
        // Returns:
        //	OK			- Successful completion
        //
        public Result AddDefinition(_CALBEZA_DistributionDefinition defn)
        {
            // Appends without checking for an existing name. A duplicate is therefore shadowed by
            // the earlier entry in every name-based lookup, and this always returns OK.
            _DefnList.Add(defn);
            return Result.OK;
        }
        //
        // ReadXml - Read the distributions XML file.
        //
        // Inputs:
        //	none
        //
        // Outputs:
        //	Populates the definitions list
        //
        // Returns:
        //	OK				- Successful completion
        //	Exception		- Error other than that listed below
        //	FileNotFound	- The named file was not found
        //
        public Result ReadXml()
        {
            // Reads the whole file into memory. Parsing happens only after the load has succeeded.
            XmlDocument doc = new XmlDocument();
            try
            {
                // Pathname comes from Open. If Open was never called it is null, Load throws, and
                // the catch below reports the failure.
                doc.Load(Pathname);                                                                 // Load the XML file.
            }
            catch (Exception ex)
            {
                // Returns before _DefnList is cleared, so a failed reload keeps the previously
                // loaded definitions and the Initialized flag unchanged.
                LastErrorStr = ex.Message;
                LastError = Result.Exception;
                return LastError;
            }

            //-----------------------------------------------------
            // Get the attributes and elements of the application.
            //-----------------------------------------------------
            XmlNode appNode = doc.SelectSingleNode("/" + RootNodeName + "/"+ AppNodeName);
            _Name = GetStringAttribute(appNode, "Name", "");

            // Cleared only after a successful load, so each successful read replaces the list
            // rather than appending to it.
            _DefnList.Clear();
            // Getting here means that he XML file has been successfully loaded. Now get the attributes and elements.
            foreach (XmlNode node in doc.SelectNodes("/" + RootNodeName + "/" + AppNodeName + "/" + "Definition"))
            {
                //--------------------------
                // Insert
                //--------------------------
                _CALBEZA_DistributionDefinition defn = new _CALBEZA_DistributionDefinition();
                // Every Definition element becomes exactly one entry, even when its Type or its
                // sub-element is missing or bad. The value passed as the default is the
                // constructor's own value, so a missing or empty Enabled attribute leaves it
                // unchanged.
                defn.Enabled = GetBoolAttribute(node, "Enabled", defn.Enabled);
                try
                {
                    // When the attribute is missing, the default is the current Type's own name,
                    // which parses back to the same value. Enum.Parse with two arguments is
                    // case-sensitive, so Type="Email" gives DistributionType.Email. Type="email"
                    // or an unknown word throws instead.
                    defn.Type = (DistributionType)Enum.Parse(typeof(DistributionType), GetStringAttribute(node, "Type", defn.Type.ToString()));
                }
                catch (Exception)
                {
                    // The parse exception is swallowed, so the definition keeps whatever Type its
                    // constructor set and is still added to the list.
                    ;
                }
                // A missing Name attribute gives "", and such a definition can still be looked up
                // with an empty string.
                defn.Name = GetStringAttribute(node, "Name", "");
                // GetStringNode returns "" when there is no Description element, but an empty
                // <Description/> element also gives "".
                defn.Description = GetStringNode(node, "Description", "");
                // Each case reads only the sub-object matching the parsed type. Types with no case
                // here keep their constructor values for everything except Enabled, Type, Name and
                // Description.
                switch (defn.Type)
                {
                    //-------------------------------------------------
                    case DistributionType.Copy:
                        try
                        {
                            // The path "Copy/DestinationFolder" is relative to the Definition
                            // element. A missing Copy element or a missing child makes
                            // GetStringNode fall back to the default rather than throw.
                            defn.DistributionCopy.DestinationFolderUnsubstituted = GetStringNode(node, "Copy/DestinationFolder", "");
                            defn.DistributionCopy.FilenameMask = GetStringNode(node, "Copy/FilenameMask", defn.DistributionCopy.FilenameMask);
                            // If there is no Copy element, appSubnode is null and the next line
                            // throws. The catch below absorbs it, so the zip settings keep their
                            // constructor values while the folder and mask already read above are
                            // kept.
                            XmlNode appSubnode = node.SelectSingleNode("Copy");
                            XmlNode zipNode = appSubnode.SelectSingleNode("Zip");
                            // A Zip element is optional. Without one, Zipped, ZipPassword and
                            // ZipEncryption all keep their constructor values.
                            if(zipNode != null)
                            {
                                defn.DistributionCopy.Zipped = GetBoolAttribute(zipNode, "Enabled", defn.DistributionCopy.Zipped);
                                defn.DistributionCopy.ZipPassword = GetStringAttribute(zipNode, "Password", "");
                                // A non-numeric or out-of-range Encryption attribute, for example
                                // "abc" or "99999999999", falls back to the current ZipEncryption
                                // value through GetIntegerAttribute.
                                defn.DistributionCopy.ZipEncryption = GetIntegerAttribute(zipNode, "Encryption", defn.DistributionCopy.ZipEncryption);
                            }
                        }
                        catch (Exception)
                        {
                            ;
                        }
                        break;
                    //-------------------------------------------------
                    case DistributionType.Move:
                        try
                        {
                            // Same pattern as the Copy case, but the paths start at the Move
                            // element. A missing Move element leaves the defaults for folder and
                            // mask, and the null sub-node below ends the block through the catch.
                            defn.DistributionMove.DestinationFolderUnsubstituted = GetStringNode(node, "Move/DestinationFolder", "");
                            defn.DistributionMove.FilenameMask = GetStringNode(node, "Move/FilenameMask", defn.DistributionMove.FilenameMask);
                            XmlNode appSubnode = node.SelectSingleNode("Move");
                            XmlNode zipNode = appSubnode.SelectSingleNode("Zip");
                            if (zipNode != null)
                            {
                                defn.DistributionMove.Zipped = GetBoolAttribute(zipNode, "Enabled", defn.DistributionMove.Zipped);
                                defn.DistributionMove.ZipPassword = GetStringAttribute(zipNode, "Password", "");
                                defn.DistributionMove.ZipEncryption = GetIntegerAttribute(zipNode, "Encryption", defn.DistributionMove.ZipEncryption);
                            }
                        }
                        catch (Exception)
                        {
                            ;
                        }
                        break;
                    //-------------------------------------------------
                    case DistributionType.Dropbox:
                        try
                        {
                            // The Dropbox case adds AccessToken and AccountName to the Copy
                            // pattern. Each one missing gives "".
                            defn.DistributionDropbox.DestinationFolderUnsubstituted = GetStringNode(node, "Dropbox/DestinationFolder", "");
                            defn.DistributionDropbox.FilenameMask = GetStringNode(node, "Dropbox/FilenameMask", defn.DistributionDropbox.FilenameMask);
                            defn.DistributionDropbox.AccessToken = GetStringNode(node, "Dropbox/AccessToken", "");
                            defn.DistributionDropbox.AccountName = GetStringNode(node, "Dropbox/AccountName", "");
                            // A missing Dropbox element makes this null. The following
                            // SelectSingleNode throws, is caught, and only the zip settings are
                            // skipped.
                            XmlNode appSubnode = node.SelectSingleNode("Dropbox");
                            XmlNode zipNode = appSubnode.SelectSingleNode("Zip");
                            if (zipNode != null)
                            {
                                defn.DistributionDropbox.Zipped = GetBoolAttribute(zipNode, "Enabled", defn.DistributionDropbox.Zipped);
                                defn.DistributionDropbox.ZipPassword = GetStringAttribute(zipNode, "Password", "");
                                defn.DistributionDropbox.ZipEncryption = GetIntegerAttribute(zipNode, "Encryption", defn.DistributionDropbox.ZipEncryption);
                            }
                        }
                        catch (Exception)
                        {
                            ;
                        }
                        break;
                    //-------------------------------------------------
                    case DistributionType.Amazon:
                        {
                            // The Amazon, Google, SpeechRec and Email cases look up their
                            // sub-element once and read child paths relative to it, rather than
                            // using "Type/Child" paths from the Definition node.
                            XmlNode subNode = node.SelectSingleNode("Amazon");
                            try
                            {
                                // If subNode is null, each helper below catches the failure and
                                // returns its default, so Service becomes "S3" and the strings
                                // become "". Only the subNode.SelectSingleNode("Zip") call then
                                // throws into the catch.
                                defn.DistributionAmazon.Service = GetStringAttribute(subNode, "Service", "S3");
                                defn.DistributionAmazon.BucketName = GetStringNode(subNode, "Bucket", "");
                                defn.DistributionAmazon.SubDirUnsubstituted = GetStringNode(subNode, "SubDir", "");
                                defn.DistributionAmazon.ProfileName = GetStringNode(subNode, "ProfileName", "");
                                defn.DistributionAmazon.AccessKey = GetStringNode(subNode, "AccessKey", "");
                                defn.DistributionAmazon.SecretKey = GetStringNode(subNode, "SecretKey", "");
                                // EndPoint and FilenameMask fall back to their current values
                                // rather than "", so an absent element keeps whatever the
                                // constructor provided.
                                defn.DistributionAmazon.EndPoint = GetStringNode(subNode, "EndPoint", defn.DistributionAmazon.EndPoint);
                                defn.DistributionAmazon.FilenameMask = GetStringNode(subNode, "FilenameMask", defn.DistributionAmazon.FilenameMask);
                                XmlNode zipNode = subNode.SelectSingleNode("Zip");
                                if (zipNode != null)
                                {
                                    defn.DistributionAmazon.Zipped = GetBoolAttribute(zipNode, "Enabled", defn.DistributionAmazon.Zipped);
                                    defn.DistributionAmazon.ZipPassword = GetStringAttribute(zipNode, "Password", "");
                                    defn.DistributionAmazon.ZipEncryption = GetIntegerAttribute(zipNode, "Encryption", defn.DistributionAmazon.ZipEncryption);
                                }
                            }
                            catch (Exception)
                            {
                                ;
                            }
                        }
                        break;
                    //-------------------------------------------------
                    case DistributionType.Google:
                        {
                            XmlNode subNode = node.SelectSingleNode("Google");
                            try
                            {
                                // The Google case reads only Bucket, SubDir, FilenameMask and Zip.
                                // A null subNode behaves as in the Amazon case: defaults
                                // everywhere and the zip block skipped.
                                defn.DistributionGoogle.BucketName = GetStringNode(subNode, "Bucket", "");
                                defn.DistributionGoogle.SubDirUnsubstituted = GetStringNode(subNode, "SubDir", "");
                                defn.DistributionGoogle.FilenameMask = GetStringNode(subNode, "FilenameMask", defn.DistributionGoogle.FilenameMask);
                                XmlNode zipNode = subNode.SelectSingleNode("Zip");
                                if (zipNode != null)
                                {
                                    defn.DistributionGoogle.Zipped = GetBoolAttribute(zipNode, "Enabled", defn.DistributionGoogle.Zipped);
                                    defn.DistributionGoogle.ZipPassword = GetStringAttribute(zipNode, "Password", "");
                                    defn.DistributionGoogle.ZipEncryption = GetIntegerAttribute(zipNode, "Encryption", defn.DistributionGoogle.ZipEncryption);
                                }
                            }
                            catch (Exception)
                            {
                                ;
                            }
                        }
                        break;
                    //-------------------------------------------------
                    case DistributionType.Delete:
                        // Nothing more to read
                        break;
                    //-------------------------------------------------
                    case DistributionType.Post:
                        try
                        {
                            // The Post case follows the Dropbox layout with Url and AccountName in
                            // place of AccessToken and AccountName. All paths are relative to the
                            // Definition node.
                            defn.DistributionPost.DestinationFolderUnsubstituted = GetStringNode(node, "Post/DestinationFolder", "");
                            defn.DistributionPost.FilenameMask = GetStringNode(node, "Post/FilenameMask", defn.DistributionPost.FilenameMask);
                            defn.DistributionPost.Url = GetStringNode(node, "Post/Url", "");
                            defn.DistributionPost.AccountName = GetStringNode(node, "Post/AccountName", "");
                            XmlNode appSubnode = node.SelectSingleNode("Post");
                            XmlNode zipNode = appSubnode.SelectSingleNode("Zip");
                            if (zipNode != null)
                            {
                                defn.DistributionPost.Zipped = GetBoolAttribute(zipNode, "Enabled", defn.DistributionPost.Zipped);
                                defn.DistributionPost.ZipPassword = GetStringAttribute(zipNode, "Password", "");
                                defn.DistributionPost.ZipEncryption = GetIntegerAttribute(zipNode, "Encryption", defn.DistributionPost.ZipEncryption);
                            }
                        }
                        catch (Exception)
                        {
                            ;
                        }
                        break;
                    //-------------------------------------------------
                    case DistributionType.SpeechRec:
                        {
                            XmlNode subNode = node.SelectSingleNode("SpeechRec");
                            try
                            {
                                // The speech-recognition Type attribute defaults to "CALBEZA" when
                                // it is missing or when the SpeechRec element is absent.
                                defn.DistributionSpeechRec.Type = GetStringAttribute(subNode, "Type", "CALBEZA");
                                defn.DistributionSpeechRec.Url = GetStringNode(subNode, "Url", "");
                                defn.DistributionSpeechRec.Username = GetStringNode(subNode, "Username", "");
                                defn.DistributionSpeechRec.Password = GetStringNode(subNode, "Password", "");

                                string yesno;
                                // The default is the current flag rendered by bool.ToString as
                                // "True" or "False", so a missing element keeps the current value.
                                yesno = GetStringNode(subNode, "WriteTranscript", defn.DistributionSpeechRec.WriteTranscriptFile.ToString());
                                // Only the text "false", in any case, gives false; anything else
                                // gives true. For example "False" gives false, while "no", "0" or
                                // an empty element give true.
                                defn.DistributionSpeechRec.WriteTranscriptFile = yesno.ToLower() == "false" ? false : true;

                                yesno = GetStringNode(subNode, "EmailTranscript", defn.DistributionSpeechRec.EmailTranscript.ToString());
                                defn.DistributionSpeechRec.EmailTranscript = yesno.ToLower() == "false" ? false : true;

                                // EmailValues is created here if the definition came without one,
                                // so the assignments below never dereference null.
                                if (defn.DistributionSpeechRec.EmailValues == null)
                                {
                                    defn.DistributionSpeechRec.EmailValues = new EmailValues();
                                }
                                XmlNode emailNode = subNode.SelectSingleNode("Email");
                                // Server, Port and IsHtml are set only when an Email element
                                // exists. Without it they keep their existing values, and Port
                                // defaults to 25 only when the element exists but lacks the
                                // attribute.
                                if (emailNode != null)
                                {
                                    defn.DistributionSpeechRec.EmailValues.Server = GetStringAttribute(emailNode, "Server", "");
                                    defn.DistributionSpeechRec.EmailValues.Port = GetIntegerAttribute(emailNode, "Port", 25);
                                    defn.DistributionSpeechRec.EmailValues.IsHtml = GetBoolAttribute(emailNode, "Html", false);
                                }
                                // These reads run even when emailNode is null. GetStringNode then
                                // catches the null dereference and each field becomes "".
                                defn.DistributionSpeechRec.EmailValues.Subject = GetStringNode(emailNode, "Subject", "");
                                defn.DistributionSpeechRec.EmailValues.Body = GetStringNode(emailNode, "Body", "");
                                defn.DistributionSpeechRec.EmailValues.ToAddress = GetStringNode(emailNode, "ToAddress", "");
                                defn.DistributionSpeechRec.EmailValues.CcAddress = GetStringNode(emailNode, "CcAddress", "");
                                defn.DistributionSpeechRec.EmailValues.BccAddress = GetStringNode(emailNode, "BccAddress", "");
                                defn.DistributionSpeechRec.EmailValues.FromAddress = GetStringNode(emailNode, "FromAddress", "");
                                defn.DistributionSpeechRec.EmailValues.Domain = GetStringNode(emailNode, "Domain", "");
                                // When emailNode is null this line throws. The outer catch ends
                                // the block, so the Authentication settings keep their existing
                                // values.
                                XmlNode subSubNode = emailNode.SelectSingleNode("Authentication");
                                try
                                {
                                    // A missing Authentication element makes subSubNode null.
                                    // GetStringAttribute returns "" in that case, but
                                    // GetBoolAttribute returns false from its catch rather than
                                    // the default, so AuthenticationRequired becomes false.
                                    defn.DistributionSpeechRec.EmailValues.AuthenticationRequired = GetBoolAttribute(subSubNode, "Required", defn.DistributionSpeechRec.EmailValues.AuthenticationRequired);
                                    defn.DistributionSpeechRec.EmailValues.Username = GetStringAttribute(subSubNode, "Username", "");
                                    defn.DistributionSpeechRec.EmailValues.Password = GetStringAttribute(subSubNode, "Password", "");
                                }
                                catch (Exception)
                                {
                                    ;
                                }
                            }
                            catch (Exception)
                            {
                                ;
                            }
                        }
                        break;
                    //-------------------------------------------------
                    case DistributionType.Nil:
                        // Nothing more to read
                        break;
                    //-------------------------------------------------
                    case DistributionType.Email:
                        {
                            // Unlike the SpeechRec case, EmailValues is used directly here without
                            // first creating it when null. Port defaults to 25 and IsHtml to false
                            // when their attributes are absent.
                            XmlNode subNode = node.SelectSingleNode("Email");
                            try
                            {
                                defn.DistributionEmail.EmailValues.Server = GetStringAttribute(subNode, "Server", "");
                                defn.DistributionEmail.EmailValues.Port = GetIntegerAttribute(subNode, "Port", 25);
                                defn.DistributionEmail.EmailValues.IsHtml = GetBoolAttribute(subNode, "Html", false);
                                // The default here is "" rather than the current mask, so an Email
                                // definition without a FilenameMask element ends up with an empty
                                // mask.
                                defn.DistributionEmail.FilenameMask = GetStringNode(subNode, "FilenameMask", "");
                                defn.DistributionEmail.EmailValues.Subject = GetStringNode(subNode, "Subject", "");
                                defn.DistributionEmail.EmailValues.Body = GetStringNode(subNode, "Body", "");
                                defn.DistributionEmail.EmailValues.ToAddress = GetStringNode(subNode, "ToAddress", "");
                                defn.DistributionEmail.EmailValues.CcAddress = GetStringNode(subNode, "CcAddress", "");
                                defn.DistributionEmail.EmailValues.BccAddress = GetStringNode(subNode, "BccAddress", "");
                                defn.DistributionEmail.EmailValues.FromAddress = GetStringNode(subNode, "FromAddress", "");
                                defn.DistributionEmail.EmailValues.Domain = GetStringNode(subNode, "Domain", "");
                                XmlNode subSubNode = subNode.SelectSingleNode("Authentication");
                                // Without an Authentication element, GetBoolAttribute receives a
                                // null node and returns false. Username and Password become "".
                                defn.DistributionEmail.EmailValues.AuthenticationRequired = GetBoolAttribute(subSubNode, "Required", defn.DistributionEmail.EmailValues.AuthenticationRequired);
                                defn.DistributionEmail.EmailValues.Username = GetStringAttribute(subSubNode, "Username", "");
                                defn.DistributionEmail.EmailValues.Password = GetStringAttribute(subSubNode, "Password", "");
                                // A missing Email element has already been absorbed by the helpers
                                // above; here the null subNode throws. The catch leaves the zip
                                // settings at their constructor values.
                                XmlNode zipNode = subNode.SelectSingleNode("Zip");
                                if (zipNode != null)
                                {
                                    defn.DistributionEmail.Zipped = GetBoolAttribute(zipNode, "Enabled", defn.DistributionEmail.Zipped);
                                    defn.DistributionEmail.ZipPassword = GetStringAttribute(zipNode, "Password", "");
                                    defn.DistributionEmail.ZipEncryption = GetIntegerAttribute(zipNode, "Encryption", defn.DistributionEmail.ZipEncryption);
                                }
                            }
                            catch (Exception)
                            {
                                ;
                            }
                        }
                        break;
                }
                // The definition is added even when parts of its sub-element failed to parse, so
                // the list count always equals the number of Definition elements.
                _DefnList.Add(defn);
            }
            // Reached only after a successful load, whatever individual values fell back to
            // defaults.
            Initialized = true;
            LastErrorStr = "OK";
            LastError = Result.OK;
            return LastError;
        }
        //
        // WriteXml : Write the XML file.
        //
        // Inputs:
        //  nameList    - List of definition names to be written. null means write all.
        //  pathname    - The name of the file to be written. Empty means use the original name.
        //
        // Outputs:
        //	none
        //
        // Returns:
        //	OK			- Successful completion
        //	Exception	- Unsuccessful completion
        //
        public Result WriteXml(List<string> nameList = null, string pathname = "")
        {
            //--------------------------------------------
            // If the name list is empty, write all names.
            //--------------------------------------------
            if (nameList == null)
            {
                // With no list given, every name is taken in list order. If two definitions share
                // a name, each lookup below returns the first of them, so that one is written once
                // for each occurrence.
                nameList = new List<string>();
                foreach (_CALBEZA_DistributionDefinition defn in _DefnList)
                {
                    nameList.Add(defn.Name);
                }
            }

            //--------------------------------
            // If the target file is not empty, use it.
            // Otherwise, use the original one.
            //--------------------------------
            if (pathname.Length == 0)
            {
                // Writing back to Pathname overwrites the file that was read. Before Open has run,
                // Pathname is null, the FileStream constructor throws, and the catch reports
                // Result.Exception.
                pathname = Pathname;
            }

            LastErrorStr = "OK";
            LastError = Result.OK;
            try
            {
                // FileMode.Create truncates an existing file, so a failure partway through leaves
                // a partly written file. FileShare.Read lets other readers open the file while it
                // is being written.
                using (FileStream fs = new FileStream(pathname, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        // A StreamWriter built on a stream without an explicit encoding writes
                        // UTF-8 without a byte-order mark, which matches the encoding named in
                        // this declaration.
                        WriteLine(sw, "<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                        // The root and Distribution elements use the same constants ReadXml
                        // queries, so a file written here can be read back with Open.
                        WriteLine(sw, "<" + RootNodeName + ">");
                        //
                        // Write the attributes for the entire application.
                        //
                        WriteLine(sw, "  <" + AppNodeName + " Name=\"" + DoXmlSubstitutions(_Name) + "\">");
                        // Names not in the list are skipped, as are names with no matching
                        // definition. An empty list therefore produces a file holding only the
                        // root and Distribution elements.
                        foreach (string name in nameList)
                        {
                            // Lookup goes through GetDefinitionByName, so the same first-match and
                            // case-sensitive rules apply to the names passed in.
                            _CALBEZA_DistributionDefinition defn = GetDefinitionByName(name);
                            if (defn == null)
                            {
                                continue;
                            }
                            // Each case writes the same Definition start tag with Name, Type and
                            // Enabled, followed by Description. The Type text is written literally
                            // so that Enum.Parse in ReadXml reads it back to the same value.
                            switch (defn.Type)
                            {
                                //--------------------------------
                                // Amazon
                                //--------------------------------
                                case DistributionType.Amazon:
                                    // bool.ToString writes "True" or "False". GetBoolAttribute
                                    // reads any value starting with t, y or 1 as true, so these
                                    // round-trip.
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Amazon\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "      <Amazon Service=\"" + DoXmlSubstitutions(defn.DistributionAmazon.Service) + "\">");
                                    WriteLine(sw, "        <EndPoint>" + DoXmlSubstitutions(defn.DistributionAmazon.EndPoint) + "</EndPoint>");
                                    WriteLine(sw, "        <Bucket>" + DoXmlSubstitutions(defn.DistributionAmazon.BucketName) + "</Bucket>");
                                    WriteLine(sw, "        <SubDir>" + DoXmlSubstitutions(defn.DistributionAmazon.SubDirUnsubstituted) + "</SubDir>");
                                    // The filename mask goes into a CDATA section instead of
                                    // through DoXmlSubstitutions, so characters such as < or & are
                                    // kept as typed. GetStringNode reads it back through
                                    // InnerText.
                                    WriteLine(sw, "        <FilenameMask><![CDATA[" + defn.DistributionAmazon.FilenameMask + "]]></FilenameMask>");
                                    WriteLine(sw, "        <AccessKey>" + DoXmlSubstitutions(defn.DistributionAmazon.AccessKey) + "</AccessKey>");
                                    WriteLine(sw, "        <SecretKey>" + DoXmlSubstitutions(defn.DistributionAmazon.SecretKey) + "</SecretKey>");
                                    WriteLine(sw, "        <ProfileName>" + DoXmlSubstitutions(defn.DistributionAmazon.ProfileName) + "</ProfileName>");
                                    // The Zip element is always written, even when Zipped is
                                    // false, so the password and encryption level are preserved on
                                    // reload.
                                    WriteLine(sw, "        <Zip Enabled=\"" + defn.DistributionAmazon.Zipped.ToString() + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionAmazon.ZipPassword) + "\" Encryption=\"" + defn.DistributionAmazon.ZipEncryption.ToString() + "\" />");
                                    WriteLine(sw, "      </Amazon>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Google
                                //--------------------------------
                                case DistributionType.Google:
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Google\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "      <Google>");
                                    WriteLine(sw, "        <Bucket>" + DoXmlSubstitutions(defn.DistributionGoogle.BucketName) + "</Bucket>");
                                    WriteLine(sw, "        <SubDir>" + DoXmlSubstitutions(defn.DistributionGoogle.SubDirUnsubstituted) + "</SubDir>");
                                    WriteLine(sw, "        <FilenameMask><![CDATA[" + defn.DistributionGoogle.FilenameMask + "]]></FilenameMask>");
                                    // The Google layout is the Amazon layout without Service,
                                    // EndPoint, AccessKey, SecretKey and ProfileName; ReadXml
                                    // reads the same child names.
                                    WriteLine(sw, "        <Zip Enabled=\"" + defn.DistributionGoogle.Zipped.ToString() + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionGoogle.ZipPassword) + "\" Encryption=\"" + defn.DistributionGoogle.ZipEncryption.ToString() + "\"/>");
                                    WriteLine(sw, "      </Google>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Copy
                                //--------------------------------
                                case DistributionType.Copy:
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Copy\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "      <Copy>");
                                    WriteLine(sw, "        <DestinationFolder>" + DoXmlSubstitutions(defn.DistributionCopy.DestinationFolderUnsubstituted) + "</DestinationFolder>");
                                    WriteLine(sw, "        <FilenameMask><![CDATA[" + defn.DistributionCopy.FilenameMask + "]]></FilenameMask>");
                                    // Copy and Move write identical structures apart from the
                                    // element name, and ReadXml reads them with the same element
                                    // names.
                                    WriteLine(sw, "        <Zip Enabled=\"" + defn.DistributionCopy.Zipped.ToString() + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionCopy.ZipPassword) + "\" Encryption=\"" + defn.DistributionCopy.ZipEncryption.ToString() + "\"/>");
                                    WriteLine(sw, "      </Copy>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Delete
                                //--------------------------------
                                case DistributionType.Delete:
                                    // Delete and Nil definitions carry no sub-element, matching
                                    // the cases in ReadXml that read nothing beyond Description.
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Delete\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Dropbox
                                //--------------------------------
                                case DistributionType.Dropbox:
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Dropbox\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "      <Dropbox>");
                                    WriteLine(sw, "        <DestinationFolder>" + DoXmlSubstitutions(defn.DistributionDropbox.DestinationFolderUnsubstituted) + "</DestinationFolder>");
                                    WriteLine(sw, "        <FilenameMask><![CDATA[" + defn.DistributionDropbox.FilenameMask + "]]></FilenameMask>");
                                    // The Dropbox layout adds AccessToken and AccountName to the
                                    // Copy layout; all of them except the mask are entity-escaped.
                                    WriteLine(sw, "        <AccessToken>" + DoXmlSubstitutions(defn.DistributionDropbox.AccessToken) + "</AccessToken>");
                                    WriteLine(sw, "        <AccountName>" + DoXmlSubstitutions(defn.DistributionDropbox.AccountName) + "</AccountName>");
                                    WriteLine(sw, "        <Zip Enabled=\"" + defn.DistributionDropbox.Zipped.ToString() + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionDropbox.ZipPassword) + "\" Encryption=\"" + defn.DistributionDropbox.ZipEncryption.ToString() + "\"/>");
                                    WriteLine(sw, "      </Dropbox>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Move
                                //--------------------------------
                                case DistributionType.Move:
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Move\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "      <Move>");
                                    WriteLine(sw, "        <DestinationFolder>" + DoXmlSubstitutions(defn.DistributionMove.DestinationFolderUnsubstituted) + "</DestinationFolder>");
                                    WriteLine(sw, "        <FilenameMask><![CDATA[" + defn.DistributionMove.FilenameMask + "]]></FilenameMask>");
                                    WriteLine(sw, "        <Zip Enabled=\"" + defn.DistributionMove.Zipped.ToString() + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionMove.ZipPassword) + "\" Encryption=\"" + defn.DistributionMove.ZipEncryption.ToString() + "\"/>");
                                    WriteLine(sw, "      </Move>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Email
                                //--------------------------------
                                case DistributionType.Email:
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Email\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    // Server, Port and Html are attributes of the Email element,
                                    // matching the GetStringAttribute, GetIntegerAttribute and
                                    // GetBoolAttribute calls in ReadXml. Port is written in
                                    // decimal so Convert.ToInt32 can read it back.
                                    WriteLine(sw, "      <Email Server=\"" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.Server) + "\" Port=\"" + defn.DistributionEmail.EmailValues.Port.ToString() + "\" Html=\"" + defn.DistributionEmail.EmailValues.IsHtml.ToString() + "\">");
                                    WriteLine(sw, "        <FilenameMask><![CDATA[" + defn.DistributionEmail.FilenameMask + "]]></FilenameMask>");
                                    WriteLine(sw, "        <Subject>" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.Subject) + "</Subject>");
                                    WriteLine(sw, "        <Body>" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.Body) + "</Body>");
                                    WriteLine(sw, "        <ToAddress>" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.ToAddress) + "</ToAddress>");
                                    WriteLine(sw, "        <CcAddress>" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.CcAddress) + "</CcAddress>");
                                    WriteLine(sw, "        <BccAddress>" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.BccAddress) + "</BccAddress>");
                                    WriteLine(sw, "        <FromAddress>" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.FromAddress) + "</FromAddress>");
                                    WriteLine(sw, "        <Domain>" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.Domain) + "</Domain>");
                                    // The credentials are stored as attributes of the
                                    // Authentication element, matching where ReadXml looks for
                                    // them.
                                    WriteLine(sw, "        <Authentication Required=\"" + defn.DistributionEmail.EmailValues.AuthenticationRequired.ToString() + "\" Username=\"" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.Username) + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionEmail.EmailValues.Password) + "\" />");
                                    WriteLine(sw, "        <Zip Enabled=\"" + defn.DistributionEmail.Zipped.ToString() + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionEmail.ZipPassword) + "\" Encryption=\"" + defn.DistributionEmail.ZipEncryption.ToString() + "\"/>");
                                    WriteLine(sw, "      </Email>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Post
                                //--------------------------------
                                case DistributionType.Post:
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Post\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "      <Post>");
                                    WriteLine(sw, "        <DestinationFolder>" + DoXmlSubstitutions(defn.DistributionPost.DestinationFolderUnsubstituted) + "</DestinationFolder>");
                                    WriteLine(sw, "        <FilenameMask><![CDATA[" + defn.DistributionPost.FilenameMask + "]]></FilenameMask>");
                                    // Post uses Url and AccountName children in place of the
                                    // Dropbox token fields.
                                    WriteLine(sw, "        <Url>" + DoXmlSubstitutions(defn.DistributionPost.Url) + "</Url>");
                                    WriteLine(sw, "        <AccountName>" + DoXmlSubstitutions(defn.DistributionPost.AccountName) + "</AccountName>");
                                    WriteLine(sw, "        <Zip Enabled=\"" + defn.DistributionPost.Zipped.ToString() + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionPost.ZipPassword) + "\" Encryption=\"" + defn.DistributionPost.ZipEncryption.ToString() + "\"/>");
                                    WriteLine(sw, "      </Post>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // SpeechRec
                                //--------------------------------
                                case DistributionType.SpeechRec:
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"SpeechRec\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "      <SpeechRec Type=\"" + DoXmlSubstitutions(defn.DistributionSpeechRec.Type) + "\">");
                                    WriteLine(sw, "        <Url>" + DoXmlSubstitutions(defn.DistributionSpeechRec.Url) + "</Url>");
                                    WriteLine(sw, "        <Username>" + DoXmlSubstitutions(defn.DistributionSpeechRec.Username) + "</Username>");
                                    WriteLine(sw, "        <Password>" + DoXmlSubstitutions(defn.DistributionSpeechRec.Password) + "</Password>");
                                    // Written as "True" or "False". ReadXml treats any text other
                                    // than "false" as true, so these come back unchanged.
                                    WriteLine(sw, "        <EmailTranscript>" + defn.DistributionSpeechRec.EmailTranscript.ToString() + "</EmailTranscript>");
                                    WriteLine(sw, "        <WriteTranscript>" + defn.DistributionSpeechRec.WriteTranscriptFile.ToString() + "</WriteTranscript>");
                                    // The SpeechRec email block nests the same layout as an Email
                                    // definition one level deeper, without FilenameMask or Zip.
                                    WriteLine(sw, "        <Email Server=\"" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.Server) + "\" Port=\"" + defn.DistributionSpeechRec.EmailValues.Port.ToString() + "\" Html=\"" + defn.DistributionSpeechRec.EmailValues.IsHtml.ToString() + "\">");
                                    WriteLine(sw, "          <Subject>" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.Subject) + "</Subject>");
                                    WriteLine(sw, "          <Body>" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.Body) + "</Body>");
                                    WriteLine(sw, "          <ToAddress>" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.ToAddress) + "</ToAddress>");
                                    WriteLine(sw, "          <CcAddress>" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.CcAddress) + "</CcAddress>");
                                    WriteLine(sw, "          <BccAddress>" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.BccAddress) + "</BccAddress>");
                                    WriteLine(sw, "          <FromAddress>" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.FromAddress) + "</FromAddress>");
                                    WriteLine(sw, "          <Domain>" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.Domain) + "</Domain>");
                                    WriteLine(sw, "          <Authentication Required=\"" + defn.DistributionSpeechRec.EmailValues.AuthenticationRequired.ToString() + "\" Username=\"" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.Username) + "\" Password=\"" + DoXmlSubstitutions(defn.DistributionSpeechRec.EmailValues.Password) + "\" />");
                                    WriteLine(sw, "        </Email>");
                                    WriteLine(sw, "      </SpeechRec>");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                                //--------------------------------
                                // Null
                                //--------------------------------
                                case DistributionType.Nil:
                                    // The header says "Null", but the Type written is "Nil", the
                                    // enum member's name, which is what Enum.Parse needs when the
                                    // file is read back.
                                    WriteLine(sw, "    <Definition Name=\"" + DoXmlSubstitutions(defn.Name) + "\" Type=\"Nil\" Enabled=\"" + defn.Enabled.ToString() + "\">");
                                    WriteLine(sw, "      <Description>" + DoXmlSubstitutions(defn.Description) + "</Description >");
                                    WriteLine(sw, "    </Definition>");
                                    break;
                            }
                        }
                        // Closing tags are written inside the using blocks, so disposing the
                        // writer flushes them before the file is closed.
                        WriteLine(sw, "  </" + AppNodeName + ">");
                        WriteLine(sw, "</" + RootNodeName + ">");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null field passed to DoXmlSubstitutions or an I/O
                // error, is reported here. Whatever was already written stays in the truncated
                // file.
                LastErrorStr = ex.Message;
                LastError = Result.Exception;
            }
            // OK unless the catch above ran; LastError was reset before the try for this reason.
            return LastError;
        }
        private void WriteLine(StreamWriter sw, string str)
        {
            // The line ending is always CR LF, whatever the platform's Environment.NewLine is.
            sw.Write(str + "\r\n");
        }
        //
        // Undo the substitutions made to use characters in XML
        //
        private string RemoveXmlSubstitutions(string str)
        {
            // Decodes the five predefined XML entities. "&amp;" is handled last so that text like
            // "&amp;lt;" becomes "&lt;" and is not decoded a second time into "<".
            str = str.Replace("&lt;", "<");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&apos;", "'");
            str = str.Replace("&amp;", "&");
            return str;
        }
        //
        // Make substitutions to use characters in XML
        //
        private string DoXmlSubstitutions(string str)
        {
            // Escapes "&" first so that the ampersands added by the later replacements are not
            // escaped again. For example "a<b&c" becomes "a&lt;b&amp;c"; escaping "<" first would
            // turn it into "&amp;lt;". A null argument makes Replace throw, which WriteXml reports
            // as Result.Exception.
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            // Escaping both quote kinds lets the result go into a double-quoted attribute as well
            // as into element text.
            str = str.Replace("'", "&apos;");
            return str;
        }
        //
        // Read the string named attribute. Use a default value on any error
        //
        private string GetStringAttribute(XmlNode node, string attribName, string def)
        {
            try
            {
                // A missing attribute yields null through ?. and then the default. A null node
                // throws when its Attributes property is read, and the catch also returns the
                // default. An attribute that is present but empty returns "".
                return node.Attributes[attribName]?.InnerText ?? def;
            }
            catch (Exception)
            {
                return def;
            }
        }
        //
        // Read the integer named attribute. Use a default value on any error
        //
        private int GetIntegerAttribute(XmlNode node, string attribName, int def)
        {
            try
            {
                // Missing and empty attributes are both treated as absent, so Encryption="" keeps
                // the default rather than failing.
                string sval = node.Attributes[attribName]?.InnerText;
                if ((sval == null) || (sval.Length == 0))
                {
                    return def;
                }
                // Convert.ToInt32 throws on text such as "abc" or on values beyond Int32 range,
                // and the catch turns either case into the default.
                return Convert.ToInt32(sval);
            }
            catch (Exception)
            {
                return def;
            }
        }
        //
        // Read the boolean named attribute. Use a default value on a missing or empty attribute
        //
        private bool GetBoolAttribute(XmlNode node, string attribName, bool def)
        {
            try
            {
                // Only a missing or empty attribute on an existing node returns the default. A
                // null node throws here and ends at the false below instead.
                string sval = node.Attributes[attribName]?.InnerText;
                if ((sval == null) || (sval.Length == 0))
                {
                    return def;
                }
                // Only the first character counts: "True", "yes" and "1" give true. "False", "no",
                // "0" or any other text give false.
                if ((sval.ToLower()[0] == 't') || (sval.ToLower()[0] == 'y') || (sval.ToLower()[0] == '1'))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                ;
            }
            // Reached for every non-empty value not starting with t, y or 1, and for any
            // exception, so errors give false rather than the default.
            return false;
        }
        //
        // Locate the named node below the application node
        //
        private XmlNode GetAppNode(XmlDocument doc, string nodeName)
        {
            // The leading "/" makes the XPath absolute, so the result does not depend on which
            // node it starts from. An empty document has no DocumentElement, and the call then
            // throws, because this method has no catch.
            return doc.DocumentElement.SelectSingleNode("/" + RootNodeName + "/" + AppNodeName + "/" + nodeName);
        }
        //
        // Read the named string node. Use a default value on any error
        //
        private string GetStringNode(XmlNode node, string elementName, string def)
        {
            // The default is preloaded so that every failure path below falls through and returns
            // it.
            string str = def;
            try
            {
                // A missing element makes SelectSingleNode return null, and reading InnerText then
                // throws; the same happens when node itself is null. Both cases leave str at the
                // default. An element that exists but is empty returns "", not the default.
                str = node.SelectSingleNode(elementName).InnerText;
                if (str == null)
                {
                    return def;
                }
            }
            catch (Exception)
            {
                ;
            }
            // Returns the element text as found, with leading and trailing whitespace kept, so
            // padded values such as " x " round-trip unchanged.
            return str;
        }
    }
}
