/*
 * Checks the two audio player classes (the one reached through the SettingsManager alias and the
 * one in _CALBEZA_Software) and the recorder on real WAV and AIFF files in a fresh temp folder.
 * The player test drives either class through dynamic. It checks length, time and seek arithmetic,
 * then provokes the sound-device failure through the Error event, calling Forget around each
 * player. The recorder test writes a one-second 16 kHz 16-bit mono WAV with NAudio. It expects
 * Truncate to refuse while recording and to cut the data once finished.
 */
extern alias SettingsManager;
using System;
using System.IO;
using System.Reflection;
using NAudio.Wave;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    /// <summary>
    /// WaveOut and WaveIn need Windows' sound API, which no machine here has: what runs without
    /// it works on real files, and the calls that reach it end in the code's own catch or Error.
    /// </summary>
    public class AudioTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty folder.
        /// </summary>
        private readonly string _Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        [Theory]
        [InlineData("002")]
        [InlineData("003")]
        public void PlayerOpensPcmWavAndAiffAndSeeks(string part)
        {
            string wav = MediaFileTests.Tone(_Folder, "tone.wav");
            string aiff = MediaFileTests.Make(_Folder, "tone.aiff", "sox", "tone.wav tone.aiff");
            // dynamic lets one body drive both player classes, which share member names but not a
            // type; part picks the class.
            Func<string, dynamic> open = path => part == "002" ? (dynamic)new SettingsManager::_CALBEZA_Software._CALBEZA_AudioPlayer(path) : new _CALBEZA_AudioPlayer(path);

            dynamic player = open(wav);
            Assert.Equal(16044L, player.FileLengthBytes);
            Assert.Equal(1, player.FileLengthSecs);
            Assert.Equal("000:01", player.TotalTime);
            Assert.Equal(TimeSpan.FromSeconds(1), player.TotalDuration);
            // SetPosition sets an absolute time and Seek moves from it: 0.5 s + 0.25 s gives the
            // 0.75 s checked next, to two decimals.
            player.SetPosition(0.5);
            Assert.Equal(0.5, player.TimePosition.TotalSeconds, 2);
            player.Seek(0.25);
            Assert.Equal(0.75, player.TimePosition.TotalSeconds, 2);
            player.SeekToEnd();
            Assert.Equal(1.0, player.TimePosition.TotalSeconds, 2);
            player.SeekToStart();
            Assert.Equal(0.0, player.TimePosition.TotalSeconds, 2);
            player.Volume = 0.5f;
            player.Pan = -1f;
            Assert.Equal(new[] { 0.5f, -1f }, new float[] { player.Volume, player.Pan });

            Assert.False(player.Playing);
            string failed = null;
            Action<string, string, string> onError = (function, message, stack) => failed = function;
            EventInfo error = ((object)player).GetType().GetEvent("Error");
            // The handler is built from onError's target and method so it takes on whatever
            // delegate type each player class declares for Error.
            error.AddEventHandler(player, Delegate.CreateDelegate(error.EventHandlerType, onError.Target, onError.Method));
            // Forget reads the device field when it is called, so it runs before Initialize for
            // the present device and again after it for whatever Initialize leaves there.
            Forget(player);
            player.Initialize(wav);
            Assert.Equal("Audio Player - Initialize - Init waveOutDevice", failed);
            Forget(player);

            player = open(aiff);
            Assert.Equal("000:01", player.TotalTime);
            Forget(player);
            // A file that does not exist is expected to give a zero total time rather than throw.
            Assert.Equal("000:00", open(_Folder + "/none.wav").TotalTime);
            File.WriteAllText(_Folder + "/note.ogg", "not played here");
            player = open(_Folder + "/note.ogg");
            player.RepositionToSecs(1);
            Forget(player);
        }

        // Closing a WaveOut reaches winmm.dll, which Mono has not: keep the finalizers of the
        // player and its device from running.
        private static void Forget(object player)
        {
            GC.SuppressFinalize(player);
            // Both player classes must have a private instance field named waveOutDevice that
            // holds an object, or SuppressFinalize gets null and throws ArgumentNullException.
            GC.SuppressFinalize(player.GetType().GetField("waveOutDevice", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player));
        }

        [Fact]
        public void RecorderMeasuresAndTruncatesAnExistingWav()
        {
            string wav = _Folder + "/dictation.wav";
            using (WaveFileWriter writer = new WaveFileWriter(wav, new WaveFormat(16000, 16, 1)))
            {
                // 16000 samples at 16000 Hz, 2 bytes each, make one second and 32000 data bytes,
                // the LengthBytes checked below.
                for (int i = 0; i < 16000; i++)
                    writer.WriteSample((float)Math.Sin(i / 10.0));
            }

            _CALBEZA_AudioRecorder recorder = new _CALBEZA_AudioRecorder(wav);
            recorder.Record();
            Assert.True(recorder.Initialized);
            Assert.Equal(32000, recorder.LengthBytes);
            Assert.Equal("000:01", recorder.LengthStr);
            // While the recorder is still open after Record, Truncate is expected to refuse.
            Assert.Equal(_CALBEZA.Result.Error, recorder.Truncate(0.5m));
            recorder.Finish();

            Assert.Equal(_CALBEZA.Result.OK, recorder.Truncate(0.5m));
            // 0.5 s at 32000 bytes a second leaves 16000 data bytes after a 46-byte header; 0.25 s
            // below leaves 8000.
            Assert.Equal(46 + 16000, new FileInfo(wav).Length);
            using (WaveFileReader reader = new WaveFileReader(wav))
                Assert.Equal(TimeSpan.FromSeconds(0.5), reader.TotalTime);
            // a recorder that has not recorded takes the block size from its settings
            Assert.Equal(_CALBEZA.Result.OK, new _CALBEZA_AudioRecorder(wav).Truncate(0.25m));
            Assert.Equal(46 + 8000, new FileInfo(wav).Length);
        }
    }
}
