/*
 * Plays one .wav, .mp3 or .aiff file through an NAudio WaveOut device. The constructor calls
 * Initialize, which picks a reader by extension, wraps it in a WaveChannel32 for volume and pan,
 * keeps that one object as both VolumeStream and MainOutputStream, and initializes the device with
 * it. Play, Pause and Stop act on the device, while the positioning methods move MainOutputStream,
 * stopping and restarting the device around the move. Opening failures are reported through the
 * Error event rather than thrown, and a missing file leaves device and streams null, so later
 * calls do nothing or return defaults.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NAudio.Wave;


namespace _CALBEZA_Software
{
    public class _CALBEZA_AudioPlayer
    {
        public delegate void PlaybackStopHandler(EventArgs e);
        /// <summary>
        /// Forwarded from the device's PlaybackStopped, which is hooked only after the device
        /// initializes.
        /// </summary>
        public event PlaybackStopHandler PlaybackStop;

        public delegate void ErrorOccuredHandler(string FunctionName, string ErrorMessage, string ErrorStack);
        /// <summary>
        /// Raised only by Initialize, with a label naming the failing stage, the exception message
        /// and its stack trace.
        /// </summary>
        public event ErrorOccuredHandler Error;

        public enum PlaybackState
        {
            Stopped,
            Playing,
            Paused,
        }

        public string Pathname { get; private set; }

        public long FileLengthBytes { get; private set; } = 0;
        public int FileLengthSecs { get; private set; } = 0;
        /// <summary>
        /// Stays -1 unless a stream opens, so -1 marks an unsupported extension or a failed open.
        /// </summary>
        public int AvgBytesPerSec { get; private set; } = -1;

        private IWavePlayer waveOutDevice = null;
        private WaveChannel32 VolumeStream = null;
        /// <summary>
        /// After Initialize this is the same WaveChannel32 object as VolumeStream, so its positions
        /// and lengths count that stream's output bytes.
        /// </summary>
        public WaveStream MainOutputStream = null;

        /// <summary>
        /// Stops the device before closing the stream it reads, then releases the device; with the
        /// stream and device fields nulled, the other methods return early and Volume and Pan read
        /// 0.
        /// </summary>
        public void Dispose()
        {
            if (waveOutDevice != null)
            {
                waveOutDevice.Stop();
            }
            if (MainOutputStream != null)
            {
                // this one really closes the file and ACM conversion
                VolumeStream.Close();
                VolumeStream = null;
                // this one does the metering stream
                MainOutputStream.Close();
                MainOutputStream = null;
            }
            if (waveOutDevice != null)
            {
                waveOutDevice.Dispose();
                waveOutDevice = null;
            }
            GC.Collect();

            _IsDisposed = true;
        }

        private bool _IsDisposed = false;
        /// <summary>
        /// Runs Dispose only if Dispose or Finish has not already been called.
        /// </summary>
        ~_CALBEZA_AudioPlayer()
        {
            if (!_IsDisposed)
                Dispose();
        }


        /// <summary>
        /// Create a _CALBEZA_AudioPlayer instance and calls Initialize
        /// </summary>
        /// <param name="pathname"></param>
        public _CALBEZA_AudioPlayer(string pathname)
        {
            Initialize(pathname);
        }

        /// <summary>
        /// Initialize an instance of _CALBEZA_AudioPlayer
        /// </summary>
        /// <param name="pathname"></param>
        public void Initialize(string pathname)
        {
            // A missing file returns quietly, without raising Error.
            if (!File.Exists(pathname))
            {
                return;
            }

            Pathname = pathname;
            // Size on disk, not the decoded stream length that SetPosition and SeekToEnd work
            // with.
            FileLengthBytes = new FileInfo(Pathname).Length;
            
            // Created first, so a later failure returns with this device created but never
            // initialized.
            waveOutDevice = new WaveOut();

            try
            {
                MainOutputStream = CreateInputStream(Pathname);

                if (MainOutputStream == null)
                {
                    AvgBytesPerSec = -1;
                }
                else
                {
                    // Whole seconds, truncated: 185.7 s gives 185; stays 0 when the format reports
                    // no byte rate.
                    if (MainOutputStream.WaveFormat.AverageBytesPerSecond > 0)
                        FileLengthSecs = (int)MainOutputStream.TotalTime.TotalSeconds;
                    AvgBytesPerSec = MainOutputStream.WaveFormat.AverageBytesPerSecond; 
                }
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error.Invoke("Audio Player - Initialize - CreateInputStream", ex.Message, ex.StackTrace);
                return;
            }

            try
            {
                waveOutDevice.Init(MainOutputStream);
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error.Invoke("Audio Player - Initialize - Init waveOutDevice", ex.Message, ex.StackTrace);
                return;
            }

            waveOutDevice.PlaybackStopped += waveOutDevice_PlaybackStopped;
        }

        public void waveOutDevice_PlaybackStopped(object sender, EventArgs e)
        {
            if (PlaybackStop != null)
                PlaybackStop.Invoke(e);
        }

        /// <summary>
        /// Creates a stream to be played from
        /// </summary>
        public WaveStream CreateInputStream(string pathname)
        {
            // Sets VolumeStream as a side effect; an unsupported extension returns null and leaves
            // VolumeStream as it was.
            WaveStream inputStream = CreateReaderStream(pathname);
            if (inputStream == null) return null;
            VolumeStream = new WaveChannel32(inputStream);
            return VolumeStream;
        }

        WaveStream CreateReaderStream(string pathname)
        {
            WaveStream readerStream = null;

            // Extension tests ignore case, so "A.MP3" matches; only ".aiff" is recognised, so
            // "song.aif" yields null.
            if (pathname.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
            {
                readerStream = new WaveFileReader(pathname);

                // WaveChannel32 takes PCM or IEEE float, so other WAV encodings are converted to
                // PCM through ACM, and the BlockAlignReductionStream lets the converted stream be
                // read and positioned without keeping to its block size.
                if (readerStream.WaveFormat.Encoding != WaveFormatEncoding.Pcm && readerStream.WaveFormat.Encoding != WaveFormatEncoding.IeeeFloat)
                {
                    readerStream = WaveFormatConversionStream.CreatePcmStream(readerStream);
                    readerStream = new BlockAlignReductionStream(readerStream);
                }
            }
            else if (pathname.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase))
            {
                readerStream = new Mp3FileReader(pathname);
            }
            else if (pathname.EndsWith(".aiff", StringComparison.OrdinalIgnoreCase))
            {
                readerStream = new AiffFileReader(pathname);
            }
            else readerStream = null;

            return readerStream;
        }

        public TimeSpan TotalDuration
        {
            get
            {
                if (MainOutputStream != null)
                    return MainOutputStream.TotalTime;
                return new TimeSpan();
            }
        }

        public string TotalTime
        {
            get
            {
                if (MainOutputStream != null)
                {
                    // Minutes padded to three digits and seconds to two, e.g. 125 s gives
                    // "002:05".
                    return string.Format("{0:000}:{1:00}", (int)MainOutputStream.TotalTime.TotalMinutes, MainOutputStream.TotalTime.Seconds);
                }
                return "000:00";
            }
        }

        public TimeSpan TimePosition
        {
            get
            {
                if (MainOutputStream != null)
                    return MainOutputStream.CurrentTime;

                return TimeSpan.Zero;
            } 
            // Moves the stream directly without stopping the device, unlike RepositionToSecs and
            // SetPosition.
            set
            {
                if (MainOutputStream != null)
                    MainOutputStream.CurrentTime = value;
            }
        }

        public void Play()
        {
            if (waveOutDevice == null)
            {
                return;
            }

            // A second Play while playing is skipped; from Paused, WaveOut.Play resumes. Device
            // exceptions are swallowed, so the caller sees no error.
            if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
                return;

            try
            {
                waveOutDevice.Play();
            }
            catch (Exception)
            {
                ;
            }
        }

        public void Finish()
        {
            Dispose();
        }

        /// <summary>
        /// Moves playback to the given position in seconds
        /// </summary>
        /// <param name="secs"></param>
        public void RepositionToSecs(int secs)
        {
            if (waveOutDevice == null || MainOutputStream == null)
            {
                return;
            }
            // Remembers whether it was playing, stops, moves, and restarts only in that case, so a
            // paused player ends up stopped at the new time; e.g. secs 90 moves to 00:01:30.
            bool playpause = false;
            if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
            {
                playpause = true;
            }
            try
            {
                waveOutDevice.Stop();
            }
            catch (Exception)
            {
                
            }
            MainOutputStream.CurrentTime = new TimeSpan(0, 0, secs);
            if (playpause)
            {
                try
                {
                    waveOutDevice.Play();
                }
                catch (Exception)
                {
                    ;
                }
            }
        }

        /// <summary>
        /// is the player currently playing
        /// </summary>
        public bool Playing
        {
            get
            {
                if (waveOutDevice == null)
                    return false;
                return waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing;
            }
        }
        
        /// <summary>
        /// sets position in bytes  
        /// </summary>
        /// <param name="position"></param>
        public void SetPosition(long position)
        {
            if (waveOutDevice == null || MainOutputStream == null)
            {
                return;
            }
            
            bool playpause = false;
            if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
            {
                playpause = true;
            }
            
            try
            {
                waveOutDevice.Stop();
            }
            catch (Exception)
            {
                
            }

            long newPos = position;
            // Rounds down to a whole frame so no sample is split, then clamps to 0..Length; with
            // WaveChannel32's 8-byte stereo float frames, 1003 becomes 1000, and -13 leaves
            // remainder -5, becomes -8 and is clamped to 0.
            long block = (newPos % MainOutputStream.WaveFormat.BlockAlign);
            newPos -= block;
            newPos = Math.Max(0, Math.Min(MainOutputStream.Length, newPos));

            MainOutputStream.Position = newPos;

            if (playpause)
            {
                try
                {
                    waveOutDevice.Play();
                }
                catch (Exception)
                {
                    ;
                }
            }
        }

        public void SetPosition(double seconds)
        {
            if (MainOutputStream == null)
            {
                return;
            }

            // E.g. 1.5 s at 352800 bytes/s gives 529200, which the long overload then aligns and
            // clamps.
            long position = (long)(seconds * MainOutputStream.WaveFormat.AverageBytesPerSecond);

            SetPosition(position);
        }

        public void SetPosition(TimeSpan time)
        {
            SetPosition(time.TotalSeconds);
        }

        public void Seek(double offsetSecs)
        {
            if (MainOutputStream == null)
            {
                return;
            }
            // Relative to the current byte position; a negative offset moves back, and
            // overshooting either end is clamped by SetPosition(long).
            SetPosition(MainOutputStream.Position + (long)(offsetSecs * MainOutputStream.WaveFormat.AverageBytesPerSecond));
        }

        public void SeekToStart()
        {
            // The int literal binds to the long overload, as int converts better to long than to
            // double.
            SetPosition(0);
        }

        public void SeekToEnd(int offsetSecs = 0)
        {
            if (MainOutputStream == null)
            {
                return;
            }
            // Counts back from the end: offsetSecs 5 lands five seconds before it, and the default
            // 0 lands at the very end.
            SetPosition(MainOutputStream.Length - offsetSecs * MainOutputStream.WaveFormat.AverageBytesPerSecond);
        }

        public void Pause()
        {
            // Pauses only while playing; device exceptions are swallowed.
            if (waveOutDevice != null)
                if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
                {
                    try
                    {
                        waveOutDevice.Pause();
                    }
                    catch (Exception)
                    {
                        ;
                    }
                }
        }

        public void Stop()
        {
            // No-op before a device exists; device exceptions are swallowed.
            if (waveOutDevice == null)
            {
                return;
            }
            try
            {
                waveOutDevice.Stop();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Level of the WaveChannel32, 1.0 leaving it unchanged; reads 0 and ignores writes when no
        /// stream is open.
        /// </summary>
        public float Volume
        {
            get
            {
                if (VolumeStream != null)
                    return VolumeStream.Volume;
                return 0;
            }
            set
            {
                if (VolumeStream != null)
                    VolumeStream.Volume = value;
            }
        }

        /// <summary>
        /// Same pattern as Volume; WaveChannel32 pan runs from -1 (left) to 1 (right).
        /// </summary>
        public float Pan
        {
            get
            {
                if (VolumeStream != null)
                    return VolumeStream.Pan;
                return 0;
            }
            set
            {
                if (VolumeStream != null)
                    VolumeStream.Pan = value;
            }
        }
    }
}
