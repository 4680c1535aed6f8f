// Stand-in for the Naver Cafe SDK (GLink): no cafe here. The cafe view never opens, so isActive
// stays false; executeHome prints that the cafe home would open.
using UnityEngine;

public class GLink
{
	static GLink _instance;

	GLink()
	{
	}

	public static bool isActive
	{
		get { return false; }
	}

	public static GLink sharedInstance()
	{
		if (_instance == null)
			_instance = new GLink();

		return _instance;
	}

	public void executeHome()
	{
		Debug.Log("GLink: executeHome (the cafe home would open here)");
	}
}
