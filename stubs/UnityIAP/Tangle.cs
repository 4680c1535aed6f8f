// Stand-in for Unity IAP's obfuscator output (UnityEngine.Purchasing.Security.GooglePlayTangle and
// AppleTangle). The real classes are generated per project and hold the app's obfuscated store keys
// (Google Play public key, Apple root certificate). They are not recreated: Data() gives an empty
// array. The validator stand-in (Security.cs) does not use keys.
namespace UnityEngine.Purchasing.Security
{
	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
