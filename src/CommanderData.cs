/*
 * Serializable list of owned commanders with their levels, plus a stored receive-time string.
 * Lookups are linear searches that return the first match or null. AddData appends without
 * checking for an existing entry, so callers test HasData or GetData first.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CommanderData
{
    public string _receivedTime;
    public List<CommanderLvData> _commanderLvList = new List<CommanderLvData>();

    #region Access Value
    public CommanderLvData GetData(int commanderId)
    {
        CommanderLvData targetData = _commanderLvList.Find((CommanderLvData inItemData) =>
        {
            return inItemData._commanderId == commanderId;
        });

        return targetData;
    }

    public CommanderLvData GetData(CommanderFunctionType type)
    {
        CommanderLvData targetData = _commanderLvList.Find((CommanderLvData inItemData) =>
        {
            // Each entry's commander resource is resolved to compare its function type; the first
            // owned commander with that type wins, and null means none matched.
            Res.Commander commanderData = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(inItemData._commanderId);
            if (commanderData._functionType == type)
            {
                return true;
            }

            return false;
        });

        return targetData;
    }

    public bool HasData(int commanderId)
    {
        CommanderLvData targetData = GetData(commanderId);
        if (targetData == null)
        {
            return false;
        }
        return true;
    }

    public void AddData(int commanderId)
    {
        CommanderLvData data = new CommanderLvData();
        data._commanderId = commanderId;
        // New commanders start at level 1, so an unowned commander can read as level 0 elsewhere
        // without ambiguity.
        data._lv = 1;
        _commanderLvList.Add(data);
    }

    public void LvUp(int commanderId)
    {
        CommanderLvData data = GetData(commanderId);
        // Precondition: the commander must already be owned, since GetData returns null otherwise.
        ++data._lv;
    }
    #endregion
}
