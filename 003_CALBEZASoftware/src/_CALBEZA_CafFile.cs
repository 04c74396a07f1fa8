using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software {
    public class _CALBEZA_CafFile {
        public const string Version = "1.0.0.17307";

        // Public Properties

        public Result       LastError       { get; private set; } 
        public string       LastErrorStr    { get; private set; }


        public string       Pathname { 
            get { 
                return _Pathname; 
            } 
            set {
                _Pathname = value; 
            }
        }

        private string _Pathname = "";

        public bool     Valid           { get; private set; } 
         
        public int FileLength { 
            get { 
                return _FileLength; 
            }
        }

        private int _FileLength = 0;

        // length in seconds - computed
        public double LengthSecs {
            get {
                try {
                    double bytesPerAudioFrame = (_Format.BitsPerChannel * _Format.ChannelsPerFrame) / 8;
                    if (bytesPerAudioFrame > 0) {
                        double audioSignalLength = _DataLength / bytesPerAudioFrame;
                        audioSignalLength /= _Format.SampleRate;

                        return audioSignalLength;
                    }
                    return -1;

                } catch (Exception) {
                    return -1;
                }
            }
        }
        
        // end LengthSecs

        public string LengthStr {
            get {
                return this.LengthSecs.ToString();
            }
        }

        private CafFormat _Format = new CafFormat();

        private CafHeader _CafHeader = new CafHeader();

        public List<CafChunk>  Chunks { get; private set; } = new List<CafChunk>();

        private UInt64  _DataLength = 0;

        public Dictionary<string, string> Metadata { get; private set; } = new Dictionary<string, string>();


        // Constructors

        public _CALBEZA_CafFile(string pathname) {
            _Pathname = pathname;
            this.Initialize();
        }
        

        // Methods

        private void Initialize() {
            this.Valid = false;

            char[] trimChars = { ' ', (char)0xFF, (char)0 };

            FileStream reader;
            try {
                reader = new FileStream(_Pathname, FileMode.Open, FileAccess.Read);
                _FileLength = (int)reader.Length;
            } catch (Exception) {
                // the file likely doesn't exist or has some other read problem.
                return;
            }

            byte[] header = new byte[4];
            reader.Read(header, 0, 4);

            UTF8Encoding encoding = new UTF8Encoding();
            string strId = encoding.GetString(header);

            if (strId != "caff") {
                this.Valid = false;
            } else {
                _CafHeader.Id = strId;

                // version
                byte[] version = new byte[2];
                reader.Read(version, 0, 2); // version
                _CafHeader.Version = BinaryDataHelper.GetUInt16(version, 0);
                Metadata.Add("Version", _CafHeader.Version.ToString());

                // flags
                byte[] flags = new byte[2];
                reader.Read(flags, 0, 2);
                _CafHeader.Flags = BinaryDataHelper.GetUInt16(flags, 0);
                Metadata.Add("Flags", _CafHeader.Flags.ToString());

                this.Valid = true;

                // descriptions chunk
                reader.Read(header, 0, 4); // should be "desc"
                strId = encoding.GetString(header);

                if (strId != "desc") {
                    this.Valid = false;
                } else {
                    byte[] length = new byte[8];
                    reader.Read(length, 0, 8);

                    UInt64 len = BinaryDataHelper.GetUInt64(length, 0);
                    if ((len < 32) || (len > (UInt64)(reader.Length - reader.Position))) {
                        // description chunk is too short for the format fields or runs past the end of the file
                        this.Valid = false;
                        reader.Close();
                        return;
                    }
                    byte[] desc = new byte[len];

                    reader.Read(desc, 0, (Int32) len);

                    byte[] sampRate = new byte[8];
                    Buffer.BlockCopy(desc, 0, sampRate, 0, 8);
                    Array.Reverse(sampRate); // this is a peculiarity of the Apple format
                    _Format.SampleRate = System.BitConverter.ToDouble(sampRate, 0);

                    byte[] format = new byte[4];
                    Buffer.BlockCopy(desc, 8, format, 0, 4);
                    _Format.FormatId = encoding.GetString(format);

                    
                    _Format.FormatFlags = BinaryDataHelper.GetUInt32(desc, 12);
                    _Format.BytesPerPacket = BinaryDataHelper.GetUInt32(desc, 16);
                    _Format.FramesPerPacket = BinaryDataHelper.GetUInt32(desc, 20);
                    _Format.ChannelsPerFrame = BinaryDataHelper.GetUInt32(desc, 24);
                    _Format.BitsPerChannel = BinaryDataHelper.GetUInt32(desc, 28);

                    Metadata.Add("Sample Rate", _Format.SampleRate.ToString() );
                    Metadata.Add("Format ID", _Format.FormatId);
                    Metadata.Add("Format Flags", _Format.FormatFlags.ToString() );
                    Metadata.Add("Bytes Per Packet", _Format.BytesPerPacket.ToString() );
                    Metadata.Add("Frames Per Packet", _Format.FramesPerPacket.ToString() );
                    Metadata.Add("Channels Per Frame", _Format.ChannelsPerFrame.ToString() );
                    Metadata.Add("Bits Per Channel", _Format.BitsPerChannel.ToString() );


                    // now go through all remaining chunks
                    while (reader.Read(header, 0, 4) == 4) { 
                     
                        try {
                            var chunk = new CafChunk();
                            strId = encoding.GetString(header);

                            chunk.Id = strId;

                            reader.Read(length, 0, 8);

                            if ((strId == "data") && (length[0] == 0xFF) && (length[1] == 0xFF) && (length[2] == 0xFF) && (length[3] == 0xFF) &&
                                (length[4] == 0xFF) && (length[5] == 0xFF) && (length[6] == 0xFF) && (length[7] == 0xFF) ){
                                // This is a special case, in that the data chunk means that the length is unknown and everything left must be
                                // this section's data.

                                long pos1 = reader.Seek(0, SeekOrigin.Current);
                                long pos2 = reader.Seek(0, SeekOrigin.End);
                                len = (ulong)(pos2 - pos1);

                                Metadata.Add("Chunk: " + chunk.Id, len.ToString() + " bytes");
                                this._DataLength = len;

                                // We don't want to read the audio block as it can take up a great deal of memory.

                                break; // we read the whole end of the file as the data block, so we can be done.
                            }

                            // not a special case:
                            len = BinaryDataHelper.GetUInt64(length, 0);
                            Metadata.Add("Chunk: " + chunk.Id, len.ToString() + " bytes");

                            // We don't want to read the audio block as it can take up a great deal of memory.
                            if (strId == "data") {
                                // skip these bytes
                                reader.Seek((long)len, SeekOrigin.Current);
                                this._DataLength = len;

                            } else {
                                // just some chunk of metadata - get it
                                if (len > (UInt64)(reader.Length - reader.Position)) {
                                    // chunk claims more bytes than remain in the file
                                    break;
                                }
                                if (len != 0) {
                                    chunk.Data = new byte[len];
                                    reader.Read(chunk.Data, 0, (Int32)len);
                                }
                                Chunks.Add(chunk);
                            }
                        } catch (Exception) {
                            break;
                        }
                    } // end while loop
                } // end read in header
            }

            reader.Close();
        }
    }
}
