/*
 * On Awake, sets the sibling TextMeshSet's text to what lang returns for key, and does nothing
 * when that component is absent.
 */
using UnityEngine;

namespace Assets.ZenraNo {
    public class LocalizeB : MonoBehaviour {
        public Lang lang;
        public string key;

        void Awake() {
            var textMesh = GetComponent<TextMeshSet>();
            if (textMesh) {
                textMesh.text = lang.Get(key);
            }
        }
    }
}
