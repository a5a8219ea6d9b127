using UnityEngine;
using System.Collections.Generic;

namespace Assets.ZenraNo {

    public class DontDestroyOnLoad : MonoBehaviour {

        public string uniqueName;

        private static Dictionary<string, GameObject> uniques = new Dictionary<string, GameObject>();

        private void Awake() {
            GameObject prefab;
            // A stale entry whose object was destroyed fails the truth test and is replaced below.
            if (uniques.TryGetValue(uniqueName, out prefab) && prefab) {
                Destroy(gameObject);
                return;
            }
            uniques[uniqueName] = gameObject;
            DontDestroyOnLoad(gameObject);
        }
    }
}
