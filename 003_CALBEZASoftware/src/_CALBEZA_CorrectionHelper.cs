/*
 * Reads substitution rules from text files and applies them to a string as regular-expression
 * replacements. Rules from every readable file are pooled, sorted longest pattern first, then
 * applied one after another, each working on the result of the previous one. LastStatus,
 * LastStatusStr and the match counter are reset at each call and read afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace _CALBEZA_Software {
    public class _CALBEZA_CorrectionHelper {
        public int LastStatus { get; private set; } = 0; // 0 = OK
        public string LastStatusStr { get; private set; } = "OK"; // 0 = OK

        private Int32 _SubstitutionCount = 0;


        public _CALBEZA_CorrectionHelper() {
        }

        /// <summary>
        /// Wraps the single path in a list so both overloads share one code path.
        /// </summary>
        public String DoSubstitutions(String originalText, String substitutionPathname) {
            var pathList = new List<String>();
            pathList.Add(substitutionPathname);
            return this.DoSubstitutions(originalText, pathList);
        } // end DoSubstitutions

        public String DoSubstitutions(String originalText, List<String> substitutionsPathnameList) {
            List<CorrectionSubstitution> list;
            this.LastStatus = 0;
            this.LastStatusStr = "OK"; 
            this._SubstitutionCount = 0;

            // get substitutions data
            list = new List<CorrectionSubstitution>();
            foreach (var p in substitutionsPathnameList) {
                // A missing file is skipped without changing the status.
                if (!File.Exists(p)) {
                    continue;
                }

                try {
                    using (Stream stream = new FileStream(p, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                        var reader = new StreamReader(stream);

                        String lineStr;
                        while ((lineStr = reader.ReadLine()) != null) {
                            if (lineStr.Length <= 0) {
                                continue;
                            }
                            // Empty lines and lines beginning with '!' are skipped.
                            if (lineStr[0] == '!') { // skip comments and get new line
                                continue;
                            }

                            // Because of this plain split, neither the pattern nor the replacement
                            // can contain a comma. A line with no comma gives one part and is
                            // dropped. With three or more parts, the third makes the rule
                            // case-sensitive only if it starts with T or t, so "true" does, while
                            // "false" or an empty field does not.
                            var parts = lineStr.Split(new char[] { ',' });
                            if (parts.Length >= 3) {
                                list.Add(new CorrectionSubstitution(parts[0], parts[1],
                                    ((parts[2].Length > 0) && ((parts[2][0] == 'T') || (parts[2][0] == 't')))));
                            } else if (parts.Length == 2) {
                                list.Add(new CorrectionSubstitution(parts[0], parts[1]));
                            }
                        } // end while
                        reader.Close();
                    } // close using stream

                } catch (Exception) {
                    // A read failure abandons the rest of that file but keeps the rules already
                    // added from it, and sets no status.
                    continue;
                }
            } // end foreach

            // Status -1 means no usable rule was found in any file, and the text is returned
            // unchanged.
            if (list.Count == 0) {
                this.LastStatus = -1;
                this.LastStatusStr = "No substitutions found.";
                return originalText;
            }


            // Widest name first to avoid name substitutions conflicting with name-part substitutions
            list.Sort((CorrectionSubstitution cs1, CorrectionSubstitution cs2) => {
                // Comparing cs2 to cs1 sorts by descending OldStr length, so a 12-character
                // pattern runs before a 5-character one. List.Sort is not stable, so rules of
                // equal length have no fixed order.
                return ((cs2.OldStr.Length).CompareTo(cs1.OldStr.Length));
            });

            // carry out substitutions
            String s = originalText;
            for (Int32 i = 0; i < list.Count; ++i) {
                try {
                    // OldStr is treated as a regex, and NewStr goes through Match.Result, so $1 or
                    // ${name} inserts captured groups. The counter grows by one for every match of
                    // every rule.
                    s = Regex.Replace(s, list[i].OldStr, (Match match) => {
                        this._SubstitutionCount += 1;
                        return match.Result(list[i].NewStr);
                    }, (list[i].CaseMatters? RegexOptions.None : RegexOptions.IgnoreCase));
                } catch (ArgumentException x) { // not a valid pattern: skipped
                    // An invalid pattern skips only that rule, and later rules still run. The
                    // status keeps the message of the last failing rule.
                    this.LastStatus = -10;
                    this.LastStatusStr = x.Message;
                }
            }

            return s;
        } // end DoSubstitutions

        /// <summary>
        /// Number of matches replaced during the most recent DoSubstitutions call.
        /// </summary>
        public Int32 SubstitutionCount {
            get {
                return this._SubstitutionCount;
            }
        }
    }  // end class
}
