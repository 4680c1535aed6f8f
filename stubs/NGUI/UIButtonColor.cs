// Stand-in for NGUI's UIButtonColor: the base of UIButton; keeps the state colors of a button.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);

	[SerializeField] protected Color mDefaultColor = Color.white;

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set { mDefaultColor = value; }
	}

	// A button that is not enabled takes no taps.
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}
}
