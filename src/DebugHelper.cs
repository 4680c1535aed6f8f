/*
 * Draws a circle lying in the XZ plane as one-second debug lines, sampling a point every 5 degrees
 * around the up axis and joining neighbouring points.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class DebugHelper
{
    /// <summary>
    /// Calls to this method compile away unless UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void DrawCircle(Vector3 centerPos, float radius, Color color)
    {
        List<Vector3> posList = new List<Vector3>();
        int angleTerm = 5;
        // 360 / angleTerm
        for (int i = 0; i <= 360; i += angleTerm)
        {
            // Rotating forward about the up axis gives unit vectors in the XZ plane; i = 90 yields
            // (1,0,0).
            Vector3 nomilzeZeroRotateVec = Quaternion.AngleAxis(i, Vector3.up) * Vector3.forward;
            Vector3 circlePos = centerPos + nomilzeZeroRotateVec * radius;
            posList.Add(circlePos);
        }

        Vector3 firstPos = posList[0];
        Vector3 prevPos = firstPos;

        for (int i = 1; i < posList.Count; i++)
        {
            Vector3 curPos = posList[i];

            Debug.DrawLine(prevPos, curPos, color, 1f);
            prevPos = curPos;
        }

        Debug.DrawLine(prevPos, firstPos, color, 1f);
    }
}
