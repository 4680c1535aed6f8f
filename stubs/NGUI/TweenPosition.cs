// Stand-in for NGUI's TweenPosition: moves its own transform from "from" to "to" (local position
// unless worldSpace).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 value = from * (1f - factor) + to * factor;
		if (worldSpace) transform.position = value;
		else transform.localPosition = value;
	}
}
