using UnityEngine;

namespace Assets.ZenraNo {
    public static class MonoBehaviourExtensions {
        /// <summary>
        /// Keeps a link set in the scene; otherwise finds an active object of that type.
        /// </summary>
        public static void FindAndSetInNotNull<T>(this MonoBehaviour behaviour, ref T link) where T : Object {
            if (!link) {
                link = Object.FindObjectOfType<T>();
            }
        }
    }
}
