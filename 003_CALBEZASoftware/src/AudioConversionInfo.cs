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
        int Value = quality;
        return Value;
      }
      set
      {
        if (value < 0 || value > 10)
          quality = 8;

        else
          quality = value;
      }
    }
    private int quality = DefaultQuality;
    public bool DeleteDestinationIfExists = true;

    public const int DefaultQuality = 8;
  }
}
