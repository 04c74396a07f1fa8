// Stand-in for the telephony card's driver API (the card is a device; its driver can't be had).
// Only the members the Call Assistant calls. The calls come from a call script, the config file
// handed to SsmStartCti (the SynwayConfigPathname setting): each line "<port>: <steps>" is one
// call on that port, answered in turn. A step is "+<ms>" (a pause), a run of keys (0-9 * # A-D)
// pressed together, or "hangup"; times count from the pickup. Other lines are ignored.
// Prompts and memory blocks play at 8000 bytes a second, and a recording hands the record
// handler mu-law bytes of a 400 Hz tone at 8000 a second.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace shpa3api
{
    public class SsmApi
    {
        public enum SSMIsrEvent
        {
            SSMEVT_PLAY_ERROR,
            SSMEVT_PLAYFILE_DONE,
            SSMEVT_PLAYMEM_DONE,
            SSMEVT_PLAYTONE_DONE,
            SSMEVT_RECFILE_DONE,
            SSMEVT_RECORD_ERROR,
            SSMEVT_RECMEM_DONE
        }

        private const int OFFERED = 2, TALKING = 3, DISCONNECTED = 7, IDLE = 8;
        private const int PLAY_FINISHED = 1, PLAY_TONE_STOP = 2, PLAY_HANGUP = 4;
        private const int REC_BY_APP = 1, REC_DTMF = 2, REC_HANGUP = 3, REC_BUFFER_FULL = 4;
        private const double BytesPerMs = 8;

        private class Step { public double AtMs; public string Keys; }   // Keys null: hang-up

        private class Block { public IntPtr Buffer; public uint Size; public RECORDMEMBLOCKHANDLER Handler; public IntPtr User; }

        private class Channel
        {
            public Queue<Queue<Step>> Calls = new Queue<Queue<Step>>();
            public Queue<Step> Call;
            public int State = IDLE;
            public DateTime Answered;
            public bool RxDtmf, HangupStopsPlay, DtmfStopsPlay, HangupStopsRecord;
            public string PlayStopKeys = "", RecordStopKeys = "";
            public StringBuilder Keys = new StringBuilder();
            public List<string> FileList = new List<string>();
            public bool Playing;
            public int PlayResult = PLAY_FINISHED;
            public DateTime PlayStart, PlayStop;
            public double PlayBytes;
            public Queue<Block> Blocks = new Queue<Block>();
            public bool Recording;
            public DateTime RecordStart;
            public long Recorded;
            public uint Filled;
        }

        private static readonly object _Lock = new object();
        private static Channel[] _Channels;
        private static Timer _Timer;
        private static string _LastError = "";

        public static int SsmStartCti(string configFile, string indexFile)
        {
            lock (_Lock)
            {
                if (_Channels != null)
                    return -2;
                if (!File.Exists(configFile))
                {
                    _LastError = "Call script not found: " + configFile;
                    return -1;
                }
                var calls = new List<KeyValuePair<int, Queue<Step>>>();
                int channels = 1;
                foreach (string line in File.ReadAllLines(configFile))
                {
                    string[] parts = line.Split(new[] { ':' }, 2);
                    int port;
                    if (parts.Length < 2 || !int.TryParse(parts[0].Trim(), out port) || port < 0)
                        continue;
                    var steps = new Queue<Step>();
                    double atMs = 0;
                    foreach (string token in parts[1].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (token.StartsWith("+"))
                            atMs += double.Parse(token.Substring(1));
                        else
                            steps.Enqueue(new Step { AtMs = atMs, Keys = token.Equals("hangup", StringComparison.OrdinalIgnoreCase) ? null : token });
                    }
                    calls.Add(new KeyValuePair<int, Queue<Step>>(port, steps));
                    channels = Math.Max(channels, port + 1);
                }
                _Channels = new Channel[channels];
                for (int ch = 0; ch < channels; ch++)
                    _Channels[ch] = new Channel();
                foreach (var call in calls)
                    _Channels[call.Key].Calls.Enqueue(call.Value);
                _Timer = new Timer(Tick, null, 20, 20);
                return 0;
            }
        }

        public static int SsmCloseCti()
        {
            lock (_Lock)
            {
                if (_Timer != null)
                    _Timer.Dispose();
                _Timer = null;
                _Channels = null;
                return 0;
            }
        }

        public static int SsmGetMaxCh() { lock (_Lock) return _Channels == null ? -1 : _Channels.Length; }

        public static int SsmGetChState(int ch) { return On(ch, c => c.State); }

        public static int SsmPickup(int ch)
        {
            return On(ch, c =>
            {
                if (c.State != OFFERED)
                    return Fail("No call offered on channel " + ch);
                c.State = TALKING;
                c.Answered = DateTime.UtcNow;
                return 0;
            });
        }

        public static int SsmHangup(int ch)
        {
            return On(ch, c =>
            {
                c.State = IDLE;
                c.Call = null;
                c.RxDtmf = c.Playing = c.Recording = false;
                c.Keys.Clear();
                c.Blocks.Clear();
                return 0;
            });
        }

        public static int SsmEnableRxDtmf(int ch, int enable) { return On(ch, c => { c.RxDtmf = enable != 0; return 0; }); }

        public static int SsmGet1stDtmfClr(int ch, ref byte dtmf)
        {
            byte key = 0;
            int ret = On(ch, c =>
            {
                if (c.Keys.Length == 0)
                    return 0;
                key = (byte)c.Keys[0];
                c.Keys.Remove(0, 1);
                return 1;
            });
            if (ret == 1)
                dtmf = key;
            return ret;
        }

        public static int SsmClearRxDtmfBuf(int ch) { return On(ch, c => { c.Keys.Clear(); return 0; }); }

        public static int SsmSetHangupStopPlayFlag(int ch, int flag) { return On(ch, c => { c.HangupStopsPlay = flag != 0; return 0; }); }

        public static int SsmSetDtmfStopPlay(int ch, int flag) { return On(ch, c => { c.DtmfStopsPlay = flag != 0; return 0; }); }

        public static int SsmSetDTMFStopPlayCharSet(int ch, string keys) { return On(ch, c => { c.PlayStopKeys = keys; return 0; }); }

        public static int SsmClearFileList(int ch) { return On(ch, c => { c.FileList.Clear(); return 0; }); }

        public static int SsmAddToFileList(int ch, string fileName, int format, uint startPosition, uint length)
        {
            return On(ch, c =>
            {
                if (!File.Exists(fileName))
                    return Fail("File not found: " + fileName);
                c.FileList.Add(fileName);
                return 0;
            });
        }

        public static int SsmPlayFileList(int ch)
        {
            return On(ch, c =>
            {
                double bytes = 0;
                foreach (string fileName in c.FileList)
                    bytes += new FileInfo(fileName).Length;
                return Play(c, bytes);
            });
        }

        /// <summary>
        /// The buffer is never read here: playing only times stopOffset − startOffset bytes at 8 a
        /// millisecond, so 16000 bytes finish after 2 s, whereas the card's driver sends those
        /// bytes onto the line.
        /// </summary>
        public static int SsmPlayMem(int ch, int format, byte[] buffer, uint bufferSize, uint startOffset, uint stopOffset)
        {
            return On(ch, c => Play(c, stopOffset - startOffset));
        }

        public static int SsmCheckPlay(int ch)
        {
            return On(ch, c => c.Playing ? 0 : c.PlayResult);
        }

        public static int SsmGetPlayOffset(int ch, ref uint offset)
        {
            double played = 0;
            int ret = On(ch, c =>
            {
                played = Math.Min(c.PlayBytes, ((c.Playing ? DateTime.UtcNow : c.PlayStop) - c.PlayStart).TotalMilliseconds * BytesPerMs);
                return 0;
            });
            offset = (uint)played;
            return ret;
        }

        /// <summary>
        /// Volume and AGC are accepted and dropped, so the recorded tone never changes with them,
        /// whereas the card's driver applies them to the channel's recording.
        /// </summary>
        public static int SsmSetRecVolume(int ch, int volume) { return On(ch, c => 0); }

        public static int SsmSetRecAGC(int ch, int agc) { return On(ch, c => 0); }

        public static int SsmSetHangupStopRecFlag(int ch, int flag) { return On(ch, c => { c.HangupStopsRecord = flag != 0; return 0; }); }

        public static int SsmSetDTMFStopRecCharSet(int ch, string keys) { return On(ch, c => { c.RecordStopKeys = keys; return 0; }); }

        public static int SsmRecordMemBlock(int ch, int format, IntPtr buffer, uint size, RECORDMEMBLOCKHANDLER handler, IntPtr user)
        {
            return On(ch, c =>
            {
                if (c.State != TALKING)
                    return Fail("No call on channel " + ch);
                c.Blocks.Enqueue(new Block { Buffer = buffer, Size = size, Handler = handler, User = user });
                if (!c.Recording)
                {
                    c.Recording = true;
                    c.RecordStart = DateTime.UtcNow;
                    c.Recorded = 0;
                    c.Filled = 0;
                }
                return 0;
            });
        }

        public static int SsmStopRecordMemBlock(int ch)
        {
            return On(ch, c =>
            {
                if (c.Recording)
                    EndRecord(ch, c, REC_BY_APP);
                return 0;
            });
        }

        public static int SsmGetLastErrMsg(StringBuilder message)
        {
            lock (_Lock)
                message.Append(_LastError);
            return 0;
        }

        private static int On(int ch, Func<Channel, int> action)
        {
            lock (_Lock)
            {
                if (_Channels == null || ch < 0 || ch >= _Channels.Length)
                    return Fail("Invalid channel " + ch);
                return action(_Channels[ch]);
            }
        }

        private static int Fail(string message)
        {
            _LastError = message;
            return -1;
        }

        private static int Play(Channel c, double bytes)
        {
            if (c.State != TALKING)
                return Fail("No call to play to");
            c.Playing = true;
            c.PlayStart = DateTime.UtcNow;
            c.PlayBytes = bytes;
            return 0;
        }

        private static void StopPlay(Channel c, int result)
        {
            c.Playing = false;
            c.PlayResult = result;
            c.PlayStop = DateTime.UtcNow;
        }

        // Hands the block being filled to the record handler with the reason the recording ended.
        private static void EndRecord(int ch, Channel c, int reason)
        {
            c.Recording = false;
            if (c.Blocks.Count > 0)
            {
                Block block = c.Blocks.Dequeue();
                c.Blocks.Clear();
                block.Handler(ch, reason, block.Buffer, c.Filled, block.User);
            }
            c.Blocks.Clear();
        }

        private static void Tick(object state)
        {
            lock (_Lock)
            {
                if (_Channels == null)
                    return;
                DateTime now = DateTime.UtcNow;
                for (int ch = 0; ch < _Channels.Length; ch++)
                {
                    Channel c = _Channels[ch];
                    if (c.State == IDLE && c.Call == null && c.Calls.Count > 0)
                    {
                        c.Call = c.Calls.Dequeue();
                        c.State = OFFERED;
                    }
                    while (c.State == TALKING && c.Call.Count > 0 && c.Call.Peek().AtMs <= (now - c.Answered).TotalMilliseconds)
                    {
                        Step step = c.Call.Dequeue();
                        if (step.Keys == null)
                            RemoteHangup(ch, c);
                        else
                            foreach (char key in step.Keys)
                                Press(ch, c, key);
                    }
                    if (c.Playing && (now - c.PlayStart).TotalMilliseconds * BytesPerMs >= c.PlayBytes)
                        StopPlay(c, PLAY_FINISHED);
                    if (c.Recording)
                        Record(ch, c, (long)((now - c.RecordStart).TotalMilliseconds * BytesPerMs) - c.Recorded);
                }
            }
        }

        private static void Press(int ch, Channel c, char key)
        {
            if (!c.RxDtmf)
                return;
            c.Keys.Append(key);
            if (c.Playing && c.DtmfStopsPlay && c.PlayStopKeys.IndexOf(key) >= 0)
                StopPlay(c, PLAY_TONE_STOP);
            if (c.Recording && c.RecordStopKeys.IndexOf(key) >= 0)
                EndRecord(ch, c, REC_DTMF);
        }

        private static void RemoteHangup(int ch, Channel c)
        {
            c.State = DISCONNECTED;
            if (c.Playing && c.HangupStopsPlay)
                StopPlay(c, PLAY_HANGUP);
            if (c.Recording && c.HangupStopsRecord)
                EndRecord(ch, c, REC_HANGUP);
        }

        private static void Record(int ch, Channel c, long due)
        {
            while (due > 0 && c.Recording && c.Blocks.Count > 0)
            {
                Block block = c.Blocks.Peek();
                int count = (int)Math.Min(due, block.Size - c.Filled);
                byte[] bytes = new byte[count];
                for (int i = 0; i < count; i++)
                    bytes[i] = MuLaw((int)(8000 * Math.Sin(2 * Math.PI * 400 * (c.Recorded + i) / 8000)));
                Marshal.Copy(bytes, 0, block.Buffer + (int)c.Filled, count);
                c.Filled += (uint)count;
                c.Recorded += count;
                due -= count;
                if (c.Filled == block.Size)
                {
                    c.Blocks.Dequeue();
                    c.Filled = 0;
                    block.Handler(ch, REC_BUFFER_FULL, block.Buffer, block.Size, block.User);
                }
            }
        }

        // G.711 mu-law encoding of a 16-bit sample.
        private static byte MuLaw(int sample)
        {
            int sign = sample < 0 ? 0x80 : 0;
            sample = Math.Min(Math.Abs(sample), 32635) + 0x84;
            int exponent = 7;
            for (int mask = 0x4000; (sample & mask) == 0 && exponent > 0; mask >>= 1)
                exponent--;
            return (byte)~(sign | (exponent << 4) | ((sample >> (exponent + 3)) & 0x0F));
        }
    }
}
