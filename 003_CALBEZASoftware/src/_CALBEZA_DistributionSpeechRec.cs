/*
 * Holds the settings for sending a file to a speech recognition service: type, URL, login, and
 * whether the transcript is emailed or written to a file.
 */
using static _CALBEZA_Software._CALBEZA;
using System;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DistributionSpeechRec
    {
		public const string Version = "1.0.0.0";
		public string Type { get; set; } = "CALBEZA";
		public string Url { get; set; } = "https://www.speechrec.example";
		public string Username { get; set; } = "";
		public string Password { get; set; } = "";
		public bool EmailTranscript { get; set; } = false;
		public bool WriteTranscriptFile { get; set; } = false;
		public EmailValues EmailValues;

		private _CALBEZA _CALBEZA = new _CALBEZA();

		/// <summary>
		/// The email values are created here, so they are not null after construction.
		/// </summary>
		public _CALBEZA_DistributionSpeechRec()
		{
			EmailValues = new EmailValues();
		}
	}
}
