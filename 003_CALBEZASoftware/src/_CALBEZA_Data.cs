/*
 * Plain data holders for users, index marks, comments and metadata fields. _CALBEZA_User splits a
 * full name into first and last parts when Name is set, and joins them again when it is read.
 * _CALBEZA_Metadata describes one field with its length limits and type, and looks up the field
 * name mapped to a given external identifier.
 */
using System;
using System.Collections.Generic;

using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software {
    public class _CALBEZA_User {
        public string Id = "";

        // If Name property is set and contains a name delimited by a comma, the name will be
        // parsed into LastName and FirstName. If no comma exists, the right-most name delimited
        // by a space will be placed in LastName and the remainder in FirstName.
        public string Name { 
            get {
                // Returns "Last, First" only when both parts are non-empty; otherwise it returns
                // whichever part exists, or an empty string.
                if ((LastName.Length > 0) && (FirstName.Length > 0)) {
                    return LastName + ", " + FirstName;
                } else if (LastName.Length > 0) {
                    return LastName;
                } else if (FirstName.Length > 0) {
                    return FirstName;
                } else {
                    return "";
                }
            }

            // Calling Contains on value means a null assignment throws.
            set {
                FirstName = "";
                if (value.Contains(",")) {
                    var parts = value.Split(new char[] { ',' } );
                    // Exactly one comma splits "Last, First" into its trimmed parts; two or more
                    // commas put the whole trimmed value in LastName.
                    if (parts.Length == 2) {
                        LastName = parts[0].Trim();
                        FirstName = parts[1].Trim();
                    } else {
                        LastName = value.Trim();
                    }
                } else {
                    // Without a comma, every word except the last goes into FirstName, joined by
                    // spaces, and the last word becomes LastName: "a b c" gives FirstName "a b"
                    // and LastName "c". A trailing space makes the last part empty, so "a b "
                    // leaves LastName empty.
                    var parts = value.Split(new char[] { ' ' });
                    if (parts.Length >= 2) {
                        for(var t = 0; t < parts.Length - 1; ++t) {
                            FirstName += parts[t].Trim();
                            if (t < parts.Length - 1) {
                                FirstName += " ";
                            }
                        }
                        // Trim removes the space appended after the last first-name word.
                        FirstName = FirstName.Trim();
                        LastName = parts[parts.Length - 1].Trim();
                    } else {
                        // A single word goes entirely into LastName.
                        LastName = value.Trim();
                    }
                }
            }
        }

        public string LastName = "";
        public string FirstName = "";

        public List<Permissions> Permissions = new List<Permissions>();
    }  // end _CALBEZA_User

    public class _CALBEZA_Author : _CALBEZA_User {
    }

    public class _CALBEZA_Transcriptionist : _CALBEZA_User {
        public int Stage = 0;
        public double PositionMs = 0;
    }

    public class _CALBEZA_Administrator : _CALBEZA_User {
    }

    public class _CALBEZA_Index {

        public double OffsetMs = 0;
        public string Type = "";
        public string Note = "";

        public String UserId = "";


    }

    public class _CALBEZA_Comment {
        public String Id = "";
        public String Comment = "";
    }

    public class _CALBEZA_Metadata {

        public string Name = "";
        public string Value = "";
        public bool Require = false;
        public Int32 MaxLength = -1;
        public Int32 MinLength = 0;
        public Types Type = Types.String;
        public string Mask = "";
        public string MappedFieldName = "";

        /// <summary>
        /// MappedFieldName is either one plain name, returned untrimmed when it has no ':' or '|',
        /// or entries like "a:F1|b:F2", where identifier "b" yields "F2". Entries without exactly
        /// one colon are ignored. The identifier must match exactly, including case, and no match
        /// returns an empty string.
        /// </summary>
        public string MappedFieldNameFor(string thirdPartyIdentifier) {
            if (!MappedFieldName.Contains(":") && !MappedFieldName.Contains("|")) {
                return MappedFieldName;
            }
            var s = "";
            var parts = MappedFieldName.Trim().Split(new char[] { '|' });
            foreach (var p in parts) {
                var subparts = p.Trim().Split(new char[] { ':' } );
                if (subparts.Length == 2) {
                    if (subparts[0].Trim().Equals(thirdPartyIdentifier)) {
                        return subparts[1].Trim();

                    }
                }
            }
            return "";
        } // end MappedFieldNameFor

        /// <summary>
        /// Values count up from String = 0, so Boolean is 1, Integer 2 and Decimal 3.
        /// </summary>
        public enum Types : int { String = 0, Boolean, Integer, Decimal }
    }
}
