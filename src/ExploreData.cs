/*
 * Serializable containers for exploration slots: ExploresData keeps an ordered list of ExploreData
 * entries, each pairing an exploration id with an assigned character and a start time string.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ExploresData
{
    public List<ExploreData> _exploreList = new List<ExploreData>();

    public ExploresData()
    {
    }

    public ExploreData GetData(int exploreId)
    {
        ExploreData exploreData = _exploreList.Find(delegate(ExploreData inData)
        {
            return inData._exploreId == exploreId;
        });
        return exploreData;
    }

    /// <summary>
    /// Plain index access; an out-of-range idx throws.
    /// </summary>
    public ExploreData GetDataByIdx(int idx)
    {
        return _exploreList[idx];
    }

    /// <summary>
    /// Upsert keyed by _exploreId: an entry with the same id is replaced in place and keeps its
    /// position, otherwise the new one is appended.
    /// </summary>
    public void AddData(ExploreData data)
    {
        int index = _exploreList.FindIndex(delegate(ExploreData inData)
        {
            return inData._exploreId == data._exploreId;
        });
        if (index < 0)
        {
            _exploreList.Add(data);
        }
        else
        {
            _exploreList[index] = data;
        }
    }
}
[Serializable]
public class ExploreData
{
    public int _exploreId;

    public int _charId;

    public string _receivedTime;

    public ExploreData()
    {
    }

    public void SetData(int exploreId, int charId, string receivedTime)
    {
        _exploreId = exploreId;
        _charId = charId;
        _receivedTime = receivedTime;
    }
}
