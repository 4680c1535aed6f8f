/*
 * Logs a character's remaining buff and action skills after one is added or removed.
 */
using JsonFx.Json;
using Res;
using System.Collections.Generic;
using UnityEngine;

public class LogUtil
{
    /// <summary>
    /// Does nothing unless show is true. Otherwise both lists must be non-null. Their names are
    /// joined with no separator, so "a" and "b" print as "ab", and the character's resource _id is
    /// looked up for the message.
    /// </summary>
    public static void ShowSkill(bool show, bool isAdd, int charId, List<string> applyBuffSkill, List<string> applyActionSkill)
    {
        if (!show)
        {
            return;
        }

        string buffString = string.Empty;
        for (int buffIdx = 0; buffIdx < applyBuffSkill.Count; ++buffIdx)
        {
            buffString += applyBuffSkill[buffIdx];
        }
        string actionString = string.Empty;
        for (int actionIdx = 0; actionIdx < applyActionSkill.Count; ++actionIdx)
        {
            actionString += applyActionSkill[actionIdx];
        }
        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
        if (isAdd == true)
        {
            Debug.Log("AddSkill " + resChar._id + ", Remain BuffSkills : " + buffString + ", Remain ActionSkills : " + actionString);
        }
        else
        {
            Debug.Log("RemoveSkill " + resChar._id + ", Remain BuffSkills : " + buffString + ", Remain ActionSkills : " + actionString);
        }
    }
}
