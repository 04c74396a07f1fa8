/*
 * Holds the settings for sending files to a Google bucket: bucket name, subfolder, file name mask
 * and zip options.
 */
using System;
using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DistributionGoogle
	{
		public const string Version = "1.0.0.0";
		public string BucketName { get { return _BucketName; } set { _BucketName = value; } }

		private _CALBEZA _CALBEZA = new _CALBEZA();
		private string _BucketName = "";
		/// <summary>
		/// The substitutions are applied to the stored subfolder text on each call, while
		/// SubDirUnsubstituted reads and writes the raw text.
		/// </summary>
		public string SubDir() { return _CALBEZA.DoSubstitutions(_SubDir); }
		public string SubDirUnsubstituted { get { return _SubDir; } set { _SubDir = value; } }

		private string _SubDir = "";
		public string FilenameMask { get { return _FilenameMask; } set { _FilenameMask = value; } }
		private string _FilenameMask = "<fn><fe>";

		// Zip Options
		public bool Zipped { get; set; } = false;
		public string ZipPassword { get; set; } = "";
		public int ZipEncryption { get; set; } = 1;

	}
}
