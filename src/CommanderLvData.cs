/*
 * Serializable pair of a commander id and its level, stored in CommanderData.
 */
using UnityEngine;

[System.Serializable]
public class CommanderLvData
{
    public int _commanderId;
    public int _lv;
}
