/*
 * Holds one find-and-replace rule: the text to match, its replacement, and whether case matters,
 * which the two-argument constructor leaves false.
 */
using System;


namespace _CALBEZA_Software {
    public class CorrectionSubstitution {
        public String OldStr;
        public String NewStr;

        public bool CaseMatters = false;

        public CorrectionSubstitution(string oldStr, string newStr) {
            OldStr = oldStr;
            NewStr = newStr;
            CaseMatters = false;
        }

        public CorrectionSubstitution(string oldStr, string newStr, bool caseMatters) {
            OldStr = oldStr;
            NewStr = newStr;
            CaseMatters = caseMatters;
        }
    }
}
