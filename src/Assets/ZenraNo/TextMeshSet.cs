using UnityEngine;

namespace Assets.ZenraNo {
    /// <summary>
    /// One text for every TextMesh on this object and its children.
    /// </summary>
    public class TextMeshSet : MonoBehaviour {
        public string text {
            get {
                var meshes = GetComponentsInChildren<TextMesh>(true);
                return meshes.Length > 0 ? meshes[0].text : null;
            }
            set {
                foreach (var mesh in GetComponentsInChildren<TextMesh>(true)) {
                    mesh.text = value;
                }
            }
        }
    }
}
