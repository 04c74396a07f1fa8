/*
 * Holds one metadata field definition as public fields. The constructor sets empty strings, -1
 * lengths, Require 0 and matching local-time stamps in yyyy-MM-dd HH:mm:ss form. AllowedValuesList
 * splits the comma-separated AllowedValues into trimmed entries. MappedFieldNameFor picks the name
 * mapped to an identifier out of MappedFieldName.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace _CALBEZA_Software
{
    public class _calbezaMetadata
    {

        public int Id;

        public string Name;

        public string Value;

        public string Mask;

        public string AllowedValues;

        public int MinLength;

        public int MaxLength;

        public int Require;

        public string MappedFieldName;

        public string DateCreated;

        public string DateModified;



        public _calbezaMetadata()
        {
            this.Id = -1;
            this.Name = "";
            this.Value = "";
            this.Mask = "";
            this.AllowedValues = "";
            this.MinLength = -1;
            this.MaxLength = -1;
            this.Require = 0;
            this.MappedFieldName = "";
            // Local time is used, and DateModified starts equal to DateCreated.
            this.DateCreated = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            this.DateModified = this.DateCreated;
        }



        public List<string> AllowedValuesList
        {
            get
            {
                List<string> list = new List<string> ();

                // An empty string gives an empty list. Empty entries are kept, so "a, b,,c" gives
                // a, b, "" and c.
                if (this.AllowedValues.Length > 0)
                {
                    string[] values = this.AllowedValues.Split(',');
                    foreach (string value in values)
                    {
                        list.Add(value.Trim());
                    }
                }

                return (list);
            }
        }



        /// <summary>
        /// MappedFieldName is either one plain name, returned for every identifier, or
        /// pipe-separated id:name pairs. Example: for "A:first|B:last", identifier B returns last.
        /// A pair without exactly one colon is skipped, and an unknown identifier returns "". The
        /// match is case-sensitive and the first match wins.
        /// </summary>
        public string MappedFieldNameFor(string thirdPartyIdentifier)
        {
            if (!this.MappedFieldName.Contains(":") && !this.MappedFieldName.Contains("|")) //*** Solely for backwards compatibility ***
            {
                return (this.MappedFieldName);
            }

            string[] target_list = this.MappedFieldName.Trim().Split('|');
            foreach (string target in target_list)
            {
                string[] fields = target.Trim().Split(':');
                if (fields.Length == 2)
                {
                    if (fields[0].Trim().Equals(thirdPartyIdentifier))
                    {
                        return (fields[1].Trim());
                    }
                }
            }

            return ("");
        }


    }
}
