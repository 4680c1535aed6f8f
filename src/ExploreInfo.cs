/*
 * Manages exploration slots, each holding a randomly drawn exploration, a character id or
 * kInvalidValue when idle, and a start time that stays empty until the slot is started. Data loads
 * from the "explore" key, and a missing save seeds kExploreInitCount random slots. ProcExplore
 * starts a slot and schedules a notification, ProcReward pays out by the character's grade and
 * then rerolls the slot, while RefreshAll and ExpandSlot spend gems before rerolling idle slots or
 * adding one. Slots are addressed by list index, so SortSlots changes which slot an index refers
 * to.
 */
using System;
using System.Collections.Generic;

public class ExploreInfo
{
    private ExploresData _exploresData;
    private GameInfo _owner;

    public List<ExploreData> exploreList
    {
        get
        {
            return _exploresData._exploreList;
        }
    }

    public ExploreInfo()
    {
    }

    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;
        LoadDataFromLocal();
    }

    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("explore", _exploresData);
    }

    public void LoadDataFromLocal()
    {
        _exploresData = SaveMgr.LoadClassData<ExploresData>("explore");
        if (_exploresData == null)
        {
            _exploresData = new ExploresData();
            // Seeds slots only when no save exists; a loaded save keeps its own slot count.
            for (int i = 0; i < ConstHelper.kExploreInitCount; i++)
            {
                MakeExploreData();
            }
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_exploresData);
    }

    public void SyncClouadData(string cloudData)
    {
        _exploresData = PlayerPrefsSerializer.Decode<ExploresData>(cloudData);
    }

    public ExploreData GetData(int exploreId)
    {
        return _exploresData.GetData(exploreId);
    }

    public ExploreData GetDataByIdx(int idx)
    {
        return _exploresData.GetDataByIdx(idx);
    }

    private void MakeExploreData()
    {
        ExploreData exploreData = new ExploreData();
        // The int overload of Range excludes the upper bound, so with 3 ids the index is 0, 1 or
        // 2.
        int index = UnityEngine.Random.Range(0, DontDestroySingleton<ResourceMgr>.Instance.exploreLoader._ids.Count);
        string exploreId = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader._ids[index];
        Res.Explore data = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(exploreId);
        // New slots start idle: no character and an empty start time.
        exploreData.SetData(data._resIdx, ConstHelper.kInvalidValue, string.Empty);
        _exploresData._exploreList.Add(exploreData);
    }

    /// <summary>
    /// True if at least one slot has no character, meaning RefreshAll has something to reroll.
    /// </summary>
    public bool CanRefresh()
    {
        bool result = false;
        for (int i = 0; i < _exploresData._exploreList.Count; i++)
        {
            if (_exploresData._exploreList[i]._charId == ConstHelper.kInvalidValue)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public void RefreshAll()
    {
        // The price is taken before the loop, even if no slot turns out idle; checking the gem
        // balance and CanRefresh is left to the caller.
        _owner.invenInfo.UseItem(ItemIndex.Gem, ConstHelper.kExploreRefreshPrice);
        for (int i = 0; i < _exploresData._exploreList.Count; i++)
        {
            ExploreData exploreData = _exploresData._exploreList[i];
            // Slots with a character, running or finished, keep their exploration.
            if (exploreData._charId == ConstHelper.kInvalidValue)
            {
                RefreshSlot(exploreData);
            }
        }
    }

    public void SortSlots()
    {
        exploreList.Sort(new Comparison<ExploreData>(Compare));
    }

    /// <summary>
    /// Orders unstarted slots (empty time) first, then finished ones, then ones still running,
    /// returning 0 within a group. Example: a slot started 100 seconds ago with _clearTime 60
    /// counts as cleared and sorts before one started 10 seconds ago with the same clear time.
    /// List.Sort is unstable, so order inside a group may change.
    /// </summary>
    private static int Compare(ExploreData a, ExploreData b)
    {
        bool aCleared = false;
        bool bCleared = false;
        if (string.IsNullOrEmpty(a._receivedTime) && !string.IsNullOrEmpty(b._receivedTime))
        {
            return -1;
        }
        if (!string.IsNullOrEmpty(a._receivedTime) && string.IsNullOrEmpty(b._receivedTime))
        {
            return 1;
        }
        if (string.IsNullOrEmpty(a._receivedTime) && string.IsNullOrEmpty(b._receivedTime))
        {
            return 0;
        }
        Res.Explore aData = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(a._exploreId);
        // The stored string is parsed and converted to UTC before subtracting from UtcNow, giving
        // elapsed whole seconds.
        DateTime startTime = DateTime.Parse(a._receivedTime).ToUniversalTime();
        DateTime nowTime = DateTime.UtcNow;
        TimeSpan passTime = nowTime - startTime;
        int passSec = (int)passTime.TotalSeconds;
        if (passSec >= aData._clearTime)
        {
            aCleared = true;
        }
        Res.Explore bData = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(b._exploreId);
        startTime = DateTime.Parse(b._receivedTime).ToUniversalTime();
        nowTime = DateTime.UtcNow;
        passTime = nowTime - startTime;
        passSec = (int)passTime.TotalSeconds;
        if (passSec >= bData._clearTime)
        {
            bCleared = true;
        }
        if (aCleared && !bCleared)
        {
            return -1;
        }
        if (!aCleared && bCleared)
        {
            return 1;
        }
        return 0;
    }

    public void ExpandSlot()
    {
        _owner.invenInfo.UseItem(ItemIndex.Gem, ConstHelper.kExpandExploreSlotPrice);
        MakeExploreData();
    }

    /// <summary>
    /// listIdx picks the slot while exploreId picks the table row used for the notification delay,
    /// so both must refer to the same exploration.
    /// </summary>
    public void ProcExplore(int listIdx, int exploreId, int charId)
    {
        ExploreData dataByIdx = _exploresData.GetDataByIdx(listIdx);
        dataByIdx._charId = charId;
        dataByIdx._receivedTime = CommonUtil.GetUtcNow();
        Res.Explore data = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(exploreId);
        // The delay passed is the exploration's _clearTime, the same value Compare measures
        // elapsed seconds against.
        DontDestroySingleton<GameMgr>.Instance.igawCtrl.ScheduleLocalNotification("explore_notification", data._clearTime);
    }

    /// <summary>
    /// The slot's character is read before RefreshSlot clears it, and the reward count comes from
    /// MathFunc.CalcExploreReward using that character's grade.
    /// </summary>
    public void ProcReward(int listIdx, int exploreId)
    {
        ExploreData dataByIdx = _exploresData.GetDataByIdx(listIdx);
        Res.Explore data = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(exploreId);
        CharacterData characterData = _owner.teamInfo.GetCharacterData(dataByIdx._charId);
        int itemCount = MathFunc.CalcExploreReward(data._rewardItemIndex, data._rewardCount, characterData._grade);
        _owner.invenInfo.AddItem(data._rewardItemIndex, itemCount, UsePointType.ExploreReward);
        RewardPopupData param = new RewardPopupData(Res.LoaderType.kExploreLoader, exploreId, dataByIdx._charId, "explore_reward_desc", true, false);
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonRewardPopup, PopupBtType.kOk, param, null);
        RefreshSlot(dataByIdx);
    }

    /// <summary>
    /// Rerolls the entry in place, so its list position stays the same and it returns to the idle
    /// state.
    /// </summary>
    private void RefreshSlot(ExploreData data)
    {
        int index = UnityEngine.Random.Range(0, DontDestroySingleton<ResourceMgr>.Instance.exploreLoader._ids.Count);
        string exploreId = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader._ids[index];
        Res.Explore resData = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(exploreId);
        data.SetData(resData._resIdx, ConstHelper.kInvalidValue, string.Empty);
    }

    /// <summary>
    /// Expansion is allowed while the list is shorter than kExploreSlotMaxCount.
    /// </summary>
    public bool CanExpandSlot()
    {
        return _exploresData._exploreList.Count < ConstHelper.kExploreSlotMaxCount;
    }
}
