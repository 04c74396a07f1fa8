using System;
using System.IO;
using System.Text;

using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software
{

    //################################################################################################################################
    public class _CALBEZA_SpxFile
    {
        public const string Version = "1.0.0.17258";

        public Result LastError { get; private set; }
        public string LastErrorStr { get; private set; }

        private string _Pathname = "";
        public string Pathname
        {
            get { var a = _Pathname; return a; }
            set { _Pathname = value;}
        }
        public bool Valid { get; private set; }
        public int FileLength { get; private set; }
        public int Channels { get; private set; }
        public string VersionStr { get; private set; }
        /// <summary>
        /// Opens and parses the file immediately, so Valid, Channels and VersionStr are ready once
        /// construction returns.
        /// </summary>
        public _CALBEZA_SpxFile(string pathname)
        {
            _Pathname = pathname;
            Initialize();
        }
        private void Initialize()
        {
            // Valid starts false, so any early return before the Speex check leaves the object
            // marked invalid.
            Valid = false;

            int ByteLength = 4096;
            // Only the first 4096 bytes are read, and every header field below comes from a fixed
            // offset in this buffer. A shorter file leaves the unread tail as zeros.
            byte[] bin = new byte[ByteLength];
            FileStream fs = null;
            try
            {
                fs = new FileStream(_Pathname, FileMode.Open, FileAccess.Read);

                FileLength = (int)fs.Length;
                var cnt = fs.Read(bin, 0, ByteLength);
                fs.Close();
            }
            catch (Exception ex)
            {
                fs?.Close();
                // When opening or reading fails, the error is recorded and Valid stays false.
                LastError = Result.Exception;
                LastErrorStr = ex.Message;
                return;
            }

            // OggS
            var Id = new byte[4];
            try
            {
                Array.Copy(bin, 0, Id, 0, 4);
            }
            catch (Exception)
            {
                return;
            }
            UTF8Encoding hoge = new System.Text.UTF8Encoding();
            string IdStr = hoge.GetString(Id);
            // Data that does not begin with the four ASCII bytes "OggS" is rejected without
            // setting LastError.
            if (IdStr != "OggS") return;

            // speex
            Id = new byte[8];
            try
            {
                Array.Copy(bin, 28, Id, 0, 8);
            }
            catch (Exception)
            {
                return;
            }
            IdStr = hoge.GetString(Id);
            // The eight-byte tag at offset 28 must match exactly, including its three trailing
            // spaces.
            if (IdStr != "Speex   ") return;

            // Valid depends only on the two signature checks, since it is set before the version
            // and channel fields are read.
            Valid = true;

            // バージョン
            var ver = new byte[20];
            try
            {
                Array.Copy(bin, 36, ver, 0, 20);
            }
            catch (Exception)
            {
                return;
            }
            // Trailing NUL padding is trimmed from the 20-byte version field.
            VersionStr = hoge.GetString(ver).TrimEnd((char)0);

            // チャンネル数
            var chan = new byte[4];
            try
            {
                // Offset 36 + 20 + 20 = 76 skips the version field and the next 20 bytes.
                Array.Copy(bin, 36 + 20 + 20, chan, 0, 4);
            }
            catch (Exception)
            {
                return;
            }

            // The four bytes are read as a signed 32-bit value in the machine's byte order.
            Channels = BitConverter.ToInt32(chan, 0);

            return;
        }
    }
}
