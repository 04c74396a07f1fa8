/*
 * Parses the fixed-offset header of a DSS or DS2 dictation file and can write its work type and id
 * fields back in place. The constructor calls Initialize, which reads up to the first 4096 bytes
 * once. It identifies the format from bytes 1-3 and the vendor from byte 8, then decodes fields
 * whose offsets depend on that vendor and format. Each parsing step returns early on failure,
 * leaving later properties at their defaults. Update reopens the file and overwrites fields at the
 * offsets chosen from the Type and IsDs2 values Initialize set, so both must describe the same
 * file.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;
using System.Linq;
using System.Timers;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DssFile
    {
        #region POV

        public const string Version = "1.0.0.17184";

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
        /// Set true once bytes 1-3 read "dss", "ds2" or "enc"; it stays true even if a later field
        /// fails to parse.
        /// </summary>
        public bool Valid { get; private set; }

        public enum DssType
        {
            Olympus,
            Philips,
            Grundig
        }

        /// <summary>
        /// Olympus is the enum's default, so Type reads Olympus whenever Initialize stops before
        /// reaching byte 8.
        /// </summary>
        public DssType Type { get; private set; }
        /// <summary>
        /// True for the "enc" format, which is also treated as DS2.
        /// </summary>
        public bool IsEncrypted { get; private set; }
        /// <summary>
        /// Header byte 69 as read, 0-255; for Grundig it becomes 16 minus that byte, so 3 reads as
        /// 13 and values above 16 turn negative.
        /// </summary>
        public int Priority { get; private set; }
        /// <summary>
        /// Read only for Olympus files, where any nonzero flag byte gives true.
        /// </summary>
        public bool PriorityFlag { get; private set; }

        public bool IsDss { get; private set; }
        public bool IsDs2 { get; private set; }
        /// <summary>
        /// Olympus only: up to 100 bytes from offset 798, null for other vendors.
        /// </summary>
        public string Comment { get; private set; }
        public string RecStartTime { get; private set; }
        /// <summary>
        /// Parses RecStartTime in the invariant culture and falls back to the current time when the
        /// text is missing or malformed, so a value of now can mean the field was unreadable.
        /// </summary>
        public DateTime RecStartDateTime
        {
            get
            {
                try
                {
                    return DateTime.ParseExact(this.RecStartTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return DateTime.Now;
                }
            }
            // Stores the value in the same yyyy-MM-dd HH:mm:ss pattern the getter parses.
            set
            {
                this.RecStartTime = value.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
        public string RecStopTime { get; private set; }
        public DateTime RecStopDateTime
        {
            get
            {
                try
                {
                    return DateTime.ParseExact(this.RecStopTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return DateTime.Now;
                }
            }
            set
            {
                this.RecStopTime = value.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
        /// <summary>
        /// Four bytes at offset 28, converted in the machine's byte order by BitConverter.
        /// </summary>
        public int JobNumber { get; private set; }
        string[] _KeywordValues = { "", "", "", "", "" };
        /// <summary>
        /// Returns the live array, so changes made by callers show up here; Update does not write
        /// keywords back.
        /// </summary>
        public string[] KeywordValues
        {
            get
            {
                return this._KeywordValues;
            }
        }
        /// <summary>
        /// Five Philips keyword names, read as 30-byte fields interleaved with their values; empty
        /// strings for other vendors.
        /// </summary>
        string[] _KeywordNames = { "", "", "", "", "" };
        public string[] KeywordNames
        {
            get
            {
                return this._KeywordNames;
            }
        }
        /// <summary>
        /// Stream length cast to int without a check, so a length above int.MaxValue wraps.
        /// </summary>
        int _FileLength = 0;
        public int FileLength
        {
            get
            {
                return this._FileLength;
            }
        }
        double _LengthSecs = 0;
        public double LengthSecs
        {
            get
            {
                return this._LengthSecs;
            }
        }
        /// <summary>
        /// Header length as "hh:mm:ss", built from the six characters at offset 62.
        /// </summary>
        public string LengthStr { get; private set; }

        /// <summary>
        /// Up to 16 bytes from offset 12, cut at the first zero byte; Update writes it back to the
        /// same place.
        /// </summary>
        string _Id = "";
        public string Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }
        /// <summary>
        /// Read from 16 bytes at 522 (DS2) or 692 (DSS) for Olympus and from keyword value 1 for
        /// Philips; left empty for Grundig.
        /// </summary>
        string _WorkType = "";
        public string WorkType
        {
            get
            {
                return this._WorkType;
            }
            set
            {
                this._WorkType = value;
            }
        }
        #endregion POV

        #region VM


        public _CALBEZA_DssFile(string pathname)
        {
            this._Pathname = pathname;

            this.Initialize();

        } // _CALBEZA_DssFile

        /// <summary>
        /// The single Read may return fewer than 4096 bytes for a short file; the rest of the
        /// buffer stays zero, so fields past the end decode as empty or zero rather than failing.
        /// </summary>
        private void Initialize()
        {
            this.Valid = false;

            // Padding stripped from the end of every decoded text field; NUL is included because
            // fields are zero-filled.
            char[] removeChars = { ' ', (char)0xFF, (char)0x00 };
            int bufSize = 4096;
            byte[] buffer = new byte[bufSize];
            FileStream stream;
            try
            {
                stream = new FileStream(this._Pathname, FileMode.Open, FileAccess.Read);
                this._FileLength = (int)stream.Length;
                stream.Read(buffer, 0, bufSize);
                stream.Close();
            }
            catch (Exception)
            {
                return;  // Exception
            }

            // Bytes 1-3 hold the format tag; byte 0 is not examined.
            byte[] fileFormat = new byte[3];
            try
            {
                Array.Copy(buffer, 1, fileFormat, 0, 3);
            }
            catch (Exception)
            {
                return;  // Exception
            }
            UTF8Encoding enc = new UTF8Encoding();
            var format = enc.GetString(fileFormat);
            if (format == "dss")
            {
                this.IsDss = true;
            }
            else if (format == "ds2")
            {
                this.IsDs2 = true;
            }
            else if (format == "enc")
            {
                this.IsDs2 = true;
                this.IsEncrypted = true;
            }
            if (this.IsDss == false && this.IsDs2 == false)
            {
                return;  // invalid DssFile
            }

            this.Valid = true;

            byte[] tmpType = new byte[1];
            try
            {
                Array.Copy(buffer, 8, tmpType, 0, 1);
            }
            catch (Exception)
            {
                return;  // Exception
            }
            // For example, 2 selects Olympus, while 0 or 3 fall through to Philips.
            switch (tmpType[0])
            {
                case 1:
                    this.Type = DssType.Grundig;
                    break;
                case 2:
                    this.Type = DssType.Olympus;
                    break;
                default:
                    this.Type = DssType.Philips;
                    break;
            }

            byte[] tmpJobNumber = new byte[4];
            try
            {
                Array.Copy(buffer, 28, tmpJobNumber, 0, 4);
            }
            catch (Exception)
            {
                return;  // Exception
            }
            this.JobNumber = BitConverter.ToInt32(tmpJobNumber, 0);

            byte[] tmpRecStartTime = new byte[12];
            try
            {
                Array.Copy(buffer, 38, tmpRecStartTime, 0, 12);
            }
            catch (Exception)
            {
                return;  // Exception
            }
            // The 12 bytes are ASCII digits YYMMDDhhmmss, each cast to a char and prefixed with
            // the century 20, so 230415093000 gives 2023-04-15 09:30:00.
            this.RecStartTime = string.Format("20{0}{1}-{2}{3}-{4}{5} {6}{7}:{8}{9}:{10}{11}",
                (char)tmpRecStartTime[0],
                (char)tmpRecStartTime[1],
                (char)tmpRecStartTime[2],
                (char)tmpRecStartTime[3],
                (char)tmpRecStartTime[4],
                (char)tmpRecStartTime[5],
                (char)tmpRecStartTime[6],
                (char)tmpRecStartTime[7],
                (char)tmpRecStartTime[8],
                (char)tmpRecStartTime[9],
                (char)tmpRecStartTime[10],
                (char)tmpRecStartTime[11]);

            try
            {
                // The stop time at offset 50 has the same layout and reuses the start-time buffer,
                // which works because RecStartTime has already been built from it.
                Array.Copy(buffer, 50, tmpRecStartTime, 0, 12);
            }
            catch (Exception)
            {
                return;  // Exception
            }
            this.RecStopTime = string.Format("20{0}{1}-{2}{3}-{4}{5} {6}{7}:{8}{9}:{10}{11}",
                (char)tmpRecStartTime[0],
                (char)tmpRecStartTime[1],
                (char)tmpRecStartTime[2],
                (char)tmpRecStartTime[3],
                (char)tmpRecStartTime[4],
                (char)tmpRecStartTime[5],
                (char)tmpRecStartTime[6],
                (char)tmpRecStartTime[7],
                (char)tmpRecStartTime[8],
                (char)tmpRecStartTime[9],
                (char)tmpRecStartTime[10],
                (char)tmpRecStartTime[11]);

            byte[] tmpLengthStr = new byte[6];
            try
            {
                Array.Copy(buffer, 62, tmpLengthStr, 0, 6);
            }
            catch (Exception)
            {
                return;  // Exception
            }
            this.LengthStr = string.Format("{0}{1}:{2}{3}:{4}{5}",
                (char)tmpLengthStr[0],
                (char)tmpLengthStr[1],
                (char)tmpLengthStr[2],
                (char)tmpLengthStr[3],
                (char)tmpLengthStr[4],
                (char)tmpLengthStr[5]);

            // Hours*3600 + minutes*60 + seconds from the same six digits: "012345" gives 3600 +
            // 1380 + 45 = 5025. A non-digit makes Convert.ToInt32 throw, so the length falls back
            // to 0 while LengthStr keeps the raw characters.
            try
            {
                this._LengthSecs = Convert.ToInt32(string.Format("{0}{1}", (char)tmpLengthStr[0], (char)tmpLengthStr[1])) * 3600 +
                    Convert.ToInt32(string.Format("{0}{1}", (char)tmpLengthStr[2], (char)tmpLengthStr[3])) * 60 +
                    Convert.ToInt32(string.Format("{0}{1}", (char)tmpLengthStr[4], (char)tmpLengthStr[5]));
            }
            catch (Exception)
            {
                this._LengthSecs = 0;
            }

            byte[] tmpId = new byte[16];
            var endOfIdPos = 12;
            try
            {
                // Searches offsets 12-27 for a zero byte; one found at 20 means only the 8 bytes
                // at 12-19 are copied, otherwise all 16. The unused tail of tmpId stays zero, and
                // TrimEnd removes those NULs after decoding.
                endOfIdPos = Array.IndexOf(buffer, (byte)0, 12, 16);
                if (endOfIdPos != -1)
                {
                    Array.Copy(buffer, 12, tmpId, 0, endOfIdPos - 12);
                }
                else
                {
                    Array.Copy(buffer, 12, tmpId, 0, 16);
                }
            }
            catch (Exception)
            {
                return;  // Exception
            }
            var id = enc.GetString(tmpId);
            id = id.TrimEnd(removeChars);
            this._Id = id;

            if (this.Type == DssType.Olympus)
            {
                byte[] tmpWorkType = new byte[16];
                try
                {
                    if (IsDs2 == true)
                    {
                        Array.Copy(buffer, 522, tmpWorkType, 0, 16);
                    }
                    else
                    {
                        Array.Copy(buffer, 692, tmpWorkType, 0, 16);
                    }
                }
                catch (Exception)
                {
                    return;  // Exception
                }
                var workType = enc.GetString(tmpWorkType);
                workType = workType.TrimEnd(removeChars);
                var end = 0;
                // Drops text after an embedded NUL that trimming left behind; the test only cuts
                // when at least one character comes before it.
                if ((end = workType.IndexOf('\0')) > 0)
                {
                    workType = workType.Substring(0, end);
                }
                this._WorkType = workType;
            } // if (this.Type == DssType.Olympus)

            if (this.Type == DssType.Philips)
            {
                byte[] tmpName = new byte[30];
                byte[] tmpValue = new byte[30];

                try
                {
                    int index = 0;
                    // Five 30-byte name/value pairs follow one another from offset 576, so pair i
                    // has its name at 576 + 60*i and its value 30 bytes later; pair 1's value
                    // starts at 666.
                    for (var i = 0; i < 5; i++)
                    {
                        Array.Copy(buffer, 576 + index, tmpName, 0, 30);
                        index += 30;
                        Array.Copy(buffer, 576 + index, tmpValue, 0, 30);
                        index += 30;

                        this._KeywordNames[i] = enc.GetString(tmpName).TrimEnd(removeChars);
                        var end = 0;
                        if ((end = this._KeywordNames[i].IndexOf('\0')) > 0)
                        {
                            this._KeywordNames[i] = this._KeywordNames[i].Substring(0, end);
                        }
                        this._KeywordValues[i] = enc.GetString(tmpValue).TrimEnd(removeChars);
                        if ((end = this._KeywordValues[i].IndexOf('\0')) > 0)
                        {
                            this._KeywordValues[i] = this._KeywordValues[i].Substring(0, end);
                        }
                    }
                }
                catch (Exception)
                {
                    return;  // Exception
                }
                // Value 1 is the same field Update rewrites at offset 666.
                this._WorkType = this._KeywordValues[1];
            } // if (this.Type == DssType.Philips)

            byte[] tmpPriority = new byte[1];
            try
            {
                Array.Copy(buffer, 69, tmpPriority, 0, 1);
            }
            catch (Exception)
            {
                return;  // Exception
            }
            this.Priority = tmpPriority[0];
            if (this.Type == DssType.Grundig)
            {
                this.Priority = 16 - this.Priority;
            }

            if (this.Type == DssType.Olympus)
            {
                byte[] tmpFlag = new byte[1];
                try
                {
                    // The flag sits at 521 in DS2, just before the DS2 work type at 522, and at
                    // 793 in DSS.
                    if (IsDs2 == true)
                    {
                        Array.Copy(buffer, 521, tmpFlag, 0, 1);
                    }
                    else
                    {
                        Array.Copy(buffer, 793, tmpFlag, 0, 1);
                    }
                }
                catch (Exception)
                {
                    return;  // Exception
                }
                if(tmpFlag[0] != 0)
                {
                    this.PriorityFlag = true;
                }
                else
                {
                    this.PriorityFlag = false;
                }
            }

            if (this.Type == DssType.Olympus)
            {
                byte[] tmpComment = new byte[100];
                try
                {
                    // The comment offset is the same for DSS and DS2.
                    Array.Copy(buffer, 798, tmpComment, 0, 100);
                }
                catch (Exception)
                {
                    return;  // Exception
                }
                var comment = enc.GetString(tmpComment);
                comment = comment.TrimEnd(removeChars);
                var end = 0;
                if ((end = comment.IndexOf('\0')) > 0)
                {
                    comment = comment.Substring(0, end);
                }
                this.Comment = comment;
            } // if (this.Type == DssType.Olympus)

        } // Initialize

        /// <summary>
        /// Each field is zeroed across its full width before the new bytes go in, so a shorter
        /// value leaves no old bytes behind. Values are encoded as UTF-8 and cut by bytes, so a
        /// multi-byte character at the limit can be split. Grundig files get only the Id rewritten.
        /// </summary>
        public _CALBEZA.Result Update()
        {
            this.LastError = _CALBEZA.Result.OK;
            this.LastErrorStr = "OK";

            const int noLen = 30;
            // Zero bytes used to blank a field; 30 covers the widest field written, the Philips
            // keyword value.
            byte[] nulls = new byte[noLen];

            int i = 0;
            while (i < nulls.Length)
            {
                nulls[i] = 0;
                i++;
            }

            FileStream ofs = null;
            try
            {
                ofs = new FileStream(this._Pathname, FileMode.Open, FileAccess.ReadWrite);

                long start;
                if (this.Type == DssType.Olympus)
                {
                    start = 692;

                    var tmpWorkType = Encoding.UTF8.GetBytes(this._WorkType);
                    try
                    {
                        if (IsDs2 == true)
                        {
                            start = 522;
                        }
                        else
                        {
                            start = 692;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LastError = _CALBEZA.Result.Exception;
                        this.LastErrorStr = ex.Message;
                        return this.LastError;
                    }
                    ofs.Seek(start, SeekOrigin.Begin);
                    ofs.Write(nulls, 0, 16);
                    ofs.Seek(start, SeekOrigin.Begin);
                    // Work type is limited to the 16-byte field Initialize reads.
                    if (tmpWorkType.Length <= 16)
                    {
                        ofs.Write(tmpWorkType, 0, tmpWorkType.Length);
                    }
                    else
                    {
                        ofs.Write(tmpWorkType, 0, 16);
                    }

                } // if (this.Type == DssType.Olympus)

                if (this.Type == DssType.Philips)
                {
                    var tmpWorkType = Encoding.UTF8.GetBytes(this._WorkType);
                    try
                    {
                        // Offset 90 past 576 is the value of keyword pair 1, where Initialize took
                        // the Philips WorkType.
                        int start2 = 90;
                        ofs.Seek(576 + start2, SeekOrigin.Begin);
                        ofs.Write(nulls, 0, noLen);
                        ofs.Seek(576 + start2, SeekOrigin.Begin);
                        ofs.Write(tmpWorkType, 0, Math.Min(tmpWorkType.Length, noLen));
                    }
                    catch (Exception ex)
                    {
                        this.LastError = _CALBEZA.Result.Exception;
                        this.LastErrorStr = ex.Message;
                        return this.LastError;
                    }

                } // if (this.Type == DssType.Philips)

                // Id goes back into the 16 bytes at offset 12 that Initialize read.
                var tmpId = Encoding.UTF8.GetBytes(this._Id);
                try
                {
                    ofs.Seek(12, SeekOrigin.Begin);
                    ofs.Write(nulls, 0, 16);
                    ofs.Seek(12, SeekOrigin.Begin);
                    if (tmpId.Length <= 16)
                    {
                        ofs.Write(tmpId, 0, tmpId.Length);
                    }
                    else
                    {
                        ofs.Write(tmpId, 0, 16);
                    }
                }
                catch (Exception ex)
                {
                    this.LastError = _CALBEZA.Result.Exception;
                    this.LastErrorStr = ex.Message;
                    return this.LastError;
                }

                ofs.Close();
            }
            catch (Exception ex)
            {
                // Open and seek failures end here and are reported through LastError and
                // LastErrorStr rather than thrown.
                this.LastError = _CALBEZA.Result.Exception;
                this.LastErrorStr = ex.Message;
            }
            finally
            {
                // Runs after the early returns above as well; closing an already closed FileStream
                // has no further effect.
                if (ofs != null)
                    ofs.Close();
            }

            return this.LastError;
        }

        #endregion VM

    } // class _CALBEZA_DssFile

} // namespace _CALBEZA_Software
