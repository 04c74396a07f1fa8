/*
 * Holds the settings for one audio conversion: channels, sample rate, bit rate and codec text, a
 * quality from 0 to 10, and a flag, true by default, for deleting an existing destination.
 */
namespace _CALBEZA_Software
{
    public class AudioConversionInfo
    {
        public const int DefaultQuality = 8;

        public int Channels;
        public string BitRateStr;
        public int SampleRate;
        public string CodecStr;

        private int quality = DefaultQuality;
        public int Quality
        {
            get
            {
                return quality;
            }
            set
            {
                // E.g. 11 or -1 becomes 8.
                if (value < 0 || value > 10)
                {
                    quality = DefaultQuality;
                }
                else
                {
                    quality = value;
                }
            }
        }

        public bool DeleteDestinationIfExists = true;
    }
}
