/*
 * Drives the phone assistant end to end. Each test inserts users and writes a call script, one
 * call per line, where the port comes first and +N waits in milliseconds alternate with tones. It
 * then starts the card and polls the save folders until the expected number of files appear. After
 * a pause the card is closed, and the saved WAV files, their XML descriptors and the call logs are
 * checked. The other tests cover the card's start-up errors, the window's licence dialogs, the
 * tone map's shift layers, and loading an Author with its PIN check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class PhoneAssistantTests
    {
        /// <summary>
        /// This folder holds each test's script, logs, prompts and save folders, so files never mix
        /// between tests.
        /// </summary>
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// xUnit builds the class anew for every test, so this setup runs before each one.
        /// </summary>
        public PhoneAssistantTests()
        {
            Db.Create();
            Stub.Client();
        }

        /// <summary>
        /// Starts the card with the given call script and the number of licensed ports the test
        /// sets itself.
        /// </summary>
        private Synway StartCard(string script, int licensedChannels = 2)
        {
            File.WriteAllText(_Folder + "/calls.ini", script);
            Synway synway = new Synway();
            synway.LicensedChannels = licensedChannels;
            synway.ConfigFile = _Folder + "/calls.ini";
            synway.LogFolder = _Folder + "/log";
            synway.PromptFolder = _Folder + "/prompts";
            synway.SetupInfo = new _CALBEZA_CallAssistantSetup("");
            Assert.Equal(0, synway.Start());
            return synway;
        }

        private static void Stop(Synway synway)
        {
            synway.Close();
            // A fixed 300 ms pause follows Close before the test reads logs or files.
            Thread.Sleep(300);
        }

        private static bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            // The condition is polled every 100 ms until it holds or the time runs out, then
            // evaluated once more so the result reflects the state at the deadline. It may run
            // many times, and the first test relies on that to collect every port status it sees.
            while (!condition() && DateTime.UtcNow < end)
                Thread.Sleep(100);
            return condition();
        }

        /// <summary>
        /// Each author saves into the shared saved folder with one metadata field and status
        /// Available; the scripts dial 1234 as the PIN for users made with one argument.
        /// </summary>
        private int AddAuthor(string userId, string descriptorType, int metadataId)
        {
            _calbezaUser user = Stub.NewUser(userId);
            user.DescriptorType = descriptorType;
            user.AuthorSaveFolder = _Folder + "/saved";
            user.MetadataList = metadataId.ToString();
            user.AuthorSaveStatus = (int)_CALBEZA_Statuses.Available;
            return Stub.Insert(user);
        }

        private static int AddMetadata()
        {
            _calbezaMetadata metadata = new _calbezaMetadata();
            // The Guid keeps the name unique across runs, and the new row's Id is then found by
            // that name.
            metadata.Name = "Dept" + Guid.NewGuid().ToString("N");
            metadata.Value = "?";
            // Only 10 or 20 are allowed, exactly two characters long, and the mapping sends the
            // value to the DWx input field and to the Department field that the first test reads
            // back.
            metadata.AllowedValues = "10,20";
            metadata.MinLength = 2;
            metadata.MaxLength = 2;
            metadata.MappedFieldName = "Dwx:IF1|Philips:Department";
            Stub.Client().InsertMetadata(metadata);
            List<_calbezaMetadata> list = new List<_calbezaMetadata>();
            Stub.Client().GetMetadata("", "", ref list);
            return list.Single(m => m.Name == metadata.Name).Id;
        }

        [Fact]
        public void ScriptedCallsSaveEachDictationWithItsDescriptor()
        {
            int metadataId = AddMetadata();
            AddAuthor("7001", "CALBEZA", metadataId);
            AddAuthor("7002", "DWx", metadataId);
            AddAuthor("7003", "Philips", metadataId);
            // All three calls run on port 1, one after another, for authors 7002, 7003 and 7001,
            // each with a different descriptor type; port 0 stays idle.
            Synway synway = StartCard(
                "1: +700 7002# +700 1234# +700 20 +900 3 +1500 1 +700 0\n" +
                "1: +700 7003# +700 1234# +700 10 +900 3 +1500 1 +700 0\n" +
                // wrong PIN, right PIN, a refused value, record, play from the start, rewind, priority, save
                "1: +700 7001# +700 1111# +700 7001# +700 1234# +700 55 +700 10 +900 3 +2000 1 +700 7 +700 2 +2500 4 +700 * +700 0\n");
            // port0 collects every status of the idle port; port1 pairs each status with the
            // author id, so "Recording|7001" proves that author was recording.
            HashSet<string> port0 = new HashSet<string>(), port1 = new HashSet<string>();
            bool done = WaitFor(() =>
            {
                port0.Add(synway.GetPortInfo(0).StatusStr);
                port1.Add(synway.GetPortInfo(1).StatusStr + "|" + synway.GetPortInfo(1).Id);
                // Six files are three recordings and their three descriptors.
                return Directory.Exists(_Folder + "/saved") && Directory.GetFiles(_Folder + "/saved").Length == 6;
            }, 90);
            // The extra second lets the last call finish after its files appear.
            Thread.Sleep(1000);
            Stop(synway);
            // On timeout, the statuses seen on port 1 become the failure message.
            Assert.True(done, string.Join(",", port1));

            // The idle port may only ever show these three statuses.
            Assert.Subset(new HashSet<string> { "", "Initializing...", "Waiting for Call" }, port0);
            Assert.Contains("Recording|7001", port1);
            Assert.Contains("Recording|7003", port1);

            // Sorted names put the recordings in call order, which the three descriptor checks
            // below rely on.
            string[] wavs = Directory.GetFiles(_Folder + "/saved", "*.wav").OrderBy(f => f).ToArray();
            Assert.Equal(3, wavs.Length);
            foreach (string wav in wavs)
            {
                byte[] bytes = File.ReadAllBytes(wav);
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
                Assert.Equal(bytes.Length - 8, BitConverter.ToInt32(bytes, 4));
                // The checks expect format tag 7 (µ-law in the WAVE standard), one channel and
                // 8000 samples a second.
                Assert.Equal(new object[] { (short)7, (short)1, 8000 }, new object[] { BitConverter.ToInt16(bytes, 20), BitConverter.ToInt16(bytes, 22), BitConverter.ToInt32(bytes, 24) });
                // The data size sits at byte 54 and the samples start at 58, so the size must
                // equal the file length minus 58, just as the RIFF size at byte 4 equals the
                // length minus 8.
                Assert.Equal(bytes.Length - 58, BitConverter.ToInt32(bytes, 54));
                // At one byte per µ-law sample, 8000 to 24000 bytes is one to three seconds.
                Assert.InRange(bytes.Length - 58, 8000, 24000);
                // More than ten distinct byte values shows recorded sound rather than a constant
                // fill.
                Assert.True(bytes.Skip(58).Distinct().Count() > 10);
            }

            // The DWx descriptor replaces the .wav extension, while the other two append .xml to
            // the full name.
            _CALBEZA_DWxXmlFile dwx = new _CALBEZA_DWxXmlFile(Path.ChangeExtension(wavs[0], ".xml"));
            // The value 20 lands in InputField[1] through the mapping set in AddMetadata.
            Assert.Equal(new object[] { "7002", 60, "20" }, new object[] { dwx.AuthorId, dwx.Status, dwx.InputField[1].Value });
            _CALBEZA_PhilipsXmlFile philips = new _CALBEZA_PhilipsXmlFile(wavs[1] + ".xml");
            Assert.Equal(new object[] { "7003", "10" }, new object[] { philips.AuthorId, philips.Department });
            Assert.InRange(philips.DictationLength, 1000, 3000);
            _CALBEZA_Descriptor descriptor = new _CALBEZA_Descriptor(wavs[2] + ".xml");
            // Only the accepted 10 is kept in the metadata list; the refused 55 is dropped.
            Assert.Equal(new object[] { "7001", "Doe, Jane", _CALBEZA_Statuses.Available, 8, Path.GetFileName(wavs[2]), "10" },
                new object[] { descriptor.Author.Id, descriptor.Author.Name, descriptor.StatusEnum, descriptor.Priority, descriptor.Filename, descriptor.MetaDataList.Single().Value });
            // CallHistory masks each PIN as ****, records both metadata attempts, then lists the
            // raw tones that followed.
            Assert.Equal("[id:7001][pin:****][id:7001][pin:****][meta0:55][meta0:10]31724*0", descriptor.CallHistory);
        }
    
        [Fact]
        public void CallErrorsEndTheCallAndAHangUpWhileRecordingStillSaves()
        {
            _calbezaUser user = Stub.NewUser("7201");
            user.AuthorSaveFolder = _Folder + "/saved";
            Stub.Insert(user);
            user = Stub.NewUser("7202");
            user.AuthorSaveFolder = _Folder + "/saved2";
            user.DescriptorType = "DWx";
            Stub.Insert(user);
            Directory.CreateDirectory(_Folder + "/prompts/en");
            // A 40000-byte zero-filled prompt plays after the save, so the hang-up 600 ms later
            // comes while it is still playing.
            File.WriteAllBytes(_Folder + "/prompts/en/saved.wav", new byte[40000]);
            Synway synway = StartCard(
                // saving with nothing recorded fails inside the call, which still ends on the line
                "0: +700 7201# +700 1234# +700 0\n" +
                "0: +700 9999# +700 1234# +700 hangup\n" +
                "0: +700 7201# +700 1234# +900 3 +1500 hangup\n" +
                // a hang-up during the "saved" prompt
                "0: +700 7202# +700 1234# +900 3 +1500 0 +600 hangup\n");
            // The saved folder holds only the recording cut short by the hang-up and its
            // descriptor, because the first call has nothing to save and 9999 never authenticates.
            bool saved = WaitFor(() => Directory.Exists(_Folder + "/saved2") && Directory.GetFiles(_Folder + "/saved").Length == 2 && Directory.GetFiles(_Folder + "/saved2").Length == 2);
            Thread.Sleep(1000);
            Stop(synway);

            Assert.True(saved);
            string wav = Directory.GetFiles(_Folder + "/saved", "*.wav").Single();
            // 1.5 s of recording gives 8000 to 16000 data bytes.
            Assert.InRange(new FileInfo(wav).Length - 58, 8000, 16000);
            // The logs of every call are joined, so each message is found whichever call wrote it.
            string log = string.Join("\n", Directory.GetFiles(_Folder + "/log", "Synway_Call*").Select(File.ReadAllText));
            Assert.Contains("Authentication: Invalid ID!", log);
            Assert.Contains("Record stopping due to HANGUP.", log);
            Assert.Contains("Play Prompt List terminated by remote hangup.", log);
            Assert.DoesNotContain("Exception moving files", log);
        }

        [Fact]
        public void TwoPortsRecordAtTheSameTimeIntoTheirOwnDictations()
        {
            foreach (string id in new[] { "7401", "7402" })
            {
                _calbezaUser user = Stub.NewUser(id);
                user.AuthorSaveFolder = _Folder + "/saved" + id;
                Stub.Insert(user);
            }
            // Port 1 waits 2400 ms before recording and port 0 waits 900, so the two 3-second
            // recordings overlap but start apart.
            Synway synway = StartCard(
                "0: +700 7401# +700 1234# +900 3 +3000 0\n" +
                "1: +700 7402# +700 1234# +2400 3 +3000 0\n");
            bool saved = WaitFor(() => new[] { "7401", "7402" }.All(id => Directory.Exists(_Folder + "/saved" + id) && Directory.GetFiles(_Folder + "/saved" + id).Length == 2));
            Thread.Sleep(1000);
            Stop(synway);

            Assert.True(saved);
            foreach (string id in new[] { "7401", "7402" })
            {
                string wav = Directory.GetFiles(_Folder + "/saved" + id, "*.wav").Single();
                // Three seconds each gives 20000 to 28000 data bytes, and each descriptor names
                // its own author, so the ports kept separate dictations.
                Assert.InRange(new FileInfo(wav).Length - 58, 20000, 28000);
                Assert.Equal(id, new _CALBEZA_Descriptor(wav + ".xml").Author.Id);
            }
        }

        [Fact]
        public void SaveAndNewStartsAnotherDictationAndAKeyStopsThePlayback()
        {
            _calbezaUser user = Stub.NewUser("7501");
            user.AuthorSaveFolder = _Folder + "/saved";
            user.ToneMapName = "SaveAndNew" + Guid.NewGuid().ToString("N");
            Stub.Insert(user);
            // The tone map is read from a JSON file named after ToneMapName; the Guid keeps it
            // unique, and the file is deleted once the card stops.
            Directory.CreateDirectory(Db.Folder + "/LanvoDex");
            string toneMapFile = Db.Folder + "/LanvoDex/" + user.ToneMapName + ".json";
            // T0 saves and hangs up, T2 plays, T3 records, T5 saves and starts a new dictation,
            // and T7 goes to the start.
            File.WriteAllText(toneMapFile, "{\"ToneMap\":{\"Main\":{\"T0\":\"SaveAndHangup\",\"T2\":\"Play\",\"T3\":\"Record\",\"T5\":\"SaveAndNew\",\"T7\":\"GotoStart\"}}}");
            Synway synway = StartCard(
                // record 5 s, play it from the start and stop at 0.5 s by recording 1 s there; save and
                // start a new dictation of 1.5 s
                "0: +700 7501# +700 1234# +900 3 +5000 7 +700 2 +500 3 +1000 5 +1500 3 +1500 0\n");
            bool saved = WaitFor(() => Directory.Exists(_Folder + "/saved") && Directory.GetFiles(_Folder + "/saved").Length == 4);
            Thread.Sleep(1000);
            Stop(synway);
            File.Delete(toneMapFile);

            Assert.True(saved);
            string[] wavs = Directory.GetFiles(_Folder + "/saved", "*.wav").OrderBy(f => f).ToArray();
            // The first dictation is about 1.5 s, half a second kept plus one second recorded
            // over, far below the five seconds first recorded; the second is its own 1.5 s.
            Assert.InRange(new FileInfo(wavs[0]).Length - 58, 9000, 16000);
            Assert.InRange(new FileInfo(wavs[1]).Length - 58, 9000, 16000);
        }

        [Fact]
        public void TheCardStartsOnlyWithLicensedPortsAndItsScript()
        {
            Synway synway = new Synway();
            synway.LogFolder = _Folder;
            synway.ConfigFile = _Folder + "/none.ini";
            // Without licensed ports, Start fails before any hardware step; with one port it
            // reaches hardware initialization and fails there, and Play then fails as well.
            Assert.Equal(-1, synway.Start());
            Assert.Equal("No licensed ports!", synway.LastErrorStr);
            synway.LicensedChannels = 1;
            Assert.Equal(-1, synway.Start());
            Assert.Equal("Hardware Initialization Failed: <Is Synway installed?>", synway.LastErrorStr);
            Assert.False(synway.SynwayLoaded);
            Assert.NotEqual(0, synway.Play(""));
            Assert.StartsWith("Play Failed", synway.LastErrorStr);
        }

        [Fact]
        public void TheWindowStartsBehindTheLicenceAndItsDialogsStoreAndShowTheKey()
        {
            // The licence server setting is changed before the window opens, and the window's
            // status then reports the licence as refused.
            new _CALBEZA().SetStringSetting(10, "", "LicenseServer", "http://localhost:8080/v1/license");
            Synway_HMP_Tester.Form1 form = Ui.Run(() => { Synway_HMP_Tester.Form1 f = new Synway_HMP_Tester.Form1(); f.Show(); return f; });
            string started = Ui.Run(() => Ui.Find<Label>(form, "labelStatus").Text);

            // Each dialog's handler is set up before the menu click that opens it, and the key is
            // typed with spaces around it.
            Ui.Answer("FormLicense", dialog =>
            {
                Ui.Find<TextBox>(dialog, "textBoxLicenseKey").Text = " KEY-1 ";
                Ui.Find<Button>(dialog, "buttonOk").PerformClick();
            });
            Ui.Run(() => form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "License").PerformClick());
            string about = null;
            Ui.Answer("FormAbout", dialog =>
            {
                about = Ui.Find<Label>(dialog, "txtKey").Text + "|" + Ui.Find<PictureBox>(dialog, "pictureBoxInvalid").Visible + "|" + Ui.Find<PictureBox>(dialog, "pictureBoxValid").Visible;
                dialog.Close();
            });
            Ui.Run(() => form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "About").PerformClick());
            int ports = Ui.Run(() => Ui.Find<ListView>(form, "listViewPorts").Items.Count);
            Ui.Run(() => form.Close());

            Assert.Equal("License: License refused.   Card: No licensed ports!", started);
            // The stored key has been trimmed.
            Assert.Equal("KEY-1", new _CALBEZA().GetStringSetting(10, "LicenseKey"));
            // The About dialog shows the key, with the invalid picture visible and the valid one
            // hidden.
            Assert.Equal("KEY-1|True|False", about);
            // With the licence refused, no ports are listed.
            Assert.Equal(0, ports);
        }

        [Fact]
        public void ToneMapReadsEachShiftLayerForOneTone()
        {
            ToneMap map = new ToneMap();
            // Main maps T1 to Record, # to Shift1 and * to Shift2; Shift1 maps T1 to PriHigh, and
            // Shift2 maps T1 to PriNormal and * to itself.
            map.Load("{\"ToneMap\":{\"Main\":{\"T1\":\"Record\",\"Star\":\"Shift2\",\"Pound\":\"Shift1\"},\"Shift1\":{\"T1\":\"PriHigh\"},\"Shift2\":{\"Star\":\"Shift2\",\"T1\":\"PriNormal\"}}}");
            string[] tones = { "1", "#", "1", "1", "*", "*", "1", "1", "#", "2", "1", "a" };
            // Trace: 1 Record; # Shift1; 1 PriHigh, then back to Main; 1 Record; * Shift2; * stays
            // on Shift2; 1 PriNormal; 1 Record; # Shift1; 2 has no mapping there and gives
            // Unknown, but Shift1 stays active, so 1 gives PriHigh; a is Unknown.
            Cmd[] expected = { Cmd.Record, Cmd.Shift1, Cmd.PriHigh, Cmd.Record, Cmd.Shift2, Cmd.Shift2, Cmd.PriNormal, Cmd.Record, Cmd.Shift1, Cmd.Unknown, Cmd.PriHigh, Cmd.Unknown };
            Assert.Equal(expected, tones.Select(map.GetCmd).ToArray());
            // History keeps every tone in order, including shifts and unknown tones.
            Assert.Equal("1#11**11#21a", map.History);

            // Text that is not JSON leaves no mapping, so the tone gives Unknown.
            map.Load("not json");
            Assert.Equal(Cmd.Unknown, map.GetCmd("1"));
        }

        [Fact]
        public void AuthorLoadsTheUserItsToneMapAndMetadataAndChecksThePin()
        {
            int metadataId = AddMetadata();
            _calbezaUser user = Stub.NewUser("7301", "2468");
            user.ToneMapName = "Left" + metadataId;
            // 99999 names no metadata, so it is dropped from the list.
            user.MetadataList = metadataId + ",99999";
            user.DescriptorType = "dataworxs";
            Stub.Insert(user);
            string toneMapFile = Db.Folder + "/LanvoDex/" + user.ToneMapName + ".json";
            Directory.CreateDirectory(Db.Folder + "/LanvoDex");
            File.WriteAllText(toneMapFile, "{\"ToneMap\":{\"Main\":{\"T0\":\"Record\"}}}");

            Author author = new Author();
            Assert.Equal(0, author.Initialize("", "7301"));
            // The file is deleted before GetCmd, so the map must already have been loaded by
            // Initialize.
            File.Delete(toneMapFile);
            Assert.Equal(Cmd.Record, author.ToneMap.GetCmd("0"));
            Assert.Equal(metadataId, author.MetadataList.Single().Id);
            // The descriptor type "dataworxs" is taken as DWx.
            Assert.Equal(_CALBEZA_DescriptorTypes.DWx, author.DescriptorType);
            Assert.Equal(Db.Folder + "/LanvoDex/Dictations/Saved", author.SaveFolder().Replace('\\', '/'));
            Assert.False(author.Authenticate("1234"));
            Assert.True(author.Authenticate("2468"));

            Author stranger = new Author();
            // An unknown id returns -1, leaves the author not Valid, and refuses any PIN.
            Assert.Equal(-1, stranger.Initialize("", "no-such-id"));
            Assert.False(stranger.Valid);
            Assert.False(stranger.Authenticate(""));
        }
    }
}
