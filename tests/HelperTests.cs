/*
 * Tests several helpers in isolation. It covers AES string encryption with a shared secret and
 * optional salt, and substitutions read from comma-separated correction files. It also covers lock
 * files beside dictation files, HID device ids, and button states mapped from file attributes and
 * raw reports. Failures are checked through LastStatus and LastStatusStr or Result values
 * alongside the outputs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        /// <summary>
        /// A new class instance per test means each fact writes its correction and lock files in
        /// its own directory.
        /// </summary>
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        [Fact]
        public void CryptoRoundTripsOnlyWithTheSameSecretAndSalt()
        {
            _CALBEZA_Crypto crypto = new _CALBEZA_Crypto();
            string encrypted = crypto.EncryptStringAES("Dictation 1", "secret");
            // Encrypting the same text twice gives different ciphertext, so only decryption can
            // show the result is right.
            Assert.NotEqual(encrypted, crypto.EncryptStringAES("Dictation 1", "secret"));
            Assert.Equal("Dictation 1", crypto.DecryptStringAES(encrypted, "secret"));
            // The test only requires that a wrong secret does not yield the plaintext.
            Assert.NotEqual("Dictation 1", crypto.DecryptStringAES(encrypted, "other"));

            _CALBEZA_Crypto salted = new _CALBEZA_Crypto();
            salted.Salt = "longsalt";
            // A salt differing from the one used to encrypt stops decryption, while matching salts
            // on both sides round trip.
            Assert.NotEqual("Dictation 1", salted.DecryptStringAES(encrypted, "secret"));
            Assert.Equal("Dictation 1", salted.DecryptStringAES(salted.EncryptStringAES("Dictation 1", "secret"), "secret"));
            _CALBEZA_Crypto shortSalt = new _CALBEZA_Crypto();
            shortSalt.Salt = "short";
            // Text encrypted with the five-character salt is expected to decrypt with the default
            // instance.
            Assert.Equal("Dictation 1", crypto.DecryptStringAES(shortSalt.EncryptStringAES("Dictation 1", "secret"), "secret"));
        }

        [Fact]
        public void CryptoRefusesEmptyInputsAndBadCipherText()
        {
            _CALBEZA_Crypto crypto = new _CALBEZA_Crypto();
            Assert.Null(crypto.EncryptStringAES("", "secret"));
            // Empty plaintext returns null with status -1 and a message naming the argument; null
            // secret and null ciphertext get their own messages.
            Assert.Equal(new object[] { -1, "plainText cannot be null or empty" }, new object[] { crypto.LastStatus, crypto.LastStatusStr });
            Assert.Null(crypto.EncryptStringAES("text", null));
            Assert.Equal("sharedSecret cannot be null or empty", crypto.LastStatusStr);
            Assert.Null(crypto.DecryptStringAES(null, "secret"));
            Assert.Equal("cipherText cannot be null or empty", crypto.LastStatusStr);
            Assert.Null(crypto.DecryptStringAES("not base64!", "secret"));
            // Text that is not base64 returns null with status -10.
            Assert.Equal(-10, crypto.LastStatus);
        }

        [Fact]
        public void CorrectionsApplyWidestFirstWithTheirCaseFlagAndAreCounted()
        {
            string first = Path.Combine(_Folder, "names.txt");
            // Lines starting "!" and blank lines are expected to be skipped. Each entry is
            // pattern, replacement and an optional flag. With "T", lowercase "nhs" is left alone
            // while "NHS" is replaced.
            File.WriteAllLines(first, new[] { "! names", "", "rd,road,", "st,street", "st john,Saint John", "NHS,National Health Service,T" });
            string second = Path.Combine(_Folder, "words.txt");
            File.WriteAllLines(second, new[] { "stat,immediately,f" });
            _CALBEZA_CorrectionHelper helper = new _CALBEZA_CorrectionHelper();

            // Trace: "st john" applies before "st" despite file order, giving "Saint John". Then
            // "st:" becomes "street:", "NHS" becomes "National Health Service", "stat" becomes
            // "immediately" rather than "st" plus "at", and "rd" becomes "road". That makes 5
            // substitutions. The missing file in the middle is skipped and status stays 0.
            string text = helper.DoSubstitutions("st john road st: nhs NHS, stat rd", new List<string> { first, Path.Combine(_Folder, "missing.txt"), second });

            Assert.Equal("Saint John road street: nhs National Health Service, immediately road", text);
            Assert.Equal(5, helper.SubstitutionCount);
            Assert.Equal(0, helper.LastStatus);

            // a pattern that is not a regular expression is skipped
            string bad = Path.Combine(_Folder, "bad.txt");
            File.WriteAllLines(bad, new[] { "(b,c", "a,z" });
            // "(b" is not a valid pattern and is skipped, yet "a,z" still applies; status is -10
            // even though text changed.
            Assert.Equal("z (b", helper.DoSubstitutions("a (b", bad));
            Assert.Equal(-10, helper.LastStatus);

            Assert.Equal("st", helper.DoSubstitutions("st", Path.Combine(_Folder, "missing.txt")));
            // Count resets per call: with no usable file the text is returned unchanged with
            // status -1 and count 0.
            Assert.Equal(new object[] { -1, "No substitutions found.", 0 }, new object[] { helper.LastStatus, helper.LastStatusStr, helper.SubstitutionCount });
        }

        [Fact]
        public void LockFilesAreCreatedCheckedAndRemoved()
        {
            string dictation = Path.Combine(_Folder, "Job1.WAV");
            _CALBEZA_LockFile locks = new _CALBEZA_LockFile();

            // Create writes "<path>.lck" holding the given text and returns an id used for Remove.
            long id = locks.Create(dictation, "port 1");
            Assert.Equal("port 1", File.ReadAllText(dictation + ".lck"));
            // The upper-cased path still matches, while a fresh instance reports no lock although
            // the file exists.
            Assert.True(locks.IsLocked(dictation.ToUpper()));
            Assert.False(new _CALBEZA_LockFile().IsLocked(dictation));

            locks.Remove(id);
            Assert.False(File.Exists(dictation + ".lck"));
            Assert.False(locks.IsLocked(dictation));
            // A folder that does not exist makes Create return -1.
            Assert.Equal(-1, locks.Create(Path.Combine(_Folder, "missing", "dictation.wav")));
        }

        [Fact]
        public void HidDevicesHaveTheirIdsAndAttributeMaps()
        {
            int vid = 1, pid = 2;
            // An unknown device gives Undefined and leaves both ref values as they were.
            Assert.Equal(_CALBEZA.Result.Undefined, _CALBEZA_HidDevice.GetDeviceId(_CALBEZA_HidDevice.DeviceName.UNKNOWN, ref vid, ref pid));
            Assert.Equal(new[] { 1, 2 }, new[] { vid, pid });
            var ids = new List<int>();
            foreach (_CALBEZA_HidDevice.DeviceName name in new[] { _CALBEZA_HidDevice.DeviceName.VEC, _CALBEZA_HidDevice.DeviceName.PHILIPS_LFH, _CALBEZA_HidDevice.DeviceName.OlyRs31, _CALBEZA_HidDevice.DeviceName.OlyRs27, _CALBEZA_HidDevice.DeviceName.OlyDr1000 })
            {
                Assert.Equal(_CALBEZA.Result.OK, _CALBEZA_HidDevice.GetDeviceId(name, ref vid, ref pid));
                ids.AddRange(new[] { vid, pid });
            }
            // Each known device writes its pair into the ref values, appended here in device
            // order.
            Assert.Equal(new[] { 0x5F3, 0xFF, 0x911, 0x1844, 0x7b4, 0x25F, 0x7b4, 0x218, 0x7b4, 0x216 }, ids);

            var states = new[] { _CALBEZA_HidDevice.State.ALL_UP, _CALBEZA_HidDevice.State.CENTRE_DOWN, _CALBEZA_HidDevice.State.RIGHT_DOWN, _CALBEZA_HidDevice.State.LEFT_DOWN };
            foreach (_CALBEZA_HidDevice.State state in states)
                Assert.Equal(state, _CALBEZA_HidDevice.GetState(_CALBEZA_HidDevice.GetFileAttributes(state)));
            Assert.Equal(FileAttributes.Hidden, _CALBEZA_HidDevice.GetFileAttributes(_CALBEZA_HidDevice.State.REC_DOWN));
            // REC_DOWN maps to Hidden alone, while Hidden combined with Archive maps back to
            // UNDEFINED.
            Assert.Equal(_CALBEZA_HidDevice.State.UNDEFINED, _CALBEZA_HidDevice.GetState(FileAttributes.Hidden | FileAttributes.Archive));
        }

        [Theory]
        [InlineData(_CALBEZA_HidDevice.DeviceName.OlyRs31, new byte[] { 0, 0, 0, 1, 2 }, _CALBEZA_HidDevice.State.TOP_DOWN)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.OlyRs31, new byte[] { 0, 0, 0, 8, 0 }, _CALBEZA_HidDevice.State.UNDEFINED)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.OlyRs27, new byte[] { 0, 0, 0, 2 }, _CALBEZA_HidDevice.State.CENTRE_DOWN)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.OlyRs27, new byte[] { 0, 0, 0, 3 }, _CALBEZA_HidDevice.State.UNDEFINED)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.OlyDr1000, new byte[] { 0, 0, 4 }, _CALBEZA_HidDevice.State.NEW_DOWN)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.OlyDr1000, new byte[] { 0, 8, 4 }, _CALBEZA_HidDevice.State.LEFT_DOWN)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.VEC, new byte[] { 0, 4 }, _CALBEZA_HidDevice.State.RIGHT_DOWN)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.PHILIPS_LFH, new byte[] { 0, 4 }, _CALBEZA_HidDevice.State.CENTRE_DOWN)]
        [InlineData(_CALBEZA_HidDevice.DeviceName.OlyRs31, new byte[] { 0, 0, 0, 1 }, _CALBEZA_HidDevice.State.UNDEFINED)]
        public void HidReportsGiveEachDevicesButtonState(_CALBEZA_HidDevice.DeviceName device, byte[] report, _CALBEZA_HidDevice.State state)
        {
            // The same bytes mean different states per device, e.g. {0, 4} is RIGHT_DOWN for VEC
            // but CENTRE_DOWN for PHILIPS_LFH. A four-byte OlyRs31 report gives UNDEFINED where
            // five bytes give TOP_DOWN.
            Assert.Equal(state, _CALBEZA_HidDevice.GetState(device, report));
        }
    }
}
