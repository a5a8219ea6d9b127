using System.Collections.Generic;

namespace Assets.ZenraNo {
    /// <summary>
    /// Reads key=value lines; the value is everything after the first '=', and lines without one
    /// are skipped.
    /// </summary>
    public class KeyValueReader {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void Parse(string text) {
            foreach (var line in text.Split('\n')) {
                var index = line.IndexOf('=');
                if (index >= 0) {
                    values[line.Substring(0, index).Trim()] = line.Substring(index + 1).TrimEnd('\r');
                }
            }
        }

        public string this[string key] {
            get {
                string value;
                return values.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
