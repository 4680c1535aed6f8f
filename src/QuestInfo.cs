/*
 * Tracks progress for each quest id, saves it, and keeps an in-memory set of quest ids whose
 * reward can be claimed. QuestsData is the saved list; QuestInfo loads it in FirstSetting or
 * replaces it in SyncClouadData, then rebuilds the claimable set from every entry. Progress comes
 * from ProcQuest calls made by other game systems, and from UpdateLoginTime, which ticks
 * login-time quests already in the list about once per second. ProcReward spends progress, grants
 * gems and may unlock an achievement. A quest-mark event is pushed when the set goes from empty to
 * non-empty, and a deactivate event when a claim empties it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class QuestsData
{
    /// <summary>
    /// Saved progress. AddData keeps entries unique by _questId; GetData returns the first match.
    /// </summary>
    public List<QuestData> _questList = new List<QuestData>();

    public QuestsData() { }

    /// <summary>
    /// Returns null when the quest has never been recorded.
    /// </summary>
    public QuestData GetData(int questId)
    {
        QuestData ret = _questList.Find((QuestData inData) => { return inData._questId == questId; });
        return ret;
    }

    /// <summary>
    /// Upsert: an entry with the same id is replaced in place, otherwise the new one is appended.
    /// </summary>
    public void AddData(QuestData data)
    {
        int idx = _questList.FindIndex((QuestData inData) => { return inData._questId == data._questId; });
        if (idx < 0)
            _questList.Add(data);
        else
            _questList[idx] = data;
    }
}

[Serializable]
public class QuestData
{
    public int _questId;
    public int _clearCount;
    /// <summary>
    /// Set on the first claim of any quest. It only blocks payment for non-loop quests.
    /// </summary>
    public bool _received;

    public QuestData() { }
}

public class QuestInfo
{
    private QuestsData _questsData;
    private GameInfo _owner;
    private float _accumSec = 0.0f;
    /// <summary>
    /// Ids that are claimable right now. It is not saved and is derived from counts, received flags
    /// and the quest table. A HashSet so that repeated checks add an id only once.
    /// </summary>
    private HashSet<int> _questRewardCountList = new HashSet<int>();

    public QuestInfo() { }

    public List<QuestData> questList
    {
        get { return _questsData._questList; }
    }

    /// <summary>
    /// Must run before Update or ProcQuest. ProcQuest reads _owner for MaxStageClear and
    /// CollectHero quests, so _owner is assigned before the load.
    /// </summary>
    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;
        LoadDataFromLocal();

        // Check Reward Count
        for (int i = 0; i < _questsData._questList.Count; i++)
        {
            QuestData data = _questsData._questList[i];
            // Passing null makes CheckAndAddRewardCount look up the table row itself.
            CheckAndAddRewardCount(data, null);
        }
    }

    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("quest", _questsData);
    }

    public void LoadDataFromLocal()
    {
        // A null result is treated as a first run. An empty list is created, and every login-time
        // quest is seeded through ProcQuest with a count of 1.
        _questsData = SaveMgr.LoadClassData<QuestsData>("quest");

        if (_questsData == null)
        {
            _questsData = new QuestsData();
            ProcQuest(QuestClearType.LoginTime);
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_questsData);
    }

    public void SyncClouadData(string cloudData)
    {
        // The claimable set is rebuilt from the synced progress, as FirstSetting does.
        _questsData = PlayerPrefsSerializer.Decode<QuestsData>(cloudData);
        // Clearing first drops ids that were earned only under the replaced progress.
        _questRewardCountList.Clear();
        for (int i = 0; i < _questsData._questList.Count; i++)
            CheckAndAddRewardCount(_questsData._questList[i], null);
    }

    public void Update()
    {
        // Update can be called before FirstSetting has loaded data.
        if (_questsData == null)
            return;

        UpdateLoginTime();
    }
    public void InitCheckQuestMark()
    {
        if (_questRewardCountList.Count > 0)
            DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kActivateQuestMarkEvt, 0, 0));
    }
    private void UpdateLoginTime()
    {
        // _accumSec grows by deltaTime after each check. Once it reaches 1 second, it resets to 0
        // and each login-time quest in the list gains 1. Time beyond 1.0 is discarded: at 0.98
        // plus a 0.05 frame, the 0.03 is lost.
        if (_accumSec >= 1.0f) 
        {
            // Kept so that the activate event fires only on the change from no claimable quests to
            // some.
            int oldCount = _questRewardCountList.Count;
            _accumSec = 0.0f;
            for (int i = 0; i < _questsData._questList.Count; i++)
            {
                QuestData data = _questsData._questList[i];
                Res.Quest resData = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(data._questId);
                if (resData._clearType == QuestClearType.LoginTime)
                {
                    data._clearCount++;
                    CheckAndAddRewardCount(data, resData);
                }
            }
            if (oldCount == 0 && _questRewardCountList.Count > 0)
                DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kActivateQuestMarkEvt, 0, 0));
        }
        _accumSec += Time.deltaTime;
    }

    public QuestData GetQuestData(int questId)
    {
        return _questsData.GetData(questId);
    }

    public int GetQuestCount(int questId)
    {
        QuestData data = _questsData.GetData(questId);
        if (data == null)
            return 0;

        return data._clearCount;
    }

    /// <summary>
    /// For every quest id the table lists under this type, the entry is created with count 1 if it
    /// is absent. Otherwise MaxStageClear sets the count to the record stage, CollectHero sets it
    /// to the owned character count, and other types add 1. Example: a MaxStageClear entry at 40
    /// becomes 55 when the record is 55, rather than 41.
    /// </summary>
    public void ProcQuest(QuestClearType type)
    {
        int oldCount = _questRewardCountList.Count;

        List<int> typeQuestIds = DontDestroySingleton<ResourceMgr>.Instance.questLoader._typeQuestTbl[type];
        for (int i = 0; i < typeQuestIds.Count; i++)
        {
            int resId = typeQuestIds[i];
            QuestData questData = _questsData.GetData(resId);
            if (questData == null)
            {
                // A first-seen quest starts at 1 whatever its type. The absolute counts below
                // apply from the second call on.
                questData = new QuestData();
                questData._questId = resId;
                questData._clearCount = 1;
            }
            else
            {
                if (type == QuestClearType.MaxStageClear)
                {
                    questData._clearCount = _owner.stageInfo.stageData._recordMaxClearStage;
                }
                else if (type == QuestClearType.CollectHero)
                {
                    questData._clearCount = _owner.teamInfo.teamData._characterList.Count;
                }
                else
                {
                    questData._clearCount++;
                }
            }

            // The check works on the same object that AddData stores, so their order does not
            // change the outcome.
            CheckAndAddRewardCount(questData, null);

            _questsData.AddData(questData);
        }

        if (oldCount == 0 && _questRewardCountList.Count > 0)
            DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kActivateQuestMarkEvt, 0, 0));
    }

    /// <summary>
    /// Ignores unknown ids and refuses while the count is below _clearValue. A loop quest spends
    /// _clearValue per claim. Example: with clearValue 10, a count of 25 becomes 15 and stays
    /// claimable; the next claim leaves 5 and removes the id. A non-loop quest keeps its count and
    /// leaves the set after its first claim.
    /// </summary>
    public void ProcReward(int questId)
    {
        QuestData data = _questsData.GetData(questId);
        if (data == null)
            return;

        Res.Quest resData = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(data._questId);
        if (data._clearCount < resData._clearValue)
        {
            Debug.Log("Not enough count");
            return;
        }

        // A one-shot quest pays once.
        if (!resData._loop && data._received)
            return;

        if (resData._loop)
            data._clearCount -= resData._clearValue;


        // An id is removed only here, when the remaining count no longer covers another claim or
        // the quest does not loop.
        if (data._clearCount < resData._clearValue || !resData._loop)
        {
            _questRewardCountList.Remove(data._questId);

            if (_questRewardCountList.Count == 0)
                DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kDeactivateQuestMarkEvt, 0, 0));
        }
        if (!data._received)
        {
            data._received = true;
        }          

        // Gems and the achievement below are granted on every successful claim, including each
        // repeat of a loop quest.
        _owner.invenInfo.AddItem(ItemIndex.Gem, resData._rewardGem, UsePointType.Quest);

        if (!string.IsNullOrEmpty(resData._achievementId))
            DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.UnlockAchievement(resData._achievementId);
    }

    /// <summary>
    /// Only adds ids; it never removes them. It skips ids already present and quests whose table
    /// row is not _active, and adds an id once the count reaches _clearValue.
    /// </summary>
    private void CheckAndAddRewardCount(QuestData data, Res.Quest resData)
    {
        if (_questRewardCountList.Contains(data._questId))
            return;

        if (resData == null)
            resData = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(data._questId);

        if (!resData._active)
            return;

        // Check RewardCount
        if (data._clearCount >= resData._clearValue)
        {
 			// && binds tighter than ||, so this reads: loop quests always, non-loop quests only
 			// while not yet received.
 			if (resData._loop || !resData._loop && !data._received)
				_questRewardCountList.Add(data._questId);
        }
    }
}
