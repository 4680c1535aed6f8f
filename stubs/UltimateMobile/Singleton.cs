// Stand-in for Stan's Assets' common singleton (SA.Common.Pattern.Singleton<T>): one instance of T,
// made on the first read of Instance. The real one is a MonoBehaviour kept across scenes; these
// service stand-ins need no game object, so this one is a plain class.
using System;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : Singleton<T>
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
					_instance = (T)Activator.CreateInstance(typeof(T), true);

				return _instance;
			}
		}

		/// <summary>Drops the instance; the next read of Instance makes a new one (a fresh device).</summary>
		internal static void StandInDrop()
		{
			_instance = null;
		}
	}
}
