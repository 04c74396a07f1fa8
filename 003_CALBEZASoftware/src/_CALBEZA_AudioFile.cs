/*
 * Defines an audio file type that derives from _CALBEZA_MediaFile and adds no members.
 */
using NAudio.Wave;
using NAudio.CoreAudioApi;
using NAudio.FileFormats.Mp3;


namespace _CALBEZA_Software
{
  public class _CALBEZA_AudioFile : _CALBEZA_MediaFile
  {
    public _CALBEZA_AudioFile()
      : base()
    {
    }
  }
}
