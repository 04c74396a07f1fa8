/*
 * Holds the settings for sending a file by email: a file name mask, zip options and the message
 * values.
 */
using static _CALBEZA_Software._CALBEZA;
using System;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DistributionEmail
    {
		public const string Version = "1.0.0.0";

		public string FilenameMask { get { return _FilenameMask; } set { _FilenameMask = value; } }
        private string _FilenameMask = "<fn><fe>";

        // Zip Options
        public bool Zipped { get; set; } = false;
        public string ZipPassword { get; set; } = "";
        public int ZipEncryption { get; set; } = 1;

        public EmailValues EmailValues;

        /// <summary>
        /// The message values are created here, so EmailValues is not null after construction.
        /// </summary>
        public _CALBEZA_DistributionEmail()
        {
            EmailValues = new EmailValues();
        }

    }
}
