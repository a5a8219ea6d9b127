using UnityEngine;
using System.Collections.Generic;

namespace Assets.ZenraNo {

    public class DontDestroyOnLoad : MonoBehaviour {

        public string uniqueName;

        private static Dictionary<string, GameObject> uniques = new Dictionary<string, GameObject>();

        private void Awake() {
            GameObject prefab;
            // A stale entry whose object was destroyed fails the truth test, but the key stays, so
            // the Add below would throw on a duplicate key.
            if (uniques.TryGetValue(uniqueName, out prefab) && prefab) {
                Destroy(gameObject);
                return;
            }
            uniques.Add(uniqueName, gameObject);
            DontDestroyOnLoad(gameObject);
        }
    }
}
