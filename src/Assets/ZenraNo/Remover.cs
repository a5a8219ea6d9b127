/*
 * Immediately destroys every assigned object that still exists, skipping null or already destroyed
 * entries.
 */
using UnityEngine;

namespace Assets.ZenraNo
{
    [ExecuteInEditMode]
    public class Remover : MonoBehaviour
    {
        public GameObject[] gameObjects;

        public void Execute()
        {
            foreach (var o in gameObjects)
            {
                if (o)
                {
                    // DestroyImmediate lets this also run in edit mode, where Unity does not allow
                    // the delayed Destroy.
                    DestroyImmediate(o);
                }
            }
        }
    }
}
