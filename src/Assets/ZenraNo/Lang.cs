using UnityEngine;

namespace Assets.ZenraNo {
    /// <summary>
    /// Texts by key from a key=value text asset; a key without a text is shown as itself.
    /// </summary>
    public class Lang : MonoBehaviour {
        public TextAsset data;
        private KeyValueReader reader;

        public string Get(string key) {
            if (reader == null) {
                reader = new KeyValueReader();
                reader.Parse(data.text);
            }
            return reader[key] ?? key;
        }
    }
}
