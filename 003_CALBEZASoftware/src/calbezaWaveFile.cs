/*
 * Scans a RIFF/WAVE file's chunk headers once at construction, then reads chunk bytes back from
 * disk on demand and turns the data chunk into float samples per channel. Construction sets Valid
 * false for a file shorter than 16 bytes, a missing RIFF/WAVE signature or any I/O error; when the
 * file is valid it then decodes the fmt chunk into Fmt. GetChunkData reopens the file on each call
 * and uses the offsets recorded by the scan. GetData uses Fmt's bit depth, format id and channel
 * count to decide how to read those bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;

namespace _CALBEZA_Software
{
    /// <summary>
    /// One chunk header found in the file. Offset is where its 4-byte name starts, DataLength is
    /// the header's size field, and TotalLength is header plus data plus one pad byte when
    /// DataLength is odd.
    /// </summary>
    public class WaveFileChunk
    {
        public string Name = "";
        public Int64 TotalLength = 0;
        public Int64 DataLength = 0;
        public Int64 Offset = 0;
    }

    /// <summary>
    /// Filled from the fmt chunk in its field order. All fields stay 0 when that chunk is absent,
    /// and fields beyond the end of a short chunk stay 0.
    /// </summary>
    public class WaveFileFmt
    {
        public Int32 FormatId = 0;
        public Int32 Channels = 0;
        public Int32 SampleRate = 0;
        public Int32 ByteRate = 0;
        public Int32 BlockAlign = 0;
        public Int32 BitDepth = 0;
    }

    public class _CALBEZA_WaveFile : _CALBEZA_MediaFile
    {
        public string Pathname
        {
            get { return (_Pathname); }
            set { _Pathname = value; }
        }

        /// <summary>
        /// Set false on any failure during the scan; GetData returns false at once while it is
        /// false.
        /// </summary>
        public bool Valid
        {
            get;
            private set;
        }


        public WaveFileFmt Fmt
        {
            get { return (this._Fmt); }
        }

        private string _Pathname = "";

        private List<WaveFileChunk> _ChunkList = new List<WaveFileChunk>();

        private WaveFileFmt _Fmt = new WaveFileFmt();

        public _CALBEZA_WaveFile(string pathname)
        {
            this._Pathname = pathname;

            this.Initialize();
        }

        private void Initialize()
        {
            this.Valid = true;

            // Only 16 bytes, then 8 at a time, are read into the buffer, so its size does not
            // limit chunk size.
            byte[] buf = new byte[4_096];
            try
            {
                //*** Rock through chunks ***
                using (FileStream fs = new FileStream(this._Pathname, FileMode.Open, FileAccess.Read)) // ex: abc.wav  abcblad.wav
                { 
                    if (fs.Length >= 16)
                    {
                        // Bytes 0-3 must spell RIFF and bytes 8-11 WAVE; bytes 4-7, the RIFF size,
                        // are not checked.
                        fs.Read(buf, 0, 16);

                        //*** Verify RIFF/WAVE ***
                        UTF8Encoding utf8 = new UTF8Encoding();

                        byte[] riff_bytes = utf8.GetBytes("RIFF");
                        for (int i = 0; i < riff_bytes.Length; ++i)
                        {
                            if (buf[i] != riff_bytes[i])
                            {
                                this.Valid = false;
                                break;
                            }
                        }
                        if (this.Valid)
                        {
                            byte[] wave_bytes = utf8.GetBytes("WAVE");
                            for (int i = 0; i < wave_bytes.Length; ++i)
                            {
                                if (buf[i + 8] != wave_bytes[i])
                                {
                                    this.Valid = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        this.Valid = false;
                    }

                    if (this.Valid)
                    {
                        int cb = 0;

                        //*** Start at 12: sizeof("RIFF")==4, "0xXX 0xXX 0xXX 0xXX" == 4, sizeof("WAVE")==4 ***
                        Int64 offset = 0;
                        offset = fs.Position = 12;
                        cb = fs.Read(buf, 0, 8); //*** Read (ChunkName) + (DataLength) ***
                        // The loop ends when fewer than 8 header bytes remain. A size field
                        // pointing past the end moves Position beyond EOF, so the next Read
                        // returns 0 and the loop stops.
                        while (cb == 8)
                        {
                            WaveFileChunk c = new WaveFileChunk();

                            c.Name = System.Text.Encoding.UTF8.GetString(buf, 0, 4);

                            // Treats a header that starts one byte late as DEED. If the read bytes
                            // are x,D,E,E,D,s0,s1,s2 at offset o, Position moves from o+8 back to
                            // o+1 and 8 bytes are read again. The buffer then holds DEED and the
                            // full size field, and the chunk is recorded at o+1.
                            if (c.Name.Substring(1, 3).Equals("DEE") && buf[4] == 0x44)
                            {
                                c.Name = "DEED";

                                fs.Position -= 7;
                                fs.Read(buf, 0, 8);
                                offset += 1;
                            }


                            //*** chunk.DataLen == Size of the data in the chunk excluding (chunkName + dataLength) ***
                            c.DataLength = BitConverter.ToUInt32(buf, 4);
                            // Example: a DataLength of 5 gives a TotalLength of 14 (8 header
                            // bytes, 5 data bytes and 1 pad byte), and a DataLength of 6 also
                            // gives 14.
                            c.TotalLength = c.DataLength + 8 + (c.DataLength & 1);
                            c.Offset = offset;

                            // Every chunk is stored even when a name repeats, but GetChunk returns
                            // only the first one with that name.
                            this._ChunkList.Add(c);

                            //*** Seek past this chunk's data and the pad byte that follows an odd length ***
                            fs.Position += c.TotalLength - 8;

                            //*** Try to read next chunk name and size ***
                            offset = fs.Position;
                            cb = fs.Read(buf, 0, 8);
                        }
                    }
                }
            }
            catch (Exception)
            {
                this.Valid = false;
            }


            if (this.Valid)
            {
                //*** Set Format ***
                WaveFileChunk c = this.GetChunk("fmt ");
                if (c != null)
                {
                    // Fields are read as little-endian 16- and 32-bit values. A chunk shorter than
                    // 16 bytes throws part way through, which keeps the fields read so far, leaves
                    // the rest 0 and leaves Valid true.
                    byte[] b = this.GetChunkData("fmt ");
                    if (b != null)
                    {
                        try
                        {
                            using (MemoryStream ms = new MemoryStream(b))
                            {
                                BinaryReader bw = new BinaryReader(ms);

                                this._Fmt.FormatId = bw.ReadInt16();
                                this._Fmt.Channels = bw.ReadInt16();
                                this._Fmt.SampleRate = bw.ReadInt32();
                                this._Fmt.ByteRate = bw.ReadInt32();
                                this._Fmt.BlockAlign = bw.ReadInt16();
                                this._Fmt.BitDepth = bw.ReadInt16();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }


        /// <summary>
        /// A linear, case-sensitive match on the 4-character name, so "fmt " needs its trailing
        /// space; returns null when the name is absent.
        /// </summary>
        public WaveFileChunk GetChunk(string chunkName)
        {
            foreach (WaveFileChunk c in this._ChunkList)
            {
                if (c.Name.Equals(chunkName))
                {
                    return (c);
                }
            }
            return (null);
        }

        public byte[] GetChunkData(string chunkName)
        {
            WaveFileChunk c = this.GetChunk(chunkName);
            if (c != null)
            {
                try
                {
                    byte[] data;
                    using (FileStream fs = new FileStream(this._Pathname, FileMode.Open, FileAccess.Read))
                    {
                        // Data starts 8 bytes after the header. The length is clamped to what the
                        // file holds, so a truncated last chunk returns fewer than DataLength
                        // bytes and a start beyond EOF returns an empty array.
                        Int64 start = c.Offset + 8;
                        Int64 available = fs.Length - start;
                        if (available < 0)
                        {
                            available = 0;
                        }
                        Int64 length = Math.Min(c.DataLength, available);
                        data = new byte[length];
                        fs.Position = start;
                        fs.Read(data, 0, data.Length);
                    }
                    return (data);
                }
                catch (Exception)
                {
                }
            }

            return (null); //*** Not found ***
        }

        public bool GetData(out float[] L, out float[] R)
        {
            L = R = null;

            if (!this.Valid)
            {
                return (false);
            }

            //*** Get the data ***
            byte[] data = this.GetChunkData("data");
            if (data == null)
            {
                return (false);
            }

            //*** Convert to float. ***
            int cbData = data.Length;
            // Example: 16-bit data of 10 bytes gives cbSample 2 and nSamples 5. A BitDepth below 8
            // makes cbSample 0 and so nSamples 0.
            Int32 cbSample = this._Fmt.BitDepth / 8;
            Int32 nSamples = cbSample > 0 ? cbData / cbSample : 0;
            cbData = nSamples * cbSample; //*** A trailing partial sample is left out ***
            float[] fSamples = null;
            // 64-bit data is read as double whatever FormatId is. 32-bit data is read as float
            // unless FormatId is 1, in which case it is read as Int32 scaled by Int32.MaxValue.
            // 16-bit data is scaled by Int16.MaxValue, so -32768 maps just below -1. Other depths
            // such as 8 or 24 return false. Bytes are reinterpreted in the machine's byte order.
            switch (this._Fmt.BitDepth)
            {
                case 64:
                    double[] double_temp = new double[nSamples];
                    Buffer.BlockCopy(data, 0, double_temp, 0, cbData);
                    fSamples = Array.ConvertAll(double_temp, e => (float)e);
                    break;

                case 32:
                    if (this._Fmt.FormatId == 1) //*** integer PCM ***
                    {
                        Int32[] int_temp = new Int32[nSamples];
                        Buffer.BlockCopy(data, 0, int_temp, 0, cbData);
                        fSamples = Array.ConvertAll(int_temp, e => ((float)e) / ((float)Int32.MaxValue));
                        break;
                    }
                    fSamples = new float[nSamples];
                    Buffer.BlockCopy(data, 0, fSamples, 0, cbData);
                    break;

                case 16:
                    Int16[] short_temp = new short[nSamples];
                    Buffer.BlockCopy(data, 0, short_temp, 0, cbData);
                    fSamples = Array.ConvertAll(short_temp, e => ((float)e) / ((float)Int16.MaxValue));
                    break;

                default:
                    return (false);
            }

            //*** Create L, R channel arrays ***
            Int32 c = this._Fmt.Channels;
            // For mono, L is the sample array itself and R is null. For stereo, L,R pairs are
            // deinterleaved and a trailing odd sample is dropped: [a,b,c,d,e] gives L=[a,c] and
            // R=[b,d]. Any other channel count, including 0, returns false after the conversion
            // has already run.
            switch (c)
            {
                case 1:
                    L = fSamples; 
                    R = null;
                    return (true);

                case 2:
                    int nFrames = nSamples / 2;
                    L = new float[nFrames];
                    R = new float[nFrames];
                    for (int i = 0, nz=0; i < nFrames; ++i)
                    {
                        L[i] = fSamples[nz++];
                        R[i] = fSamples[nz++];  
                    }
                    return (true);
            }

            //*** Unexpected number of channels. ***
            return (false);
        }
    }
}
