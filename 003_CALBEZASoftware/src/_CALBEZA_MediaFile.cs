/*
 * Describes media files and converts audio by running external command-line tools. MediaFileInfo
 * takes a snapshot of a file's name, times and size when its Pathname is set; its other fields are
 * plain values for callers to fill. _CALBEZA_MediaFile builds its tool paths from one utilities
 * folder, which Convert may first replace from an ini setting; Convert then checks the source file
 * and its extension before choosing a converter, with FFmpeg handling most formats. The Ogg and
 * Speex helpers skip those checks, deal with an existing destination themselves and call their own
 * encoder or decoder directly.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace _CALBEZA_Software
{
 // Info class
 public class MediaFileInfo
 {
  // Editable
  private string _Pathname = "";
  public string Pathname
  {
   get             { return _Pathname; }
   // Setting the path reads name, times and size from disk at that moment; they are not refreshed
   // later. For a missing file FileInfo.Length throws after the name and times have already been
   // assigned.
   set             {
                    _Pathname = value;
                    _Filename = Path.GetFileName(_Pathname);
                    FileInfo fi = new FileInfo(_Pathname);
                    CreationTime = fi.CreationTime;
                    LastAccessTime = fi.LastAccessTime;
                    LastModifyTime = fi.LastWriteTime;
                    FileLengthBytes = fi.Length;
                   }
  }
  private string _Filename = "";
  public string Filename
  {
   get             { return _Filename; }
  }

  /// <summary>
  /// These hold the construction time until a Pathname is set.
  /// </summary>
  public DateTime CreationTime = DateTime.Now;
  public DateTime LastAccessTime = DateTime.Now;
  public DateTime LastModifyTime = DateTime.Now;
  public Int64 FileLengthBytes = 0;
  public string FormatStr = "";
  public int Format = 0;
  public int BitRate = 0;
  public int SamplingRate = 0;
  public int Channels = 0;
  public Int64 LengthMs = 0;
  public string DurationStr = "";
  public string DurationStrAccurate = "";
  public string DescriptionStr = "";

  // Constructors
  public MediaFileInfo()
     {
     }

  public MediaFileInfo(string pathname)
     {
      Pathname = pathname;
     }
 }

 // Media file class
 public class _CALBEZA_MediaFile
 {
  private string[] _SupportedExtensions = { "wav", "mp3", "wma", "ogg", "m4a", "aif", "aiff", "aifc", "mp4", "avi", "amr", "caf", "3gp", "flac", "aac", "mp4", "mov", "avi", "mpg", "mka", "au", "ac3", "flv", "dss", "ds2" };
  public string[] SupportedExtensions { get { return _SupportedExtensions; } }
  /// <summary>
  /// Expects the extension without its dot and lower-cases it first: MP3 matches, .mp3 does not.
  /// </summary>
  public bool IsExtensionSupported(string ext)
  {
   int i = (Array.IndexOf(_SupportedExtensions, ext.ToLower()));
   if (i > -1)
   {
    return true;
   }
   return false;
  }
  private string _Pathname = "";

  /// <summary>
  /// All four tool paths below are built from this folder, so changing it moves every tool at once.
  /// </summary>
  private string _UtilitiesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\CALBEZA Software\\Utilities";
  public string UtilitiesFolder
  {
   get { return _UtilitiesFolder; }
   set { _UtilitiesFolder = value; }
  }
  public string FfmpegPathname
  {
   get { return _UtilitiesFolder + "\\FFmpeg\\ffmpeg.exe"; }
  }
  public string OggEncoderPathname
  {
   get { return _UtilitiesFolder + "\\oggenc.exe"; }
  }
  public string OggDecoderPathname
  {
   get { return _UtilitiesFolder + "\\oggdec.exe"; }
  }
  public string SpxDecoderPathname
  {
   get { return _UtilitiesFolder + "\\speexdec.exe"; }
  }

  public _CALBEZA_MediaFile()
  {
  }

  public _CALBEZA_MediaFile(string pathname)
  {
   _Pathname = pathname;
  }

  // Convert wav <=> dss/ds2, ogg, speex, mp3, etc.
  public _CALBEZA.Result Convert(string sourcePathname, string destinationPathname, AudioConversionInfo info, string password = "")
  {
   // Check for CALBEZA.ini
   string iniPathname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\CALBEZA Software\\CALBEZA.ini";
   // When the ini file exists, its Utilities/Folders value, after DoSubstitutions, replaces the
   // utilities folder only if that directory exists; the change stays for later calls on this
   // instance. The ini lookup runs before the source file is checked.
   if (File.Exists(iniPathname))
   {
    string s = _UtilitiesFolder;
    IniFile ini = new IniFile(iniPathname);
    if (ini.KeyExists("Utilities", "Folders"))
    {
     s = ini.Read("Utilities", "Folders");
    }

    // Do macro replacements
    _CALBEZA f = new _CALBEZA();
    s = f.DoSubstitutions(s);

    // Check that folder exists
    if (System.IO.Directory.Exists(s))
    {
     _UtilitiesFolder = s;
    }
   }

   FileInfo fi = new FileInfo(sourcePathname);
 
   // Check that source files exists
   if (!fi.Exists)
   {
    return _CALBEZA.Result.SourceFileNotFound;
   }

   // Check that file extensions are supported
   string ext = fi.Extension.ToLower();
   // FileInfo.Extension keeps the dot, so C:\a\Track.WAV gives .wav, then wav, which is supported
   // and goes to FFmpeg.
   if (ext.StartsWith("."))
   {
    ext = ext.Substring(1);
   }
   if (!IsExtensionSupported(ext))
   {
    return _CALBEZA.Result.FileTypeNotSupported;
   }
   // Check extension
   switch (ext)
   {
    case "dss":
    case "ds2":
     return ConvertDssAudio(sourcePathname, destinationPathname, info, password);
   }
   // ... use FFmpeg for the rest
   return ConvertStandardAudio(sourcePathname, destinationPathname, info);
  }

  private _CALBEZA.Result ConvertStandardAudio(string sourcePathname, string destinationPathname, AudioConversionInfo info)
  {
   ProcessStartInfo startInfo = new ProcessStartInfo();
   // Arguments in order: -y to overwrite the destination, -i source, -ac channel count,
   // BitRateStr, -ar sample rate, CodecStr, then the destination. No flag precedes BitRateStr or
   // CodecStr, so any FFmpeg option they need has to be part of the string.
   startInfo.Arguments = string.Format("-y -i \"{0}\" -ac {1} {2} -ar {3} {4} \"{5}\"", sourcePathname, info.Channels, info.BitRateStr, info.SampleRate, info.CodecStr, destinationPathname);
   startInfo.FileName = FfmpegPathname;
   startInfo.UseShellExecute = false;
   startInfo.CreateNoWindow = true;
   Process process = new Process();
   process.StartInfo = startInfo;
   process.Start();
   // Start throws if the executable is missing, and WaitForExit blocks with no timeout until the
   // tool ends.
   process.WaitForExit();
   // Exit code 0 is the only success; any other code maps to Error.
   return process.ExitCode == 0 ? _CALBEZA.Result.OK : _CALBEZA.Result.Error;
  }

  private _CALBEZA.Result ConvertDssAudio(string sourcePathname, string destinationPathname, AudioConversionInfo info, string password)
  {
   return _CALBEZA.Result.NotImplemented;
  }

  /// <summary>
  /// Destination rule shared by the three helpers: an existing file yields
  /// DestinationFileAlreadyExists unless DeleteDestinationIfExists is set, and a failed delete
  /// yields Exception. The source is not checked here; the tool's exit code decides between OK and
  /// Error.
  /// </summary>
  public _CALBEZA.Result ConvertToOgg(string sourcePathname, string destinationPathname, AudioConversionInfo info)
  {
   // Check destination file
   if (File.Exists(destinationPathname))
   {
    if (!info.DeleteDestinationIfExists)
    {
     return _CALBEZA.Result.DestinationFileAlreadyExists;
    }
    try
    {
     File.Delete(destinationPathname);
    }
    catch (Exception e)
    {
     return _CALBEZA.Result.Exception;
    }
   }

   // Create start info
   ProcessStartInfo startInfo = new ProcessStartInfo();
   // Quality fills --quality and the source precedes --output, with both paths quoted for spaces.
   startInfo.Arguments = string.Format("--quiet --quality={0} \"{1}\" --output=\"{2}\"", info.Quality, sourcePathname, destinationPathname);
   startInfo.FileName = OggEncoderPathname;
   startInfo.UseShellExecute = false;
   startInfo.CreateNoWindow = true;

   Process process = new Process();
   process.StartInfo = startInfo;
   process.Start();
   process.WaitForExit();

   return process.ExitCode == 0 ? _CALBEZA.Result.OK : _CALBEZA.Result.Error;
  }

  public _CALBEZA.Result ConvertOggToWav(string sourcePathname, string destinationPathname, AudioConversionInfo info)
  {
   // Check destination file
   if (File.Exists(destinationPathname))
   {
    if (!info.DeleteDestinationIfExists)
    {
     return _CALBEZA.Result.DestinationFileAlreadyExists;
    }
    try
    {
     File.Delete(destinationPathname);
    }
    catch (Exception e)
    {
     return _CALBEZA.Result.Exception;
    }
   }

   // Create start info
   ProcessStartInfo startInfo = new ProcessStartInfo();
   // -Q keeps oggdec quiet and -o names the WAV file to write.
   startInfo.Arguments = string.Format("-Q \"{0}\" -o \"{1}\"", sourcePathname, destinationPathname);
   startInfo.FileName = OggDecoderPathname;
   startInfo.UseShellExecute = false;
   startInfo.CreateNoWindow = true;

   Process process = new Process();
   process.StartInfo = startInfo;
   process.Start();
   process.WaitForExit();

   return process.ExitCode == 0 ? _CALBEZA.Result.OK : _CALBEZA.Result.Error;
  }

  public _CALBEZA.Result ConvertSpxToWav(string sourcePathname, string destinationPathname, AudioConversionInfo info)
  {
   // Check destination file
   if (File.Exists(destinationPathname))
   {
    if (!info.DeleteDestinationIfExists)
    {
     return _CALBEZA.Result.DestinationFileAlreadyExists;
    }
    try
    {
     File.Delete(destinationPathname);
    }
    catch (Exception e)
    {
     return _CALBEZA.Result.Exception;
    }
   }

   // Create start info
   ProcessStartInfo startInfo = new ProcessStartInfo();
   // speexdec takes the input and then the output as plain positional arguments, both quoted.
   startInfo.Arguments = string.Format("\"{0}\" \"{1}\"", sourcePathname, destinationPathname);
   startInfo.FileName = SpxDecoderPathname;
   startInfo.UseShellExecute = false;
   startInfo.CreateNoWindow = true;

   Process process = new Process();
   process.StartInfo = startInfo;
   process.Start();
   process.WaitForExit();

   return process.ExitCode == 0 ? _CALBEZA.Result.OK : _CALBEZA.Result.Error;
  }
 }
}
