namespace _CALBEZA_Software
{
    /// <summary>
    /// Dictation states. The user editor lists them in this order and stores the list position,
    /// so the values must stay 0, 1, 2... in declaration order.
    /// </summary>
    public enum _CALBEZA_Statuses
    {
        Create,
        PreProcess,
        Available,
        Reserved,
        InProgress,
        Suspended,
        PostProcess,
        Complete,
        Archived,
        Queued,
        Opened,
        Wait,
        Hold
    };

    /// <summary>
    /// Descriptor file formats; the user editor uses the values as list positions.
    /// </summary>
    public enum _CALBEZA_DescriptorTypes
    {
        _CALBEZA,
        DWx,
        Philips
    };

    /// <summary>
    /// The definitions file stores the member name in the Type attribute.
    /// </summary>
    public enum DistributionType
    {
        Nil,
        Copy,
        Move,
        Dropbox,
        Amazon,
        Google,
        Delete,
        Post,
        SpeechRec,
        Email
    };

    public enum EmailType
    {
        SMTP,
        Outlook
    };

    public static class _CALBEZAConstants
    {
        public enum RecordingState
        {
            Validated
        };
    }
}
