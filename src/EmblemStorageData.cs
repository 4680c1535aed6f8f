/*
 * Serializable list of emblem stacks keyed by emblem id, searched linearly.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EmblemStorageData
{
    public List<EmblemData> _emblemList = new List<EmblemData>();

    #region Access Value
    public EmblemData GetEmblemData(int emblemId)
    {
        EmblemData targetData = _emblemList.Find((EmblemData inData) =>
        {
            return inData._emblemId == emblemId;
        });

        return targetData;
    }

    /// <summary>
    /// Upsert by id: an unknown id is appended, while a known id has its slot replaced by the given
    /// object. The list keeps one entry per id as long as only this method adds to it.
    /// </summary>
    public void AddEmblem(EmblemData data)
    {
        int index = _emblemList.FindIndex((EmblemData inData) =>
        {
            return inData._emblemId == data._emblemId;
        });

        if (index < 0)
        {
            _emblemList.Add(data);
        }
        else
        {
            _emblemList[index] = data;
        }
    }
    #endregion
}
