/*
 * Stores relic levels, sells random relic level-ups for gems, and sums per-type bonus values over
 * all owned relics for other systems to read. RelicData is the saved list of relic id and level
 * pairs. RelicInfo loads or syncs it, then PreProcData recomputes the total level, which sets the
 * price, and the bonus table. GachaRelic picks among relics below the maximum level, levels one
 * up, charges the price and recomputes. The totals are not saved and are current only after
 * PreProcData has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class RelicData
{
    /// <summary>
    /// One entry per owned relic, in the order they were first obtained. GetRelicId indexes this
    /// order.
    /// </summary>
    public List<RelicLvData> _commanderLvList = new List<RelicLvData>();

    public RelicData() { }

    public RelicLvData GetData(int relicId)
    {
        RelicLvData ret = _commanderLvList.Find((RelicLvData inItemData) => { return inItemData._relicId == relicId; });
        return ret;
    }

    /// <summary>
    /// Appends at level 1 without checking for an existing entry. RelicInfo.LvUp calls it only
    /// after GetData found none.
    /// </summary>
    public void AddData(int relicId)
    {
        RelicLvData data = new RelicLvData();
        data._relicId = relicId;
        data._lv = 1;
        _commanderLvList.Add(data);
    }

    /// <summary>
    /// Assumes the entry exists. RelicInfo.LvUp routes here only in that case.
    /// </summary>
    public void LvUp(int relicId)
    {
        RelicLvData data = GetData(relicId);
        data._lv++;
    }
}

[Serializable]
public class RelicLvData
{
    public int _relicId;
    public int _lv;

    public RelicLvData() { }
}

public class RelicInfo
{
    private RelicData _relicData;
    private GameInfo _owner;
    /// <summary>
    /// Sum of all relic levels, rebuilt by PreProcData. It drives GetRelicPrice.
    /// </summary>
    private int _totalLv;
    /// <summary>
    /// For each RelicType, the sum over relics of level times the table value.
    /// </summary>
    private Dictionary<RelicType, int> _accumDataTbl = new Dictionary<RelicType, int>();

    public RelicInfo() { }

    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;
        LoadDataFromLocal();

        // Totals must be rebuilt after every load or sync so that bonuses and price match the
        // stored levels.
        PreProcData();
    }

    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("relic", _relicData);
    }

    public void LoadDataFromLocal()
    {
        _relicData = SaveMgr.LoadClassData<RelicData>("relic");

        if (_relicData == null)
        {
            _relicData = new RelicData();
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_relicData);
    }

    public void SyncClouadData(string cloudData)
    {
        _relicData = PlayerPrefsSerializer.Decode<RelicData>(cloudData);
        PreProcData();
    }

    public int GetRelicId(int index)
    {
        return _relicData._commanderLvList[index]._relicId;
    }

    public int Count()
    {
        return _relicData._commanderLvList.Count;
    }

    public int GetLv(int relicId)
    {
        RelicLvData data = _relicData.GetData(relicId);
        if (data == null)
            return 0;

        return data._lv;
    }

    /// <summary>
    /// Base price times (_totalLv / 331 + 1), using integer division. Example with a base of 100:
    /// total 330 gives 100, total 331 gives 200, total 700 gives 300.
    /// </summary>
    public int GetRelicPrice()
    {
        int price = DontDestroySingleton<ResourceMgr>.Instance.settingLoader._relicPrice;
        int unit = (_totalLv / 331) + 1;
        price *= unit;

        return price;
    }

    /// <summary>
    /// Returns the chosen relic id, or kInvalidValue when every relic is at kMaxRelicLv; in that
    /// case no gems are used.
    /// </summary>
    public int GachaRelic()
    {
        List<int> randomList = new List<int>();

        for (int i = 0; i < DontDestroySingleton<ResourceMgr>.Instance.relicLoader._ids.Count; i++)
        {
            Res.Relic resData = DontDestroySingleton<ResourceMgr>.Instance.relicLoader.GetData(DontDestroySingleton<ResourceMgr>.Instance.relicLoader._ids[i]);
            // GetLv returns 0 for an unowned relic, so unowned relics are candidates too.
            if (GetLv(resData._resIdx) >= ConstHelper.kMaxRelicLv)
                continue;

            randomList.Add(resData._resIdx);
        }

        if (randomList.Count == 0)
            return ConstHelper.kInvalidValue;

        // The int overload excludes the upper bound, so the index is always valid.
        int rnd = UnityEngine.Random.Range(0, randomList.Count);

        int relicId = randomList[rnd];
        // PreProcData has not run yet at this point, so the price below is computed from the total
        // level before this level-up.
        LvUp(relicId);

        // Minus
        _owner.invenInfo.UseItem(ItemIndex.Gem, GetRelicPrice());

        PreProcData();

        return relicId;
    }

    /// <summary>
    /// Creates the relic at level 1 or adds one level. It does not refresh totals; GachaRelic calls
    /// PreProcData afterwards.
    /// </summary>
    public void LvUp(int relicId)
    {
        RelicLvData data = _relicData.GetData(relicId);
        if (data == null)
            _relicData.AddData(relicId);
        else
            _relicData.LvUp(relicId);
    }

    /// <summary>
    /// Rebuilds from scratch. Example: relic A at level 2 and relic B at level 3 give _totalLv 5.
    /// </summary>
    private void PreProcData()
    {
        _totalLv = 0;
        _accumDataTbl.Clear();

        for (int i = 0; i < _relicData._commanderLvList.Count; i++)
        {
            RelicLvData lvData = _relicData._commanderLvList[i];
            Res.Relic resData = DontDestroySingleton<ResourceMgr>.Instance.relicLoader.GetData(lvData._relicId);

            ProcDataFromResRelic(resData, lvData);

            _totalLv += lvData._lv;
        }
    }

    /// <summary>
    /// _relicTypes[i] pairs with _values[i]. Example: at level 3 with a value of 5, the type gains
    /// 15.
    /// </summary>
    private void ProcDataFromResRelic(Res.Relic resData, RelicLvData relicLvData)
    {
        for (int i = 0; i < resData._relicTypes.Count; i++)
        {
            int value = relicLvData._lv * resData._values[i];
            AddAccumValue(resData._relicTypes[i], value);
        }
    }

    private void AddAccumValue(RelicType type, int value)
    {
        if (_accumDataTbl.ContainsKey(type))
        {
            _accumDataTbl[type] += value;
        }
        else
        {
            _accumDataTbl.Add(type, value);
        }
    }

    public int GetAccumValue(RelicType type)
    {
        if (_accumDataTbl.ContainsKey(type)) 
        {
            return _accumDataTbl[type];
        }

        return 0;
    }

    /// <summary>
    /// Maps a status to its relic type. Any other status looks up RelicType.None.
    /// </summary>
    public int GetAccumValue(StatusIndex type)
    {
        RelicType translateType = RelicType.None;
        switch (type)
        {
            case StatusIndex.Hp:
                translateType = RelicType.HpStat;
                break;
            case StatusIndex.Attack:
                translateType = RelicType.AtkStat;
                break;
            case StatusIndex.Speed:
                translateType = RelicType.SpdStat;
                break;
            case StatusIndex.Defense:
                translateType = RelicType.DefStat;
                break;
            case StatusIndex.MagicDefense:
                translateType = RelicType.MdefStat;
                break;
        }

        if (_accumDataTbl.ContainsKey(translateType)) {
            return _accumDataTbl[translateType];
        }

        return 0;
    }
}
