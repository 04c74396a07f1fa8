/*
 * Declares the managed side of a native telephony board interface: enumerations for event delivery
 * modes, event codes, block states and progress queries, structures laid out to match native
 * memory, and delegate types that native code calls back through. Code that sets up event
 * reporting fills one of the three EVENT_SET_INFO variants, which differ only in whether the
 * handler slot holds a raw pointer or one of two callback delegate shapes. Event data is carried
 * either as a few scalar values (MESSAGE_INFO, LPFNEVENTCALLBACK) or as a whole SSM_EVENT record
 * passed by reference to LPFNEVENTCALLBACKA.
 */
using System;
using System.Runtime.InteropServices;

namespace shpa3api
{
    #region public enum
    public enum EventMode
    {
        /// <summary>
        /// 无事件
        /// </summary>
        NO_EVENT = 0,
        /// <summary>
        /// 轮询模式
        /// </summary>
        EVENT_POLLING = 1,
        /// <summary>
        /// 回调模式
        /// </summary>
        EVENT_CALLBACK = 2,
        /// <summary>
        /// 消息模式
        /// </summary>
        EVENT_MESSAGE = 3
    }

    /// <summary>
    /// Codes 74 to 79 are unused, so MAX_EVENT_SIZE takes the value 82, one past
    /// E_CHG_SpyHangupInfo; it bounds the code range rather than counting the 76 defined codes.
    /// SSM_EVENT and MESSAGE_INFO store the code as UInt16, so cast before comparing.
    /// </summary>
    public enum EventCode
    {
        E_PROC_Recognize = 0,
        E_CHG_ISDNStatus = 1,
        E_RCV_Ss7Msu = 2,
        E_CHG_Mtp3State = 3,
        E_CHG_FaxChState = 4,
        E_CHG_FaxPages = 5,
        E_PROC_FaxEnd = 6,
        E_CHG_PcmLinkStatus = 7,
        E_CHG_LineVoltage = 8,
        E_RCV_CAS = 9,
        E_RCV_R2 = 10,
        E_PROC_WaitDTMF = 11,
        E_CHG_RcvDTMF = 12,
        E_PROC_SendDTMF = 13,
        E_PROC_SendFlash = 14,
        E_PROC_PlayEnd = 15,
        E_PROC_PlayFile = 16,
        E_PROC_PlayFileList = 17,
        E_PROC_PlayMem = 18,
        E_PROC_RecordEnd = 19,
        E_PROC_RecordFile = 20,
        E_PROC_RecordMem = 21,
        E_PROC_SendFSK = 22,
        E_PROC_RcvFSK = 23,
        E_CHG_ChState = 24,
        E_PROC_AutoDial = 25,
        E_CHG_RemoteChBlock = 26,
        E_CHG_RemotePCMBlock = 27,
        E_SYS_ActualPickup = 28,
        E_CHG_RingFlag = 29,
        E_CHG_RingCount = 30,
        E_CHG_CIDExBuf = 31,
        E_CHG_RxPhoNumBuf = 32,
        E_CHG_PolarRvrsCount = 33,
        E_SYS_RemotePickup = 34,
        E_CHG_FlashCount = 35,
        E_CHG_HookState = 36,
        E_CHG_ToneAnalyze = 37,
        E_OverallEnergy = 38,
        E_CHG_OvrlEnrgLevel = 39,
        E_CHG_BusyTone = 40,
        E_CHG_BusyToneEx = 41,
        E_CHG_VocFxFlag = 42,
        E_CHG_ToneValue = 43,
        E_CHG_RingEchoToneTime = 44,
        E_CHG_PeakFrq = 45,
        E_SYS_BargeIn = 46,
        E_SYS_NoSound = 47,
        E_SYS_TIMEOUT = 48,
        E_CHG_SpyState = 49,
        E_CHG_SpyLinkStatus = 50,
        E_RCV_DTR_AUDIO = 51,
        E_RCV_DTR_HOOK = 52,
        E_RCV_DTR_LAMP = 53,
        E_RCV_DTR_FKEY = 54,
        E_RCV_DTR_DKEY = 55,
        E_RCV_DTR_VOX = 56,
        E_RCV_DTR_DISPLAY = 57,
        E_RCV_DTR_DIRECTION = 58,
        E_RCV_DTR_RING = 59,
        E_CHG_CICRxPhoNumBuf = 60,
        E_CHG_CICState = 61,
        E_PROC_CICAutoDial = 62,
        E_RCV_Ss7IsupUtuinf = 63,
        E_CHG_Mtp2Status = 64,
        E_RCV_DSTDChannel = 65,
        E_RCV_Ss7SpyMsu = 66,
        E_CHG_ToneDetector = 67,
        E_CHG_ToneDetectorItem = 68,
        E_RCV_CALLERID = 69,
        E_PROC_FaxDcnTag = 70,
        E_CHG_AMD = 71,
        E_RCV_Ss7IsupCpg = 72,
        E_CHG_CbChStatus = 73,
        E_REFER_Status = 80,
        E_CHG_SpyHangupInfo = 81,
        MAX_EVENT_SIZE
    }

    /// <summary>
    /// Each member is a single bit, so states combine with OR, e.g. BLOCK_TupRcvBLO |
    /// BLOCK_AppBlockPCM gives 0x22. With no Flags attribute, ToString on a combined value prints
    /// the number instead of member names.
    /// </summary>
    public enum LocalBlockStatus
    {
        BLOCK_AppBlockCic = 0x00000001,
        BLOCK_TupRcvBLO = 0x00000002,
        BLOCK_TupRcvSGB = 0x00000004,
        BLOCK_TupRcvHGB = 0x00000008,
        BLOCK_TupRcvMGB = 0x00000010,
        BLOCK_AppBlockPCM = 0x00000020,
    }

    public enum RemoteBlockStatus
    {
        BLOCKREMOTE_Unblocked = 0,
        BLOCKREMOTE_Blocked = 1,
        BLOCKREMOTE_WaitBlockAck = 2,
        BLOCKREMOTE_WaitUnblockAck = 3,
    }

    public enum TupProc
    {
        Tup_ANX = 1
    }

    public enum ReasonUnavailable
    {
        UNAVAILABLE_PcmSyncLos = 1,
        UNAVAILABLE_Mtp3Unusuable = 2,
    }

    public enum PlayMemProc
    {
        END_HALF_BUFFER = 0,
        END_BUFFER = 1,
        MEM_OFFSET = 2,
        MEM_BYTES = 3,
    }

    public enum TimerType
    {
        TIMER_ONE = 0,     // 一次性定时器
        /// <summary>
        /// Implicitly numbered 1.
        /// </summary>
        TIMER_PERIODIC   // 周期性定时器
    }
    public enum RecFileProc
    {
        RECORD_TIME = 0,
        RECORD_BYTES = 1,
    }

    public enum PlayFileProc
    {
        PLAYPERCENT = 0,
        PLAYTIME = 1,
        DATABYTESPLAYED = 2,
        DATABYTESTOPLAY = 3,
    }

    /// <summary>
    /// The first three values are plain codes, not independent bits: ISUP_PhoNumREL (3) equals the
    /// other two OR'd together, so test them with equality rather than a mask.
    /// </summary>
    public enum IsupSetFlag
    {
        ISUP_CallerParam = 0x00000001,
        ISUP_PhoNumParam = 0x00000002,
        ISUP_PhoNumREL = 0x00000003,
        ISUP_REL_DENY_SetToOther = 100,
    }

    public enum MediaParamMode
    {
        IPM_SENDRECV = 0,
        IPM_RECVONLY = 1,
        IPM_SENDONLY = 2
    }
    #endregion

    #region public Struct
    public struct EVENT_SET_INFO
    {
        public UInt32 dwWorkMode;
        public IntPtr lpHandlerParam;
        public UInt32 dwOutCondition;
        public UInt32 dwOutParamVal;
        public UInt32 dwUser;
    }

    /// <summary>
    /// Same shape as EVENT_SET_INFO, but the handler slot holds a delegate, which the marshaler
    /// passes as a function pointer. That pointer does not keep the delegate alive, so the caller
    /// must hold a reference for as long as native code may invoke it.
    /// </summary>
    public struct EVENT_SET_INFO_CALLBACK
    {
        public UInt32 dwWorkMode;
        public LPFNEVENTCALLBACK lpHandlerParam;
        public UInt32 dwOutCondition;
        public UInt32 dwOutParamVal;
        public UInt32 dwUser;
    }

    /// <summary>
    /// Handler receives the full SSM_EVENT by reference instead of four scalars.
    /// </summary>
    public struct EVENT_SET_INFO_CALLBACKA
    {
        public UInt32 dwWorkMode;
        public LPFNEVENTCALLBACKA lpHandlerParam;
        public UInt32 dwOutCondition;
        public UInt32 dwOutParamVal;
        public UInt32 dwUser;
    }

    /// <summary>
    /// Default sequential layout puts nReference at offset 4 after two padding bytes, giving 12
    /// bytes in all.
    /// </summary>
    public struct MESSAGE_INFO
    {
        public UInt16 wEventCode;
        public Int32 nReference;
        public UInt32 dwParam;
    }

    /// <summary>
    /// With pack 8, the IntPtr changes size with process bitness, yet the struct is 56 bytes either
    /// way. On 64-bit, pvBuffer sits at 24 and llReserved1 at 48. On 32-bit, pvBuffer ends at 28
    /// and dwReserved1 ends at 44, so four padding bytes push llReserved1 to 48.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 8)]
    public struct SSM_EVENT
    {
        public UInt16 wEventCode;
        public Int32 nReference;
        public UInt32 dwParam;
        public UInt32 dwUser;
        public UInt32 dwSubReason;
        public UInt32 dwXtraInfo;
        public IntPtr pvBuffer;
        public UInt32 dwBufferLength;
        public UInt32 dwDataLength;
        public UInt32 dwEventFlag;
        public UInt32 dwReserved1;
        public Int64 llReserved1;
    }

    /// <summary>
    /// Fields fall at offsets 0, 1, 2, 4, 6 and 7 with no padding, 8 bytes in total.
    /// </summary>
    public struct SSM_VERSION
    {
        public byte ucMajor;
        public byte ucMinor;
        public UInt16 usInternal;
        public UInt16 usBuild;
        public byte ucRelease;
        public byte ucFeature;
    }


    public struct FAX_FILE_SCT
    {
        /// <summary>
        /// LPTStr sends the name as a pointer to a separately allocated native string, not as
        /// characters stored inside the struct.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string szFileName;
        public Int32 nStartPage;
        public Int32 nEndPage;
        public Int32 nReserve1;
        public Int32 nReserve2;
    }

    // Packed, so the fields lie at 0, 4, 54, 58, 108 and 112.
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 116, CharSet = CharSet.Ansi)]
    public struct MediaParam
    {
        public int mode;

        /// <summary>
        /// The address fields are copied inline, so arrays of exactly 50 bytes match the layout;
        /// with the four ints they fill the declared 116 bytes (2×50 + 4×4).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public byte[] localIP;

        public int localPort;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public byte[] remoteIP;

        public int remotePort;

        public int sendCodecType;
    }
    #endregion

    #region delegate function
    /// <summary>
    /// None of these delegate types carries a calling-convention attribute, so they use the
    /// platform default (stdcall on 32-bit Windows), and native code must call them that way.
    /// </summary>
    public delegate int LPFNDSTRECRAWDATA(int nCh, UInt32 dwLen, byte[] pucdata, UInt16 wDataDiscardedTimes, UInt16 wWriteToFileFailedTimes);

    public delegate void LPRECTOMEM(int ch, IntPtr lpData, UInt32 dwDataLen);

    public delegate void LPRECTOMEMB(int ch, IntPtr lpData, UInt32 dwDataLen, IntPtr pV);

    public delegate void RXDTMFHANDLER(int ch, byte cDtmf, int nDTStatus, IntPtr pV);

    /// <summary>
    /// Same signature as RECORDMEMBLOCKHANDLER, yet the two are distinct types, so a method must be
    /// wrapped separately for each.
    /// </summary>
    public delegate int PLAYMEMBLOCKHANDLER(int ch, int nEndReason, IntPtr pucBuf, UInt32 dwStopOffset, IntPtr pV);

    public delegate int RECORDMEMBLOCKHANDLER(int ch, int nEndReason, IntPtr pucBuf, UInt32 dwStopOffset, IntPtr pV);

    public delegate int LPFNEVENTCALLBACK(UInt16 wEvent, Int32 nReference, UInt32 dwParam, UInt32 dwUser);

    /// <summary>
    /// Getting the whole event record by reference makes fields beyond the four passed to
    /// LPFNEVENTCALLBACK, such as pvBuffer and dwDataLength, reachable.
    /// </summary>
    public delegate int LPFNEVENTCALLBACKA(ref SSM_EVENT pEvent);
    #endregion

}
