// Stand-in for NGUI's TweenRotation: turns its own transform from the Euler angles "from" to "to".
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 euler = new Vector3(Lerp(from.x, to.x, factor), Lerp(from.y, to.y, factor), Lerp(from.z, to.z, factor));
		transform.localRotation = Quaternion.Euler(euler);
	}
}
