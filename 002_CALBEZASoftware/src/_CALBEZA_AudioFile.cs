namespace _CALBEZA_Software
{
    /// <summary>
    /// Declares no members of its own; everything comes from _CALBEZA_MediaFile.
    /// </summary>
    public class _CALBEZA_AudioFile : _CALBEZA_MediaFile
    {

    }
}
