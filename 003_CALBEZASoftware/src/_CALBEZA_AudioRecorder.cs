/*
 * Records from a WaveIn device into a WAV file. A new file is created through WaveFileWriter. An
 * existing file is appended to with a BinaryWriter, and the RIFF and data size fields are patched
 * after every buffer. Record sets up the device on its first call and resumes after Pause, but
 * Pause only makes the data handler drop incoming buffers while capture keeps running. Finish
 * stops and releases the device and writers. Truncate is accepted only after that, when it cuts
 * the file to a given length and rewrites both size fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using NAudio;
using NAudio.Gui;
using NAudio.Wave;
using NAudio.FileFormats;
using NAudio.FileFormats.Mp3;
using NAudio.CoreAudioApi;

namespace _CALBEZA_Software
{
  public class _CALBEZA_AudioRecorder
  {
    public const string Version = "1.0.0.17192";

    public string Pathname { get; private set; }
    private WaveIn waveSource = null;
    private WaveFileWriter waveFile = null;
    private BinaryWriter binaryWriter = null;
    /// <summary>
    /// totalLength mirrors the RIFF size field (file length minus 8), and dataLength mirrors the
    /// data chunk size; only the append path uses them.
    /// </summary>
    private uint totalLength = 0;
    private uint dataLength = 0;

    public bool Initialized { get; private set; } = false;
    /// <summary>
    /// These are read only when Record sets up the device. Later changes take effect after Finish,
    /// but Truncate and the length properties use them at once.
    /// </summary>
    public int SamplingRate = 16000;
    public int Channels = 1;
    public int Bits = 16;
    public int RecordingDevice = 0;

    private int _AvgBytesPerSecond = 0;
    public int _BlockAlign = 0;
    /// <summary>
    /// The data size field sits in the last four header bytes, at offset _HdrLength - 4.
    /// </summary>
    public int _HdrLength = 46; // Length of WAV file RIFF header in bytes
    private bool _Paused = false;

    public _CALBEZA_AudioRecorder(string pathname)
    {
      Pathname = pathname;
    }

    public void Record()
    {
      if (Initialized == false)
      {
        waveSource = new WaveIn();
        waveSource.WaveFormat = new WaveFormat(SamplingRate, Bits, Channels);
        waveSource.DeviceNumber = RecordingDevice;
        
        _AvgBytesPerSecond = waveSource.WaveFormat.AverageBytesPerSecond;
        _BlockAlign = waveSource.WaveFormat.BlockAlign;

        waveSource.DataAvailable += new EventHandler<WaveInEventArgs>(waveSource_DataAvailable);
        waveSource.RecordingStopped += new EventHandler<StoppedEventArgs>(waveSource_RecordingStopped);

        if (System.IO.File.Exists(Pathname))
        {
          // We are adding to an already existing file
          FileInfo fi = new FileInfo(Pathname);
          // For example, a 32046-byte file gives totalLength 32038 and dataLength 32000. Only
          // these two sizes are ever rewritten, so the existing header's format must match
          // SamplingRate, Bits and Channels.
          totalLength = (uint)fi.Length - 8;
          dataLength = (uint)fi.Length - (uint)_HdrLength;
          binaryWriter = new BinaryWriter(new FileStream(Pathname, FileMode.Open, FileAccess.ReadWrite));
        }
        else
        {
          waveFile = new WaveFileWriter(Pathname, waveSource.WaveFormat);
        }

        Initialized = true;
        _Paused = false;
      }

      if (waveSource != null)
      {
        try
        {
          // When paused, capture never stopped, so clearing the flag is enough. Otherwise capture
          // starts, and any exception from it is swallowed.
          if (_Paused)
            _Paused = false;

          else
            waveSource.StartRecording();
        }
        catch (Exception)
        {
        }
      }
    }

    public void Pause()
    {
      if (waveSource == null)
        return;

      _Paused = true;
    }

    /// <summary>
    /// Stops capture but keeps the device and file open, so a later Record starts capture again
    /// into the same file.
    /// </summary>
    public void Stop()
    {
      if (waveSource == null)
        return;

      try
      {
        waveSource.StopRecording();
        _Paused = false;
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Must be called before Truncate, and before reading the file elsewhere, since it releases the
    /// writers and marks the recorder uninitialised.
    /// </summary>
    public void Finish()
    {
      if (waveSource != null)
        Stop();

      if (waveSource != null)
      {
        waveSource.Dispose();
        waveSource = null;
      }

      if (waveFile != null)
      {
        waveFile.Dispose();
        waveFile = null;
      }
    
      if (binaryWriter != null)
      {
        binaryWriter.Flush();
        binaryWriter.Close();
        binaryWriter = null;
      }

      Initialized = false;
    }

    /// <summary>
    /// Returns Error while a writer is open. It cuts to whole sample frames using the configured
    /// format. At 16000 Hz, 16-bit mono, 1.5 s gives 48000 data bytes, a file length of 48046 and a
    /// RIFF size of 48038.
    /// </summary>
    public _CALBEZA.Result Truncate(decimal secs)
    {
      if (binaryWriter != null || waveFile != null)
      {
        return _CALBEZA.Result.Error;
      }

      using (FileStream fs = new FileStream(Pathname, FileMode.Open, FileAccess.ReadWrite))
      {
        WaveFormat format = new WaveFormat(SamplingRate, Bits, Channels);
        long bytesPosition = (long)(secs *  (decimal)format.AverageBytesPerSecond);
        long words = bytesPosition % format.BlockAlign;
        bytesPosition -= words;

        fs.SetLength(((long)_HdrLength + bytesPosition));

        totalLength = (uint)_HdrLength + (uint)bytesPosition - 8;

        fs.Seek(4, SeekOrigin.Begin);
        fs.Write(GetBytesUInt32(totalLength), 0, 4);

        dataLength = (uint)bytesPosition;

        fs.Seek(_HdrLength - 4, SeekOrigin.Begin);
        fs.Write(GetBytesUInt32(dataLength), 0, 4);

        fs.Flush();
        fs.Close();
      }

      return _CALBEZA.Result.OK;
    }

    /// <summary>
    /// Counts audio bytes only. It reads 0 once Finish has released the writers.
    /// </summary>
    public long LengthBytes
    {
      get
      {
        if (waveFile != null)
          return waveFile.Length;

        else if (binaryWriter != null)
          return binaryWriter.BaseStream.Length - _HdrLength;

        return 0;
      }
    }

    /// <summary>
    /// Integer division drops partial seconds; for example, 50000 bytes at 16000 Hz, mono, 16-bit
    /// gives 1. Any Bits value other than 8 counts as 2 bytes per sample.
    /// </summary>
    public long LengthSecs
    {
      get
      {
        int BytesPerSample = (Bits == 8 ? 1 : 2);
        return (LengthBytes / SamplingRate / Channels / BytesPerSample);
      }
    }

    public string LengthStr
    {
      get
      {
        long seconds = LengthSecs;
        // For example, 125 seconds gives "002:05".
        return string.Format("{0:000}:{1:00}", (seconds / 60), (seconds % 60));
      }
    }

    public List<_CALBEZA_AudioDevice> GetDevices()
    {
      List<_CALBEZA_AudioDevice> R = new List<_CALBEZA_AudioDevice>();

      // Device indexes match the numbers expected by RecordingDevice.
      for (int i=0; i< WaveIn.DeviceCount; i++)
      {
        WaveInCapabilities Wic = WaveIn.GetCapabilities(i);
        _CALBEZA_Software._CALBEZA_AudioDevice Ad=new _CALBEZA_AudioDevice();
        Ad.Id = i;
        Ad.ProductName = Wic.ProductName;
        Ad.Channels = Wic.Channels;
        R.Add(Ad);
      }
      return R;
    }

    #region Private functions

    void waveSource_DataAvailable(object sender, WaveInEventArgs e)
    {
      if (waveFile != null)
      {
        // Buffers that arrive while paused are discarded, which is how Pause works.
        if (_Paused == false)
        {
          waveFile.Write(e.Buffer, 0, e.BytesRecorded);
          waveFile.Flush();
        }
      }
      else if (binaryWriter != null)
      {
        if (_Paused == false)
        {
          // Position to the end of file 
          binaryWriter.Seek(0, SeekOrigin.End);

          binaryWriter.Write(e.Buffer, 0, e.BytesRecorded);
          // Both size fields are rewritten after each buffer, so the header matches the data on
          // disk between buffers.
          totalLength += (uint)e.BytesRecorded;
          binaryWriter.Seek(4, SeekOrigin.Begin);
          binaryWriter.Write(GetBytesUInt32(totalLength), 0, 4);
          dataLength += (uint)e.BytesRecorded;
          binaryWriter.Seek(_HdrLength - 4, SeekOrigin.Begin);
          binaryWriter.Write(GetBytesUInt32(dataLength), 0, 4);

          binaryWriter.Flush();
        }
      }
    }

    /// <summary>
    /// BitConverter uses the machine's byte order, which matches the little-endian WAV fields only
    /// on little-endian hosts.
    /// </summary>
    public byte[] GetBytesUInt32(UInt32 value)
    {
      byte[] bytes = System.BitConverter.GetBytes(value);

      return bytes;
    }

    void waveSource_RecordingStopped(object sender, StoppedEventArgs e)
    {
    }

    #endregion
  }
}
