/*
 * Reads FLAC audio metadata as soon as it is constructed. It loads only the first 4096 bytes of
 * the file, checks the "fLaC" marker and decodes the STREAMINFO block, which must come first. It
 * then walks the remaining metadata blocks in that buffer to collect the Vorbis comment vendor and
 * name/value tags. Parsing stops silently at the first problem, properties filled so far stay set,
 * and Valid reports only whether the file opened and the marker matched.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace _CALBEZA_Software
{
    public class _CALBEZA_FlacFile
    {
        public const string Version = "1.0.0.17289";

        public _CALBEZA.Result LastError { get; private set; }
        public string LastErrorStr { get; private set; }

        private string _Pathname = "";
        public string Pathname { get { return _Pathname; } set { _Pathname = value; } }
        
        public bool Valid { get; private set; }

        /// <summary>
        /// Total file size taken from the stream and cast to int.
        /// </summary>
        private int _FileLength = 0;
        public int FileLength { get { return _FileLength; } }

        public string Vendor { get; private set; } = "";
        public uint MinBlockSize { get; private set; } = 0;
        public uint MaxBlockSize { get; private set; } = 0;
        public uint MinFrameSize { get; private set; } = 0;
        public uint MaxFrameSize { get; private set; } = 0;
        public uint SampleRate { get; private set; } = 0;
        public uint Channels { get; private set; } = 0;
        public uint BitsPerSample { get; private set; } = 0;
        public uint TotalSamples { get; private set; } = 0;
        public string MD5 { get; private set; } = "";

        /// <summary>
        /// Rounds to whole seconds using decimal Math.Round, which rounds halves to even. For
        /// example, 66150 samples at 44100 Hz (1.5 s) gives 2, and 110250 samples (2.5 s) also
        /// gives 2.
        /// </summary>
        public double LengthSecs
        {
            get
            {
                try
                {
                    // A SampleRate of 0 throws DivideByZeroException, returned here as -1.
                    return (double)Math.Round((decimal)TotalSamples / SampleRate);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public string LengthStr
        {
            get
            {
                double len = LengthSecs;
                return len.ToString();
            }
        }

        /// <summary>
        /// Tags from the Vorbis comment block, keyed by name as written in the file; it stays empty
        /// when the file has no such block or parsing stopped before reaching it.
        /// </summary>
        public Dictionary<string, string> VorbisComments { get; private set; } = new Dictionary<string, string>();

        /// <summary>
        /// Values 0 to 6 are the FLAC block-type numbers carried in the low 7 bits of each block
        /// header.
        /// </summary>
        public enum MetadataBlockType
        {
            StreamInfo = 0,
            //1-126 reserved
            None = 7,
            Padding = 1,
            Application = 2,
            SeekTable = 3,
            VorbisComment = 4,
            CueSheet = 5,
            Picture = 6
            //127 invalid -- avoid aliasing with first 32 bits of the fLaC stream marker
        }

        /// <summary>
        /// All parsing happens here, so setting Pathname afterwards does not re-read anything;
        /// reading another file needs a new instance.
        /// </summary>
        public _CALBEZA_FlacFile(string pathname)
        {
            _Pathname = pathname;

            Initialize();
        }

        private void Initialize()
        {
            Valid = false;
            char[] nulls = { ' ', (char)0xFF, (char)0x00 };
            // Only this many bytes are read, so any block reaching past them makes Array.Copy
            // throw; that ends parsing and keeps the fields read so far.
            int minSize = 4096;
            FileStream FLACFile;
            int pos = 0;

            byte[] data = new byte[minSize];

            //Read
            try
            {
                FLACFile = new FileStream(_Pathname, FileMode.Open, FileAccess.Read);
                _FileLength = (int)FLACFile.Length;
                // For a file shorter than the buffer, the unread tail of data stays zero.
                FLACFile.Read(data, 0, minSize);
                FLACFile.Close();
            }
            catch (Exception)
            {
                return;
            }

            //First 4 bytes need to be "fLaC"
            pos = 0;
            byte[] headerBytes = new byte[4];
            try
            {
                Array.Copy(data, 0, headerBytes, 0, 4);
            }
            catch (Exception)
            {
                return;
            }
            pos += 4;
            var converter = new System.Text.UTF8Encoding();
            // The four marker bytes are decoded as UTF-8 and compared case-sensitively with
            // "fLaC".
            string header = converter.GetString(headerBytes);

            if (header != "fLaC")
            {
                Valid = false;
                return;
            }
            Valid = true;

            //Read the first METADATA_BLOCK_HEADER
            byte[] lastBlockBytes = new byte[4];
            try
            {
                Array.Copy(data, pos, lastBlockBytes, 0, 4);
                pos += 4;
            }
            catch (Exception)
            {
                return;
            }

            bool isLast = false;

            // In a block header, the top bit flags the last metadata block, the low 7 bits give
            // the type, and the next three bytes give the body length in big-endian order. For
            // example, 0x84 0x00 0x00 0x28 means the last block, type 4 (VorbisComment), 40 bytes
            // long.
            bool _isLast = (lastBlockBytes[0] & 0b1000_0000) != 0;
            if (_isLast)
            {
                isLast = true;
            }

            MetadataBlockType blockType = (MetadataBlockType)(lastBlockBytes[0] & 0b0111_1111);
            // When STREAMINFO is not the first block, nothing after the marker check is parsed,
            // although Valid remains true.
            if (blockType != MetadataBlockType.StreamInfo)
            {
                return;
            }

            int len = (lastBlockBytes[1] * 256 * 256) + (lastBlockBytes[2] * 256) + lastBlockBytes[3];

            byte[] metadata = new byte[len];
            try
            {
                Array.Copy(data, pos, metadata, 0, len);
                pos += len;
            }
            catch (Exception)
            {
                return;
            }

            // STREAMINFO fields are big-endian: 16-bit block sizes in bytes 0 to 3, then 24-bit
            // frame sizes in bytes 4 to 9. From byte 10 come the bit-packed 20-bit sample rate,
            // 3-bit channel count, 5-bit sample size and 36-bit total sample count, followed by
            // the 16-byte MD5 of the decoded audio at offset 18.
            MinBlockSize = (uint)(Convert.ToInt32(metadata[0]) * 256 + Convert.ToInt32(metadata[1]));
            MaxBlockSize = (uint)(Convert.ToInt32(metadata[2]) * 256 + Convert.ToInt32(metadata[3]));
            MinFrameSize = (uint)(Convert.ToInt32(metadata[4]) * 256 * 256 + Convert.ToInt32(metadata[5]) * 256 + Convert.ToInt32(metadata[6]));
            MaxFrameSize = (uint)(Convert.ToInt32(metadata[7]) * 256 * 256 + Convert.ToInt32(metadata[8]) * 256 + Convert.ToInt32(metadata[9]));
            SampleRate = (uint)BinaryDataHelper.GetUInt64(metadata, 10, 20);
            Channels = (uint)(BinaryDataHelper.GetUInt64(metadata, 12, 3, 4) + 1);  // stored as n-1
            BitsPerSample = (uint)(BinaryDataHelper.GetUInt64(metadata, 12, 5, 7) + 1); // stored as n-1
            TotalSamples = (uint)(BinaryDataHelper.GetUInt64(metadata, 13, 36, 4));
            byte[] md5Bytes = new byte[16];
            Array.Copy(metadata, 18, md5Bytes, 0, 16);
            // Stored as uppercase hex pairs separated by hyphens.
            MD5 = BitConverter.ToString(md5Bytes);

            // Walks the blocks that follow, skipping every type except the Vorbis comment block;
            // the loop ends at the block flagged as last or when a copy fails.
            while (!isLast)
            {
                byte[] blockHeaderBytes = new byte[4];
                try
                {
                    Array.Copy(data, pos, blockHeaderBytes, 0, 4);
                    pos += 4;
                }
                catch (Exception)
                {
                    return;
                }

                 _isLast = (blockHeaderBytes[0] & 0b1000_0000) != 0;
                if (_isLast)
                {
                    isLast = true;
                }

                blockType = (MetadataBlockType)(blockHeaderBytes[0] & 0b0111_1111);
                len = Convert.ToInt32(blockHeaderBytes[1]) * 256 * 256 + Convert.ToInt32(blockHeaderBytes[2]) * 256 + Convert.ToInt32(blockHeaderBytes[3]);

                byte[] block = new byte[len];
                try
                {
                    Array.Copy(data, pos, block, 0, len);
                    pos += len;
                }
                catch (Exception)
                {
                    return;
                }

                if (blockType == MetadataBlockType.VorbisComment)
                {
                    // Lengths inside the Vorbis comment block are little-endian, unlike the block
                    // header, so byte 0 is the lowest.
                    int vendorLen = (Convert.ToInt32(block[3]) * 256 * 256 * 256 * 256 + Convert.ToInt32(block[2]) * 256 * 256 + Convert.ToInt32(block[1]) * 256 + Convert.ToInt32(block[0]));
                    int cpos = 4;
                    byte[] vendorBytes = new byte[vendorLen];
                    try
                    {
                        Array.Copy(block, cpos, vendorBytes, 0, vendorLen);
                        cpos += vendorLen;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Vendor = converter.GetString(vendorBytes);

                    byte[] commentListLenBytes = new byte[4];
                    try
                    {
                        Array.Copy(block, cpos, commentListLenBytes, 0, 4);
                        cpos += 4;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    int commentListLen = Convert.ToInt32(commentListLenBytes[3]) * 256 * 256 * 256 * 256 + Convert.ToInt32(commentListLenBytes[2]) * 256 * 256 + Convert.ToInt32(commentListLenBytes[1]) * 256 + Convert.ToInt32(commentListLenBytes[0]);

                    // Each entry is a 4-byte length followed by that many UTF-8 bytes; the same
                    // length buffer is reused for every entry.
                    for (int i = 0; i < commentListLen; i++)
                    {
                        try
                        {
                            Array.Copy(block, cpos, commentListLenBytes, 0, 4);
                            cpos += 4;
                        }
                        catch (Exception)
                        {
                            return;
                        }

                        int commentLen = (commentListLenBytes[3]) * 256 * 256 * 256 * 256 + (commentListLenBytes[2]) * 256 * 256 + (commentListLenBytes[1]) * 256 + (commentListLenBytes[0]);

                        byte[] commentBytes = new byte[commentLen];
                        try
                        {
                            Array.Copy(block, cpos, commentBytes, 0, commentLen);
                            cpos += commentLen;
                        }
                        catch (Exception)
                        {
                            return;
                        }
                        string comment = converter.GetString(commentBytes);

                        // Only entries with exactly one '=' are kept. A value that itself contains
                        // '=' is dropped, as is an entry with none. Names keep their case, and a name
                        // that appears twice keeps its last value.
                        string[] commentParts = comment.Split('=');
                        if (commentParts.Length == 2)
                        {
                            VorbisComments[commentParts[0]] = commentParts[1];
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Builds a fresh dictionary on every call, holding the vendor and STREAMINFO values as
        /// text under fixed keys, with the MD5 under "MD5 Signature"; Vorbis comment tags are not
        /// included.
        /// </summary>
        public Dictionary<string, string> GetMetadata()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Vendor", Vendor);
            d.Add("MinBlockSize", MinBlockSize.ToString());
            d.Add("MaxBlockSize", MaxBlockSize.ToString());
            d.Add("MinFrameSize", MinFrameSize.ToString());
            d.Add("MaxFrameSize", MaxFrameSize.ToString());
            d.Add("SampleRate", SampleRate.ToString());
            d.Add("Channels", Channels.ToString());
            d.Add("BitsPerSample", BitsPerSample.ToString());
            d.Add("TotalSamples", TotalSamples.ToString());
            d.Add("MD5 Signature", MD5);

            return d;
        }
    }
}
