// Not a stand-in of any product: one call that puts every service stand-in (ads, store, game
// services, saved games, IGAWorks, the game server) back to a fresh device and fresh accounts, for
// a test that starts a fresh engine. The saved-games file is left alone (its path is per test).
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public static class StandInServices
{
	public static void Reset()
	{
		Advertisement.StandInReset();
		StandInStore.Reset();
		UM_AdManager.StandInReset();
		UM_GameServiceManager.StandInReset();
		UM_NotificationController.StandInReset();
		GooglePlaySavedGamesManager.StandInReset();
		IgaworksUnityPluginAOS.StandInReset();
		UnityWeb.StandInReset();
		RemoteSettings.StandInReset();
	}
}
