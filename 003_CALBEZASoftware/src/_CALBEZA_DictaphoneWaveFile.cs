/*
 * Reads a WAVE file through _CALBEZA_WaveFile and accepts it only when it holds a DEED chunk,
 * whose text it parses into key=value metadata. The constructor runs Initialize once, which fills
 * MetaData and keeps the chunk descriptor in DeedChunk. GetMetaData reads from that dictionary.
 * Write uses the stored chunk offset and length to copy a file either whole or with the DEED chunk
 * cut out, then patches the RIFF size field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DictaphoneWaveFile
    {
        #region POV

        public const string Version = "1.0.0.17170";

        /// <summary>
        /// Reset to OK at the start of each Write; set to Exception only when the whole-file copy
        /// throws.
        /// </summary>
        public _CALBEZA.Result LastError { get; private set; }
        public string LastErrorStr { get; private set; }

        string _Pathname = "";
        public string Pathname
        {
            get
            {
                return this._Pathname;
            }
            set
            {
                this._Pathname = value;
            }
        }

        /// <summary>
        /// True only when the wave file parsed and a DEED chunk was found, even if that chunk
        /// yields no metadata.
        /// </summary>
        public bool Valid { get; private set; }

        #endregion POV

        public _CALBEZA_WaveFile WaveFile = null;
        public Dictionary<string, string> MetaData = new Dictionary<string, string>();

        /// <summary>
        /// Describes the DEED chunk in the file at Pathname; its Offset and TotalLength drive the
        /// cut in Write, and null there means a plain copy.
        /// </summary>
        WaveFileChunk DeedChunk = null;

        public _CALBEZA_DictaphoneWaveFile(string pathname)
        {
            this._Pathname = pathname;

            this.Initialize();
        }

        void Initialize()
        {
            this.Valid = false;

            this.WaveFile = new _CALBEZA_WaveFile(this._Pathname);
            if (this.WaveFile.Valid == true)
            {
                this.DeedChunk = this.WaveFile.GetChunk("DEED");
                if (this.DeedChunk != null)
                {
                    this.Valid = true;
                    var dataBuf = this.WaveFile.GetChunkData("DEED");
                    if (dataBuf != null)
                    {

                        // CR and LF bytes become '~', so a CRLF ending turns into the "~~"
                        // separator used below; "A=1\r\nB=2\r\n" becomes "A=1~~B=2~~" and yields
                        // the entries A=1 and B=2.
                        for (int i = 0; i < dataBuf.Length; i++)
                        {
                            if (dataBuf[i] == 10 || dataBuf[i] == 13)
                            {
                                dataBuf[i] = 0x7E; // change line feed str to '~'
                            }
                        }
                        var dataStr = System.Text.UTF8Encoding.UTF8.GetString(dataBuf);
                        // At most 1000 pieces come back, with the last holding any remainder;
                        // empty pieces, such as the one after a trailing separator, are dropped.
                        var lines = dataStr.Split(new string[] { "~~" }, 1000, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var line in lines)
                        {
                            var twoEntries = line.Split(new char[] { '=' });
                            // Entries with no '=' or with more than one are skipped; Add throws on
                            // a repeated key, and that exception leaves the constructor.
                            if (twoEntries.Length == 2)
                            {
                                this.MetaData.Add(twoEntries[0], twoEntries[1]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored value for key, or an empty string when the key is absent.
        /// </summary>
        public string GetMetaData(string key)
        {
            if (this.MetaData == null) return "";

            string value = "";
            try
            {
                if (this.MetaData.ContainsKey(key))
                {
                    this.MetaData.TryGetValue(key, out value);
                }
            }
            catch (Exception)
            {
            }

            return value;
        }

        /// <summary>
        /// The chunk offset and length come from the file at Pathname, so source must have the same
        /// layout up to that chunk.
        /// </summary>
        public _CALBEZA.Result Write(string source, string destination, bool removeDeedChunk = true)
        {
            this.LastError = _CALBEZA.Result.OK;
            this.LastErrorStr = "OK";
            // Only this whole-file branch catches exceptions; File.Copy overwrites an existing
            // destination.
            if (removeDeedChunk == false || this.DeedChunk == null)
            {
                try
                {
                    File.Copy(source, destination, true);
                }
                catch (Exception ex)
                {
                    this.LastErrorStr = ex.Message;
                    this.LastError = _CALBEZA.Result.Exception;
                }
            }
            else
            {
                var deedChunkStart = this.DeedChunk.Offset;
                long pos = 0;
                using (FileStream inFs = File.OpenRead(source))
                {
                    using (FileStream outFs = File.Create(destination))
                    {
                        BinaryReader br = new BinaryReader(inFs);
                        BinaryWriter bw = new BinaryWriter(outFs);
                        Byte[] buffer = new Byte[4096];
                        int size = buffer.Length;
                        // Shrinks the read so copying stops exactly at the chunk start; for a
                        // chunk at 10000 the reads are 4096, 4096, then 1808 bytes. With the chunk
                        // at 0, size is 0 and nothing is copied before it.
                        if (pos + size > deedChunkStart)
                        {
                            size = (int)(deedChunkStart - pos);
                        }
                        int nbytes;
                        while ((nbytes = inFs.Read(buffer, 0, size)) > 0)
                        {
                            outFs.Write(buffer, 0, nbytes);
                            pos += nbytes;
                            if (pos >= deedChunkStart)
                            {
                                break;
                            }
                            if (pos + size > deedChunkStart)
                            {
                                size = (int)(deedChunkStart - pos);
                            }
                        }
                        // Skips the whole DEED chunk in the source, then copies the rest
                        // unchanged.
                        inFs.Position += this.DeedChunk.TotalLength;
                        while ((nbytes = inFs.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            outFs.Write(buffer, 0, nbytes);
                        }
                        // Rewrites the RIFF size at byte 4 as new length minus 8, little-endian
                        // through BinaryWriter, because the removed chunk made the old value too
                        // large.
                        outFs.Position = 4;
                        bw.Write((uint)(outFs.Length - 8));
                    }
                }
            }
            return this.LastError;
        }  // Write
    } // class _CALBEZA_DictaphoneWaveFile
} // namespace _CALBEZA_Software
