/*
 * Switches a target UISprite between an active and an inactive sprite name in response to NGUI
 * press, hover and drag events. It resets to the inactive sprite whenever the component is
 * enabled. Hover changes apply only while this object is the one being pressed.
 */
using UnityEngine;

public class SkinChanger : MonoBehaviour
{
    public GameObject target;
    public string ActiveSprite;
    public string InActiveSprite;

    void OnCreate()
    {
        setActive(false);
    }

    void OnPress(bool isPressed) { setActive(isPressed); }

    void OnHover(bool isHover)
    {
        UICamera.MouseOrTouch touch = UICamera.currentTouch;

        // Hovering changes the sprite only during this object's own press, so passing over it with
        // the pointer does nothing.
        if (touch != null && touch.pressed == gameObject)
        {
            setActive(isHover);
        }
    }

    void OnEnable() { OnCreate (); }

    void OnDragOver() { setActive(true); }

    void OnDragOut() { setActive(false); }

    void OnSelect(bool selected) { }

    void setActive(bool isActive)
    {
        // With no target set, the sprite on this game object is used.
        if (target == null)
        {
            target = gameObject;
        }
        target.GetComponent<UISprite>().spriteName = isActive ? ActiveSprite : InActiveSprite;
        // Resizes the widget to the native size of the newly assigned sprite.
        target.GetComponent<UISprite>().MakePixelPerfect();
    }
}
