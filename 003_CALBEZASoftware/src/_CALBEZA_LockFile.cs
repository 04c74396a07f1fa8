/*
 * Creates marker files named after a path plus .lck and tracks them by numeric id in one in-memory
 * dictionary. Create writes a marker and returns its id, Remove deletes it by that id, and
 * IsLocked only consults the dictionary, so markers created by other instances or processes are
 * not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace _CALBEZA_Software
{
    public class _CALBEZA_LockFile
    {
        private Dictionary<long, string> _Locks = new Dictionary<long, string>();

        public _CALBEZA_LockFile()
        {
        }

        /// <summary>
        /// Returns -1 and records nothing when the file cannot be written; an existing marker of
        /// the same name is overwritten.
        /// </summary>
        public long Create(string pathname, string msg = "")
        {
            long id = DateTime.Now.Ticks;
            // Two locks within the clock's resolution get the next free id.
            while (_Locks.ContainsKey(id))
                id++;
            string fn = pathname + ".lck";
            try
            {
                using (StreamWriter sw = File.CreateText(fn))
                {
                    if (msg.Length > 0)
                    {
                        sw.Write(msg);
                    }
                    sw.Close();
                }
                _Locks.Add(id, fn);
            }
            catch (Exception e)
            {
                return -1;
            }
            return id;
        }

        /// <summary>
        /// Compares without regard to case, so C:\A.txt and c:\a.txt match the same entry.
        /// </summary>
        public bool IsLocked(string pathname)
        {
            string fn = pathname.ToLower() + ".lck";
            if (_Locks.Values.Contains(fn, StringComparer.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unknown ids are ignored. A failed delete is swallowed and the entry dropped anyway, so
        /// the file can remain on disk while IsLocked reports false.
        /// </summary>
        public void Remove(long id)
        {
            if (_Locks.ContainsKey(id))
            {
                string fn = _Locks[id];
                try
                {
                    File.Delete(fn);
                }
                catch (Exception e)
                {
                }
                _Locks.Remove(id);
            }
        }
    }
}
