// The start: does the engine's and the device's part. It opens PreGameScene, runs the player loop
// for a few seconds of game time, then taps each object path given as an argument a few seconds
// apart, runs a few seconds more and quits (the game saves). What the game logs is the output.
// A path part "Name#n" picks the n-th (from 0) object of that name there. Besides object paths:
// "@back" presses the back key, "@wait:N" runs N more seconds.
using System;
using System.Globalization;
using UnityEngine;

internal static class Program
{
    private const float kSecondsBetweenTaps = 3f;

    private static int Main(string[] args)
    {
        Engine.LoadFirstScene("PreGameScene");
        Engine.RunSeconds(5f);
        foreach (string arg in args)
        {
            if (Engine.quit)
                break;
            if (arg == "@back")
                Engine.PressBack();
            else if (arg.StartsWith("@wait:"))
                Engine.RunSeconds(float.Parse(arg.Substring(6), CultureInfo.InvariantCulture));
            else
                Engine.Tap(arg);
            Engine.RunSeconds(kSecondsBetweenTaps);
        }
        Engine.RunSeconds(kSecondsBetweenTaps);
        Engine.Quit();
        return Engine.exceptions.Count == 0 ? 0 : 1;
    }
}
