/*
 * Runs one telephone channel's dictation session loop on a BackgroundWorker. It polls the channel
 * library for an offered call, answers it and plays prompts, then reads DTMF digits to log the
 * caller in and collect metadata. After that it maps single keys to record, play, seek, priority
 * and save commands. Recording hands two pinned memory blocks to the library; its callback
 * RecHandler.WriteHandler writes each filled block into the file, patches the length fields and
 * queues the block again, while Record polls the shared RecordInfo for the end reason. Saving
 * writes an XML descriptor and moves it with the audio into the author's folder, and status
 * changes reach the public StatusEvent only after Start has run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using shpa3api;

//=====================================================================
namespace _CALBEZA_Software
{
    /// <summary>
    /// One instance serves one channel, chosen by Port, which must be set before Start. The worker,
    /// the recording callback and the playback code all read and update the shared _RecordInfo for
    /// the current call.
    /// </summary>
    public class ChannelWorkerThread
    {
        #region Enums, etc.
        /// <summary>
        /// Signature of the private event the worker raises; Worker_OnEvent, attached in Start,
        /// forwards each one to StatusEvent.
        /// </summary>
        private delegate void StatusChangeEvent(object sender, ChannelArgs e);
        /// <summary>
        /// Result codes used by the wait, tone, play and record methods. The call flow mostly tests
        /// only for RET_HANGUP or RET_OK, and GetRetStr turns these codes into log text.
        /// </summary>
        public const int RET_OK = 0;
        public const int RET_ERR = -1;
        public const int RET_HANGUP = -2;
        public const int RET_TIMEOUT = -3;
        public const int RET_ENDOFFILE = -4;
        public const int RET_SILENCE = -5;
        public const int RET_DTMF = -6;

        /// <summary>
        /// Passed as maxTones to GetTones to mean no digit count limit, so only a termination tone
        /// or the timeout ends input; GetTones rejects it when the termination tone array is empty.
        /// </summary>
        public const int NO_MAX = 10000;
        /// <summary>
        /// Values for the flushBuffer argument of GetTones. The call flow always passes
        /// DO_NOT_FLUSH, so digits pressed during a prompt stay buffered for the next read.
        /// </summary>
        public const bool FLUSH = true;
        public const bool DO_NOT_FLUSH = false;

        /// <summary>
        /// Prompt file names, resolved by PlayPrompt under PromptFolder and a per-language
        /// subfolder.
        /// </summary>
        public const string PROMPT_WELCOME = "welcome.wav";
        public const string PROMPT_FACILITY = "facility.wav";
        public const string PROMPT_ID = "id.wav";
        public const string PROMPT_PIN = "pin.wav";
        public const string PROMPT_GOODBYE = "goodbye.wav";  
        public const string PROMPT_INVALID_ENTRY = "invalid-entry.wav";
        public const string PROMPT_INVALID_TONE = "invalid-tone.wav";
        public const string PROMPT_READY = "ready.wav";
        public const string PROMPT_PRI_NORMAL = "pri-normal.wav";
        public const string PROMPT_PRI_HIGH = "pri-high.wav";
        public const string PROMPT_BEGIN = "begin.wav";
        public const string PROMPT_END = "end.wav";
        public const string PROMPT_SAVED = "saved.wav";

        // Channel API return values and states...
        private const int API_SUCCESS = 0;
        /// <summary>
        /// Codes returned by SsmApi calls. The CHSTATE values are compared with SsmGetChState, the
        /// CHECKPLAY values with SsmCheckPlay, and DTMF_NONE with SsmGet1stDtmfClr.
        /// </summary>
        private const int API_ERROR = -1;
        private const int CHSTATE_OFFERED = 2;
        private const int CHSTATE_DISCONNECTED = 7;
        private const int CHSTATE_IDLE = 8;
        private const int CHECKPLAY_UNFINISHED = 0;
        private const int CHECKPLAY_FINISHED = 1;
        private const int CHECKPLAY_TONE_STOP = 2;
        private const int CHECKPLAY_DISCONNECTED = 4;
        private const int DTMF_NONE = 0;

        /// <summary>
        /// Local result stored when Author.Initialize throws, so the worker can log
        /// author.LastErrorStr for that case.
        /// </summary>
        private const int AUTHOR_INIT_EXCEPTION = -10;

        /// <summary>
        /// WriteHandler casts the library's endReason integer straight to this enum, so these
        /// members must keep the numeric values noted beside them. Record treats Undefined, ByApp
        /// and BufferFull as still recording.
        /// </summary>
        public enum EndReason
        {
            Undefined,  // 0
            ByApp,      // 1
            DTMF,       // 2
            Hangup,     // 3
            BufferFull, // 4
        };
        /// <summary>
        /// How Record and WriteHandler place new audio: Append writes at the end of the file, and
        /// Truncate cuts the file before recording and then behaves like Overwrite, which writes
        /// from CurrentBytePosition. New, or a missing file, makes Record create a fresh file
        /// holding only the header.
        /// </summary>
        public enum RecordModes
        {
            New,
            Truncate,
            Append,
            Overwrite
        };

        #endregion
        /// <summary>
        /// Created anew by each Start. Cancel and the finalizer ask it to stop, which the worker
        /// loop notices between calls and inside the editing loop.
        /// </summary>
        private BackgroundWorker _Worker;
        /// <summary>
        /// Copy of the arguments passed to Start, handed to RunWorkerAsync; Worker_DoWork does not
        /// read it.
        /// </summary>
        private ChannelArgs _DoWorkArgs;
        /// <summary>
        /// Read by the login step: PromptForFacility decides whether a facility code is asked for,
        /// and otherwise DefaultFacilityCode is used. It must be assigned before a call is
        /// answered.
        /// </summary>
        public _CALBEZA_CallAssistantSetup SetupInfo;
        /// <summary>
        /// Set only by Cancel and polled by WaitForCall, so an idle channel stops waiting within
        /// about 50 ms of Cancel.
        /// </summary>
        private bool _CancelPending;
        /// <summary>
        /// GCHandles to RecordInfo objects. Their IntPtr form is passed to the channel library as
        /// callback context and turned back into the object in WriteHandler.
        /// </summary>
        public GCHandle _RecordInfoHandle;
        public GCHandle _RecordInfoHandle0;
        public GCHandle _RecordInfoHandle1;

        #region Public Properties
        /// <summary>
        /// True once Start has launched the worker; nothing here sets it back to false.
        /// </summary>
        public bool IsStarted { get; private set; }
        /// <summary>
        /// While true, the outer worker loop sleeps in 500 ms steps instead of waiting for the next
        /// call; a call already in progress is not affected.
        /// </summary>
        public bool IsPaused { get; set; }

        /// <summary>
        /// Raised synchronously on the worker thread, so StatusEvent subscribers also run on that
        /// thread and must marshal to a UI thread themselves.
        /// </summary>
        private event StatusChangeEvent RaiseStatusChangeEvent;
        public event EventHandler<ChannelArgs> StatusEvent;
        /// <summary>
        /// Channel number passed to every SsmApi call and prefixed to each log line.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Maps a RET_* code to log text; any other value, such as a raw library status, is
        /// returned as its number.
        /// </summary>
        public string GetRetStr(int retCode)
        {
            switch (retCode)
            {
                case RET_OK:
                    return "OK";
                case RET_ERR:
                    return "Error";
                case RET_HANGUP:
                    return "Hangup";
                case RET_DTMF:
                    return "DTMF";
                case RET_SILENCE:
                    return "Silence";
                case RET_TIMEOUT:
                    return "Timeout";
                case RET_ENDOFFILE:
                    return "End of File";

                default:
                    return retCode.ToString();
            }
        }

        #endregion
        /// <summary>
        /// Header written at the start of each new recording file by Record. Its length, 58 bytes,
        /// becomes HeaderLength, and WriteHandler rewrites the four bytes at offset 4 and the four
        /// bytes ending at HeaderLength after each block.
        /// </summary>
        private byte[] _HdrUlaw = new byte[]
        {
			0x52, 0x49, 0x46, 0x46, 0x00, 0x00, 0x00, 0x00,
			0x57, 0x41, 0x56, 0x45, 0x66, 0x6d, 0x74, 0x20,
			0x12, 0x00, 0x00, 0x00, 0x07, 0x00, 0x01, 0x00,
			0x40, 0x1f, 0x00, 0x00, 0x40, 0x1f, 0x00, 0x00,
			0x01, 0x00, 0x08, 0x00, 0x00, 0x00, 0x66, 0x61,
			0x63, 0x74, 0x04, 0x00, 0x00, 0x00, 0xe9, 0x4f,
			0x01, 0x00, 0x64, 0x61, 0x74, 0x61, 0x00, 0x00,
			0x00, 0x00
        };

        /// <summary>
        /// Worker_DoWork creates this folder; if that fails the property is set to empty, and Log
        /// then writes nothing.
        /// </summary>
        public string LogFolder { get; set; } = @"C:\log";
        /// <summary>
        /// A relative path, so prompts resolve against the process's current directory.
        /// </summary>
        public string PromptFolder { get; set; } = "prompts";
        /// <summary>
        /// Last text built by GetLastChannelError, including the port prefix.
        /// </summary>
        public string LastChannelErrorStr { get; private set; } = "";

        #region Record info
        /// <summary>
        /// IntPtr forms of the GCHandles above. _pRecordInfo, which points at _RecordInfo, is the
        /// context given with both recording blocks, so the callback updates the same object Record
        /// polls.
        /// </summary>
        IntPtr _pRecordInfo = IntPtr.Zero;
        IntPtr _pRecordInfo0 = IntPtr.Zero;
        IntPtr _pRecordInfo1 = IntPtr.Zero;

        /// <summary>
        /// State of the dictation in progress: file name and folder, playback and record positions,
        /// priority and last end reason. It is kept across calls on this channel rather than
        /// recreated per call.
        /// </summary>
        private RecordInfo _RecordInfo = new RecordInfo();
        /// <summary>
        /// Two per-buffer records created on the first Record call. They receive the file name,
        /// header length and start positions, while the blocks queued in Record carry _pRecordInfo
        /// as their context.
        /// </summary>
        private RecordInfo[] _RecordInfoArray = null;

        /// <summary>
        /// Delegate over the single static RecHandler; holding it in a field keeps it reachable
        /// while the channel library can still call it. Static fields are initialized before
        /// instance fields, so _RecHandler is not null here.
        /// </summary>
        private RECORDMEMBLOCKHANDLER _RecMemBlockHandler = new RECORDMEMBLOCKHANDLER(_RecHandler.WriteHandler);
        static private RecHandler _RecHandler = new RecHandler();
 
        /// <summary>
        /// Callback target for memory-block recording. It holds no state, so one static instance
        /// serves every channel, and each call finds its RecordInfo through the context pointer.
        /// </summary>
        public class RecHandler
        {
            /// <summary>
            /// Appends one line to a fixed log file shared by all channels; write failures are
            /// ignored so logging cannot disturb the callback.
            /// </summary>
            public void Log(string str)
            {
                string pathname = @"C:\log\SIP-Mgr-Write-Handler.log";
                try
                {
                    File.AppendAllLines(pathname, new string[] { str + "\n" });
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Called by the channel library when a queued block is filled or recording stops. It
            /// writes stopOffset bytes from buffer into the file at the RecordInfo's position,
            /// updates the length fields and positions, and stores the end reason. For BufferFull
            /// it queues the same buffer again and returns 1, otherwise it returns 0. Example:
            /// 16384 bytes written at position 58 of a 58-byte file leave CurrentBytePosition at
            /// 16442 and MaxBytePosition at least 16442.
            /// </summary>
            public int WriteHandler(int port, int endReason, IntPtr buffer, uint stopOffset, IntPtr pVoid)
            {
                // pVoid is the IntPtr of a GCHandle made in Record; that handle must still be
                // allocated for this lookup to work.
                GCHandle gch = GCHandle.FromIntPtr(pVoid);
                RecordInfo ri = (RecordInfo)gch.Target;

                long oldPosn = ri.CurrentBytePosition;
                Log("(" + ri.RecBufferId.ToString() + ") Recording " + stopOffset.ToString() + " bytes at " + oldPosn.ToString() + "...");
                // A stopOffset of UInt32.MaxValue carries no data, so in that case only the end
                // reason is recorded.
                if (stopOffset < UInt32.MaxValue)
                {
                    try
                    {
                        Log("File <" + ri.Pathname + "> open for writing...");
                    }
                    catch  (Exception exc)
                    {
                        try
                        {
                            File.AppendAllLines(@"C:\log\SIP-Mgr-Write-Handler.log", new string[] { "WriteHandler - Log Exception! " + exc.Message + "\n" });
                        }
                        catch (Exception)
                        {
                        }
                    }
                    try
                    {
                        // The file is reopened for every block and must already exist, because
                        // Record creates it before queuing. If opening throws, the error is only
                        // logged and the positions below still advance.
                        FileStream fsWav = new FileStream(ri.Pathname, FileMode.Open, FileAccess.Write);

                        // Don't write past the end of the file!
                        if (fsWav.Length < oldPosn)
                            oldPosn = fsWav.Length;

                        Log("Seeking to " + oldPosn.ToString());
                        // Append moves oldPosn to the end so that the position update below
                        // follows the real write point; Truncate and Overwrite write at the
                        // clamped CurrentBytePosition.
                        switch (ri.Mode)
                        {
                            case RecordModes.Append:
                                oldPosn = fsWav.Seek(0, SeekOrigin.End);
                                break;

                            case RecordModes.Truncate:
                            case RecordModes.Overwrite:
                                fsWav.Seek(oldPosn, SeekOrigin.Begin);
                                break;
                        }

                        Log("Convert buf intptr...");
                        try
                        {
                            {
                                // The unmanaged block is copied into a managed array because
                                // FileStream writes only from managed buffers.
                                byte[] bytes = new byte[stopOffset];
                                Marshal.Copy(buffer, bytes, 0, (int)stopOffset);
                                fsWav.Write(bytes, 0, (int)stopOffset);
                                Log("About to write " + bytes.Length.ToString() + " buf bytes.  stopOffset=" + stopOffset.ToString() + "...");

                                // Get new length...
                                fsWav.Seek(4, SeekOrigin.Begin);
                                // The 32-bit value at offset 4 is set to the file length minus 8.
                                // Example: a 16442-byte file gets 16434.
                                int len = (int)fsWav.Length - 8;
                                byte[] b4 = BitConverter.GetBytes(len);
                                fsWav.Write(b4, 0, 4);

                                // The 32-bit value ending at HeaderLength is set to the number of
                                // bytes after the header. Example: with HeaderLength 58 and a
                                // 16442-byte file it gets 16384.
                                fsWav.Seek(ri.HeaderLength - 4, SeekOrigin.Begin);
                                len = (int)(fsWav.Length - ri.HeaderLength);
                                b4 = BitConverter.GetBytes(len);
                                fsWav.Write(b4, 0, 4);
                            }
                        }
                        catch (Exception exc)
                        {
                            Log("Exception converting ptr to byte array! " + exc.Message);
                        }

                        fsWav.Flush();
                        fsWav.Close();
                    }
                    catch (Exception exc)
                    {
                        Log("Exception writing data! " + exc.Message);
                    }

                    Log("\nWriting done. CurrentBytePosition= " + ri.CurrentBytePosition.ToString() + " SeekTo=" + oldPosn.ToString() + " stopOffset=" + stopOffset.ToString() + "\n");
                    // RecordedBytesWritten totals the delivered bytes, CurrentBytePosition is
                    // where the next block goes, and MaxBytePosition is the furthest point
                    // reached, which GotoEnd and FFWD treat as the end of the audio.
                    ri.RecordedBytesWritten += stopOffset;
                    ri.CurrentBytePosition = oldPosn + stopOffset;
                    if (ri.CurrentBytePosition > ri.MaxBytePosition)
                        ri.MaxBytePosition = ri.CurrentBytePosition;

                    Log("\nNew currentbyteposition " + ri.CurrentBytePosition.ToString() + "\n\n");
                }

                // Record's polling loop reads this value to learn that recording stopped because
                // of a key or a hangup.
                ri.RecordEndReason = (EndReason)endReason;
                if (endReason != (int)EndReason.BufferFull)
                {
                    return 0;
                }

                // Set up to record more data...
                SsmApi.SsmRecordMemBlock(port, ri.Format, buffer, (uint)ri.RecBuffer.Length, ri.RecMemBlockHandler, pVoid);
                // Only the BufferFull case reaches here: the same buffer was queued again with the
                // same context pointer, and 1 is returned instead of 0.
                return (1);
            }
        };

        /// <summary>
        /// Per-dictation settings and positions. Positions are byte offsets in the file with the
        /// header included, so a freshly created file starts at HeaderLength.
        /// </summary>
        private class RecordInfo
        {
            /// <summary>
            /// Folder and Filename joined with a backslash; every file open, move and descriptor
            /// path is built from this value.
            /// </summary>
            public string Pathname { get { return (Folder + @"\" + Filename); } }

            /// <summary>
            /// Format code passed to SsmRecordMemBlock; Record assigns it again before each
            /// recording.
            /// </summary>
            public int Format = 7;
            /// <summary>
            /// Turns seconds into byte offsets for rewind and fast-forward, and byte counts into
            /// durations in GetLengthMs.
            /// </summary>
            public int BytesPerSecond = 8000;
            public long CurrentBytePosition;
            public long MaxBytePosition;
            public DateTime StartTime = DateTime.Now;
            public RecordModes Mode = RecordModes.Truncate;
            /// <summary>
            /// Default working folder under the common application data folder; recordings stay
            /// here until SaveDictation moves them.
            /// </summary>
            public string Folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\CALBEZA Software\LanvoDex\Dictations";
            /// <summary>
            /// Evaluated when the object is created. Record replaces it with a fresh time-stamped
            /// name for each new dictation, so two dictations started within the same second get
            /// the same name.
            /// </summary>
            public string Filename = "CALBEZA-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".wav";
            public int RecordVolume = 4;
            public int RecordAGC = 1;
            /// <summary>
            /// Every key listed here stops recording; Record passes the string to
            /// SsmSetDTMFStopRecCharSet.
            /// </summary>
            public string StopTones = "0123456789*#abcd";
            /// <summary>
            /// Recording limit checked by Record's polling loop; 3600 seconds is one hour.
            /// </summary>
            public int TimeoutSecs = 3600;
            /// <summary>
            /// Written to the descriptor; the priority commands replace it with the author's high
            /// or normal value.
            /// </summary>
            public int Priority = 2;

            /// <summary>
            /// 58, the length of the header array; Record sets it again from that array whenever it
            /// creates a file.
            /// </summary>
            public uint HeaderLength = 0x3a;
            /// <summary>
            /// Reset to 0 when each recording starts and increased by WriteHandler for every block
            /// it writes.
            /// </summary>
            public uint RecordedBytesWritten;
            public EndReason RecordEndReason = EndReason.ByApp;

            public int RecBufferId;
            /// <summary>
            /// WriteHandler uses this array only for its length when it queues a block again.
            /// </summary>
            public byte[] RecBuffer = new byte[16384];
            public int Port;
            public RECORDMEMBLOCKHANDLER RecMemBlockHandler = null;
        };
        #endregion

        #region Constructors
        public ChannelWorkerThread()
        {
        }

        /// <summary>
        /// The finalizer only requests cancellation of the worker; it does not hang up the channel
        /// or free the GCHandles.
        /// </summary>
        ~ChannelWorkerThread()
        {
            if (_Worker != null)
            {
                if (!_Worker.CancellationPending)
                    _Worker.CancelAsync();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Requests that the worker stop and sets _CancelPending so that WaitForCall gives up. An
        /// active call only ends at the editing loop's cancellation check, where any pending
        /// dictation is saved first.
        /// </summary>
        public void Cancel()
        {
            if (_Worker != null)
                _Worker.CancelAsync();

            _CancelPending = true;
        }

        /// <summary>
        /// Creates a new worker, subscribes the handlers, starts the worker and returns at once.
        /// Each call adds another Worker_OnEvent subscription, so calling Start twice forwards
        /// every status event twice.
        /// </summary>
        public int Start(ChannelArgs args)
        {
            _Worker = new BackgroundWorker();
            _Worker.WorkerSupportsCancellation = true;

            RaiseStatusChangeEvent += new StatusChangeEvent(Worker_OnEvent);

            _Worker.DoWork += new DoWorkEventHandler(Worker_DoWork);

            _DoWorkArgs = new ChannelArgs(args);
            _Worker.RunWorkerAsync(_DoWorkArgs);

            IsStarted = true;
            return (RET_OK);
        }
        #endregion

        #region Private Methods
        //==============
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // quit is set only when cancellation is pending. A failed WaitForCall does not end the
            // loop, so the worker keeps polling until it is cancelled.
            BackgroundWorker worker = sender as BackgroundWorker;
            bool quit = false;

            // Create the log folder if it doesn't exist...
            if (!Directory.Exists(LogFolder))
            {
                // If the folder cannot be created, LogFolder is made empty, which turns Log into a
                // no-op for this channel.
                try
                {
                    Directory.CreateDirectory(LogFolder);
                }
                catch (Exception)
                {
                    LogFolder = "";
                }
            }

            // Raise an event signalling the worker thread has just started...
            ChannelArgs e2 = new ChannelArgs();
            // e2 is reused for the fixed status updates below, so handlers receive the same object
            // each time and see its fields change.
            e2.Port = Port;
            e2.Event = "Status Change";
            e2.CallerId = "";
            e2.Status = (int)ChannelArgs.Statuses.INITIALIZING;
            e2.StatusStr = "Initializing...";
            RaiseStatusChangeEvent.Invoke(this, e2);

            string facilityCode = "";
            // One Author object serves every call on this channel: Initialize runs again at each
            // login, and its tone history is cleared at the start of each call.
            Author author = new Author();

            while (!quit)
            {
                // Exit if job cancelled...
                if (worker.CancellationPending == true)
                {
                    quit = true;
                }
                else if (IsPaused)
                    Thread.Sleep(500);
                else
                {
                    // Per-call values: tones is rewritten by each GetTones call, # ends
                    // variable-length input, and 60 seconds is the limit for each whole digit
                    // entry.
                    int ret = 0;
                    string tones = "";
                    byte[] pound = {(byte)'#'};
                    int timeoutSecs = 60;
                    
                    // Clearing the history here limits each call's descriptor history to that
                    // call's keys.
                    author.ToneMap.ClearHistory();
                    try
                    {
                        Log("Waiting for call...");
                        e2.Event = "Status Change";
                        e2.CallerId = "";
                        e2.Status = (int)ChannelArgs.Statuses.WAITING_FOR_CALL;
                        e2.StatusStr = "Waiting for Call";
                        RaiseStatusChangeEvent.Invoke(this, e2);
                        // WaitForCall returns RET_ERR when cancelled or when pickup fails;
                        // otherwise the call has been answered and DTMF detection is on.
                        if ((ret = WaitForCall()) != RET_ERR)
                        {
                            // Play the welcome.wav file - exit on break/termination...
                            e2.Event = "Status Change";
                            e2.CallerId = "";
                            e2.Status = (int)ChannelArgs.Statuses.CALL_ANSWERED;
                            e2.StatusStr = "Call Answered";
                            RaiseStatusChangeEvent.Invoke(this, e2);
                            // A hangup during the welcome prompt skips straight to Reset; any
                            // other result, even a missing prompt file, goes on to login.
                            if (PlayPrompt(PROMPT_WELCOME, author.Language) == RET_HANGUP)
                            {
                            }
                                // Get the Caller's Id and password...
                            else
                            {
                                // Login repeats until a valid ID and PIN are given. A hangup
                                // during a prompt, or any digit read that does not return RET_OK
                                // (timeout, hangup, error), breaks out with validated still false,
                                // and the call then ends.
                                bool validated = false;

                                do
                                {
                                    RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Authenticating...", author.UserId);
                                    facilityCode = "";
                                    // With PromptForFacility set, the caller types the facility
                                    // code followed by #; otherwise the default from the setup is
                                    // used.
                                    if (SetupInfo.PromptForFacility)
                                    {
                                        // Play the facility.wav file - exit on break/termination...
                                        if (PlayPrompt(PROMPT_FACILITY, author.Language) == RET_HANGUP)
                                            break;

                                        // Get the entered facility code...
                                        ret = GetTones(out tones, NO_MAX, pound, DO_NOT_FLUSH, timeoutSecs);
                                        if (ret != RET_OK)
                                            break;
                                        // These entries form the tone history that SaveDictation
                                        // writes to the default descriptor; the PIN is stored only
                                        // as asterisks.
                                        author.ToneMap.AddToHistory("[facility:" + tones + "]");

                                        facilityCode = tones;
                                    }
                                    else
                                        facilityCode = SetupInfo.DefaultFacilityCode;

                                    // Play the id.wav file - exit on break/termination...
                                    if (PlayPrompt(PROMPT_ID, author.Language) == RET_HANGUP)
                                        break;

                                    // Get the entered Id...
                                    ret = GetTones(out tones, NO_MAX, pound, DO_NOT_FLUSH, timeoutSecs);
                                    if (ret != RET_OK)
                                        break;
                                    author.ToneMap.AddToHistory("[id:" + tones + "]");

                                    // Initialize author with tones...
                                    Log("Getting user record for " + tones);
                                    // An exception in Initialize is logged and recorded as
                                    // AUTHOR_INIT_EXCEPTION; whether the caller goes on is then
                                    // decided only by author.Valid.
                                    int initResult = -1;
                                    try
                                    {
                                        initResult = author.Initialize(facilityCode, tones);
                                        Log("   Result: " + initResult.ToString());
                                    }
                                    catch (Exception exc)
                                    {
                                        Log("   Exception: " + exc.Message);
                                        initResult = 
                                            AUTHOR_INIT_EXCEPTION;
                                    }
                                    if (initResult == AUTHOR_INIT_EXCEPTION)
                                    {
                                        Log("   Result: " + author.LastErrorStr);
                                    }

                                    // An unknown ID is not announced to the caller; the loop
                                    // starts over at the facility or ID prompt.
                                    if (author.Valid)
                                    {
                                        // Play the pin.wav file - exit on break/termination...
                                        if (PlayPrompt(PROMPT_PIN, author.Language) == RET_HANGUP)
                                            break;

                                        // Get the entered pin...
                                        ret = GetTones(out tones, NO_MAX, pound, DO_NOT_FLUSH, timeoutSecs);
                                        if (ret != RET_OK)
                                            break;
                                        author.ToneMap.AddToHistory("[pin:" + new string('*', tones.Length) + "]");

                                        // A wrong PIN also repeats the whole sequence from the
                                        // facility or ID prompt.
                                        if (author.Authenticate(tones))
                                        {
                                            Log("Authentication: OK " + author.UserId);
                                            validated = true;
                                        }
                                        else
                                            Log("Authentication: Failed! " + author.UserId);
                                    }
                                    else
                                        Log("Authentication: Invalid ID! " + author.UserId);
                                }
                                while (!validated);

                                // Validation can only be missing here after a break out of the
                                // login loop.
                                if (validated)
                                {
                                    Log("Login: " + author.UserId);
                                    e2.Event = "Status Change";
                                    e2.CallerId = author.UserId;
                                    e2.Status = (int)ChannelArgs.Statuses.CALL_ANSWERED;
                                    e2.StatusStr = "Login Successful";
                                    RaiseStatusChangeEvent.Invoke(this, e2);

                                    RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Getting metadata...", author.UserId);
                                    Log("Metadata Count: " + author.MetadataList.Count.ToString());
                                    // Collects each metadata value still set to "?". mdi advances
                                    // only when an entry is accepted, so a rejected entry prompts
                                    // again for the same item. A hangup or a failed digit read
                                    // breaks out and leaves mdi short of the count, which skips
                                    // dictation.
                                    int mdi = 0;
                                    while (mdi < author.MetadataList.Count)
                                    {
                                        Log("  Name: " + author.MetadataList[mdi].Name + " Value: " + author.MetadataList[mdi].Value);

                                        // Values other than "?" are taken as already known and are
                                        // not asked for.
                                        if (author.MetadataList[mdi].Value != "?")
                                            ++mdi;
                                        else
                                        {
                                            // Play the metadata prompt...
                                            if (PlayPrompt("MD-" + author.MetadataList[mdi].Name + ".wav", author.Language) == RET_HANGUP)
                                                break;

                                            // Get the entered text...
                                            if (author.MetadataList[mdi].MinLength == author.MetadataList[mdi].MaxLength)
                                                ret = GetTones(out tones, author.MetadataList[mdi].MaxLength, pound, DO_NOT_FLUSH, timeoutSecs);
                                            else
                                                ret = GetTones(out tones, NO_MAX, pound, DO_NOT_FLUSH, timeoutSecs);
                                            // When MinLength equals MaxLength, the read above
                                            // stops after exactly that many digits without needing
                                            // #; otherwise # or the timeout ends it. Example:
                                            // MinLength 4, MaxLength 4 and keys 1, 2, 3, 4 return
                                            // "1234" at once.
                                            if (ret != RET_OK)
                                                break;
                                            author.ToneMap.AddToHistory("[meta" + mdi.ToString() + ":" + tones + "]");

                                            // The entered value MUST be at least the minimum length...
                                            if (tones.Length < author.MetadataList[mdi].MinLength)
                                            {
                                                // Play an invalid_entry prompt and prompt for it again...
                                                if (PlayPrompt(PROMPT_INVALID_ENTRY, author.Language) == RET_HANGUP)
                                                    break;
                                                // continue runs the loop again with the same mdi, so
                                                // the item's prompt is played again.
                                                continue;
                                            }

                                            // If any allowed values are defined, the entered value MUST be one of them...
                                            if (author.MetadataList[mdi].AllowedValuesList.Count > 0)
                                            {
                                                // An empty string in AllowedValuesList matches any
                                                // entry; otherwise the digits must equal a listed
                                                // value exactly. Example: the list "1", "2" accepts
                                                // "2" but rejects "02".
                                                bool foundMatch = false;

                                                foreach (string val in author.MetadataList[mdi].AllowedValuesList)
                                                {
                                                    Log("Comparing " + tones + " w/ " + val);
                                                    if ((val.Length == 0) || (tones.Equals(val)))
                                                    {
                                                        foundMatch = true;
                                                        break;
                                                    }
                                                }

                                                if (foundMatch)
                                                {
                                                    author.MetadataList[mdi].Value = tones;
                                                    ++mdi;
                                                    continue;
                                                }
                                                // Play an invalid_entry prompt and prompt for it again...
                                                else
                                                {
                                                    if (PlayPrompt(PROMPT_INVALID_ENTRY, author.Language) == RET_HANGUP)
                                                        break;
                                                    continue;
                                                }
                                            }

                                            // When no allowed values are defined, any entry of at
                                            // least MinLength digits is accepted.
                                            author.MetadataList[mdi].Value = tones;
                                            ++mdi;
                                        }
                                    }

                                    // Continue only if all the metadata was entered...
                                    if (mdi >= author.MetadataList.Count)
                                    {
                                        // Enter the loop to check for tones for a dictation...
                                        bool dictationToSave = false;
                                        // dictationToSave is true from the first Record until a
                                        // save. done ends the loop from inside the switch, because
                                        // a break there only leaves the switch. callAborted
                                        // suppresses the goodbye prompt.
                                        bool done = false;
                                        bool callAborted = false;
                                        RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Entering editing loop...", author.UserId);

                                        // cmd is Cmd.Nil between commands. Each pass with Nil
                                        // plays the ready prompt and reads one key, and every case
                                        // below sets cmd back to Nil.
                                        for (Cmd cmd = Cmd.Nil; !done; )
                                        {
                                            // Cancellation during a call saves any unsaved
                                            // dictation and leaves without the goodbye prompt;
                                            // Reset below then hangs up.
                                            if (worker.CancellationPending == true)
                                            {
                                                if (dictationToSave)
                                                    SaveDictation(author);
                                                break;
                                            }

                                            if (cmd == Cmd.Nil)
                                            {
                                                RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Playing ready.wav", author.UserId);

                                                // Play the ready.wav file - exit on break/termination...
                                                if (PlayPrompt(PROMPT_READY, author.Language) == RET_HANGUP)
                                                {
                                                    if (dictationToSave)
                                                        SaveDictation(author);
                                                    callAborted = true;
                                                    break;
                                                }

                                                RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Waiting For Tone", author.UserId);

                                                // Wait for a tone...
                                                ret = GetATone(out tones, DO_NOT_FLUSH, timeoutSecs);

                                                // The key is mapped to a command before ret is
                                                // checked. On a timeout (60 s without a key), a
                                                // hangup or an error, a pending dictation is saved
                                                // and the call is treated as aborted.
                                                RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Processing", author.UserId);

                                                // Get the command for the tone...
                                                cmd = author.ToneMap.GetCmd(tones);

                                                // Exit if break/termination...
                                                if (ret != RET_OK)
                                                {
                                                    if (dictationToSave)
                                                        SaveDictation(author);
                                                    callAborted = true;
                                                    break;
                                                }
                                            }

                                            switch (cmd)
                                            {
                                                // Keys the tone map does not recognise are only
                                                // logged, and the loop goes back to the ready
                                                // prompt.
                                                case Cmd.Unknown:
                                                    Log("CMD: Unknown (Tone=" + tones + ")");
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.Record:
                                                    Log("CMD: Record");
                                                    RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Recording", author.UserId);
                                                    // The first Record of a dictation starts a new
                                                    // time-stamped file; later ones continue the same
                                                    // file according to RecordInfo.Mode. Whatever Record
                                                    // returns, the loop goes back to the ready prompt,
                                                    // so a hangup during recording is noticed by the
                                                    // next prompt or key read.
                                                    if (!dictationToSave)
                                                    {
                                                        dictationToSave = true;
                                                        ret = Record(true);
                                                    }
                                                    else
                                                        ret = Record(false);

                                                    Log("Record returned: " + GetRetStr(ret));
                                                    RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Idle", author.UserId);
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.Ignore:
                                                    Log("CMD: Ignore");
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.Invalid:
                                                    Log("CMD: Invalid");
                                                    // Play the invalid.wav file - exit on break/termination...
                                                    if (PlayPrompt(PROMPT_INVALID_TONE, author.Language) == RET_HANGUP)
                                                    {
                                                        if (dictationToSave)
                                                            SaveDictation(author);
                                                        callAborted = true;
                                                        done = true;
                                                        break;
                                                    }
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.Play:
                                                    Log("CMD: Play");
                                                    RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Playing", author.UserId);
                                                    // Plays the recording from CurrentBytePosition.
                                                    // PlayFile advances that position by the bytes
                                                    // played, so a later Record in Overwrite or Truncate
                                                    // mode starts where playback stopped.
                                                    ret = PlayFile(_RecordInfo.Pathname, (uint)_RecordInfo.CurrentBytePosition);
                                                    RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Idle", author.UserId);
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.Pause:
                                                    Log("CMD: Pause");
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.GotoStart:
                                                    Log("CMD: GotoStart from " + _RecordInfo.CurrentBytePosition.ToString());
                                                    // Positions include the header, so the start of the
                                                    // audio is HeaderLength, not 0.
                                                    _RecordInfo.CurrentBytePosition = _RecordInfo.HeaderLength;
                                                    // Play the begin.wav file - exit on break/termination...
                                                    if (PlayPrompt(PROMPT_BEGIN, author.Language) == RET_HANGUP)
                                                    {
                                                        if (dictationToSave)
                                                            SaveDictation(author);
                                                        callAborted = true;
                                                        done = true;
                                                        break;
                                                    }

                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.GotoEnd:
                                                    Log("CMD: GotoEnd from " + _RecordInfo.CurrentBytePosition.ToString());
                                                    // MaxBytePosition is the furthest point any
                                                    // recording block reached, as updated by
                                                    // WriteHandler.
                                                    _RecordInfo.CurrentBytePosition = _RecordInfo.MaxBytePosition;
                                                    // Play the end.wav file - exit on break/termination...
                                                    if (PlayPrompt(PROMPT_END, author.Language) == RET_HANGUP)
                                                    {
                                                        if (dictationToSave)
                                                            SaveDictation(author);
                                                        callAborted = true;
                                                        done = true;
                                                        break;
                                                    }
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.Rewind:
                                                    Log("CMD: Rewind from " + _RecordInfo.CurrentBytePosition.ToString());
                                                    // Moves back author.RewSecs seconds of audio.
                                                    // Example: RewSecs 5 at 8000 bytes per second moves
                                                    // back 40000 bytes, from 60058 to 20058; a result
                                                    // below zero is set to HeaderLength.
                                                    _RecordInfo.CurrentBytePosition -= (_RecordInfo.BytesPerSecond * author.RewSecs);
                                                    if (_RecordInfo.CurrentBytePosition < 0)
                                                        _RecordInfo.CurrentBytePosition = _RecordInfo.HeaderLength;
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.FFWD:
                                                    Log("CMD: FFWD");
                                                    // Moves forward author.FfwdSecs seconds and is
                                                    // clamped to MaxBytePosition. Example: FfwdSecs 3
                                                    // adds 24000 bytes.
                                                    _RecordInfo.CurrentBytePosition += (_RecordInfo.BytesPerSecond * author.FfwdSecs);
                                                    if (_RecordInfo.CurrentBytePosition > _RecordInfo.MaxBytePosition)
                                                        _RecordInfo.CurrentBytePosition = _RecordInfo.MaxBytePosition;
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.SaveAndHangup:
                                                    Log("CMD: SaveAndHangup");
                                                    // Saves and ends the editing loop. dictationToSave
                                                    // is cleared so that a hangup during the saved
                                                    // prompt does not trigger a second save.
                                                    SaveDictation(author);
                                                    dictationToSave = false;
                                                    done = true;
                                                    // Play the saved.wav file - exit on break/termination...
                                                    if (PlayPrompt(PROMPT_SAVED, author.Language) == RET_HANGUP)
                                                    {
                                                        if (dictationToSave)
                                                            SaveDictation(author);
                                                        callAborted = true;
                                                        break;
                                                    }
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.SaveAndNew:
                                                    Log("CMD: SaveAndNew");
                                                    // Saves and stays in the loop; because
                                                    // dictationToSave is now false, the next Record
                                                    // starts a new file.
                                                    SaveDictation(author);
                                                    dictationToSave = false;
                                                    // Play the saved.wav file - exit on break/termination...
                                                    if (PlayPrompt(PROMPT_SAVED, author.Language) == RET_HANGUP)
                                                    {
                                                        if (dictationToSave)
                                                            SaveDictation(author);
                                                        callAborted = true;
                                                        break;
                                                    }
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.PriHigh:
                                                    Log("CMD: PriHigh");
                                                    // Priority is stored on _RecordInfo and written out
                                                    // by SaveDictation; it is not reset between
                                                    // dictations or calls.
                                                    _RecordInfo.Priority = author.PriorityHigh;
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.PriNormal:
                                                    Log("CMD: PriNormal");
                                                    _RecordInfo.Priority = author.PriorityNormal;
                                                    cmd = Cmd.Nil;
                                                    break;

                                                case Cmd.PriToggle:
                                                    Log("CMD: PriToggle");
                                                    // Any priority other than the author's normal value
                                                    // counts as high here and is switched to normal.
                                                    if (_RecordInfo.Priority == author.PriorityNormal)
                                                    {
                                                        // It is set to normal...
                                                        _RecordInfo.Priority = author.PriorityHigh;

                                                        // Play the pri-high.wav file - exit on break/termination...
                                                        if (PlayPrompt(PROMPT_PRI_HIGH, author.Language) == RET_HANGUP)
                                                        {
                                                            if (dictationToSave)
                                                                SaveDictation(author);
                                                            callAborted = true;
                                                            done = true;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // It is set to high...
                                                        _RecordInfo.Priority = author.PriorityNormal;

                                                        // Play the pri-normal.wav file - exit on break/termination...
                                                        if (PlayPrompt(PROMPT_PRI_NORMAL, author.Language) == RET_HANGUP)
                                                        {
                                                            if (dictationToSave)
                                                                SaveDictation(author);
                                                            callAborted = true;
                                                            done = true;
                                                            break;
                                                        }
                                                    }
                                                    cmd = Cmd.Nil;
                                                    break;

                                                default:
                                                    Log("CMD: ?");
                                                    cmd = Cmd.Nil;
                                                    break;
                                            }
                                        }

                                        // Goodbye is played only when the loop ended without a
                                        // hangup, a timeout or a failed key read.
                                        if (!callAborted)
                                        {
                                            Log("Call Ending Normally");
                                            RaiseAStatusChangeEvent(ChannelArgs.Statuses.CALL_ACTIVE, "Playing goodbye.wav", author.UserId);
                                            PlayPrompt(PROMPT_GOODBYE, author.Language);
                                        }
                                    }
                                }
                            }

                            // Every answered call ends here, whatever path it took, so the line is
                            // hung up before the next wait for a call.
                            Reset();
                        }
                        else
                        {
                            Log("WaitForCall returned " + ret.ToString() + " - Possible app shutdown.");
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any exception during a call is reported as a status event and the line
                        // is hung up; the outer loop then waits for the next call.
                        ChannelArgs e3 = new ChannelArgs();
                        e3.Event = "Exception! " + exc.Message;
                        e3.CallerId = author.UserId;
                        e3.Port = Port;
                        e3.Status = (int)ChannelArgs.Statuses.WAITING_FOR_CALL;
                        e3.StatusStr = "Exception";
                        RaiseStatusChangeEvent.Invoke(this, e3);
                        Reset();
                    }

                    // Raised after every pass, including one where WaitForCall failed; the short
                    // sleep stops a tight loop when waiting fails at once.
                    RaiseAStatusChangeEvent(ChannelArgs.Statuses.WAITING_FOR_CALL, "Call Ended", author.UserId);
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Builds a fresh ChannelArgs for each event, unlike the reused e2, and raises it on the
        /// worker thread.
        /// </summary>
        private void RaiseAStatusChangeEvent(ChannelArgs.Statuses status, string statusStr, string authorId)
        {
            ChannelArgs chanArgs = new ChannelArgs();
            chanArgs.Port = Port;
            chanArgs.Event = "Status Change";
            chanArgs.CallerId = authorId;
            chanArgs.Status = (int)status;
            chanArgs.StatusStr = statusStr;
            RaiseStatusChangeEvent.Invoke(this, chanArgs);
        }

        /// <summary>
        /// Writes a descriptor XML next to the current recording, in the format chosen by
        /// author.DescriptorType, then moves both files into author.SaveFolder(). Failures in the
        /// folder and move steps are only logged, and the method returns RET_OK in every case that
        /// returns. After the move the working file is gone, so the next Record finds no file and
        /// creates a new one.
        /// </summary>
        private int SaveDictation(Author author)
        {
            // Make sure the author save folder exists...
            try
            {
                if (!Directory.Exists(author.SaveFolder()))
                {
                    Directory.CreateDirectory(author.SaveFolder());
                }
            }
            catch (Exception exc)
            {
                Log("Exception creating author SaveFolder! " + exc.Message);
            }

            // Generate the xml descriptor file in the dictation folder...
            FileInfo wavFi = new FileInfo(_RecordInfo.Pathname);
            string descriptorPathname = "";

            switch (author.DescriptorType)
            {
                case _CALBEZA_DescriptorTypes.DWx:
                    // For the DWx type, the descriptor name replaces the .wav extension with .xml;
                    // the other cases append .xml to the full file name, giving names that end in
                    // .wav.xml.
                    descriptorPathname = _RecordInfo.Folder + @"\" + System.IO.Path.GetFileNameWithoutExtension(_RecordInfo.Filename) + ".xml";
                    _CALBEZA_DWxXmlFile xmlFile = new _CALBEZA_DWxXmlFile(descriptorPathname);
                    xmlFile.AuthorId = author.UserId;
                    xmlFile.Status = xmlFile.MapToDWxStatus(author.SaveStatus, author.SaveStage);
                    xmlFile.Priority = _RecordInfo.Priority;
                    xmlFile.CreateDate = _RecordInfo.StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                    // Each metadata value is written under the field name that the metadata maps
                    // for this descriptor type.
                    foreach (_calbezaMetadata meta in author.MetadataList)
                    {
                        xmlFile.SetFieldValue(meta.MappedFieldNameFor("Dwx"), meta.Value);
                    }
                    xmlFile.Write(descriptorPathname, true);
                    break;

                // This type records the length in whole milliseconds; if computing it throws, the
                // length is left unset and the save goes on.
                case _CALBEZA_DescriptorTypes.Philips:
                    descriptorPathname = _RecordInfo.Folder + @"\" + _RecordInfo.Filename + ".xml";
                    _CALBEZA_PhilipsXmlFile philipsFile = new _CALBEZA_PhilipsXmlFile(descriptorPathname);
                    philipsFile.AuthorId = author.UserId;
                    philipsFile.Status = philipsFile.MapToPhilipsStatus(author.SaveStatus, author.SaveStage).ToString();
                    philipsFile.Priority = _RecordInfo.Priority;
                    try
                    {
                        philipsFile.DictationLength = (int)GetLengthMs(wavFi.Length, _RecordInfo);
                    }
                    catch (Exception) { }
                    foreach (_calbezaMetadata meta in author.MetadataList)
                    {
                        philipsFile.SetFieldValue(meta.MappedFieldNameFor("Philips"), meta.Value);
                    }
                    philipsFile.Write(descriptorPathname);
                    break;

                // The default descriptor also carries the author name, the call's tone history and
                // the length in bytes and in milliseconds.
                default:
                    descriptorPathname = _RecordInfo.Folder + @"\" + _RecordInfo.Filename + ".xml";
                    _CALBEZA_Descriptor descriptor = new _CALBEZA_Descriptor();
                    descriptor.Filename = _RecordInfo.Filename;
                    descriptor.Author.Id = author.UserId;
                    descriptor.Author.Name = author.Name;
                    descriptor.Status = (int)author.SaveStatus;
                    descriptor.StatusId = "";
                    descriptor.StatusStage = author.SaveStage;
                    descriptor.Priority = _RecordInfo.Priority;
                    descriptor.StartDate = _RecordInfo.StartTime;
                    descriptor.CallHistory = author.ToneMap.History;
                    descriptor.LengthBytes = (uint)wavFi.Length;
                    try
                    {
                        descriptor.LengthMs = GetLengthMs(wavFi.Length, _RecordInfo);
                    }
                    catch (Exception)
                    {
                    }
                    foreach (_calbezaMetadata meta in author.MetadataList)
                    {
                        _CALBEZA_Metadata md = new _CALBEZA_Metadata();
                        md.Name = meta.Name;
                        md.Value = meta.Value;
                        descriptor.MetaDataList.Add(md);
                    }
                    descriptor.WriteXml(descriptorPathname);
                    break;
            }

            // Move the dictation & descriptor to the SaveFolder...
            string destPathname = author.SaveFolder() + @"\" + _RecordInfo.Filename;
            try
            {
                File.Move(_RecordInfo.Pathname, destPathname);

                string descriptorDest = author.SaveFolder() + @"\" + Path.GetFileName(descriptorPathname);
                File.Move(descriptorPathname, descriptorDest);
            }
            catch (Exception exc)
            {
                Log("Exception moving files to author SaveFolder! " + exc.Message);
            }

            return (RET_OK);
        }

        /// <summary>
        /// Converts a file length into milliseconds of audio after removing HeaderLength. Example:
        /// 12058 bytes with a 58-byte header at 8000 bytes per second leave 12000 bytes, which is 1
        /// whole second plus 4000/8000 of a second, giving 1500. Returns 0 when BytesPerSecond is
        /// 0.
        /// </summary>
        private uint GetLengthMs(long fileLengthBytes, RecordInfo recordInfo)
        {
            if (recordInfo.BytesPerSecond == 0)
                return 0;

            // First trim off the known header size...
            uint adjFileLengthBytes = (uint)(fileLengthBytes - recordInfo.HeaderLength);

            // Now divide the bytes/recSecsd to get the "full" seconds part...
            uint lenMs = (uint)(adjFileLengthBytes / recordInfo.BytesPerSecond);

            // Get the fractional part as a dec
            decimal dec = ((decimal)(adjFileLengthBytes % recordInfo.BytesPerSecond) / recordInfo.BytesPerSecond) * 1000;

            // Now just add the truncated value of the dec to the full secs and return...
            return ((lenMs * 1000) + (uint)dec);
        }

        private bool AuthenticateCaller(string Id, string Pin)
        {
            return (true);
        }

        /// <summary>
        /// Runs on the worker thread and raises each private status event again through StatusEvent
        /// when anyone is subscribed.
        /// </summary>
        private void Worker_OnEvent(object sender, ChannelArgs e)
        {
            if (StatusEvent != null)
            {
                StatusEvent.Invoke(this, e);
            }
        }

        /// <summary>
        /// Polls the channel state every 50 ms until a call is offered, then picks up and enables
        /// DTMF detection. It also stamps StartTime, which gives each answered call its own log
        /// file name. Returns RET_ERR if Cancel was called or pickup fails.
        /// </summary>
        private int WaitForCall()
        {
            bool gotCall = false;
            Int32 chState = 0;

            do
            {
                chState = SsmApi.SsmGetChState(Port);
                if (chState == CHSTATE_OFFERED)
                {
                    gotCall = true;
                }
                else
                {
                    // A library error is logged on every 50 ms poll for as long as it persists.
                    if (chState == API_ERROR)
                        Log(GetLastChannelError("WaitForCall Error!"));
                    Thread.Sleep(50);
                }

                if (_CancelPending)
                    return (RET_ERR);
            }
            while (!gotCall);

            if (SsmApi.SsmPickup(Port) != API_SUCCESS)
            {
                Log(GetLastChannelError("Pickup"));
                return (RET_ERR);
            }

            _RecordInfo.StartTime = DateTime.Now;
            Log("Call answered.");
            SsmApi.SsmEnableRxDtmf(Port, 1);

            return (RET_OK);
        }

        /// <summary>
        /// Builds "(port) msg: library text", stores it in LastChannelErrorStr and returns it; if
        /// the library call throws, only the prefix and msg remain.
        /// </summary>
        private string GetLastChannelError(string msg)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                SsmApi.SsmGetLastErrMsg(sb);
            }
            catch (Exception) { }
            LastChannelErrorStr = "(" + Port.ToString() + ") ";

            if (msg.Length > 0)
                LastChannelErrorStr += msg + ": ";
            LastChannelErrorStr += sb.ToString();
            return (LastChannelErrorStr);
        }

        /// <summary>
        /// Hangs up unless the channel already reports idle, and always returns RET_OK.
        /// </summary>
        private int Reset()
        {
            var state = SsmApi.SsmGetChState(Port);
            if (state != CHSTATE_IDLE)
            {
                SsmApi.SsmHangup(Port);
                Log("Reset/Hangup");
            }

            return (RET_OK);
        }

        /// <summary>
        /// Reads a single key, with no termination tones, within timeoutSecs.
        /// </summary>
        private int GetATone(out string toneStr, bool flushBuffer, int timeoutSecs)
        {
            return (GetTones(out toneStr, 1, null, DO_NOT_FLUSH, timeoutSecs));
        }

        /// <summary>
        /// Collects DTMF digits until one of these happens: maxTones digits are read, a termination
        /// tone arrives (it is not included in the result), the channel hangs up, the library
        /// reports an error, or timeoutSecs pass since the method began. The timeout covers the
        /// whole entry, not the gap between keys, and the digits read so far are returned through
        /// toneStr in every case. Example: NO_MAX with # as terminator and keys 4, 2, # give "42"
        /// and RET_OK.
        /// </summary>
        private int GetTones(out string toneStr, int maxTones, byte[] terminationTones, bool flushBuffer, int timeoutSecs)
        {
            toneStr = "";

            Log("Get " + maxTones.ToString() + " Tones...");
            // Without a count limit, a termination tone is the only way to finish normally, so at
            // least one must be given.
            if ((maxTones == NO_MAX) && (terminationTones.Length == 0))
            {
                Log("Get Tones Error: Either Max Tones or Termination Tone(s) must be provided!");
                return(RET_ERR);
            }

            // Checked before flushing, so a caller who hung up during the prompt is reported at
            // once.
            if (IsHungup())
                return (RET_HANGUP);

            if (flushBuffer)
                FlushBuffer();

            int ndx = 0;
            byte ch = 0;
            StringBuilder sb = new StringBuilder(32);

            DateTime fromTime = DateTime.UtcNow;
            while (ndx < maxTones)
            {
                // The state is checked on each pass, so a hangup ends input within about 100 ms.
                if (IsHungup())
                {
                    toneStr = sb.ToString();
                    return (RET_HANGUP);
                }

                // Takes and removes the oldest buffered key. DTMF_NONE means no key is waiting,
                // and API_ERROR means the library failed.
                int retCode = SsmApi.SsmGet1stDtmfClr(Port, ref ch);
                if (retCode == API_ERROR)
                {
                    toneStr = sb.ToString();
                    Log(GetLastChannelError("Get Tones"));
                    return (RET_ERR);
                }
                else if (retCode != DTMF_NONE)
                {
                    // The key byte is treated as a character code, so termination tones must be
                    // given as the same bytes, such as (byte)'#'.
                    string tempStr = Convert.ToChar(ch).ToString();
                    Log("DTMF: " + tempStr);
                    if ((terminationTones != null) && IsTerminationTone(ch, terminationTones))
                    {
                        toneStr = sb.ToString();
                        Log("Get Tones Termination: " + toneStr);
                        return (RET_OK);
                    }

                    sb.Append(tempStr);
                    ++ndx;
                    continue;
                }

                // Check for timeout...
                var t = DateTime.UtcNow.Subtract(fromTime);
                // The timer is checked only when no key is waiting, and only then does the loop
                // sleep 100 ms, so buffered keys are read without delay.
                if (t.TotalSeconds > timeoutSecs)
                {
                    toneStr = sb.ToString();
                    Log("Get Tones Timeout: " + toneStr);
                    return (RET_TIMEOUT);
                }

                Thread.Sleep(100);
            }

            toneStr = sb.ToString();
            Log("Get Tones: " + toneStr);
            return (RET_OK);
        }

        /// <summary>
        /// True when tone appears anywhere in the array.
        /// </summary>
        private bool IsTerminationTone(byte tone, byte[] terminationToneArray)
        {
            if (Array.IndexOf(terminationToneArray, tone) == -1)
                return (false);

            // If we reach here, we have a match...
            return (true);
        }

        /// <summary>
        /// Discards keys already buffered on the channel, so only keys pressed afterwards are read.
        /// </summary>
        private void FlushBuffer()
        {
            SsmApi.SsmClearRxDtmfBuf(Port);
        }

        /// <summary>
        /// Both idle and disconnected count as hung up; the state is read separately for each test.
        /// </summary>
        private bool IsHungup()
        {
            if (((SsmApi.SsmGetChState(Port) == CHSTATE_IDLE) ||
                (SsmApi.SsmGetChState(Port) == CHSTATE_DISCONNECTED)))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Streams the recording file from startBytePosn through SsmPlayMem in blocks of up to
        /// 16383 bytes, waiting for each block to finish before reading the next. It advances
        /// _RecordInfo.CurrentBytePosition by the bytes actually played. Returns RET_DTMF if a key
        /// stops play, RET_HANGUP on disconnect, RET_ERR if the file cannot be opened, and
        /// RET_ENDOFFILE when the data runs out.
        /// </summary>
        private int PlayFile(string pathname, uint startBytePosn, bool flushTones = true)
        {
            if (flushTones)
                FlushBuffer();

            int ret;
            // Set flag to end play if hangup
            ret = SsmApi.SsmSetHangupStopPlayFlag(Port, 1);

            // Set flag to end play if Dtmf...
            ret = SsmApi.SsmSetDtmfStopPlay(Port, 1);
            // Any of these keys stops playback; the set is the same as the default
            // RecordInfo.StopTones.
            ret = SsmApi.SsmSetDTMFStopPlayCharSet(Port, "0123456789*#abcd");

            // Open the file for reading...
            try
            {
                using (FileStream fs = new FileStream(pathname, FileMode.Open, FileAccess.Read))
                {
                    // The seek uses the byte position as given, header included, so GotoStart's
                    // HeaderLength starts at the first byte after the header.
                    fs.Seek(startBytePosn, SeekOrigin.Begin);

                    Log("Playing <" + pathname + "> from " + startBytePosn);
                    uint recordedBytesPlayed = 0;
                    bool endOfData = false;
                    int playFormat = 7;
                    // The buffer holds 16384 bytes, but each read takes at most 16383.
                    byte[] recBuffer = new byte[(1024 * 16)];
                    bool first = true;
                    int playStatus = 0;

                    do
                    {
                        // Read a buffer of bytes from the stream...
                        int len = fs.Read(recBuffer, 0, recBuffer.Length - 1);

                        // A read shorter than 768 bytes ends playback, and those bytes are not
                        // played. Example: with 16500 bytes left, one block of 16383 bytes is
                        // played and the final 117 are not.
                        if (len < 768)
                        {
                            endOfData = true;
                            break;
                        }

                        // Play the data from the buffer; wait until done...
                        ret = SsmApi.SsmPlayMem(Port, playFormat, recBuffer, (uint)recBuffer.Length, 0, (uint)len);
                        // A play error is only logged; the status poll below still runs.
                        if (ret != API_SUCCESS)
                            Log(GetLastChannelError("Play Mem"));
                        // Polls every 50 ms until SsmCheckPlay returns something other than 0,
                        // which is CHECKPLAY_UNFINISHED; an API_ERROR status also ends this wait.
                        first = true;
                        playStatus = 0;
                        uint offset = 0;

                        do
                        {
                            Thread.Sleep(50);

                            playStatus = SsmApi.SsmCheckPlay(Port);
                            if (playStatus != 0)
                                first = false;

                        } while (first);
                        if (playStatus == API_ERROR)
                            Log(GetLastChannelError("Check Play Mem"));

                        // Check for termination...
                        if (playStatus == CHECKPLAY_FINISHED)
                            offset = (uint)len;
                        else
                        {
                            // When play stopped before the end of the block, the library's play
                            // offset tells how many bytes were actually played.
                            if (SsmApi.SsmGetPlayOffset(Port, ref offset) == API_ERROR)
                                Log(GetLastChannelError("Get Play Offset"));
                        }
                        recordedBytesPlayed += offset;

                        // CurrentBytePosition moves in step with playback, so after a key stops
                        // play, the next Record or Play resumes from the point reached.
                        _RecordInfo.CurrentBytePosition += offset;

                        // A key or a hang-up ends the playback.
                        if (playStatus == CHECKPLAY_TONE_STOP)
                            return (RET_DTMF);
                        if (playStatus == CHECKPLAY_DISCONNECTED)
                            return (RET_HANGUP);

                    } while (!endOfData);
                }
            }
            catch (Exception exc)
            {
                Log("Exception opening file! " + exc.Message);
                return (RET_ERR);
            }

            return (RET_ENDOFFILE);
        }

        /// <summary>
        /// Resolves the prompt to PromptFolder\language\name, for example prompts\en\ready.wav with
        /// the default folder and language. A missing prompt is logged and returns 0 (RET_OK), so
        /// the call goes on without it.
        /// </summary>
        private int PlayPrompt(string pathname, string language = "en")
        {
            pathname = PromptFolder + @"\" + language + @"\" + pathname;
            try
            {
                if (!File.Exists(pathname))
                {
                    Log("Prompt not found! " + pathname);
                    return (0);
                }
            }
            catch (Exception)
            {
                Log("Exception checking for prompt existence! " + pathname);
                return (0);
            }
            string[] pathnames = { pathname };

            return (PlayPromptList(pathnames));
        }

        /// <summary>
        /// Queues the files, makes a hangup or any key stop playback, starts play and polls every
        /// 100 ms. Returns RET_ENDOFFILE when play finishes, RET_DTMF when a key stopped it,
        /// RET_HANGUP on disconnect or when play cannot start, and RET_OK for any other status; the
        /// file list is cleared on every path except the last. This method does not clear the DTMF
        /// buffer, and callers read with DO_NOT_FLUSH, so keys left in the buffer after a prompt
        /// count as input.
        /// </summary>
        private int PlayPromptList(string[] pathnames)
        {
            int ret = 0;
            SsmApi.SsmClearFileList(Port);

            int format = 7;
            foreach (var pathname in pathnames)
            {
                Log("Play Prompt " + pathname + "...");
                // Each file is added with the same format code as recording and the byte range
                // shown; an error on one file is logged and the rest are still added.
                ret = SsmApi.SsmAddToFileList(Port, pathname, format, 0, 0x00ffffff);
                if (ret == API_ERROR)
                    Log(GetLastChannelError("Adding Prompt To List"));
            }

            // Set flag to end play if hangup
            ret = SsmApi.SsmSetHangupStopPlayFlag(Port, 1);

            // Set flag to end play if Dtmf...
            ret = SsmApi.SsmSetDtmfStopPlay(Port, 1);
            ret = SsmApi.SsmSetDTMFStopPlayCharSet(Port, "0123456789*#abcd");

            ret = SsmApi.SsmPlayFileList(Port);
            if (ret == API_ERROR)
            {
                Log(GetLastChannelError("Play Prompt List"));
                ret = SsmApi.SsmClearFileList(Port);
                return (RET_HANGUP);
            }

            bool gotStatus = false;
            int playStatus = 0;

            for(;;)
            {
                playStatus = SsmApi.SsmCheckPlay(Port);

                if (playStatus == CHECKPLAY_FINISHED)
                {
                    Log("Play Prompt List finished.");
                    ret = SsmApi.SsmClearFileList(Port);
                    return (RET_ENDOFFILE);
                }

                if (playStatus == CHECKPLAY_TONE_STOP)
                {
                    Log("Play Prompt List terminated by tone.");
                    ret = SsmApi.SsmClearFileList(Port);
                    return (RET_DTMF);
                }

                if (playStatus == CHECKPLAY_DISCONNECTED)
                {
                    Log("Play Prompt List terminated by remote hangup.");
                    ret = SsmApi.SsmClearFileList(Port);
                    return (RET_HANGUP);
                }

                // An API_ERROR status is handled like unfinished, so polling continues.
                if ((playStatus == CHECKPLAY_UNFINISHED) || (playStatus == API_ERROR))
                    Thread.Sleep(100);
                else
                {
                    Log("Play Prompt List returned " + playStatus.ToString());
                    gotStatus = true;
                }

                if (gotStatus)
                    break;
            }
            return (RET_OK);
        }

        /// <summary>
        /// Records the caller into the current dictation file through two memory blocks that
        /// WriteHandler fills, polling every 100 ms until a stop key, a hangup or TimeoutSecs. With
        /// startNewDictation it first picks a new time-stamped file name, and the file is created
        /// with the header when Mode is New or the file does not exist. Returns RET_HANGUP,
        /// RET_DTMF, RET_TIMEOUT for an end reason of ByApp, RET_OK otherwise, or RET_ERR when the
        /// folder or file cannot be created.
        /// </summary>
        private int Record(bool startNewDictation)
        {
            int ret;

            _RecordInfo.Format = 7;
            _RecordInfo.BytesPerSecond = 8000;

            // Built once per instance; later calls only refresh the names, header lengths and
            // positions stored in it.
            if (_RecordInfoArray == null)
            {
                _RecordInfoArray = new RecordInfo[2];
                for (int infoNdx = 0; infoNdx < 2; ++infoNdx)
                {
                    _RecordInfoArray[infoNdx] = new RecordInfo();
                    _RecordInfoArray[infoNdx].Port = Port;
                    _RecordInfoArray[infoNdx].RecBufferId = infoNdx;
                    _RecordInfoArray[infoNdx].RecMemBlockHandler = _RecMemBlockHandler;
                }
                _RecordInfoHandle0 = GCHandle.Alloc(_RecordInfoArray[0]);
                _RecordInfoHandle1 = GCHandle.Alloc(_RecordInfoArray[1]);
                _pRecordInfo0 = GCHandle.ToIntPtr(_RecordInfoHandle0);
                _pRecordInfo1 = GCHandle.ToIntPtr(_RecordInfoHandle1);
            }

            // Clear the RX buffer...
            FlushBuffer();

            // A new GCHandle to _RecordInfo is taken each time a dictation starts, and its IntPtr
            // is the context that the blocks below carry.
            if (startNewDictation)
            {
                _RecordInfo.RecMemBlockHandler = _RecMemBlockHandler;
                _RecordInfoHandle = GCHandle.Alloc(_RecordInfo);
                _pRecordInfo = GCHandle.ToIntPtr(_RecordInfoHandle);
                // Stamped to the second; the same name is given to _RecordInfo and to both array
                // entries.
                string name = "CALBEZA-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".wav";
                _RecordInfo.Filename = name;
                _RecordInfoArray[0].Filename = name;
                _RecordInfoArray[1].Filename = name;
            }

            // CurrentBytePosition is reset only here, when a file is made; otherwise recording
            // continues from wherever playback, seeking or the last block left it.
            if((_RecordInfo.Mode == RecordModes.New) || (!File.Exists(_RecordInfo.Pathname)))
            {
                Log("Record: Creating " + _RecordInfo.Pathname);

                // Create the folder if it doesn't exist...
                if (!Directory.Exists(Path.GetDirectoryName(_RecordInfo.Pathname)))
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(_RecordInfo.Pathname));
                    }
                    catch (Exception exc)
                    {
                        Log("Exception creating folder! " + exc.Message);
                        return (RET_ERR);
                    }
                }

                // Create the file...
                try
                {
                    using (FileStream fs = File.Create(_RecordInfo.Pathname))
                    {
                        fs.Write(_HdrUlaw, 0, _HdrUlaw.Length);
                        fs.Close();
                    }
                }
                catch (Exception exc)
                {
                    Log("Exception creating file! " + exc.Message);
                    return (RET_ERR);
                }

                // Positions start just after the header in the new file.
                _RecordInfo.HeaderLength = (uint)_HdrUlaw.Length;
                _RecordInfoArray[0].HeaderLength = (uint)_HdrUlaw.Length;
                _RecordInfoArray[1].HeaderLength = (uint)_HdrUlaw.Length;
                _RecordInfo.CurrentBytePosition = _RecordInfo.HeaderLength;
                _RecordInfoArray[0].CurrentBytePosition = _RecordInfo.HeaderLength;
                _RecordInfoArray[1].CurrentBytePosition = _RecordInfo.HeaderLength;
            }

            // Handle the mode...
            switch (_RecordInfo.Mode)
            {
                // Truncate cuts the file only when the computed length is shorter than the file,
                // then continues as Overwrite through goto case.
                case RecordModes.Truncate:
                    // Truncate the file at the current position...
                    long newLength = _RecordInfo.HeaderLength + _RecordInfo.CurrentBytePosition;
                    try
                    {
                        using (FileStream fs = System.IO.File.Open(_RecordInfo.Pathname, FileMode.Open))
                        {
                            // Truncate only if shorter...
                            if (newLength < fs.Length)
                            {
                                fs.SetLength(newLength);
                            }
                            fs.Close();
                        }
                    }
                    catch (Exception exc)
                    {
                        Log("Record: Truncating Exception! " + exc.Message);
                    }
                    goto case RecordModes.Overwrite;

                case RecordModes.New:
                case RecordModes.Overwrite:
                default:
                    // Set record volume and agc...
                    ret = SsmApi.SsmSetRecVolume(Port, _RecordInfo.RecordVolume);
                    ret = SsmApi.SsmSetRecAGC(Port, _RecordInfo.RecordAGC);

                    // Set flag to end recording on hangup...
                    ret = SsmApi.SsmSetHangupStopRecFlag(Port, 1);

                    // Set DTMF stop rec flag and termina
                    ret = SsmApi.SsmSetDTMFStopRecCharSet(Port, _RecordInfo.StopTones);

                    // The end reason is reset before queuing, so the loop below sees only what
                    // WriteHandler reports for this recording.
                    _RecordInfo.RecordEndReason = EndReason.Undefined;
                    _RecordInfo.RecordedBytesWritten = 0;
                    _RecordInfoArray[0].RecordedBytesWritten = 0;
                    _RecordInfoArray[1].RecordedBytesWritten = 0;

                    // Both buffers stay pinned for the whole recording so the library can write
                    // into them; the handles are freed only after recording has been stopped
                    // below.
                    GCHandle recBufferHandle0 = GCHandle.Alloc(RecordParams0.RecBuffer, GCHandleType.Pinned);
                    IntPtr pRecBuffer0 = recBufferHandle0.AddrOfPinnedObject();
                    GCHandle recBufferHandle1 = GCHandle.Alloc(RecordParams1.RecBuffer, GCHandleType.Pinned);
                    IntPtr pRecBuffer1 = recBufferHandle1.AddrOfPinnedObject();

                    // Both blocks are queued with _pRecordInfo, so every callback updates
                    // _RecordInfo, the object this loop polls.
                    ret = SsmApi.SsmRecordMemBlock(Port, _RecordInfo.Format, pRecBuffer0, (uint)RecordParams0.RecBuffer.Length, _RecMemBlockHandler, _pRecordInfo);
                    ret = SsmApi.SsmRecordMemBlock(Port, _RecordInfo.Format, pRecBuffer1, (uint)RecordParams1.RecBuffer.Length, _RecMemBlockHandler, _pRecordInfo);

                    DateTime startTime = DateTime.UtcNow;
                    bool quit = false;

                    do
                    {
                        Thread.Sleep(100);

                        // Check for time out...
                        var t = DateTime.UtcNow.Subtract(startTime);
                        // After TimeoutSecs the recording is stopped from here, and the return
                        // value then depends on whatever end reason the callback stored.
                        if (t.TotalSeconds > _RecordInfo.TimeoutSecs)
                        {
                            Log("Record timeout of " + _RecordInfo.TimeoutSecs.ToString() + " secs!");
                            ret = SsmApi.SsmStopRecordMemBlock(Port);
                            Thread.Sleep(100);
                            quit = true;
                        }
                        else
                        {
                            // DTMF and Hangup, stored by WriteHandler, end the wait; the other
                            // reasons mean recording is still running.
                            switch (_RecordInfo.RecordEndReason)
                            {
                                case EndReason.Undefined:
                                case EndReason.ByApp:
                                case EndReason.BufferFull:
                                    break;

                                case EndReason.DTMF:
                                    Log("Record stopping due to DTMF tone.");
                                    ret = SsmApi.SsmStopRecordMemBlock(Port);
                                    quit = true;
                                    break;

                                case EndReason.Hangup:
                                    Log("Record stopping due to HANGUP.");
                                    ret = SsmApi.SsmStopRecordMemBlock(Port);
                                    quit = true;
                                    break;
                            }
                        }
                    }
                    while (!quit);

                    // Recording is stopped once more after the loop, whatever ended it, before the
                    // pinned buffers are released.
                    ret = SsmApi.SsmStopRecordMemBlock(Port);
                    recBufferHandle0.Free();
                    recBufferHandle1.Free();

                    // ByApp maps to RET_TIMEOUT, while BufferFull and Undefined fall through to
                    // RET_OK.
                    switch (_RecordInfo.RecordEndReason)
                    {
                        case EndReason.Hangup:
                            return (RET_HANGUP);

                        case EndReason.DTMF:
                            return (RET_DTMF);

                        case EndReason.ByApp:
                            return (RET_TIMEOUT);

                        default:
                            break;
                    }
                    break;
            }

            return (RET_OK);
        }

        /// <summary>
        /// Appends a line, prefixed with the port, to a per-call log file named from
        /// _RecordInfo.StartTime, which WaitForCall resets on each answered call. Before the first
        /// call the name uses the time _RecordInfo was created. Write errors are ignored, and
        /// nothing is written when LogFolder is empty.
        /// </summary>
        private void Log(string msg)
        {
            if (LogFolder.Length == 0)
                return;

            string str = Port.ToString() + ": " + msg;

            string pathname = LogFolder + @"\Synway_Call (" + _RecordInfo.StartTime.ToString("yyyy-MM-dd HH-mm-ss") + ").log";
            try
            {
                File.AppendAllLines(pathname, new string[] { str });
            }
            catch (Exception)
            {
            }
        }
        #endregion

    }
}
