/*
 * Keeps named string key-value stores, each read once from its own text file when GetPref builds a
 * FilePref, changed only in memory by the Set and Delete calls, and written back whole by Save.
 * GetPref makes a new FilePref on every call, so two objects for one name do not share unsaved
 * changes, and the last Save overwrites the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.ZenraNo {
    /// <summary>
    /// Named key-value stores, each in its own file under Application.persistentDataPath.
    /// </summary>
    public static class Prefs {
        public static Pref Default {
            get { return GetPref("default"); }
        }

        public static Pref GetPref(string name) {
            // The name is escaped, so "a/b" becomes the file "a%2Fb.txt" and a name cannot point
            // into another folder.
            return new FilePref(Path.Combine(Application.persistentDataPath, "prefs", Uri.EscapeDataString(name) + ".txt"));
        }

        class FilePref : Pref {
            private readonly string path;
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public FilePref(string path) {
                this.path = path;
                if (File.Exists(path)) {
                    // Lines that do not split into exactly two tab-separated parts are skipped.
                    // Save escapes both parts, so a tab cannot occur inside a key or value. A
                    // repeated key keeps the later value.
                    foreach (var line in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(l => l.Length == 2)) {
                        values[Uri.UnescapeDataString(line[0])] = Uri.UnescapeDataString(line[1]);
                    }
                }
            }

            public void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
            /// <summary>
            /// The round-trip format lets GetFloat parse back exactly the same float, whatever the
            /// device's culture.
            /// </summary>
            public void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
            public void SetString(string key, string value) { values[key] = value ?? string.Empty; }

            public int GetInt(string key, int def) {
                int result;
                // Stored text that is not an invariant-culture integer, or that overflows int (as
                // "99999999999" does), gives def as if the key were missing.
                return HasKey(key) && int.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : def;
            }

            public float GetFloat(string key, float def) {
                float result;
                return HasKey(key) && float.TryParse(values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : def;
            }

            public string GetString(string key, string def) { return HasKey(key) ? values[key] : def; }
            public bool HasKey(string key) { return values.ContainsKey(key); }
            public void DeleteKey(string key) { values.Remove(key); }
            public void DeleteAll() { values.Clear(); }

            public void Save() {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
            }
        }
    }
}
