/*
 * Tracks which condition and stack trace pairs have been seen, so each pair is reported once.
 * Whichever method runs first creates both tables.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Toast.LogNCrash.Implementation {
    public sealed class LogNCrashExceptionHandler
    {
        public Hashtable tbHash;
        public Hashtable tbHashCount;
        private static readonly LogNCrashExceptionHandler instance = new LogNCrashExceptionHandler();
        public static LogNCrashExceptionHandler Instance { get { return instance; } }


        public int GetHashTableLength()
        {
            if (tbHash == null)
            {
                tbHash = new Hashtable();
            }
            return tbHash.Count;
        }

        public int GetHashCountTableLength()
        {
            if (tbHashCount == null)
            {
                tbHashCount = new Hashtable();
            }
            return tbHashCount.Count;
        }

        /// <summary>
        /// Returns true only the first time a given condition + stackTrace string is seen, and
        /// false on every later call. The first call stores the string with count 0, sees 0 &lt; 1,
        /// raises the count to 1 and returns true.
        /// </summary>
        public bool IsDuplication(string condition, string stackTrace)
        {
            bool isDuplication = false;

            if (tbHash == null)
            {
                tbHash = new Hashtable();
            }

            if (tbHashCount == null)
            {
                tbHashCount = new Hashtable();
            }

            if (!tbHash.ContainsValue(condition + stackTrace))
            {
                // tbHash is keyed by insertion index 0, 1, 2 and so on; tbHashCount maps the
                // joined string to how many times it was reported.
                tbHash.Add(tbHash.Count, condition + stackTrace);
                tbHashCount.Add(condition + stackTrace, 0);
            }


            string strKey = condition + stackTrace;

            int iCount = (int)tbHashCount[strKey];

            if (iCount < 1)
            {
                iCount++;
                tbHashCount[strKey] = iCount;
                isDuplication = true;
                
            }
            else
            {
                isDuplication = false;
            }
            
            
            return isDuplication;
        }
    }


}
