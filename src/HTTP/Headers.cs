/*
 * Stores header values as a list per name and matches names without regard to case on lookup.
 * Write turns each name-value pair into an ASCII line followed by the EOL bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace HTTP
{
    public class Headers
    {
        private Dictionary<String, List<String>> headers = new Dictionary<String, List<String>>();

        static byte[] EOL = new byte[] { 13, 10 };

        public void Add(String name, String value)
        {
            GetAll(name).Add(value);
        }

        public String Get(String name)
        {
            List<String> value = GetAll(name);
            if (value.Count == 0)
            {
                return String.Empty;
            }

            return value[0];
        }

        public Boolean Contains(String name)
        {
            List<String> value = GetAll(name);

            if (value.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scans every key with a case-insensitive compare. On a miss it adds an empty list under
        /// the name as given, so Get, Contains and Set all add a key. Empty entries then appear in
        /// Keys, but Write emits nothing for them.
        /// </summary>
        public List<String> GetAll(String name)
        {
            foreach (String key in headers.Keys)
            {
                if (String.Compare(name, key, true) == 0)
                {
                    return headers[key];
                }
            }

            List<String> values = new List<string>();
            headers.Add(name, values);

            return values;
        }

        public void Set(String name, String value)
        {
            List<String> values = GetAll(name);
            values.Clear();
            values.Add(value);
        }

        /// <summary>
        /// Unlike GetAll, this matches the key exactly, so a name that differs only in case is not
        /// removed.
        /// </summary>
        public void Pop(String name)
        {
            if (headers.ContainsKey(name))
            {
                headers.Remove(name);
            }
        }

        public void Write(BinaryWriter stream)
        {
            foreach (String name in headers.Keys)
            {
                foreach (String value in headers[name])
                {
                    stream.Write(Encoding.ASCII.GetBytes(name + ": " + value));
                    stream.Write(EOL);
                }
            }
        }

        public List<String> Keys
        {
            get
            {
                return headers.Keys.ToList();
            }
        }

        public void Clear()
        {
            headers.Clear();
        }
    }
}
