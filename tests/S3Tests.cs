/*
 * Checks the AWS wrapper's uploads and listings against a local S3 server run by the class
 * fixture. Before the tests, the fixture writes a credentials file, points the SDK at the server
 * through environment variables and creates the dictation bucket. Each test builds a client with
 * the same profile and region, and failures are read from LastError and LastErrorStr.
 */
using System;
using System.IO;
using System.Net;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs against moto's S3 server on loopback: the SDK finds it through AWS_ENDPOINT_URL_S3 and
    /// the profile through AWS_SHARED_CREDENTIALS_FILE.
    /// </summary>
    public class S3Tests : IClassFixture<S3Tests.S3Server>
    {
        public class S3Server : LoopbackServer
        {
            public S3Server() : base("moto_server", "-p {0}")
            {
                string credentials = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".credentials");
                File.WriteAllText(credentials, "[calbeza]\naws_access_key_id = office\naws_secret_access_key = secret\n");
                // Both variables are set for the whole process before any client is made.
                Environment.SetEnvironmentVariable("AWS_SHARED_CREDENTIALS_FILE", credentials);
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", Url);
                // A PUT on the bucket path creates the dictation bucket that the upload test uses.
                new WebClient().UploadString(Url + "/dictation", "PUT", "");
            }

            public string Url { get { return "http://127.0.0.1:" + Port; } }
        }

        private readonly string _File = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");

        public S3Tests(S3Server server)
        {
            // Each test instance writes its own uniquely named file to upload.
            File.WriteAllText(_File, "wave data");
        }

        private static _CALBEZA_AWS Client()
        {
            _CALBEZA_AWS aws = new _CALBEZA_AWS();
            aws.ProfileName = "calbeza";
            aws.EndPoint = "EUWest2";
            return aws;
        }

        [Fact]
        public void FilesAreUploadedThenListedWithAndWithoutASubFolder()
        {
            _CALBEZA_AWS aws = Client();
            // An empty subfolder puts the object at the bucket root, and "Smith" and "Smithers"
            // become key prefixes ending in a slash; a root object also named "Smith" sits beside
            // that folder.
            Assert.Equal(_CALBEZA.Result.OK, aws.SendFileToS3(_File, "dictation", "", "job1.wav"));
            Assert.Equal(_CALBEZA.Result.OK, aws.SendFileToS3(_File, "dictation", "Smith", "job2.wav"));
            Assert.Equal(_CALBEZA.Result.OK, aws.SendFileToS3(_File, "dictation", "Smithers", "job3.wav"));
            Assert.Equal(_CALBEZA.Result.OK, aws.SendFileToS3(_File, "dictation", "", "Smith"));
            using (var s3 = new Amazon.S3.AmazonS3Client(new Amazon.Runtime.StoredProfileAWSCredentials("calbeza"), Amazon.RegionEndpoint.EUWest2))
            using (var stored = new StreamReader(s3.GetObject("dictation", "Smith/job2.wav").ResponseStream))
                Assert.Equal("wave data", stored.ReadToEnd());

            // The full listing is every key, in ordinal order.
            Assert.Equal(new[] { "Smith", "Smith/job2.wav", "Smithers/job3.wav", "job1.wav" }, aws.GetFileListFromS3("dictation", "", ""));
            // Listing folder Smith returns only job2.wav, without its prefix; neither
            // Smithers/job3.wav nor the root object named Smith matches.
            Assert.Equal(new[] { "job2.wav" }, aws.GetFileListFromS3("dictation", "Smith", ""));
            Assert.Equal(_CALBEZA.Result.OK, aws.LastError);
        }

        [Fact]
        public void AMissingBucketGivesAnException()
        {
            _CALBEZA_AWS aws = Client();
            // A missing bucket gives an empty list, not an exception, and the service's message
            // goes to LastErrorStr.
            Assert.Empty(aws.GetFileListFromS3("no-such-bucket", "", ""));
            Assert.Equal(_CALBEZA.Result.Exception, aws.LastError);
            Assert.Equal("The specified bucket does not exist", aws.LastErrorStr);

            Assert.Equal(_CALBEZA.Result.Exception, aws.SendFileToS3(_File, "no-such-bucket", "", "job1.wav"));
            Assert.Equal("The specified bucket does not exist", aws.LastErrorStr);
        }
    }
}
