/*
 * Holds one user record as public fields with defaults set in the constructor: empty strings,
 * flags at 0, PriorityNormal 2, PriorityHigh 8, RewSecs 4, FfwdSecs 10, both save statuses at the
 * Validated recording state, and equal local-time creation and modification stamps.
 * GetMetadataIdList turns the comma-separated MetadataList into integers. FullName builds a
 * display name from the name parts that are present.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace _CALBEZA_Software
{
    public class _calbezaUser
    {

        public int Id;

        public string Username;

        public string UserId;

        public string Password;

        public string Pin;

        public string FacilityCode;

        public string IssueDate;

        public int PriorityNormal;

        public int PriorityHigh;

        public string LastName;

        public string FirstName;

        public string Salutation;

        public string Email;

        public string ToneMapName;

        public int Enabled;

        public int TranRoleEnabled;

        public int AuthorRoleEnabled;

        public int AdminRoleEnabled;

        public string DescriptorType;

        public string LanguageCode;

        public int RewSecs;

        public int FfwdSecs;

        public string AuthorSaveFolder;

        public int AuthorSaveStage;

        public int AuthorSaveStatus;

        public string MetadataList;

        public string TranSaveFolder;

        public int TranSaveStage;

        public int TranSaveStatus;

        public string AllowedStages;

        public string DateCreated;

        public string DateModified;



        public _calbezaUser()
        {
            this.Id = -1;
            this.Username = "";
            this.UserId = "";
            this.Password = "";
            this.Pin = "";
            this.FacilityCode = "";
            this.IssueDate = "";
            this.PriorityNormal = 2;
            this.PriorityHigh = 8;
            this.LastName = "";
            this.FirstName = "";
            this.Salutation = "";
            this.Email = "";
            this.ToneMapName = "";
            this.Enabled = 0;
            this.TranRoleEnabled = 0;
            this.AuthorRoleEnabled = 0;
            this.AdminRoleEnabled = 0;
            this.DescriptorType = "CALBEZA";
            this.LanguageCode = "en";
            this.RewSecs = 4;
            this.FfwdSecs = 10;
            this.AuthorSaveFolder = "";
            this.AuthorSaveStage = 0;
            // The enum member is stored as its int value so it fits the integer field.
            this.AuthorSaveStatus = (int)_CALBEZAConstants.RecordingState.Validated;
            this.MetadataList = "";
            this.TranSaveFolder = "";
            this.TranSaveStage = 0;
            this.TranSaveStatus = (int)_CALBEZAConstants.RecordingState.Validated;
            // AllowedStages starts as the single entry "0"; this class does not parse it.
            this.AllowedStages = "0";
            this.DateCreated = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            this.DateModified = this.DateCreated;

        }



        /// <summary>
        /// Entries that fail to convert are dropped silently, including the single empty entry an
        /// empty MetadataList splits into. So "3, x,7" yields [3, 7] and "" yields an empty list.
        /// Order and duplicates are kept.
        /// </summary>
        public List<int> GetMetadataIdList()
        {
            List<int> ids = new List<int>();
            string[] idStrs = this.MetadataList.Split(',');
            foreach (string s in idStrs)
            {
                try
                {
                    ids.Add(Convert.ToInt32(s.Trim()));
                }
                catch (Exception)
                {
                }
            }
            return ids;
        }

        /// <summary>
        /// The salutation is used only when includeSalutation is true and a last name exists; a
        /// first name alone is returned without it. Example: Salutation "Dr", FirstName "Ann",
        /// LastName "Lee" gives "Dr Ann Lee" with the flag and "Ann Lee" without. With no names the
        /// result is "". The name fields must not be null, since .Length is read on them.
        /// </summary>
        public string FullName(bool includeSalutation = false)
        {
            string fullName = "";

            if (this.FirstName.Length > 0 && this.LastName.Length > 0) //*** Have first and last name?
            {
                if (this.Salutation.Length > 0 && includeSalutation)
                {
                    fullName = string.Format("{0} {1} {2}", this.Salutation, this.FirstName, this.LastName);
                }
                else
                {
                    fullName = string.Format("{0} {1}", this.FirstName, this.LastName);
                }
            }
            else if (this.LastName.Length > 0) //*** Have last name, but not first?
            {
                if (this.Salutation.Length > 0 && includeSalutation)
                {
                    fullName = string.Format("{0} {1}", this.Salutation, this.LastName);
                }
                else
                {
                    fullName = string.Format("{0}", this.LastName);
                }
            }
            else if (this.FirstName.Length > 0) //*** Have first name, but not last?
            {
                fullName = this.FirstName;
            }

            return (fullName);
        }

    }
}
