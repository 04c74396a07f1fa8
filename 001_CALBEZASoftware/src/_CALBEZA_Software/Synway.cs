/*
 * Drives a Synway board through the shpa3api.SsmApi calls. Start checks the licensed channel
 * count, prepares the log folder, loads the driver with ConfigFile and IndexFile, and starts one
 * ChannelWorkerThread per channel. Each thread's StatusEvent is stored by Synway_StatusEvent in a
 * per-port SynwayPortInfo array, which GetPortInfo hands out. Close cancels the threads and
 * unloads the driver. Failures come back as LastError and LastErrorStr, not exceptions, and
 * progress goes to a daily log file.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;

namespace _CALBEZA_Software
{
    /// <summary>
    /// Holds the latest caller id and status reported for one port; Synway_StatusEvent overwrites
    /// these fields on each event.
    /// </summary>
    public class SynwayPortInfo
    {
        public int    Status    = 0;
        public string StatusStr = "";
        public string Id        = "";
    }

    public class Synway
    {
        public string LastErrorStr { get; private set; }       = "OK";
        public int LastError { get; private set; }             = 0;
        public int LicensedChannels { get; set; }              = 0;
        /// <summary>
        /// Both paths go unchanged to SsmStartCti when Start loads the driver, so they must be set
        /// before Start.
        /// </summary>
        public string ConfigFile { get; set; }                 = @"c:\ShCti\ShConfig.ini";
        public string IndexFile { get; set; }                  = @"c:\ShCti\ShIndex.ini";
        public string LogFolder { get; set; }                  = "C:\\log";
        public string PromptFolder { get; set; }               = "prompts";
        public bool SynwayLoaded { get; private set; }         = false;
        /// <summary>
        /// Start hands this, LogFolder and PromptFolder to every worker thread, so all three must
        /// be set before Start creates the threads.
        /// </summary>
        public _CALBEZA_CallAssistantSetup SetupInfo;

        /// <summary>
        /// Both arrays are created in Start with one slot per channel and indexed by port number;
        /// they stay null until then.
        /// </summary>
        private ChannelWorkerThread[] _Threads                 = null;
        private SynwayPortInfo[] _PortInfo                     = null;
        /// <summary>
        /// Returns 0 on success, or the value also stored in LastError: -1 when no channels are
        /// licensed or loading throws, otherwise the nonzero code from SsmStartCti. A call while
        /// the driver is already loaded only logs and returns 0, without creating threads again.
        /// </summary>
        public int Start()
        {
            int ret = 0;
            LastError = 0;

            // checks ...
            if (LicensedChannels <= 0)
            {
                LastError = -1;
                LastErrorStr = "No licensed ports!";
                return LastError;
            }

            if (!System.IO.Directory.Exists(LogFolder))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(LogFolder);
                }
                catch (Exception ex)
                {
                    // An empty LogFolder makes Log return at once, so a folder that cannot be
                    // created turns logging off instead of failing Start.
                    LogFolder = "";
                }
            }

            // no load
            if (!SynwayLoaded)
            {
                Log("Loading Synway...");

                try
                {
                    if ((ret = shpa3api.SsmApi.SsmStartCti(ConfigFile, IndexFile)) != 0)
                    {
                        Log("Error starting Synway! Error=" + ret);
                        LastError = ret;

                        // an error
                        if(ret == -1)
                        {
                            // Code -1 gets a fixed hint text and -2 a fixed driver message; any
                            // other code is appended as a number, so 5 gives "Hardware
                            // Initialization Failed: 5".
                            System.Text.StringBuilder str = new System.Text.StringBuilder();
                            try
                            {
                                str.Append("Is Synway installed?");
                            }
                            catch (Exception ex)
                            {
                            }

                            LastErrorStr = "Hardware Initialization Failed: <" + str + ">";
                        }
                        // already loaded
                        else if (ret == -2)
                        {
                            LastErrorStr = "Hardware Initialization Failed: <Driver loaded>";
                        }
                        else
                        {
                            LastErrorStr = "Hardware Initialization Failed: " + ret.ToString();
                        }

                        return LastError;
                    }
                }
                catch (Exception ex)
                {
                    LastError = -1;
                    LastErrorStr = "Exception loading Synway! " + ex.Message;
                    return LastError;
                }

                // Set only after SsmStartCti returned 0, so Close calls SsmCloseCti only for a
                // driver that did load.
                SynwayLoaded = true;

                // check # of CHs available
                NumberOfChannels = shpa3api.SsmApi.SsmGetMaxCh();

                // assume as a minimum we can use # CHs specified in license
                if (NumberOfChannels < LicensedChannels)
                    NumberOfChannels = LicensedChannels;

                // NumberOfChannels is the board maximum raised to at least LicensedChannels: 2
                // reported with 4 licensed gives 4 threads and 4 port entries, while 8 reported
                // gives 8. Since LicensedChannels is at least 1 here, this test always holds.
                if (NumberOfChannels > 0)
                {
                    Log("Starting threads for " + NumberOfChannels.ToString() + " channels...");

                    ///////////////////////////////////////////////////////////
                    // start threaded service if needed

                    _Threads                    = new ChannelWorkerThread[NumberOfChannels];

                    Log("Initializing port information for " + NumberOfChannels.ToString() + " channels...");

                    _PortInfo                   = new SynwayPortInfo[NumberOfChannels];

                    for (int ch = 0; ch < _Threads.Length; ch++)
                    {
                        Log("  Creating thread " + ch.ToString());

                        // create thread instance
                        _Threads[ch]            = new ChannelWorkerThread();
                        _PortInfo[ch]           = new SynwayPortInfo();

                        // set information for thread
                        _Threads[ch].Port       = ch;
                        _Threads[ch].LogFolder  = LogFolder;
                        _Threads[ch].PromptFolder = PromptFolder;
                        _Threads[ch].SetupInfo  = SetupInfo;

                        // event
                        _Threads[ch].StatusEvent+= Synway_StatusEvent;

                        // start thread - don't pass ChannelThread class to thread since it has 'ch' value = # threads only
                        ChannelArgs arg         = new ChannelArgs();
                        arg.Port                = ch;

                        Log("  Starting thread " + ch.ToString());

                        _Threads[ch].Start(arg);
                        // IsStarted is only logged; a thread that did not start still stays in
                        // _Threads, and Close later cancels it.
                        if (_Threads[ch].IsStarted)
                        {
                            Log("  ...thread is started.");
                        }
                    }

                    Log("Threads started.");
                }
            }
            // loaded
            else
            {
                Log("Synway already started.");
            }

            return LastError;
        }

        public SynwayPortInfo GetPortInfo(int port)
        {
            // A port at or above NumberOfChannels gives null. A port inside the range gives the
            // live entry that status events keep updating, so port 3 of 4 channels returns
            // _PortInfo[3].
            if (port < this.NumberOfChannels)
                return this._PortInfo[port];

            return null;
        }

        //
        // Status notifications from thread 
        //
        public void Synway_StatusEvent(object sender, ChannelArgs e)
        {
            // Events for a port past the array are dropped. Any exception while copying the fields
            // is swallowed, so it never reaches the code that raised the event.
            if (e.Port >= _PortInfo.Length)
                return;

            try
            {
                _PortInfo[e.Port].Id        = e.CallerId;
                _PortInfo[e.Port].StatusStr = e.StatusStr;
                _PortInfo[e.Port].Status    = e.Status;
            }
            catch (System.Exception ex)
            {
            }

        }

        //
        // Number of supported lines
        //
        public int NumberOfChannels { get; private set; }

        public int SetTerminationCondition()
        {
            return 0;
        }

        public int PlayFile(string filename) 
        {
            // set no error
            LastError       = 0;
            LastErrorStr    = "OK";

            return LastError;
        }
        //
        // Play from memory
        //
        public int Play(string filename)
        {
            LastError = 0;
            LastErrorStr = "OK";

            int format = 7;

            int channel = 0;     // Call leg num

            byte[] playbuf = new byte[4096];

            // Terminate condition
            uint termbuf = 0;
            uint dtmfend = 0;

            // With termbuf at 0, the unsigned subtraction wraps around, so termmask becomes
            // uint.MaxValue with every bit set.
            uint termmask = termbuf - 1;

            // The loop ends after one play, or at the break after SsmPlayMem reports a failure.
            while (true)
            {
                termbuf = 0;
                dtmfend = 0;
                termmask = termbuf - 1;

                // A nonzero result stays in LastError and is returned, and the driver's own
                // message is fetched into LastErrorStr. If that lookup throws, the message part
                // stays empty, giving "Play Failed: <>".
                if ((LastError = shpa3api.SsmApi.SsmPlayMem(channel, format, playbuf, termbuf, dtmfend, termmask)) != 0)
                {
                    StringBuilder str = new StringBuilder();

                    try
                    {
                        shpa3api.SsmApi.SsmGetLastErrMsg(str);
                    }
                    catch (Exception ex)
                    {
                    }

                    LastErrorStr = "Play Failed: <" + str.ToString() + ">";
                    break;
                }

                // Wait for completion
                while (shpa3api.SsmApi.SsmCheckPlay(channel) == 0)
                {
                    // Polls every 10 ms while SsmCheckPlay returns 0 on channel 0, so Play blocks
                    // its caller until that call reports a nonzero value.
                    Thread.Sleep(10);
                }
                break;
            }

            return LastError;
        }

        public int LPFNEVENTCALLBACK(UInt16 wEvent, Int32 nReference, UInt32 dwParam, UInt32 dwUser)
        {
            switch (wEvent)
            {
                case ((UInt16)shpa3api.SsmApi.SSMIsrEvent.SSMEVT_PLAY_ERROR):
                case ((UInt16)shpa3api.SsmApi.SSMIsrEvent.SSMEVT_PLAYFILE_DONE):
                case ((UInt16)shpa3api.SsmApi.SSMIsrEvent.SSMEVT_PLAYMEM_DONE):
                case ((UInt16)shpa3api.SsmApi.SSMIsrEvent.SSMEVT_PLAYTONE_DONE):
                    break;

                case ((UInt16)shpa3api.SsmApi.SSMIsrEvent.SSMEVT_RECFILE_DONE):
                case ((UInt16)shpa3api.SsmApi.SSMIsrEvent.SSMEVT_RECORD_ERROR):
                case ((UInt16)shpa3api.SsmApi.SSMIsrEvent.SSMEVT_RECMEM_DONE):
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Cancels each created thread before unloading the driver. Called before Start, it finds
        /// _Threads null and SynwayLoaded false, and makes no driver call.
        /// </summary>
        public void Close()
        {
            // stop threads
            if (_Threads != null)
            {
                for (int ch = 0; ch < _Threads.Length; ch++)
                {
                    if (_Threads[ch] != null)
                    {
                        Log("Stopping thread " + ch.ToString());
                        _Threads[ch].Cancel();
                    }
                }
            }

            // unload lib
            if (SynwayLoaded)
            {
                shpa3api.SsmApi.SsmCloseCti();
                SynwayLoaded = false;
            }
        }

        void Log(string msg)
        {
            if (LogFolder.Length == 0)
                return;

            // One file per calendar day: the name carries the current date as yyyy-MM-dd, so lines
            // logged after midnight go to a new file in the same folder. Write errors are ignored,
            // so logging never interrupts the caller.
            string file = LogFolder + @"\Synway_Class (" + DateTime.Now.ToString("yyyy-MM-dd") + ").log";
            try
            {
                System.IO.File.AppendAllLines(file, new[] { msg });
            }
            catch (System.Exception)
            {
            }
        }
    }
}
