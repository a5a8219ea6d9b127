// Stand-ins for the NGUI widgets the scripts call. NGUI is a UI toolkit and renderer; nothing is
// drawn here: the widgets keep the state the scripts give them, and UICamera's current touch is
// set by the host while an object is pressed.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UISprite : UIWidget
{
	public string spriteName;

	/// <summary>Sizes the widget to its sprite; there is no atlas here, so nothing changes.</summary>
	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
}

public class UIInput : MonoBehaviour
{
	public string value;
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls back to the start; there is no scrolled content here.</summary>
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject pressed;
	}

	public static MouseOrTouch currentTouch;
}
