/*
 * Carries the options for one audio conversion: channel count, bit rate, sample rate, codec, a
 * 0–10 quality and whether an existing destination is overwritten.
 */
namespace _CALBEZA_Software
{
  public class AudioConversionInfo
  {
    public int Channels = 0;
    public string BitRateStr;
    public int SampleRate = 0;
    public string CodecStr;
    public int Quality
    {
      get
      {
        return quality;
      }
      set
      {
        // Values outside 0–10 fall back to 8; for example, 11 becomes 8.
        if (value < 0 || value > 10)
          quality = DefaultQuality;

        else
          quality = value;
      }
    }
    private int quality = DefaultQuality;
    public bool DeleteDestinationIfExists = true;

    public const int DefaultQuality = 8;
  }
}
