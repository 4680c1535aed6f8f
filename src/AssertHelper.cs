/*
 * Editor-only assertion helpers that log an error when a condition fails. Because of the
 * Conditional attribute, calls and the evaluation of their arguments are dropped from any build
 * without UNITY_EDITOR.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class AssertHelper 
{
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool isAssumeThisIsTrue, string message)
    {
        if (!isAssumeThisIsTrue)
        {
            Debug.LogError("Assert Failed! "  + message);
            // Pauses the editor so the failing state can be inspected.
            Debug.Break();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool isAssumeThisIsTrue)
    {
        if (!isAssumeThisIsTrue)
        {
            Debug.LogError("Assert Failed! " + isAssumeThisIsTrue);
            Debug.Break();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void AssertFail(string msg)
    {
        // Unlike Assert, this logs without pausing the editor.
        Debug.LogError("Assert Failed! " + msg);
    }
}
