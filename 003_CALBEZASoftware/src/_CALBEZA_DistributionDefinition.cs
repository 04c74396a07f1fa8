/*
 * Describes one named distribution step, with an enabled flag, a description and a type, and
 * carries one settings object for each kind of target.
 */
using static _CALBEZA_Software._CALBEZA;
using System;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DistributionDefinition
    {
		public _CALBEZA_DistributionAmazon DistributionAmazon;
		public _CALBEZA_DistributionDropbox DistributionDropbox;
		public _CALBEZA_DistributionCopy DistributionCopy;
		public _CALBEZA_DistributionPost DistributionPost;
		public _CALBEZA_DistributionMove DistributionMove;
		public _CALBEZA_DistributionDelete DistributionDelete;
		public _CALBEZA_DistributionEmail DistributionEmail;
		public _CALBEZA_DistributionSpeechRec DistributionSpeechRec;
		public _CALBEZA_DistributionGoogle DistributionGoogle;

		public string Version { get { return _Version; } }
		private string _Version = "1.0.0.0";
		public bool Enabled { get; set; }
		public string Name { get { return _Name; } set { _Name = value; } }
		private string _Name = "";
		public string Description { get { return _Description; } set { _Description = value; } }
		private string _Description = "";
		public DistributionType Type { get { return _Type; } set { _Type = value; } }
		/// <summary>
		/// The type starts as Nil, and this class does not link the chosen type to any of the
		/// settings objects.
		/// </summary>
		private DistributionType _Type = DistributionType.Nil;
		private _CALBEZA _CALBEZA = new _CALBEZA();

		/// <summary>
		/// The step starts disabled, and all nine settings objects are created here, so none of
		/// them is null after construction, whatever Type is later set to.
		/// </summary>
		public _CALBEZA_DistributionDefinition()
		{
			Enabled = false;
			DistributionAmazon = new _CALBEZA_DistributionAmazon();
			DistributionDropbox = new _CALBEZA_DistributionDropbox();
			DistributionCopy = new _CALBEZA_DistributionCopy();
			DistributionPost = new _CALBEZA_DistributionPost();
			DistributionMove = new _CALBEZA_DistributionMove();
			DistributionDelete = new _CALBEZA_DistributionDelete();
			DistributionEmail = new _CALBEZA_DistributionEmail();
			DistributionSpeechRec = new _CALBEZA_DistributionSpeechRec();
			DistributionGoogle = new _CALBEZA_DistributionGoogle();
		}
	}
}
