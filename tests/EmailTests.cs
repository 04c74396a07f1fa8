/*
 * Sends mail through _CALBEZA_Email to a local SMTP server. That server is a python script process
 * started once for the class, and it stores each received message as a file under the "new" folder
 * of a temp mailbox. Each test finds its message by a unique subject line. It then checks headers,
 * recipients, HTML body and attachments, as well as authentication failure. It also checks the
 * results for missing settings, an unreachable port, a missing attachment and an unsupported send
 * type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    /// <summary>
    /// IClassFixture shares one SmtpServer across all tests here, so the mailbox collects messages
    /// from every test and subjects must stay distinct.
    /// </summary>
    public class EmailTests : IClassFixture<EmailTests.SmtpServer>
    {
        public class SmtpServer : LoopbackServer
        {
            /// <summary>
            /// Static so Received can read the mailbox without a fixture instance; one mailbox per
            /// test run.
            /// </summary>
            public static readonly string Mailbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            public SmtpServer() : base("/usr/bin/python3", "\"" + Path.Combine(Db.Repo, "tests/smtp_server.py") + "\" " + Mailbox + " {0}") { }
        }

        private readonly SmtpServer _Server;
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public EmailTests(SmtpServer server)
        {
            _Server = server;
        }

        /// <summary>
        /// Baseline with every required field filled and the fixture's port; tests override or
        /// blank single fields from here.
        /// </summary>
        private EmailValues Values(string subject)
        {
            EmailValues values = new EmailValues();
            values.Server = "localhost";
            values.Port = _Server.Port;
            values.FromAddress = "office@example.org";
            values.ToAddress = "author@example.org";
            values.Subject = subject;
            values.Body = "Dictation attached.";
            return values;
        }

        private static string Received(string subject)
        {
            // Single throws on zero or several matches, so each subject must be delivered exactly
            // once. Requiring "\n" after the subject stops "Job 1" matching a subject such as "Job
            // 10".
            return Directory.GetFiles(Path.Combine(SmtpServer.Mailbox, "new")).Select(File.ReadAllText).Single(m => m.Contains("Subject: " + subject + "\n"));
        }

        private string Attachment(string name, string text)
        {
            string path = Path.Combine(_Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SendDeliversAddressesAttachmentsAndHtml()
        {
            EmailValues values = Values("Job 1");
            // Semicolon and comma separators are both given; the To header is expected with ", "
            // between addresses.
            values.ToAddress = "a@example.org;b@example.org";
            values.CcAddress = "c@example.org";
            values.BccAddress = "d@example.org,e@example.org";
            values.Body = "<b>Dictation</b>";
            values.IsHtml = true;
            _CALBEZA_Email email = new _CALBEZA_Email(values);
            email.FileToAttach = Attachment("job1.wav", "wave");
            email.FilesToAttachList = new List<string> { Attachment("job1.xml", "descriptor"), Attachment("job1.txt", "notes") };

            Assert.Equal(_CALBEZA.Result.OK, email.Send());

            string message = Received("Job 1");
            Assert.Contains("From: office@example.org\n", message);
            Assert.Contains("To: a@example.org, b@example.org\n", message);
            Assert.Contains("Cc: c@example.org\n", message);
            Assert.DoesNotContain("Bcc:", message);
            // Bcc addresses are absent from the headers yet expected among the five envelope
            // recipients the server records.
            Assert.Contains("X-RcptTo: a@example.org, b@example.org, c@example.org, d@example.org, e@example.org\n", message);
            Assert.Contains("content-type: text/html", message);
            Assert.Contains("<b>Dictation</b>", message);
            foreach (string text in new[] { "wave", "descriptor", "notes" })
                Assert.Contains(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(text)), message);
            // FileToAttach is expected first, followed by FilesToAttachList in list order.
            Assert.Equal(new[] { "job1.wav", "job1.xml", "job1.txt" },
                System.Text.RegularExpressions.Regex.Matches(message, "filename=(\\S+)").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void AuthenticationSendsTheUsernameAndPassword()
        {
            EmailValues values = Values("Job 2");
            values.AuthenticationRequired = true;
            values.Username = "user";
            values.Password = "wrong";
            _CALBEZA_Email email = new _CALBEZA_Email(values);

            Assert.Equal(_CALBEZA.Result.Exception, email.Send());
            // A wrong password gives Exception, with the SMTP 535 reply code carried in
            // LastResultStr.
            Assert.Contains("535", email.LastResultStr);

            values.Password = "secret";
            // Only the password on the same values object changes, and the second Send is expected
            // to succeed.
            Assert.Equal(_CALBEZA.Result.OK, email.Send());
            Assert.Contains("Dictation attached.", Received("Job 2"));
        }

        [Fact]
        public void MissingValuesAnAbsentServerAndOutlookAreErrors()
        {
            // Each action blanks one required field on fresh values, so exactly one is missing per
            // send and each gives Incomplete.
            foreach (Action<EmailValues> blank in new Action<EmailValues>[] { v => v.Server = "", v => v.ToAddress = "", v => v.FromAddress = "" })
            {
                EmailValues values = Values("Never");
                blank(values);
                Assert.Equal(_CALBEZA.Result.Incomplete, new _CALBEZA_Email(values).Send());
            }

            EmailValues down = Values("Never");
            // No server listens on this port, so the connection fails with Exception and a
            // non-empty message.
            down.Port = LoopbackServer.FreePort();
            _CALBEZA_Email email = new _CALBEZA_Email(down);
            Assert.Equal(_CALBEZA.Result.Exception, email.Send());
            Assert.NotEqual("", email.LastResultStr);

            _CALBEZA_Email missingFile = new _CALBEZA_Email(Values("Never"));
            // A nonexistent attachment path makes Send fail with Exception rather than sending
            // without it.
            missingFile.FileToAttach = Path.Combine(_Folder, "missing.wav");
            Assert.Equal(_CALBEZA.Result.Exception, missingFile.Send());

            Assert.Equal(_CALBEZA.Result.NotImplemented, new _CALBEZA_Email(Values("Never")).Send(EmailType.Outlook));
        }
    }
}
