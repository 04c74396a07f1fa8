/*
 * Describes one recording device: its index, product name and channel count.
 */
namespace _CALBEZA_Software
{
  public class _CALBEZA_AudioDevice
  {
    public int Id = 0;
    public string ProductName = "";
    public int Channels = 1;
  }
}
