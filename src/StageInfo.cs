/*
 * Tracks stage progress (current stage, best stage in this run, best across resets, all-time
 * record, reset count) and dungeon cooldowns, and pays stage, dungeon and costume-piece rewards.
 * StageData is the saved part; StageInfo loads or syncs it and holds per-session victory and
 * looping flags. A victory pays the boss reward on boss stages, updates the records and advances
 * the stage unless looping, and reports quest progress; a defeat steps back one stage and turns
 * looping on. ResetStage pays outstanding stage rewards, keeps the best stage for transmigration
 * and restarts from stage 1. Dungeon groups store the UTC time of their last completion; re-entry
 * is allowed once the table's duration has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class StageData
{
    /// <summary>
    /// Best stage cleared in the current run. ResetStage sets it to 0.
    /// </summary>
    public int _maxClearStageIndex;
    /// <summary>
    /// Best _maxClearStageIndex seen across resets. It feeds GetTransmigrationGoldPercent.
    /// </summary>
    public int _transmigrationMaxStage;
    public int _transmigrationCnt;
    /// <summary>
    /// All-time record, never lowered here. It drives MaxStageClear quests and the submitted score.
    /// </summary>
    public int _recordMaxClearStage;
    public int _currStageIndex = 1;
    /// <summary>
    /// One entry per dungeon group completed at least once.
    /// </summary>
    public List<DungeonGroupData> _dungeonGroupList = new List<DungeonGroupData>();

    public StageData() { }

    public DungeonGroupData GetDungeonGroupData(int dgId)
    {
        DungeonGroupData ret = _dungeonGroupList.Find((DungeonGroupData inData) => { return inData._dungeonGroupId == dgId; });
        return ret;
    }

    /// <summary>
    /// True when the group was never completed, when its time has been cleared, or when at least
    /// _durationSec seconds have passed. Example: with a duration of 3600, 1800 s elapsed gives
    /// false and 3600 s gives true.
    /// </summary>
    public bool CanEnterDungeon(int dungeonGroupId)
    {
        int idx = _dungeonGroupList.FindIndex((DungeonGroupData inData) => { return inData._dungeonGroupId == dungeonGroupId; });
        if (idx < 0)
            return true;

        DungeonGroupData data = _dungeonGroupList[idx];
        Res.DungeonGroup resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(dungeonGroupId);

        if (string.IsNullOrEmpty(data._receivedTime))
            return true;

        // The stored string comes from CommonUtil.GetUtcNow in CompleteDungeonGroup and is parsed,
        // then converted to UTC before the subtraction.
        DateTime time = DateTime.Parse(data._receivedTime).ToUniversalTime();
        DateTime currTime = System.DateTime.UtcNow;
        TimeSpan dif = currTime - time;
        int difSec = (int)dif.TotalSeconds;
        if (difSec >= resData._durationSec)
            return true;

        return false;
    }

    /// <summary>
    /// True when the group has no prerequisite (_unlock equals kInvalidValue) or the prerequisite
    /// group has been completed at least once.
    /// </summary>
    public bool UnlockDungeon(int dungeonGroupId)
    {
        Res.DungeonGroup resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(dungeonGroupId);
        if (resData._unlock == ConstHelper.kInvalidValue)
            return true;

        DungeonGroupData unlockData = GetDungeonGroupData(resData._unlock);
        if (unlockData != null)
            return true;

        return false;
    }

    /// <summary>
    /// Upsert that stamps the current UTC time, starting that group's cooldown.
    /// </summary>
    public void CompleteDungeonGroup(int dungeonGroupId)
    {
        int idx = _dungeonGroupList.FindIndex((DungeonGroupData inData) => { return inData._dungeonGroupId == dungeonGroupId; });
        if (idx < 0)
        {
            DungeonGroupData data = new DungeonGroupData();
            data._dungeonGroupId = dungeonGroupId;
            data._receivedTime = CommonUtil.GetUtcNow();

            _dungeonGroupList.Add(data);
        }
        else
        {
            DungeonGroupData data = _dungeonGroupList[idx];
            data._receivedTime = CommonUtil.GetUtcNow();
            _dungeonGroupList[idx] = data;
        }
    }
}

[Serializable]
public class DungeonGroupData
{
    public int _dungeonGroupId;
    public string _receivedTime;

    public DungeonGroupData() { }
}

public class StageInfo
{
    private StageData _stageData;
    private GameInfo _owner;
    /// <summary>
    /// Result of the last battle; read through isVictory.
    /// </summary>
    private bool _isVictory;
    /// <summary>
    /// Set by a stage defeat. While set, victories stop advancing the stage and updating the
    /// records.
    /// </summary>
    private bool _stageLoop;

    public StageInfo() { }

    public void FirstSetting(GameInfo owner) {
        _owner = owner;
        LoadDataFromLocal();
    }

    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("stage", _stageData);
    }

    public void LoadDataFromLocal()
    {
        // A first run starts at stage 1 with _maxClearStageIndex 1. The forced stage setting below
        // is applied on every load, not only on the first.
        _stageData = SaveMgr.LoadClassData<StageData>("stage");

        if (_stageData == null)
        {
            _stageData = new StageData();
            SetCurrStage(1);
            _stageData._maxClearStageIndex = 1;
        }

        // Forced Set Stage
        if (DontDestroySingleton<ResourceMgr>.Instance.settingLoader._forcedStage != ConstHelper.kInvalidValue)
            SetCurrStage(DontDestroySingleton<ResourceMgr>.Instance.settingLoader._forcedStage);
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_stageData);
    }

    public void SyncClouadData(string cloudData)
    {
        // Unlike SetCurrStage, replacing the data here pushes no kUpdateCurrStageEvt.
        _stageData = PlayerPrefsSerializer.Decode<StageData>(cloudData);
    }

    /// <summary>
    /// Current-stage changes in this class go through here, so listeners receive
    /// kUpdateCurrStageEvt.
    /// </summary>
    private void SetCurrStage(int stage)
    {
        _stageData._currStageIndex = stage;
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateCurrStageEvt, 0, 0));
    }

    /// <summary>
    /// Pays each reward id from the start of _ids while it is below _maxClearStageIndex, and stops
    /// at the first one that is not. Example: ids 10, 20, 30 with a max of 25 pay 10 and 20.
    /// </summary>
    public void ResetStage() {

        for (int i = 0; i < DontDestroySingleton<ResourceMgr>.Instance.stageRewardLoader._ids.Count; i++)
        {
            int stageRewardId = DontDestroySingleton<ResourceMgr>.Instance.stageRewardLoader._ids[i];
            if (_stageData._maxClearStageIndex > stageRewardId)
                ProcStageReward(stageRewardId);
            else break;
        }

        SetCurrStage(1);
        if(_stageData._transmigrationMaxStage < _stageData._maxClearStageIndex)
            _stageData._transmigrationMaxStage = _stageData._maxClearStageIndex;
        _stageData._maxClearStageIndex = 0;
        // Looping is switched off so that the new run advances again.
        _stageData._transmigrationCnt ++;
        ResetStageLoop();
    }

    public void VictoryStage()
    {
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType == BattleType.Stage )
        {
            int currStage = _stageData._currStageIndex;
            // The boss reward is paid only on multiples of kBossAppearStage, and only the first
            // time in this run. Example with kBossAppearStage 10: clearing stage 20 with a max of
            // 19 pays. After ResetStage zeroes the max, it pays again.
            if( (currStage % ConstHelper.kBossAppearStage == 0) &&
                (_stageData._maxClearStageIndex < currStage) )
            {
                ProcStageReward(currStage);

                RewardPopupData rewardPopupData = new RewardPopupData(Res.LoaderType.kStageRewardLoader, currStage, ConstHelper.kInvalidValue, "stage_boss_clear_desc", false, true);
                DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonRewardPopup, PopupBtType.kOk, rewardPopupData,null);
            }

            if (!stageLoop)
            {
                if (_stageData._maxClearStageIndex < currStage)
                    _stageData._maxClearStageIndex = currStage;

                if (_stageData._recordMaxClearStage < currStage)
                {
                    _stageData._recordMaxClearStage = currStage;
                    // The record is stored first because ProcQuest copies _recordMaxClearStage
                    // into MaxStageClear quests.
                    _owner.questInfo.ProcQuest(QuestClearType.MaxStageClear);

                    DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.SubmitScore(_stageData._recordMaxClearStage);
                }

                SetCurrStage(_stageData._currStageIndex + 1);
            }

            // Counted on every stage victory, even while looping.
            _owner.questInfo.ProcQuest(QuestClearType.StageClear);
        }

        _isVictory = true;
    }

    /// <summary>
    /// Steps back one stage, never below 1, and turns looping on. It uses _owner.battleType,
    /// whereas VictoryStage reads the battle type from GameMgr's gameInfo.
    /// </summary>
    public void DefeatStage()
    {
        if (_owner.battleType == BattleType.Stage)
        {
            if (_stageData._currStageIndex > 1)
                SetCurrStage(_stageData._currStageIndex - 1);

            _stageLoop = true;
        }

        _isVictory = false;
    }

    /// <summary>
    /// Reward item index i pairs with count i. Each count is adjusted by
    /// CommonUtil.GetItemCountWithRelic before it is added.
    /// </summary>
    private void ProcStageReward(int stageRewardId)
    {
        Res.StageReward resData = DontDestroySingleton<ResourceMgr>.Instance.stageRewardLoader.GetData(stageRewardId);
        for (int i = 0; i < resData._rewardItemIndices.Count; i++)
        {
            ItemIndex itemId = (ItemIndex)resData._rewardItemIndices[i];
            int orgCount = resData._rewardItemCounts[i];
            int translateCount = CommonUtil.GetItemCountWithRelic(itemId, orgCount); 
            _owner.invenInfo.AddItem(itemId, translateCount, UsePointType.StageReward);
        }
    }

    public bool CanEnterDungeon(int dungeonGroupId)
    {
        return _stageData.CanEnterDungeon(dungeonGroupId);
    }

    /// <summary>
    /// Returns seconds elapsed since the last completion, or the full _durationSec when the group
    /// was never completed or its time was cleared. Example: duration 600 with no record returns
    /// 600; completed 90 s ago returns 90.
    /// </summary>
    public int GetDurationSec(int dungeonGroupId) {

        DungeonGroupData data = _stageData.GetDungeonGroupData(dungeonGroupId);
        if (data == null || string.IsNullOrEmpty(data._receivedTime))
        {
            Res.DungeonGroup resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(dungeonGroupId);
            return resData._durationSec;
        }

        DateTime time = DateTime.Parse(data._receivedTime).ToUniversalTime();
        DateTime currTime = DateTime.UtcNow;
        TimeSpan dif = currTime - time;

        int difSec = (int)dif.TotalSeconds;
        return difSec;
    }

    /// <summary>
    /// Requires an existing group entry, since data is dereferenced. Emptying the time lets
    /// CanEnterDungeon return true at once.
    /// </summary>
    public void ResetDurationSec(int dungeonGroupId)
    {
        DungeonGroupData data = _stageData.GetDungeonGroupData(dungeonGroupId);
        data._receivedTime = string.Empty;
    }

    /// <summary>
    /// Records the group's completion, pays the dungeon's items, may award costume pieces and
    /// counts a DungeonClear quest. The ref outputs keep their incoming values when no costume is
    /// eligible.
    /// </summary>
    public void CompleteDungeon(ref int rewardCostumeId, ref int rewardCostumePieceCount)
    {
        Res.Dungeon resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(_owner.dungeonId);
        stageData.CompleteDungeonGroup(resData._dungeonGroupId);

        for (int i = 0; i < resData._rewardItemIndices.Count; i++ ){
            ItemIndex itemId = (ItemIndex)resData._rewardItemIndices[i];
            int orgCount = resData._rewardItemCounts[i];
            int translateCount = CommonUtil.GetItemCountWithRelic(itemId, orgCount); 
            _owner.invenInfo.AddItem(itemId, translateCount, UsePointType.DungeonReward);
        }

        // CostumePiece
        ExtractCostumeInfo(resData._rewardCostumeIds, resData._rewardCostumePieceCount, 
            ref rewardCostumeId, ref rewardCostumePieceCount);

        _owner.questInfo.ProcQuest(QuestClearType.DungeonClear);
    }

    /// <summary>
    /// Rewards every step reached, up to currStep. Each emblem in step i's list gets step i's
    /// emblem count, and costume pieces are summed over the steps. Example: currStep 2 with piece
    /// counts [1, 2, 3] gives 3 pieces.
    /// </summary>
    public void Complete3BattleDungeon(ref int rewardCostumeId, ref int rewardCostumePieceCount)
    {
        Res.Dungeon resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(_owner.dungeonId);
        Res.DungeonContinue resContinue = DontDestroySingleton<ResourceMgr>.Instance.dungeonContinueLoader.GetData(_owner.dungeonId);
        stageData.CompleteDungeonGroup(resData._dungeonGroupId);

        int rewardCostumePieces = 0;
        for (int i = 0; i < _owner.dungeonEnemyInfo.currStep; i++)
        {
            // Emblem
            List<int> emblemIds = resContinue._winRewardEmblems[i];
            for (int j = 0; j < emblemIds.Count; j++)
                _owner.emblemInfo.AddEmblem(emblemIds[j], resContinue._rewardEmblemCounts[i]);

            rewardCostumePieces += resContinue._rewardCostumePieceCounts[i];
        }

        // CostumePiece
        ExtractCostumeInfo(resContinue._rewardCostumeIds,
            rewardCostumePieces, ref rewardCostumeId, ref rewardCostumePieceCount);

        _owner.questInfo.ProcQuest(QuestClearType.DungeonClear);
    }

    /// <summary>
    /// Candidates are costumes whose character is owned and whose collected pieces are below what
    /// is still needed. One is picked at random, and the award is capped at what it still needs.
    /// Example: remaining 10, held 8, offered 5 gives 2.
    /// </summary>
    public void ExtractCostumeInfo(List<int> costumeIds, int costumePieceCount,
        ref int rewardCostumeId, ref int adjCostumePieceCount)
    {
        List<int> possCostumeIds = new List<int>();
        Res.Costume resCostume = null;
        for (int i = 0; i < costumeIds.Count; i++)
        {
            int currCostumeId = costumeIds[i];
            resCostume = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(currCostumeId);
            CharacterData charData = _owner.teamInfo.GetCharacterData(resCostume._charId);
            if (charData == null)
                continue;

            CostumeData costumeData = charData.GetCostume(currCostumeId);
            if (costumeData != null &&
                costumeData._pieceCnt >= costumeData.RemainCount(resCostume.PieceCount))
                continue;

            possCostumeIds.Add(currCostumeId);
        }

        int rnd = ConstHelper.kInvalidValue;
        if (possCostumeIds.Count > 0)
            rnd = UnityEngine.Random.Range(0, possCostumeIds.Count);

        // When there are candidates, Random.Range(0, n) yields 0..n-1, so this exit does not
        // trigger for them.
        if (rnd < 0)
            return;

        int finCostumeId = possCostumeIds[rnd];

        int adjPieceCount = costumePieceCount;
        resCostume = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(finCostumeId);
        CharacterData finCharData = _owner.teamInfo.GetCharacterData(resCostume._charId);
        CostumeData finCostumeData = finCharData.GetCostume(finCostumeId);

        // A costume not yet owned needs its full PieceCount; an owned one needs
        // CostumeData.RemainCount of it.
        int remainCount = resCostume.PieceCount;
        if (finCostumeData != null)
            remainCount = finCostumeData.RemainCount(remainCount);

        int currCostumePieceCount = finCharData.GetCostumePieceCount(finCostumeId);
        if (remainCount < (currCostumePieceCount + adjPieceCount))
            adjPieceCount = remainCount - currCostumePieceCount;

        _owner.teamInfo.AddCostumePiece(resCostume._charId, finCostumeId, adjPieceCount);

        rewardCostumeId = finCostumeId;
        adjCostumePieceCount = adjPieceCount;
    }

    public void ResetVictory()
    {
        _isVictory = false;
    }

    public void ResetStageLoop()
    {
        _stageLoop = false;
    }

    public int GetTransmigrationGoldPercent()
    {
        // Example: a best stage of 120 and a setting of 2 give 240.
        int per = _stageData._transmigrationMaxStage * DontDestroySingleton<ResourceMgr>.Instance.settingLoader._transmigrationGoldPercent;
        return per;
    }

    public StageData stageData
    {
        get { return _stageData; }
    }

    public bool isVictory
    {
        get { return _isVictory; }
    }

    public bool stageLoop
    {
        get { return _stageLoop; }
    }
}
