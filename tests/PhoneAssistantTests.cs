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
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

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
            synway.SetupInfo = new _welraNoSetup("");
            Assert.Equal(0, synway.Start());
            return synway;
        }

        private static void Stop(Synway synway)
        {
            synway.Close();
            Thread.Sleep(300);
        }

        private static bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
                Thread.Sleep(100);
            return condition();
        }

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
            metadata.Name = "Dept" + Guid.NewGuid().ToString("N");
            metadata.Value = "?";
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
            Synway synway = StartCard(
                "1: +700 7002# +700 1234# +700 20 +900 3 +1500 1 +700 0\n" +
                "1: +700 7003# +700 1234# +700 10 +900 3 +1500 1 +700 0\n" +
                // wrong PIN, right PIN, a refused value, record, play from the start, rewind, priority, save
                "1: +700 7001# +700 1111# +700 7001# +700 1234# +700 55 +700 10 +900 3 +2000 1 +700 7 +700 2 +2500 4 +700 * +700 0\n");
            HashSet<string> port0 = new HashSet<string>(), port1 = new HashSet<string>();
            bool done = WaitFor(() =>
            {
                port0.Add(synway.GetPortInfo(0).StatusStr);
                port1.Add(synway.GetPortInfo(1).StatusStr + "|" + synway.GetPortInfo(1).Id);
                return Directory.Exists(_Folder + "/saved") && Directory.GetFiles(_Folder + "/saved").Length == 6;
            }, 90);
            Thread.Sleep(1000);
            Stop(synway);
            Assert.True(done, string.Join(",", port1));

            Assert.Subset(new HashSet<string> { "Initializing...", "Waiting for Call" }, port0);
            Assert.Contains("Recording|7001", port1);
            Assert.Contains("Recording|7003", port1);

            string[] wavs = Directory.GetFiles(_Folder + "/saved", "*.wav").OrderBy(f => f).ToArray();
            Assert.Equal(3, wavs.Length);
            foreach (string wav in wavs)
            {
                byte[] bytes = File.ReadAllBytes(wav);
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
                Assert.Equal(bytes.Length - 8, BitConverter.ToInt32(bytes, 4));
                Assert.Equal(new object[] { (short)7, (short)1, 8000 }, new object[] { BitConverter.ToInt16(bytes, 20), BitConverter.ToInt16(bytes, 22), BitConverter.ToInt32(bytes, 24) });
                Assert.Equal(bytes.Length - 58, BitConverter.ToInt32(bytes, 54));
                Assert.InRange(bytes.Length - 58, 8000, 24000);
                Assert.True(bytes.Skip(58).Distinct().Count() > 10);
            }

            _CALBEZA_DWxXmlFile dwx = new _CALBEZA_DWxXmlFile(Path.ChangeExtension(wavs[0], ".xml"));
            Assert.Equal(new object[] { "7002", 60, "20" }, new object[] { dwx.AuthorId, dwx.Status, dwx.InputField[1].Value });
            _CALBEZA_PhilipsXmlFile philips = new _CALBEZA_PhilipsXmlFile(wavs[1] + ".xml");
            Assert.Equal(new object[] { "7003", "10" }, new object[] { philips.AuthorId, philips.Department });
            Assert.InRange(philips.DictationLength, 1000, 3000);
            _CALBEZA_Descriptor descriptor = new _CALBEZA_Descriptor(wavs[2] + ".xml");
            Assert.Equal(new object[] { "7001", "Doe, Jane", _CALBEZA_Statuses.Available, 8, Path.GetFileName(wavs[2]), "10" },
                new object[] { descriptor.Author.Id, descriptor.Author.Name, descriptor.StatusEnum, descriptor.Priority, descriptor.Filename, descriptor.MetaDataList.Single().Value });
            Assert.Equal("[id:7001][pin:****][id:7001][pin:****][meta0:55][meta0:10]31724*0", descriptor.CallHistory);
        }
    }
}
