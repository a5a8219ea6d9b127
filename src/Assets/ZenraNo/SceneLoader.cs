using UnityEngine;

namespace Assets.ZenraNo {
    public static class SceneLoader {
        /// <summary>
        /// The game has a single scene, so going back from it leaves the application.
        /// </summary>
        public static void Back() {
            Application.Quit();
        }
    }
}
