/*
 * Button for one level in the level grid. A tap either asks the start menu to open the pay panel
 * or selects this button's index. SetPayLock stores the flag and dims every child renderer to half
 * alpha while locked. Press and drag are passed through to the start menu.
 */
using UnityEngine;

namespace Assets.Puzzle.Scripts.MyScripts
{
    public class LevelButton : MonoBehaviour
    {
        public StartMenu startMenu;

        public int index;
        private bool payLock;

        public void OnTap()
        {
            if (payLock)
            {
                startMenu.PayToUnlock();
            }
            else
            {
                startMenu.SelectLevel(index);
            }
        }

        public bool isPayLocked()
        {
            return payLock;
        }

        public void SetPayLock(bool locked)
        {
            payLock = locked;

            float alpha = locked ? 0.5f : 1.0f;
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var childRenderer in renderers)
            {
                // Reading material gives this renderer its own material instance, so dimming one
                // button does not change others that share the asset.
                var color = childRenderer.material.color;
                color.a = alpha;
                childRenderer.material.color = color;
            }
        }

        private void OnPress(bool pressed)
        {
            startMenu.OnPress(pressed);
        }

        private void OnDrag(Vector2 delta)
        {
            startMenu.OnDrag(delta);
        }
    }
}
