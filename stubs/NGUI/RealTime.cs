// Stand-in for NGUI's RealTime: time that ignores the time scale; the stand-in's frame time.
using UnityEngine;

public static class RealTime
{
	public static float time
	{
		get { return Time.time; }
	}

	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}
}
