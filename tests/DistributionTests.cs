/*
 * Checks that distribution definitions persist through XML. A seed file is opened and one
 * definition of each listed type, with its own settings filled in, is added and written back. A
 * fresh instance then reopens the file, and every stored field is compared as joined text. The
 * reloaded instance then runs update and delete, and writes a partial second file from a list of
 * names. That file is reopened to see which definitions it holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class DistributionTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each fact gets its own temp
        /// directory and fixed names like d.xml cannot collide.
        /// </summary>
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Description is derived from the name, e.g. "copy" gets "to copy", so each entry carries
        /// a distinct description through the round trip.
        /// </summary>
        private static _CALBEZA_DistributionDefinition Definition(string name, DistributionType type)
        {
            _CALBEZA_DistributionDefinition defn = new _CALBEZA_DistributionDefinition();
            defn.Name = name;
            defn.Type = type;
            defn.Enabled = true;
            defn.Description = "to " + name;
            return defn;
        }

        // Every field the file holds, as text, for comparing two definitions.
        private static string Fields(_CALBEZA_DistributionDefinition d)
        {
            // The speech-recognition settings carry their own EmailValues, separate from the email
            // distribution's. Only the subset listed for them is compared. Joining with "|" means
            // any one differing field makes the whole string differ.
            EmailValues e = d.DistributionEmail.EmailValues, s = d.DistributionSpeechRec.EmailValues;
            return string.Join("|", new object[] { d.Name, d.Type, d.Enabled, d.Description,
                d.DistributionCopy.DestinationFolderUnsubstituted, d.DistributionCopy.FilenameMask, d.DistributionCopy.Zipped, d.DistributionCopy.ZipPassword, d.DistributionCopy.ZipEncryption,
                d.DistributionMove.DestinationFolderUnsubstituted, d.DistributionMove.Zipped,
                d.DistributionDropbox.DestinationFolderUnsubstituted, d.DistributionDropbox.AccessToken, d.DistributionDropbox.AccountName,
                d.DistributionAmazon.Service, d.DistributionAmazon.BucketName, d.DistributionAmazon.SubDirUnsubstituted, d.DistributionAmazon.EndPoint, d.DistributionAmazon.AccessKey, d.DistributionAmazon.SecretKey, d.DistributionAmazon.ProfileName, d.DistributionAmazon.ZipEncryption,
                d.DistributionGoogle.BucketName, d.DistributionGoogle.SubDirUnsubstituted, d.DistributionGoogle.FilenameMask,
                d.DistributionPost.DestinationFolderUnsubstituted, d.DistributionPost.Url, d.DistributionPost.AccountName,
                d.DistributionSpeechRec.Type, d.DistributionSpeechRec.Url, d.DistributionSpeechRec.Username, d.DistributionSpeechRec.Password, d.DistributionSpeechRec.EmailTranscript, d.DistributionSpeechRec.WriteTranscriptFile,
                s.Server, s.Port, s.IsHtml, s.Subject, s.ToAddress, s.AuthenticationRequired, s.Username,
                d.DistributionEmail.FilenameMask, d.DistributionEmail.Zipped, e.Server, e.Port, e.IsHtml, e.Subject, e.Body, e.ToAddress, e.CcAddress, e.BccAddress, e.FromAddress, e.Domain, e.AuthenticationRequired, e.Username, e.Password });
        }

        [Fact]
        public void DefinitionsOfEveryTypeWriteAndReadBackTheSame()
        {
            // The seed holds a Distribution element with only a Name attribute. The test expects
            // Open to succeed yet list no definitions from it.
            File.WriteAllText(_Folder + "/d.xml", "<?xml version=\"1.0\"?><_CALBEZA_Software><Distribution Name=\"Office\" /></_CALBEZA_Software>");
            _CALBEZA_DistributionDefinitions definitions = new _CALBEZA_DistributionDefinitions();
            Assert.Equal(_CALBEZA.Result.OK, definitions.Open(_Folder + "/d.xml"));
            Assert.Empty(definitions.GetListOfDefinitions());

            var copy = Definition("copy", DistributionType.Copy);
            // The "<programdata>" token is kept as written here and only expanded by
            // DestinationFolder(), which is checked after reload against the common application
            // data folder.
            copy.DistributionCopy.DestinationFolderUnsubstituted = @"<programdata>\Out";
            copy.DistributionCopy.FilenameMask = "<fn>-<yyyymmdd><fe>";
            copy.DistributionCopy.Zipped = true;
            copy.DistributionCopy.ZipPassword = "pw";
            copy.DistributionCopy.ZipEncryption = 3;
            var move = Definition("move", DistributionType.Move);
            move.DistributionMove.DestinationFolderUnsubstituted = "/srv/in";
            var dropbox = Definition("dropbox", DistributionType.Dropbox);
            dropbox.DistributionDropbox.AccessToken = "tok";
            dropbox.DistributionDropbox.AccountName = "office";
            dropbox.DistributionDropbox.DestinationFolderUnsubstituted = "/Dictations";
            var amazon = Definition("amazon", DistributionType.Amazon);
            amazon.DistributionAmazon.BucketName = "bucket";
            amazon.DistributionAmazon.SubDirUnsubstituted = "<yyyy-mm-dd>";
            amazon.DistributionAmazon.EndPoint = "EUWest1";
            amazon.DistributionAmazon.AccessKey = "AK";
            amazon.DistributionAmazon.SecretKey = "SK";
            amazon.DistributionAmazon.ProfileName = "p";
            amazon.DistributionAmazon.ZipEncryption = 2;
            var google = Definition("google", DistributionType.Google);
            google.DistributionGoogle.BucketName = "gb";
            google.DistributionGoogle.SubDirUnsubstituted = "sub";
            var post = Definition("post", DistributionType.Post);
            // The '&' in the query string must be escaped in XML, so this checks escaping survives
            // the write and read.
            post.DistributionPost.Url = "http://localhost/upload?client=7&token=abc";
            post.DistributionPost.AccountName = "acct";
            var speech = Definition("speech", DistributionType.SpeechRec);
            speech.DistributionSpeechRec.Url = "http://localhost/sr";
            speech.DistributionSpeechRec.Username = "u";
            speech.DistributionSpeechRec.Password = "p";
            speech.DistributionSpeechRec.EmailTranscript = true;
            speech.DistributionSpeechRec.EmailValues.Server = "mail";
            speech.DistributionSpeechRec.EmailValues.Port = 587;
            speech.DistributionSpeechRec.EmailValues.Subject = "Transcript";
            speech.DistributionSpeechRec.EmailValues.ToAddress = "a@b";
            speech.DistributionSpeechRec.EmailValues.AuthenticationRequired = true;
            speech.DistributionSpeechRec.EmailValues.Username = "mu";
            var email = Definition("email", DistributionType.Email);
            // A non-ASCII letter and an apostrophe check that text encoding survives the round
            // trip.
            email.Description = "Zoë's queue";
            EmailValues values = email.DistributionEmail.EmailValues;
            values.Server = "smtp";
            values.Port = 2525;
            values.IsHtml = true;
            values.Subject = "New dictation";
            values.Body = "See attached";
            values.ToAddress = "to@x";
            values.CcAddress = "cc@x";
            values.BccAddress = "bcc@x";
            values.FromAddress = "Dictation <from@x>";
            values.Domain = "x";
            values.AuthenticationRequired = true;
            values.Username = "eu";
            values.Password = "ep";
            email.DistributionEmail.FilenameMask = "<fn><fe>";
            email.DistributionEmail.Zipped = true;
            var nil = Definition("nil", DistributionType.Nil);
            var delete = Definition("delete", DistributionType.Delete);
            // Disabled on purpose, so that a false Enabled value is also shown to persist.
            delete.Enabled = false;
            // List order matters: the comparison after reload expects GetListOfDefinitions to
            // return definitions in the order they were added.
            var all = new List<_CALBEZA_DistributionDefinition> { copy, move, dropbox, amazon, google, post, speech, email, nil, delete };
            foreach (var defn in all)
                Assert.Equal(_CALBEZA.Result.OK, definitions.AddDefinition(defn));
            // With no arguments the write goes back to the opened path, since the fresh instance
            // below reads d.xml.
            Assert.Equal(_CALBEZA.Result.OK, definitions.WriteXml());

            _CALBEZA_DistributionDefinitions read = new _CALBEZA_DistributionDefinitions();
            Assert.Equal(_CALBEZA.Result.OK, read.Open(_Folder + "/d.xml"));
            Assert.True(read.Initialized);
            // Compares arrays of field strings position by position, so both every value and the
            // order of definitions must survive.
            Assert.Equal(all.Select(Fields).ToArray(), read.GetListOfDefinitions().Select(Fields).ToArray());
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Out", read.GetDefinitionByName("copy").DistributionCopy.DestinationFolder());

            // Same name with a different type; the partial file later lists "copy:Move", showing
            // the update replaced the entry by name.
            var changed = Definition("copy", DistributionType.Move);
            Assert.Equal(_CALBEZA.Result.OK, read.UpdateDefinition("copy", changed));
            // Unknown names give Undefined, both for updating "none" and for deleting "email" a
            // second time.
            Assert.Equal(_CALBEZA.Result.Undefined, read.UpdateDefinition("none", changed));
            Assert.Equal(_CALBEZA.Result.OK, read.DeleteDefinition("email"));
            Assert.Equal(_CALBEZA.Result.Undefined, read.DeleteDefinition("email"));
            Assert.Null(read.GetDefinitionByName("email"));
            // "missing" is not a defined name, yet the write still returns OK. Only the two
            // existing names end up in the file, in the requested order.
            Assert.Equal(_CALBEZA.Result.OK, read.WriteXml(new List<string> { "copy", "nil", "missing" }, _Folder + "/part.xml"));

            // Opening a second file on the same instance replaces its contents: only the two
            // written definitions are listed afterwards.
            Assert.Equal(_CALBEZA.Result.OK, read.Open(_Folder + "/part.xml"));
            Assert.Equal(new[] { "copy:Move", "nil:Nil" }, read.GetListOfDefinitions().Select(d => d.Name + ":" + d.Type).ToArray());
            // A file that does not exist gives Exception, not Undefined.
            Assert.Equal(_CALBEZA.Result.Exception, read.Open(_Folder + "/none.xml"));
        }
    }
}
