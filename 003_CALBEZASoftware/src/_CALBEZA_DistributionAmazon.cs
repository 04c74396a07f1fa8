/*
 * Holds the settings for sending files to an S3 bucket: service name, bucket, subfolder, file name
 * mask, endpoint, profile, keys and zip options, with no upload logic here.
 */
using System;
using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DistributionAmazon
    {
		public const string Version = "1.0.0.0";
		public string Service { get { return _Service; } set { _Service = value; } }
		public string BucketName { get { return _BucketName; } set { _BucketName = value; } }

		private _CALBEZA _CALBEZA = new _CALBEZA();
		private string _Service = "S3";
		private string _BucketName = "";
		/// <summary>
		/// The substitutions are applied to the stored text on each call, while SubDirUnsubstituted
		/// reads and writes the raw text.
		/// </summary>
		public string SubDir() { return _CALBEZA.DoSubstitutions(_SubDir); }
		public string SubDirUnsubstituted { get { return _SubDir; } set { _SubDir = value; } }

		private string _SubDir = "";
		public string FilenameMask { get { return _FilenameMask; } set { _FilenameMask = value; } }
		private string _FilenameMask = "<fn><fe>";
		public string EndPoint { get { return _EndPoint; } set { _EndPoint = value; } }
		public string ProfileName { get { return _ProfileName; } set { _ProfileName = value; } }
		public string AccessKey { get { return _AccessKey; } set { _AccessKey = value; } }
		public string SecretKey { get { return _SecretKey; } set { _SecretKey = value; } }

		private string _EndPoint = "USEast1";
		private string _ProfileName = "";
		private string _AccessKey = "";
		private string _SecretKey = "";

		// Zip Options
		public bool Zipped { get; set; } = false;
		public string ZipPassword { get; set; } = "";
		/// <summary>
		/// The zip encryption setting is a plain integer that defaults to 1; its values are not
		/// defined in this class.
		/// </summary>
		public int ZipEncryption { get; set; } = 1;

	}
}
