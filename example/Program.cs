// The start: does the engine's and the device's part. It opens PreGameScene, runs the player loop
// for a few seconds of game time, then taps each object path given as an argument a few seconds
// apart, runs a few seconds more and quits (the game saves). What the game logs is the output.
// A path part "Name#n" picks the n-th (from 0) object of that name there. Besides object paths:
// "@back" presses the back key, "@wait:N" runs N more seconds, "@gap:N" sets the seconds between
// the following arguments (3 until set), "@drag:FROM:TO" drags the object at FROM and releases it
// over the object at TO (over nothing when TO is empty), "@show:PATH" prints the active objects
// under PATH as an indented tree: names, labels' texts, sprites' names, buttons and toggles.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

internal static class Program
{
    private const float kSecondsBetweenTaps = 3f;

    private static int Main(string[] args)
    {
        float gap = kSecondsBetweenTaps;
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
            else if (arg.StartsWith("@gap:"))
            {
                gap = float.Parse(arg.Substring(5), CultureInfo.InvariantCulture);
                continue;
            }
            else if (arg.StartsWith("@drag:"))
                Drag(arg.Substring(6));
            else if (arg.StartsWith("@show:"))
                Show(arg.Substring(6));
            else
                Engine.Tap(arg);
            Engine.RunSeconds(gap);
        }
        Engine.RunSeconds(kSecondsBetweenTaps);
        Engine.Quit();
        return Engine.exceptions.Count == 0 ? 0 : 1;
    }

    // "FROM:TO": drags the UIDragDropItem at FROM and releases it over TO, or over nothing.
    private static void Drag(string fromTo)
    {
        int colon = fromTo.IndexOf(':');
        string from = colon < 0 ? fromTo : fromTo.Substring(0, colon);
        string to = colon < 0 ? "" : fromTo.Substring(colon + 1);
        GameObject fromGo = Engine.FindByPath(from);
        UIDragDropItem item = fromGo != null ? fromGo.GetComponent<UIDragDropItem>() : null;
        GameObject surface = to.Length > 0 ? Engine.FindByPath(to) : null;
        if (item == null || (to.Length > 0 && surface == null))
        {
            Debug.Log("[drag] not found: " + (item == null ? from : to));
            return;
        }
        Debug.Log("[drag] " + from + " -> " + (to.Length > 0 ? to : "(nothing)"));
        item.StandInDragTo(surface);
    }

    private static void Show(string path)
    {
        GameObject go = Engine.FindByPath(path);
        if (go == null)
        {
            Debug.Log("[show] not active: " + path);
            return;
        }
        Debug.Log("[show] " + path);
        ShowTree(go, "  ");
    }

    // One line per active object: its name, then what its widgets hold.
    private static void ShowTree(GameObject go, string indent)
    {
        string line = indent + go.name;
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is UILabel label)
                line += " \"" + label.text.Replace("\n", "\\n") + "\"";
            else if (c is UISprite sprite)
                line += " sprite:" + sprite.spriteName;
            else if (c is UIButton button)
                line += button.isEnabled ? " [button]" : " [button disabled]";
            else if (c is UIToggle toggle)
                line += toggle.value ? " toggle:on" : " toggle:off";
        }
        Console.WriteLine(line);
        foreach (Transform child in go.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf))
            ShowTree(child.gameObject, indent + "  ");
    }
}
