// Stand-in for NGUI's UIProgressBar: keeps the bar's value (0..1) and its foreground widget.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	// The widget that shows the filled part.
	public UIWidget foregroundWidget;

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
