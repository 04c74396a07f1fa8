/*
 * Reads audio and dictation files made by command-line encoders, or built byte by byte, through
 * the library's file classes, and checks what they parse, reject and write back. Make runs an
 * encoder in a per-test temporary folder and fails the test on a non-zero exit. Tone builds on
 * Make to produce a one-second 440 Hz sine at 8000 Hz. Most tests read a made file, then give
 * damaged or foreign files to the same class and expect Valid or GetData to be false. The
 * dictation tests also write fields back and reopen the file to confirm them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Reads media files made by Debian's encoders, or by bytes where none exists (DSS).
    /// </summary>
    public class MediaFileTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own freshly created
        /// folder and names such as tone.wav never clash between tests.
        /// </summary>
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Runs a tool in the test folder and returns the path of the file it made.
        /// </summary>
        public static string Make(string folder, string file, string tool, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, arguments);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                // Standard error is read to its end before WaitForExit, so a tool that writes a
                // lot to it cannot block on a full pipe; the text becomes the failure message.
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, tool + ": " + error);
            }
            // The folder and name are only joined here; whether the tool wrote that file is left
            // to the reader under test.
            return Path.Combine(folder, file);
        }

        // One second of 440 Hz at 8000 Hz: 16-bit by default.
        public static string Tone(string folder, string file, string format = "-c 1 -b 16")
        {
            // With -n, sox has no input file and synthesises the sine: 1 s at 8000 Hz gives 8000
            // samples per channel, the count the wave test expects.
            return Make(folder, file, "sox", "-n -r 8000 " + format + " " + file + " synth 1 sine 440");
        }

        [Fact]
        public void FlacFileReadsStreamInfoAndVorbisComments()
        {
            Make(_Folder, "tone.wav", "sox", "-n -r 8000 -c 2 -b 16 tone.wav synth 1.7 sine 440");
            // ARTIST is tagged twice and the assert below expects the second value, so a repeated
            // comment name keeps the last one.
            string pathname = Make(_Folder, "tone.flac", "flac", "-s -T ARTIST=Joe -T ARTIST=Jane -T TITLE=Note -o tone.flac tone.wav");
            _CALBEZA_FlacFile flac;
            // A second read handle stays open while the reader runs, so the reader has to open the
            // file with sharing that allows this.
            using (File.Open(pathname, FileMode.Open, FileAccess.Read, FileShare.Read))
                flac = new _CALBEZA_FlacFile(pathname);

            Assert.True(flac.Valid);
            // 1.7 s at 8000 Hz is 13600 samples per channel, and LengthSecs is expected as 2, so
            // 1.7 s comes out rounded up.
            Assert.Equal(new uint[] { 8000, 2, 16, 13600 }, new[] { flac.SampleRate, flac.Channels, flac.BitsPerSample, flac.TotalSamples });
            Assert.Equal(2, flac.LengthSecs);
            Assert.StartsWith("reference libFLAC", flac.Vendor);
            Assert.Equal("Jane", flac.VorbisComments["ARTIST"]);
            Assert.Equal("Note", flac.VorbisComments["TITLE"]);
            Assert.Equal("8000", flac.GetMetadata()["SampleRate"]);
            Assert.Equal(47, flac.MD5.Length);

            // Neither a WAV file nor a path that does not exist may throw; both must come out not
            // Valid.
            Assert.False(new _CALBEZA_FlacFile(Tone(_Folder, "not.wav")).Valid);
            Assert.False(new _CALBEZA_FlacFile(_Folder + "/missing.flac").Valid);
        }

        [Fact]
        public void CafFileReadsTheFormatAndItsLength()
        {
            Tone(_Folder, "tone.wav");
            string pathname = Make(_Folder, "tone.caf", "ffmpeg", "-loglevel error -i tone.wav -f caf -c:a pcm_s16be tone.caf");
            _CALBEZA_CafFile caf;
            using (File.Open(pathname, FileMode.Open, FileAccess.Read, FileShare.Read))
                caf = new _CALBEZA_CafFile(pathname);

            Assert.True(caf.Valid);
            Assert.Equal("8000", caf.Metadata["Sample Rate"]);
            Assert.Equal("lpcm", caf.Metadata["Format ID"]);
            Assert.Equal("16", caf.Metadata["Bits Per Channel"]);
            // 8000 one-channel 16-bit samples are 16000 bytes, and a CAF data chunk begins with a
            // four-byte edit count, giving 16004.
            Assert.Equal("16004 bytes", caf.Metadata["Chunk: data"]);
            Assert.Contains(caf.Chunks, c => c.Id == "chan");
            Assert.Equal(1.0, caf.LengthSecs, 2);

            // a description chunk too short for the format fields
            File.WriteAllBytes(_Folder + "/short.caf", Encoding.ASCII.GetBytes("caff\0\x01\0\0desc").Concat(new byte[] { 0, 0, 0, 0, 0, 0, 0, 8 }).Concat(new byte[8]).ToArray());
            // The chunk's declared size is 8, and the reader must refuse it instead of taking
            // format fields from beyond it.
            Assert.False(new _CALBEZA_CafFile(_Folder + "/short.caf").Valid);
            Assert.False(new _CALBEZA_CafFile(_Folder + "/tone.wav").Valid);
        }

        [Fact]
        public void SpxFileReadsTheSpeexHeader()
        {
            Tone(_Folder, "tone.wav");
            _CALBEZA_SpxFile spx = new _CALBEZA_SpxFile(Make(_Folder, "tone.spx", "speexenc", "--quiet tone.wav tone.spx"));

            Assert.True(spx.Valid);
            Assert.Equal(1, spx.Channels);
            // VersionStr must be 1.2 followed only by digits and dots.
            Assert.Matches(@"^1\.2[.0-9]*$", spx.VersionStr);
            // An Ogg Vorbis file has the same container but no Speex header, so it must not pass.
            Assert.False(new _CALBEZA_SpxFile(Make(_Folder, "tone.ogg", "oggenc", "--quiet tone.wav -o tone.ogg")).Valid);
        }

        private static void Put(byte[] bytes, int offset, string text)
        {
            // No terminator is written; the zero bytes already in the buffer follow the text.
            Encoding.ASCII.GetBytes(text).CopyTo(bytes, offset);
        }

        [Fact]
        public void DssFileReadsOlympusAndPhilipsHeadersAndUpdatesThem()
        {
            // The header is zero-filled, so only the fields placed below are non-zero, and each is
            // read back by the assert naming its property: offset 69 as Priority, 793 as
            // PriorityFlag, 692 as WorkType and 798 as Comment.
            byte[] dss = new byte[1024];
            Put(dss, 1, "dss");
            dss[8] = 2;                                     // Olympus
            Put(dss, 12, "AUTHOR1");
            BitConverter.GetBytes(42).CopyTo(dss, 28);
            // The last six digits are the length, which is expected back as 90.0 seconds and
            // "00:01:30".
            Put(dss, 38, "231218101500231218101630000130");  // start, stop, length
            dss[69] = 3;
            Put(dss, 692, "LETTER");
            dss[793] = 1;
            Put(dss, 798, "Call back");
            File.WriteAllBytes(_Folder + "/a.dss", dss);

            _CALBEZA_DssFile file;
            using (File.Open(_Folder + "/a.dss", FileMode.Open, FileAccess.Read, FileShare.Read))
                file = new _CALBEZA_DssFile(_Folder + "/a.dss");
            Assert.True(file.Valid && file.IsDss && !file.IsDs2);
            Assert.Equal(new object[] { _CALBEZA_DssFile.DssType.Olympus, "AUTHOR1", 42, "LETTER", 3, true, "Call back", 90.0, "00:01:30" },
                new object[] { file.Type, file.Id, file.JobNumber, file.WorkType, file.Priority, file.PriorityFlag, file.Comment, file.LengthSecs, file.LengthStr });
            Assert.Equal(new DateTime(2023, 12, 18, 10, 16, 30), file.RecStopDateTime);
            file.Id = "NEWAUTHOR";
            file.WorkType = "MEMO";
            // Update rewrites the header, and a reader made afresh from the same path confirms
            // both new values.
            Assert.Equal(_CALBEZA.Result.OK, file.Update());
            file = new _CALBEZA_DssFile(_Folder + "/a.dss");
            Assert.Equal("NEWAUTHOR|MEMO", file.Id + "|" + file.WorkType);

            byte[] ds2 = new byte[1024];
            Put(ds2, 1, "ds2");
            Put(ds2, 12, "AUTHOR2");
            Put(ds2, 576, "Department");
            Put(ds2, 606, "Cardiology");
            Put(ds2, 636, "Worktype");
            Put(ds2, 666, "Report");
            File.WriteAllBytes(_Folder + "/b.ds2", ds2);
            // No type byte is set here, so the type is expected from the "ds2" marker alone; names
            // and values sit 30 bytes apart, and WorkType comes from the value paired with the
            // "Worktype" name.
            file = new _CALBEZA_DssFile(_Folder + "/b.ds2");
            Assert.Equal(new object[] { true, _CALBEZA_DssFile.DssType.Philips, "Department", "Cardiology", "Report" },
                new object[] { file.IsDs2, file.Type, file.KeywordNames[0], file.KeywordValues[0], file.WorkType });
            file.WorkType = "Letter";
            file.Update();
            // Update's result is not checked here; the value read back is.
            Assert.Equal("Letter", new _CALBEZA_DssFile(_Folder + "/b.ds2").WorkType);

            // A WAV tone must not be taken for a DSS file.
            Assert.False(new _CALBEZA_DssFile(Tone(_Folder, "tone.wav")).Valid);
        }

        [Fact]
        public void WaveFileReadsChunksFormatAndSamples()
        {
            // The formats are stereo 16-bit, 32-bit float, 32-bit integer with sox's plain PCM
            // header type, and 64-bit float.
            foreach (string format in new[] { "-c 2 -b 16", "-c 1 -e floating-point -b 32", "-c 1 -e signed-integer -b 32 -t wavpcm", "-c 1 -e floating-point -b 64" })
            {
                _CALBEZA_WaveFile wave = new _CALBEZA_WaveFile(Tone(_Folder, "tone.wav", format));
                float[] left, right;
                Assert.True(wave.Valid);
                Assert.Equal(8000, wave.Fmt.SampleRate);
                Assert.True(wave.GetData(out left, out right));
                Assert.Equal(8000, left.Length);
                // A mono file leaves right null; a stereo file gives 8000 samples on each side.
                Assert.Equal(format.StartsWith("-c 2") ? 8000 : 0, right == null ? 0 : right.Length);
                // A maximum between 0.5 and 1.0 shows the samples were scaled to the float range,
                // whatever format stored them.
                Assert.InRange(left.Max(), 0.5f, 1.0f);
                // For stereo 16-bit this is 16 / 8 × 2 × 8000 = 32000 bytes; for mono 64-bit
                // float, 8 × 1 × 8000 = 64000.
                Assert.Equal(wave.Fmt.BitDepth / 8 * wave.Fmt.Channels * 8000, wave.GetChunk("data").DataLength);
            }

            float[] l, r;
            // An 8-bit file still opens, but GetData must return false for it.
            Assert.False(new _CALBEZA_WaveFile(Tone(_Folder, "eight.wav", "-c 1 -b 8")).GetData(out l, out r));
            // an odd-length chunk and its pad byte before the data; a data chunk cut short by a byte
            byte[] wav = File.ReadAllBytes(Tone(_Folder, "tone.wav"));
            // The first 36 bytes are the RIFF header and the 16-byte fmt chunk, so the new chunk
            // goes between fmt and data: a size of 3, then "abc", then one pad byte.
            byte[] odd = wav.Take(36).Concat(Encoding.ASCII.GetBytes("note\x03\0\0\0abc\0")).Concat(wav.Skip(36)).ToArray();
            File.WriteAllBytes(_Folder + "/odd.wav", odd.Take(odd.Length - 1).ToArray());
            Assert.True(new _CALBEZA_WaveFile(_Folder + "/odd.wav").GetData(out l, out r));
            // Dropping the final byte leaves 15999 data bytes, which is 7999 whole 16-bit samples;
            // the half sample is not returned.
            Assert.Equal(7999, l.Length);
            wav[34] = 0;    // bits per sample
            File.WriteAllBytes(_Folder + "/zero.wav", wav);
            // Clearing the low byte of 16 makes the field read 0, and GetData must return false.
            Assert.False(new _CALBEZA_WaveFile(_Folder + "/zero.wav").GetData(out l, out r));
            File.WriteAllText(_Folder + "/short.wav", "RIFF");
            // Four bytes are too few for a RIFF header.
            Assert.False(new _CALBEZA_WaveFile(_Folder + "/short.wav").Valid);
            // An AIFF file made by sox is refused.
            Assert.False(new _CALBEZA_WaveFile(Make(_Folder, "tone.aiff", "sox", "tone.wav tone.aiff")).Valid);
        }

        [Fact]
        public void DictaphoneWaveFileReadsTheDeedChunkAndWritesWithoutIt()
        {
            byte[] wav = File.ReadAllBytes(Tone(_Folder, "tone.wav"));
            byte[] deed = Encoding.ASCII.GetBytes("DEED\0\0\0\0AuthorId=JDX\r\nWorkType=Memo\r\n\0");   // odd length, then its pad byte
            // The text is 29 bytes, so the chunk is 8 + 29 + 1 pad = 38 bytes, and 38 − 9 stores
            // the odd size 29.
            BitConverter.GetBytes(deed.Length - 9).CopyTo(deed, 4);
            byte[] withDeed = wav.Take(36).Concat(deed).Concat(wav.Skip(36)).ToArray();
            // The RIFF size counts everything after its own first 8 bytes, so it is rewritten for
            // the longer file.
            BitConverter.GetBytes(withDeed.Length - 8).CopyTo(withDeed, 4);
            File.WriteAllBytes(_Folder + "/deed.wav", withDeed);

            _CALBEZA_DictaphoneWaveFile file = new _CALBEZA_DictaphoneWaveFile(_Folder + "/deed.wav");
            Assert.True(file.Valid);
            Assert.Equal("JDX", file.GetMetaData("AuthorId"));
            Assert.Equal("Memo", file.GetMetaData("WorkType"));
            // A key missing from the chunk gives an empty string.
            Assert.Equal("", file.GetMetaData("Missing"));

            // By default Write drops the DEED chunk, and the output must match the original tone
            // byte for byte.
            Assert.Equal(_CALBEZA.Result.OK, file.Write(_Folder + "/deed.wav", _Folder + "/plain.wav"));
            Assert.Equal(wav, File.ReadAllBytes(_Folder + "/plain.wav"));
            // Passing false keeps the chunk, so the copy still reads as Valid.
            Assert.Equal(_CALBEZA.Result.OK, file.Write(_Folder + "/deed.wav", _Folder + "/copy.wav", false));
            Assert.True(new _CALBEZA_DictaphoneWaveFile(_Folder + "/copy.wav").Valid);
            // Valid needs the DEED chunk, so the plain file is not Valid, yet Write from it still
            // succeeds and copies it unchanged.
            Assert.False(new _CALBEZA_DictaphoneWaveFile(_Folder + "/plain.wav").Valid);
            Assert.Equal(_CALBEZA.Result.OK, new _CALBEZA_DictaphoneWaveFile(_Folder + "/plain.wav").Write(_Folder + "/plain.wav", _Folder + "/plain2.wav"));
            Assert.Equal(wav, File.ReadAllBytes(_Folder + "/plain2.wav"));
            // A source that does not exist gives Result.Exception instead of throwing.
            Assert.Equal(_CALBEZA.Result.Exception, file.Write(_Folder + "/none.wav", _Folder + "/x.wav", false));
        }
    }
}
