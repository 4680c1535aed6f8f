// Stand-in for NGUI's TweenColor: fades the color of the widget on its object from "from" to "to".
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null) return;
		widget.color = new Color(
			Lerp(from.r, to.r, factor),
			Lerp(from.g, to.g, factor),
			Lerp(from.b, to.b, factor),
			Lerp(from.a, to.a, factor));
	}
}
