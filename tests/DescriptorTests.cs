/*
 * Round-trips _CALBEZA_Descriptor, _CALBEZA_PhilipsXmlFile and _CALBEZA_DWxXmlFile through write
 * and read. It checks how each maps statuses, stages and priorities, and which user a status lets
 * take the dictation. It also covers the XML helper's fallbacks to defaults and the name, list and
 * mapped-field parsing of the user and metadata classes and their lower-case twins. Files with a
 * wrong root element are written on purpose and must give FileTypeNotSupported, while a missing
 * file gives Exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class DescriptorTests
    {
        /// <summary>
        /// A new folder per test, since xUnit makes a new instance for each.
        /// </summary>
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        [Fact]
        public void DescriptorWritesAndReadsBackItsFields()
        {
            _CALBEZA_Descriptor descriptor = new _CALBEZA_Descriptor();
            descriptor.Filename = "note.wav";
            descriptor.Author.Id = "JD";
            // The ampersand, angle brackets and non-ASCII letters check that the written XML
            // escapes and encodes the text so it reads back unchanged.
            descriptor.Author.Name = "Müller & <Co>, Zoë";
            descriptor.Priority = 8;
            descriptor.Status = (int)_CALBEZA_Statuses.Queued;
            descriptor.StatusStage = 1;
            descriptor.StartDate = new DateTime(2026, 12, 18, 9, 30, 0);
            descriptor.LengthBytes = 16058;
            descriptor.LengthMs = 2000;
            descriptor.CallHistory = "[id:1]3";
            descriptor.MD5 = "ABC";
            descriptor.SignorId = "boss";
            descriptor.Type = _CALBEZA.DictationType.Addendum;
            descriptor.MetaDataList.Add(new _CALBEZA_Metadata { Name = "Dept", Value = "<10>" });
            descriptor.CommentList.Add(new _CALBEZA_Comment { Id = "JD", Comment = "urgent & short" });
            descriptor.AttachmentList.Add("letter.doc");
            descriptor.IndexList.Add(new _CALBEZA_Index { OffsetMs = 1500, Type = "Marker", Note = "see here", UserId = "U2" });
            string pathname = _Folder + "/note.wav.xml";
            Assert.Equal(_CALBEZA.Result.OK, descriptor.WriteXml(pathname));

            Assert.True(_CALBEZA_Descriptor.IsDescriptor(pathname));
            _CALBEZA_Descriptor read = new _CALBEZA_Descriptor(pathname);
            Assert.Equal(_CALBEZA.Result.OK, read.LastError);
            // 16058u and 2000.0 carry the types of LengthBytes and LengthMs, and Queued is
            // compared with StatusEnum though it was set as an int, because the arrays are
            // compared element by element as boxed objects.
            Assert.Equal(new object[] { "note.wav", "JD", "Müller & <Co>, Zoë", 8, _CALBEZA_Statuses.Queued, 1, descriptor.StartDate, 16058u, 2000.0, "[id:1]3", "ABC", "boss", _CALBEZA.DictationType.Addendum },
                new object[] { read.Filename, read.Author.Id, read.Author.Name, read.Priority, read.StatusEnum, read.StatusStage, read.StartDate, read.LengthBytes, read.LengthMs, read.CallHistory, read.MD5, read.SignorId, read.Type });
            Assert.Equal("Dept=<10>", read.MetaDataList.Select(m => m.Name + "=" + m.Value).Single());
            Assert.Equal("JD:urgent & short", read.CommentList.Select(c => c.Id + ":" + c.Comment).Single());
            Assert.Equal("letter.doc", read.AttachmentList.Single());
            Assert.Equal("1500|Marker|see here|U2", read.IndexList.Select(i => i.OffsetMs + "|" + i.Type + "|" + i.Note + "|" + i.UserId).Single());
        }

        [Fact]
        public void DescriptorStatusDecidesWhoMayTakeTheDictation()
        {
            _CALBEZA_Descriptor descriptor = new _CALBEZA_Descriptor();
            // Without a Pathname the update gives Undefined; once one is set the status is written
            // there, as the descriptor read back from that file shows.
            Assert.Equal(_CALBEZA.Result.Undefined, descriptor.UpdateStatus(_CALBEZA_Statuses.Queued));
            descriptor.Pathname = _Folder + "/d.xml";
            Assert.Equal(_CALBEZA.Result.OK, descriptor.UpdateStatus(_CALBEZA_Statuses.Queued, "", 1));
            // Queued at stage 1 is open to any user at stage 1 but not at stage 0.
            Assert.True(new _CALBEZA_Descriptor(descriptor.Pathname).IsAvailable("anyone", 1));
            Assert.False(descriptor.IsAvailable("anyone", 0));

            // Opened by tx1 leaves the dictation to tx1 alone.
            descriptor.UpdateStatus(_CALBEZA_Statuses.Opened, "tx1", 1);
            Assert.True(descriptor.IsAvailable("tx1", 1));
            Assert.False(descriptor.IsAvailable("tx2", 1));
            descriptor.UpdateStatus(_CALBEZA_Statuses.Complete, "tx1", 1);
            // Complete stays available to tx1 at stage 0 unless the third argument is false.
            Assert.True(descriptor.IsAvailable("tx1", 0));
            Assert.False(descriptor.IsAvailable("tx1", 0, false));
            Assert.Equal(_CALBEZA_Statuses.Complete, new _CALBEZA_Descriptor(descriptor.Pathname).StatusEnum);
            descriptor.Pathname = _Folder + "/missing/d.xml";
            // A folder that does not exist makes the update give Exception.
            Assert.Equal(_CALBEZA.Result.Exception, descriptor.UpdateStatus(_CALBEZA_Statuses.Queued, "", 1));

            File.WriteAllText(_Folder + "/other.xml", "<NewDataSet/>");
            Assert.False(_CALBEZA_Descriptor.IsDescriptor(_Folder + "/other.xml"));
            // Well-formed XML with another root is rejected by type, while a missing file gives
            // Exception instead.
            Assert.Equal(_CALBEZA.Result.FileTypeNotSupported, new _CALBEZA_Descriptor(_Folder + "/other.xml").LastError);
            Assert.Equal(_CALBEZA.Result.Exception, new _CALBEZA_Descriptor(_Folder + "/none.xml").LastError);
        }

        [Fact]
        public void PhilipsFileWritesReadsAndMapsStatuses()
        {
            string pathname = _Folder + "/sub/note.wav.xml";
            _CALBEZA_PhilipsXmlFile file = new _CALBEZA_PhilipsXmlFile(pathname);
            // Reading a file that does not exist gives Exception, yet the object stays usable and
            // Write then succeeds, sub folder included, as IsDescriptor on the same path shows.
            Assert.Equal(_CALBEZA.Result.Exception, file.LastError);
            file.AuthorId = "JD";
            file.Priority = 8;
            file.DictationLength = 2000;
            file.Status = file.MapToPhilipsStatus(_CALBEZA_Statuses.Available, 0).ToString();
            file.SetFieldValue("Department", "Cardiology");
            // Department and listColumn10Content come back through the Department and
            // ListColumn10Content properties, and the Unknown field does not make Write fail.
            file.SetFieldValue("listColumn10Content", "x");
            file.SetFieldValue("Unknown", "y");
            Assert.Equal(0, file.Write());

            Assert.True(_CALBEZA_PhilipsXmlFile.IsDescriptor(pathname));
            _CALBEZA_PhilipsXmlFile read = new _CALBEZA_PhilipsXmlFile(pathname);
            // Available at stage 0 maps to status "2", which IsAvailable accepts for anyone at
            // stage 0; status "4" below is refused.
            Assert.Equal(new object[] { "JD", 8, 2000, "2", "Cardiology", "x", true },
                new object[] { read.AuthorId, read.Priority, read.DictationLength, read.Status, read.Department, read.ListColumn10Content, read.IsAvailable("", 0) });
            int stage = 5;
            // Status 0 maps back to Create and resets the stage from 5 to 0.
            Assert.Equal(_CALBEZA_Statuses.Create, read.MapTo2RCStatus(0, ref stage));
            Assert.Equal(0, stage);
            // Create gives 0, InProgress at stage 2 gives 4, and Complete has no equivalent,
            // giving -1.
            Assert.Equal(new[] { 0, 4, -1 }, new[] { file.MapToPhilipsStatus(_CALBEZA_Statuses.Create, 0), file.MapToPhilipsStatus(_CALBEZA_Statuses.InProgress, 2), file.MapToPhilipsStatus(_CALBEZA_Statuses.Complete, 0) });
            // Priority 16 passes through unchanged, while 17 comes out as 4.
            Assert.Equal(new[] { 16, 4 }, new[] { file.MapToPhilipsPriority(16), file.MapToPhilipsPriority(17) });
            read.Status = "4";
            Assert.False(read.IsAvailable("", 0));
        }

        [Fact]
        public void DWxFileWritesReadsAndMapsStatusesAndPriorities()
        {
            string pathname = _Folder + "/note.xml";
            _CALBEZA_DWxXmlFile file = new _CALBEZA_DWxXmlFile(pathname);
            file.AuthorId = "JD";
            // Available at stage 1 maps to status 140, and priority 8 to 50; these are the values
            // read back below.
            file.Status = file.MapToDWxStatus(_CALBEZA_Statuses.Available, 1);
            file.Priority = file.MapToDWxPriority(8);
            file.CallHistory = "[id:1]";
            file.TranStartDate = "2026-12-18 09:30";
            file.SetFieldValue("IF3", "Cardiology");
            // The short IF3 and the lower-case inputfield9 both address InputField entries by
            // number, read back at indexes 3 and 9.
            file.SetFieldValue("inputfield9", "z");
            Assert.Equal(0, file.Write());

            Assert.True(_CALBEZA_DWxXmlFile.IsDescriptor(pathname));
            _CALBEZA_DWxXmlFile read = new _CALBEZA_DWxXmlFile(pathname);
            Assert.Equal(new object[] { "JD", 140, 50, "[id:1]", "2026-12-18 09:30", "Cardiology", "z" },
                new object[] { read.AuthorId, read.Status, read.Priority, read.CallHistory, read.TranStartDate, read.InputField[3].Value, read.InputField[9].Value });
            // The same value also appears in MetaDataList under the name InputField3.
            Assert.Equal("Cardiology", read.MetaDataList.Single(m => m.Name == "InputField3").Value);
            Assert.True(read.IsAvailable("", 1));
            // At status 150 with TranId tx1, tx1 may take it and tx2 may not.
            read.Status = 150;
            read.TranId = "tx1";
            Assert.True(read.IsAvailable("tx1", 1));
            Assert.False(read.IsAvailable("tx2", 1));

            int stage = 0;
            // 210 maps to Suspended and sets the stage to 2.
            Assert.Equal(_CALBEZA_Statuses.Suspended, read.MapTo2RCStatus(210, ref stage));
            Assert.Equal(2, stage);
            foreach (_CALBEZA_Statuses done in new[] { _CALBEZA_Statuses.PostProcess, _CALBEZA_Statuses.Complete, _CALBEZA_Statuses.Archived })
                Assert.Equal(done, read.MapTo2RCStatus(read.MapToDWxStatus(done, 0), ref stage));
            // Reserved at stage 3 has no DWx status, so it gives -1.
            Assert.Equal(-1, read.MapToDWxStatus(_CALBEZA_Statuses.Reserved, 3));
            // The two priority maps are not inverses: 14 goes to 75, but 75 comes back as 8, just
            // as 8 went to 50 above.
            Assert.Equal(new[] { 0, 10, 75, 100 }, new[] { 0, 2, 14, 16 }.Select(read.MapToDWxPriority).ToArray());
            Assert.Equal(new[] { 0, 2, 8, 16 }, new[] { 0, 10, 75, 100 }.Select(read.MapTo2RCPriority).ToArray());

            File.WriteAllText(_Folder + "/other.xml", "<Dataworxs/>");
            // A root named Dataworxs alone does not make a DWx descriptor.
            Assert.False(_CALBEZA_DWxXmlFile.IsDescriptor(_Folder + "/other.xml"));
            Assert.Equal(_CALBEZA.Result.FileTypeNotSupported, new _CALBEZA_DWxXmlFile(_Folder + "/other.xml").LastError);
        }

        [Fact]
        public void XmlHelperFallsBackToTheDefaultOnMissingNodes()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Root><App><Name>n</Name><Count>3</Count><Item Flag=\"yes\" Size=\"2.5\" Empty=\"\" /></App></Root>");
            // Root and App name the two outer elements, so GetAppNode finds Item under /Root/App.
            _CALBEZA_XmlHelper xml = new _CALBEZA_XmlHelper("Root", "App");
            XmlNode app = doc.SelectSingleNode("/Root/App");
            XmlNode item = xml.GetAppNode(doc, "Item");

            // Each getter falls back to its default when the child element is missing: Missing
            // gives "d", 7 or 9.5.
            Assert.Equal(new object[] { "n", "d", 3, 7, 9.5 }, new object[] { xml.GetStringNode(app, "Name", "d"), xml.GetStringNode(item, "Missing", "d"), xml.GetIntegerNode(app, "Count", 7), xml.GetIntegerNode(item, "Missing", 7), xml.GetDoubleNode(item, "Missing", 9.5) });
            // "yes" reads as true, an empty attribute with default true gives true, and a null
            // node gives the default 4.0 rather than throwing.
            Assert.Equal(new object[] { true, true, true, 2.5, 4.0, 3.5, "d", 7 }, new object[] { xml.GetBoolAttribute(item, "Flag", false), xml.GetBoolAttribute(item, "Empty", true), xml.GetBoolAttribute(item, "Missing", true), xml.GetDoubleAttribute(item, "Size", 0), xml.GetDoubleAttribute(null, "Size", 4), xml.GetDoubleAttribute(item, "Missing", 3.5), xml.GetStringAttribute(item, "Missing", "d"), xml.GetIntegerAttribute(item, "Missing", 7) });
            // Escaping and then unescaping & and < must give the same text back.
            Assert.Equal("a&b<c", xml.RemoveXmlSubstitutions(xml.DoXmlSubstitutions("a&b<c")));
        }

        [Fact]
        public void UserAndMetadataTwinsParseNamesListsAndMappedFields()
        {
            _CALBEZA_User user = new _CALBEZA_User();
            user.Name = "Doe, Jane";
            // "Last, First" is split at the comma, and Name keeps the text as given.
            Assert.Equal("Jane|Doe|Doe, Jane", user.FirstName + "|" + user.LastName + "|" + user.Name);
            user.Name = "Mary Ann Smith";
            // Without a comma, the last word becomes LastName and the words before it FirstName.
            Assert.Equal("Mary Ann|Smith", user.FirstName + "|" + user.LastName);
            user.Name = "Cher";
            // A single word stays the whole name.
            Assert.Equal("Cher", user.Name);

            _calbezaUser twin = new _calbezaUser();
            twin.Salutation = "Dr.";
            twin.LastName = "Smith";
            // FullName(true) puts the salutation in front with single spaces, even with no first
            // name, and FullName() leaves the salutation out.
            Assert.Equal("Dr. Smith|Smith", twin.FullName(true) + "|" + twin.FullName());
            twin.FirstName = "Mary";
            Assert.Equal("Dr. Mary Smith", twin.FullName(true));
            twin.MetadataList = " 3, x,4 ";
            // The list is split at commas and trimmed, and x, which is not a number, is skipped.
            Assert.Equal(new[] { 3, 4 }, twin.GetMetadataIdList());

            _CALBEZA_Metadata metadata = new _CALBEZA_Metadata { MappedFieldName = "Dwx:IF1 | Philips:Department" };
            _calbezaMetadata metadataTwin = new _calbezaMetadata { MappedFieldName = metadata.MappedFieldName, AllowedValues = " 10, 20" };
            foreach (Func<string, string> mapped in new Func<string, string>[] { metadata.MappedFieldNameFor, metadataTwin.MappedFieldNameFor })
            {
                // Each "System:Field" entry, separated by |, answers for its own system, and a
                // system not named gives an empty string; both classes are held to the same rule.
                Assert.Equal(new[] { "IF1", "Department", "" }, new[] { mapped("Dwx"), mapped("Philips"), mapped("Other") });
            }
            metadata.MappedFieldName = metadataTwin.MappedFieldName = "Dwx:IF2";
            Assert.Equal(new[] { "IF2", "", "IF2", "" }, new[] { metadata.MappedFieldNameFor("Dwx"), metadata.MappedFieldNameFor("Philips"), metadataTwin.MappedFieldNameFor("Dwx"), metadataTwin.MappedFieldNameFor("Philips") });
            metadata.MappedFieldName = "IF2";
            // A name with no system prefix is returned for Philips too.
            Assert.Equal("IF2", metadata.MappedFieldNameFor("Philips"));
            // AllowedValues is split at commas and each value trimmed.
            Assert.Equal(new[] { "10", "20" }, metadataTwin.AllowedValuesList);
        }
    }
}
