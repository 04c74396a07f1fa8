/*
 * Runs the media converters found through an ini setting on a one-second tone. It converts WAV to
 * Ogg and back, WAV to Ogg by a second route, and Speex to WAV, then checks the outputs. It also
 * checks the result codes for an existing destination, a missing source, an unknown extension and
 * a file that is not audio. The ini written at the start names the converter folder and is deleted
 * in finally whatever the outcome.
 */
using System;
using System.IO;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class ConversionTests
    {
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// xUnit builds the class once per test, so Db.Create runs before every test.
        /// </summary>
        public ConversionTests()
        {
            Db.Create();
        }

        [Fact]
        public void ConvertersFromTheIniUtilitiesFolderTurnWavIntoOggAndBack()
        {
            string wav = MediaFileTests.Tone(_Folder, "tone.wav");
            MediaFileTests.Make(_Folder, "tone.spx", "speexenc", "--quiet tone.wav tone.spx");
            // The media file is expected to take its converter folder from this setting, as the
            // UtilitiesFolder check below shows.
            File.WriteAllText(Db.Ini, "[Utilities]\nFolders=" + Db.Repo + "/stubs/Utilities\n");
            try
            {
                _CALBEZA_MediaFile media = new _CALBEZA_MediaFile();
                AudioConversionInfo info = new AudioConversionInfo();
                info.Channels = 1;
                info.SampleRate = 8000;
                info.BitRateStr = "";
                info.CodecStr = "-c:a libvorbis";
                Assert.Equal(_CALBEZA.Result.OK, media.Convert(wav, _Folder + "/ffmpeg.ogg", info));
                Assert.Equal(Db.Repo + "/stubs/Utilities", media.UtilitiesFolder);
                Assert.Equal(_CALBEZA.Result.OK, media.ConvertOggToWav(_Folder + "/ffmpeg.ogg", _Folder + "/back.wav", info));
                Assert.Equal(_CALBEZA.Result.OK, media.ConvertToOgg(_Folder + "/back.wav", _Folder + "/oggenc.ogg", info));
                Assert.Equal(_CALBEZA.Result.OK, media.ConvertSpxToWav(_Folder + "/tone.spx", _Folder + "/speex.wav", info));

                Assert.False(new _CALBEZA_SpxFile(_Folder + "/ffmpeg.ogg").Valid);
                // Ogg pages begin with the capture pattern "OggS", so this shows ConvertToOgg
                // wrote an Ogg stream.
                Assert.Equal("OggS", File.ReadAllText(_Folder + "/oggenc.ogg").Substring(0, 4));
                foreach (string back in new[] { "/back.wav", "/speex.wav" })
                {
                    _CALBEZA_WaveFile wave = new _CALBEZA_WaveFile(_Folder + back);
                    Assert.True(wave.Valid);
                    Assert.Equal(8000, wave.Fmt.SampleRate);
                    // A window around 16000 bytes, which one second of 16-bit mono at 8000 samples
                    // a second would give.
                    Assert.InRange(wave.GetChunk("data").DataLength, 15000, 17000);
                }

                info.DeleteDestinationIfExists = false;
                // oggenc.ogg exists from the conversion above, so with deletion switched off the
                // call must stop before converting.
                Assert.Equal(_CALBEZA.Result.DestinationFileAlreadyExists, media.ConvertToOgg(wav, _Folder + "/oggenc.ogg", info));
                Assert.Equal(_CALBEZA.Result.SourceFileNotFound, media.Convert(_Folder + "/none.wav", _Folder + "/x.ogg", info));
                File.WriteAllText(_Folder + "/a.txt", "");
                // Only the .txt name sets this apart from the bad.wav case below, which passes the
                // type check and gives Error from the converter instead.
                Assert.Equal(_CALBEZA.Result.FileTypeNotSupported, media.Convert(_Folder + "/a.txt", _Folder + "/x.ogg", info));
                // a converter that fails on a file that is not audio
                File.WriteAllText(_Folder + "/bad.wav", "not audio");
                Assert.Equal(_CALBEZA.Result.Error, media.Convert(_Folder + "/bad.wav", _Folder + "/bad.ogg", info));
                Assert.Equal(_CALBEZA.Result.Error, media.ConvertOggToWav(_Folder + "/bad.wav", _Folder + "/bad2.wav", info));
                Assert.True(media.IsExtensionSupported("FLAC"));
            }
            finally
            {
                // Deleting the ini keeps this converter folder out of later tests.
                File.Delete(Db.Ini);
            }
        }
    }
}
