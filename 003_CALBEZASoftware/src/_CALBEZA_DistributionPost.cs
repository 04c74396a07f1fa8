/*
 * Holds the settings for posting a file to a URL under an account name, together with a
 * destination folder, a file name mask and zip options.
 */
using static _CALBEZA_Software._CALBEZA;
using System;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DistributionPost
    {
		public const string Version = "1.0.0.0";

		private _CALBEZA _CALBEZA = new _CALBEZA();
		public string DestinationFolder() { return _CALBEZA.DoSubstitutions(_DestinationFolder); }
		public string DestinationFolderUnsubstituted { get { return _DestinationFolder; } set { _DestinationFolder = value; } }
		private string _DestinationFolder = "";
		public string FilenameMask { get { return _FilenameMask; } set { _FilenameMask = value; } }
		private string _FilenameMask = "<fn><fe>";

		/// <summary>
		/// The URL and the account name both start empty.
		/// </summary>
		public string Url { get; set; } = "";
		public string AccountName { get; set; } = "";

		// Zip Options
		public bool Zipped { get; set; } = false;
		public string ZipPassword { get; set; } = "";
		public int ZipEncryption { get; set; } = 1;
	}
}
