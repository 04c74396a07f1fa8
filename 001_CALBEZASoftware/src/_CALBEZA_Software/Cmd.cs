namespace _CALBEZA_Software
{
    /// <summary>
    /// What a keypad tone asks for. ToneMap parses the tone map's entries into these by name.
    /// </summary>
    public enum Cmd
    {
        Nil,
        Unknown,
        Ignore,
        Invalid,
        Record,
        Play,
        Pause,
        Rewind,
        FFWD,
        GotoStart,
        GotoEnd,
        SaveAndHangup,
        SaveAndNew,
        PriHigh,
        PriNormal,
        PriToggle,
        Shift1,
        Shift2,
        Shift3,
        Shift4,
        Shift5,
        Shift6,
        Shift7,
        Shift8,
        Shift9,
        Shift10,
        Shift11,
        Shift12,
        Shift13,
        Shift14,
        Shift15,
        Shift16
    };
}
