/*
 * Serializable count of owned emblems for one emblem id.
 */
using UnityEngine;

[System.Serializable]
public class EmblemData
{
    public int _emblemId;
    public long _cnt;
}
