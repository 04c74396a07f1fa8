/*
 * Plays one WAV, MP3 or AIFF file through a WaveOut device using NAudio. The constructor calls
 * Initialize, which picks a reader by file extension and wraps it in a WaveChannel32 that supplies
 * volume and pan. Initialize then hands that stream to the output device and reports setup
 * failures through the Error event instead of throwing. Play, Pause, Stop and every seek act on
 * the shared waveOutDevice and MainOutputStream. The seeks stop the device, move the byte position
 * and resume only if it had been playing. Dispose, reached directly, through Finish or from the
 * finalizer, stops playback and releases the streams and device.
 */
using System;
using System.Linq;
using System.Text;
using NAudio.Wave;
using System.IO;

namespace _CALBEZA_Software
{
  public class _CALBEZA_AudioPlayer
  {
    public enum PlaybackState : int { Stopped=0, Playing=1, Paused=2 };
    public delegate void PlaybackStopHandler(EventArgs e);
    public event PlaybackStopHandler PlaybackStop;
    public delegate void ErrorOccuredHandler(string FunctionName, string ErrorMessage, string ErrorStack);
    public event ErrorOccuredHandler Error;

    /// <summary>
    /// After a successful CreateInputStream, MainOutputStream and VolumeStream refer to the same
    /// WaveChannel32. VolumeStream keeps the concrete type so Volume and Pan can reach it.
    /// </summary>
    private IWavePlayer waveOutDevice = null;
    public WaveStream MainOutputStream = null;
    private WaveChannel32 VolumeStream = null;

    public string Pathname { get; private set; }
    public long FileLengthBytes { get; private set; } = 0;
    public int FileLengthSecs { get; private set; } = 0;
    /// <summary>
    /// Stays -1 when the file is missing or no reader matched its extension.
    /// </summary>
    public int AvgBytesPerSec { get; private set; } = -1;

    private bool _IsDisposed = false;

    public _CALBEZA_AudioPlayer(string pathname)
    {
      Initialize(pathname);
    }

    #region IDisposable Members

    public void Dispose()
    {
      if (waveOutDevice != null)
        waveOutDevice.Stop();

      // VolumeStream is closed only under this check because CreateInputStream always sets both
      // references together.
      if (MainOutputStream != null)
      {
        // this one really closes the file and ACM conversion
        VolumeStream.Close();
        VolumeStream = null;

        MainOutputStream.Close();
        MainOutputStream = null;
      }

      if (waveOutDevice != null)
      {
        waveOutDevice.Dispose();
        waveOutDevice = null;
      }

      GC.Collect(); // required to outwit file locking

      _IsDisposed = true;
    }

    #endregion

    #region Destructor

    /// <summary>
    /// Disposes only if the owner never called Dispose or Finish.
    /// </summary>
    ~_CALBEZA_AudioPlayer()
    {
      if (_IsDisposed == false)
        Dispose();
    }

    #endregion

    public void Initialize(string pathname)
    {
      // A missing file leaves every field at its default, so later calls find a null device and do
      // nothing.
      if (File.Exists(pathname) == false)
        return;

      Pathname = pathname;

      FileInfo fi = new FileInfo(Pathname);
      FileLengthBytes = fi.Length;

      // The device is created before the stream. If stream creation fails, it stays allocated but
      // is never initialised.
      waveOutDevice = new WaveOut();

      try
      {
        MainOutputStream = CreateInputStream(Pathname);
        if (MainOutputStream == null)
          AvgBytesPerSec = -1;

        else
        {
          // The length is truncated to whole seconds; for example, 125.7 s becomes 125.
          if (MainOutputStream.WaveFormat.AverageBytesPerSecond > 0)
            FileLengthSecs = (int)MainOutputStream.TotalTime.TotalSeconds;
          AvgBytesPerSec = MainOutputStream.WaveFormat.AverageBytesPerSecond;
        }
      }
      catch (Exception error)
      {
        if (Error != null)
          Error("Audio Player - Initialize - CreateInputStream", error.Message, error.StackTrace);
        return;
      }

      try
      {
        waveOutDevice.Init(MainOutputStream);
      }
      catch (Exception error)
      {
        if (Error != null)
          Error("Audio Player - Initialize - Init waveOutDevice", error.Message, error.StackTrace);
        return;
      }

      // This is subscribed only after a successful Init, so PlaybackStop is never raised after a
      // failed setup.
      waveOutDevice.PlaybackStopped += new EventHandler<StoppedEventArgs>(waveOutDevice_PlaybackStopped);
    }

    public void waveOutDevice_PlaybackStopped(object sender, EventArgs e)
    {
      if (PlaybackStop != null)
        PlaybackStop(e);
    }

    /// <summary>
    /// Sets VolumeStream as a side effect and returns the same object typed as WaveStream. It
    /// returns null for an unsupported extension.
    /// </summary>
    public WaveStream CreateInputStream(string pathname)
    {
      WaveChannel32 inputStream;
      WaveStream readerStream = CreateReaderStream(pathname);
      if (readerStream == null)
        return null;

      VolumeStream = new WaveChannel32(readerStream);
      inputStream = VolumeStream;

      return inputStream;
    }

    private WaveStream CreateReaderStream(string pathname)
    {
      WaveStream readerStream = null;

      // The extension match ignores case, and only the exact endings .wav, .mp3 and .aiff are
      // recognised.
      if (pathname.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
      {
        readerStream = new WaveFileReader(pathname);

        // WAV data that is neither PCM nor float is decoded to PCM. It is then wrapped so that
        // positioning need not fall on the compressed block boundaries.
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

    /// <summary>
    /// Minutes are padded to three digits; for example, 125 s gives "002:05".
    /// </summary>
    public string TotalTime
    {
      get
      {
        if (MainOutputStream != null)
        {
          return string.Format("{0:000}:{1:00}", (int)MainOutputStream.TotalTime.TotalMinutes, MainOutputStream.TotalTime.Seconds);
        }
        else
          return "000:00";
}
    }

    public TimeSpan TimePosition
    {
      get 
      {
        if (MainOutputStream != null)
        {
          return MainOutputStream.CurrentTime;
        }
        else
          return new TimeSpan(0);
      }
      set
      {
        if (MainOutputStream != null)
        {
          MainOutputStream.CurrentTime = value;            
        }
      }
    }

    /// <summary>
    /// Does nothing while already playing. Otherwise it starts or resumes from the current
    /// position, and any device error is swallowed.
    /// </summary>
    public void Play()
    {
      if (waveOutDevice == null)
        return;

      if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
        return;

      try
      {
        waveOutDevice.Play();
      }
      catch (Exception)
      {
      }
    }

    public void Finish()
    {
      Dispose();
    }

    /// <summary>
    /// Jumps to a whole-second offset from the start, keeping the play or stop state as it was.
    /// </summary>
    public void RepositionToSecs(int secs)
    {
      if (waveOutDevice == null || MainOutputStream == null)
        return;

      bool wasPlaying = false;
      if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
        wasPlaying = true;

      try
      {
        waveOutDevice.Stop();
      }
      catch (Exception)
      {
      }

      MainOutputStream.CurrentTime = new TimeSpan(0, 0, secs);

      if (wasPlaying)
      {
        try
        {
          waveOutDevice.Play();
        }
        catch (Exception)
        {
        }
      }
    }
    
    public bool Playing
    {
      get
      {
        if (waveOutDevice == null)
          return false;

        if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
          return true;

        return false;
      }

    }

    /// <summary>
    /// Moves to a byte offset rounded down to a whole sample frame and clamped to the stream. For
    /// example, with BlockAlign 4, position 1003 becomes 1000, and -5 becomes -4 and then clamps to
    /// 0.
    /// </summary>
    public void SetPosition(long position)
    {
      if (waveOutDevice == null || MainOutputStream == null)
        return;

      bool wasPlaying = false;
      if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
        wasPlaying = true;

      try
      {
        waveOutDevice.Stop();
      }
      catch (Exception)
      {
      }

      long nBlockAlignedPosition = position;
      nBlockAlignedPosition -= (nBlockAlignedPosition % MainOutputStream.WaveFormat.BlockAlign);
      long nDesiredPosition = Math.Max(0, Math.Min(MainOutputStream.Length, nBlockAlignedPosition));
      MainOutputStream.Position = nDesiredPosition;

      if (wasPlaying)
      {
        try
        {
          waveOutDevice.Play();
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Converts seconds to bytes using the format's byte rate; for example, 2.5 s at 176400 bytes/s
    /// gives 441000.
    /// </summary>
    public void SetPosition(double seconds)
    {
      if (MainOutputStream == null)
        return;

      SetPosition((long)(seconds * MainOutputStream.WaveFormat.AverageBytesPerSecond));
    }

    public void SetPosition(TimeSpan time)
    {
      SetPosition(time.TotalSeconds);
    }

    /// <summary>
    /// Moves relative to the current byte position. Negative offsets move back and clamp at the
    /// start.
    /// </summary>
    public void Seek(double offsetSecs)
    {
      if (MainOutputStream == null)
        return;

      SetPosition(MainOutputStream.Position + (long)(offsetSecs * MainOutputStream.WaveFormat.AverageBytesPerSecond));
    }

    public void SeekToStart()
    {
      SetPosition(0L);
    }

    /// <summary>
    /// Positions offsetSecs before the end; the default of 0 lands exactly at Length.
    /// </summary>
    public void SeekToEnd(int offsetSecs=0)
    {
      if (MainOutputStream == null)
        return;

      SetPosition((long)(MainOutputStream.Length - (offsetSecs * MainOutputStream.WaveFormat.AverageBytesPerSecond)));
    }
 
    /// <summary>
    /// Acts only while playing, so pausing a stopped or already paused player does nothing.
    /// </summary>
    public void Pause()
    {
      if (waveOutDevice != null)
      {
        if (waveOutDevice.PlaybackState == NAudio.Wave.PlaybackState.Playing)
        {
          try
          {
            waveOutDevice.Pause();
          }
          catch (Exception)
          {
          }
        }
      }
    }

    public void Stop()
    {
      if (waveOutDevice == null)
        return;

      try
      {
        waveOutDevice.Stop();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Returns 0 when no stream exists, which can't be told apart from muted. Setting the value
    /// then has no effect.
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
    /// Like Volume, this reads 0 and ignores writes until a stream exists.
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
