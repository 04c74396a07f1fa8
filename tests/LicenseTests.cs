/*
 * Checks licence validation in two settings. In one, the server at the default localhost URL
 * refuses. In the other, no server answers and Validate falls back on a stored token and its
 * expiry. It also checks the encoded round trip of token and expiry and the encrypted key file
 * written by SaveLicenseValues.
 */
using System;
using System.IO;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// Each test builds its own licence, with Stub.Client() called first, a fixed app code,
        /// version "1.0" and key.
        /// </summary>
        private static _CALBEZA_License License(string server = "http://localhost:8080/v1/license")
        {
            Stub.Client();
            _CALBEZA_License license = new _CALBEZA_License((int)_CALBEZA.AppCode.CallAssistant, "1.0");
            license.Server = server;
            license.Key = "KEY-1";
            return license;
        }

        [Fact]
        public void TheLicenceServerRefusesValidateReleaseAndFeatures()
        {
            _CALBEZA_License license = License();
            license.Expires = "2099-01-01 00:00:00";

            // A refusal gives Error, leaves Valid false and clears an Expires value set
            // beforehand; Release is refused the same way.
            Assert.Equal(_CALBEZA.Result.Error, license.Validate());
            Assert.Equal("License refused.", license.LastErrorStr);
            Assert.False(license.Valid);
            Assert.Equal("", license.Expires);
            Assert.Equal(_CALBEZA.Result.Error, license.Release());
            Assert.Equal("License refused.", license.LastErrorStr);
            // After refusal, GetLicenseFeature is expected to return the default passed in, both
            // for int and bool.
            Assert.Equal(4, license.GetLicenseFeature(license.Id, 1, 4));
            Assert.True(license.GetLicenseFeature(license.Id, 2, true));
        }

        [Fact]
        public void WithNoServerValidateFallsBackOnTheTokenAndItsExpiry()
        {
            _CALBEZA_License license = License("http://localhost:" + LoopbackServer.FreePort() + "/v1/license");
            Assert.Equal(_CALBEZA.Result.Error, license.Validate());
            Assert.Equal("No response from server!", license.LastErrorStr);

            license.Token = "token";
            license.Expires = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
            // A token with an expiry a day ahead makes Validate return OK without an answer, yet
            // Valid stays false.
            Assert.Equal(_CALBEZA.Result.OK, license.Validate());
            Assert.False(license.Valid);

            // A past date, an empty string and unparseable text are all treated as an expired
            // token.
            foreach (string expires in new[] { DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), "", "tomorrow" })
            {
                license.Expires = expires;
                Assert.Equal(_CALBEZA.Result.Error, license.Validate());
                Assert.Equal("No response from server and token has expired.", license.LastErrorStr);
            }
        }

        [Fact]
        public void TheTokenAndExpiryRoundTripEncrypted()
        {
            _CALBEZA_License license = License();
            license.Token = "token-1";
            license.Expires = "2030-01-31 12:00:00";
            string encoded = license.GetTokenAndExpires();
            // The encoded string must not contain the token as plain text.
            Assert.DoesNotContain("token-1", encoded);

            _CALBEZA_License read = License();
            read.SetTokenAndExpires(encoded);
            Assert.Equal(new[] { "token-1", "2030-01-31 12:00:00" }, new[] { read.Token, read.Expires });
            read.SetTokenAndExpires("not encoded");
            // Input that cannot be decoded leaves the earlier token in place.
            Assert.Equal("token-1", read.Token);
        }

        [Fact]
        public void SaveLicenseValuesWritesTheKeysFileEncrypted()
        {
            _CALBEZA_License license = License();
            license.Key = "";
            // An empty Key gives Incomplete before anything is written.
            Assert.Equal(_CALBEZA.Result.Incomplete, license.SaveLicenseValues(new _CALBEZA_LicenseValues("KEY-2")));

            license.Key = "KEY-2";
            string file = Path.Combine(Db.Folder, "KEY-2.lic");
            // Deleting first ensures the checks read a file this call wrote.
            File.Delete(file);
            Assert.Equal(_CALBEZA.Result.OK, license.SaveLicenseValues(new _CALBEZA_LicenseValues("KEY-2")));
            byte[] bytes = File.ReadAllBytes(file);
            // The file is expected to be whole 16-byte blocks with no readable key text.
            Assert.Equal(0, bytes.Length % 16);
            Assert.DoesNotContain("KEY-2", System.Text.Encoding.ASCII.GetString(bytes));
        }
    }
}
