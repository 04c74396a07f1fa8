/*
 * Reads the whole file once in the constructor into one dictionary keyed by section + "\n" + key.
 * Read and KeyExists build the same combined key. Lines before any header go under section "". A
 * repeated key keeps its last value, and lines with no '=', or with '=' first, are skipped.
 * Example: "[Main]" then " Port = 5 " stores "Main\nPort" → "5".
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace _CALBEZA_Software
{
    /// <summary>
    /// Reads "key=value" lines under "[section]" headers. Section and key names are matched
    /// without regard to case, and lines starting with ';' are comments.
    /// </summary>
    public class IniFile
    {
        private readonly Dictionary<string, string> _Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public IniFile(string pathname)
        {
            string section = "";
            foreach (string line in File.ReadAllLines(pathname))
            {
                string s = line.Trim();
                int eq = s.IndexOf('=');
                if (s.StartsWith("[") && s.EndsWith("]"))
                    section = s.Substring(1, s.Length - 2).Trim();
                else if (!s.StartsWith(";") && eq > 0)
                    _Values[section + "\n" + s.Substring(0, eq).Trim()] = s.Substring(eq + 1).Trim();
            }
        }

        public bool KeyExists(string section, string key)
        {
            return _Values.ContainsKey(section + "\n" + key);
        }

        public string Read(string section, string key)
        {
            string value;
            // Returns "" for a missing key; KeyExists tells that apart from an empty value.
            return _Values.TryGetValue(section + "\n" + key, out value) ? value : "";
        }
    }
}
