// Stand-in for NGUI's EventDelegate: a serializable "call this method on that behaviour", as
// buttons, toggles and tweens keep in their event lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; }
	}

	public bool isValid
	{
		get { return mTarget != null && !string.IsNullOrEmpty(mMethodName); }
	}

	// Calls the method on the target (a destroyed target is skipped). Parameters, if the method
	// has any, get their default values. A returned IEnumerator is started as a coroutine.
	public bool Execute()
	{
		if (!isValid) return false;

		MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
		if (method == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType().Name);
			return false;
		}

		ParameterInfo[] parameters = method.GetParameters();
		object[] args = null;
		if (parameters.Length > 0)
		{
			args = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; ++i)
			{
				Type pt = parameters[i].ParameterType;
				args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
			}
		}

		object result = method.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		IEnumerator routine = result as IEnumerator;
		if (routine != null) mTarget.StartCoroutine(routine);
		return true;
	}

	// Runs every delegate of the list in order. The list may change while it runs: a delegate
	// that removes itself does not make the next one be skipped. An exception is reported and
	// logged as the engine stand-in does for the game's code, and the rest still run, as NGUI does
	// in a player build.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;

		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (Exception ex)
				{
					Engine.Report(ex);
				}
				if (i >= list.Count) break;
				if (list[i] != del) continue;
			}
			++i;
		}
	}

	// The most derived instance method of that name, public or not, on the type or its bases
	// above the engine's own classes; one without parameters is preferred.
	static MethodInfo FindMethod(Type type, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			MethodInfo found = null;
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition) continue;
				if (m.GetParameters().Length == 0) return m;
				if (found == null) found = m;
			}
			if (found != null) return found;
		}
		return null;
	}

	public override string ToString()
	{
		if (mTarget == null) return mMethodName;
		return mTarget.GetType().Name + "/" + mMethodName;
	}
}
