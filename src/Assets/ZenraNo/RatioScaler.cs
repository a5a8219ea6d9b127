/*
 * Shrinks the object once on Awake when the screen is wider than normalRatio, so its width fits
 * while its depth is kept.
 */
using UnityEngine;

namespace Assets.ZenraNo {
    public class RatioScaler : MonoBehaviour {
        public float normalRatio = 1.34f;

        private void Awake() {
            DoScale();
        }

        float GetCurrentRatio() {
            return (float)Screen.width / Screen.height;
        }

        private void DoScale() {
            float currentRatio = GetCurrentRatio();
            float scale;
            if (currentRatio > normalRatio) {
                // At 16:9 (≈1.778) with normalRatio 1.34, scale ≈ 0.754, while narrower screens
                // keep scale 1.
                scale = normalRatio / currentRatio;
            } else {
                scale = 1;
            }
            var normalScale = transform.localScale;
            var fixedScale = normalScale * scale;
            // Only x and y shrink, and z keeps its authored value.
            fixedScale.z = normalScale.z;
            transform.localScale = fixedScale;
        }
    }
}
