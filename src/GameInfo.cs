/*
 * Owns one instance of each player-data section and drives them as a group: FirstSetting loads
 * every section, Update ticks the ones that need it, and losing focus saves them all. Cloud data
 * is a single string joining each section's serialized text with ';' in a fixed order, and
 * SyncClouadData splits it back in that same order. It also tracks the current battle type and
 * dungeon id, derives gold rewards from commander levels, relics and transmigration bonuses, and
 * carries out transmigration and shop costume-piece grants.
 */
using System;

public class GameInfo
{
    private BattleType _battleType;
    private BattleType _prevBattleType;
    private AccountInfo _accountInfo = new AccountInfo();
    private StageInfo _stageInfo = new StageInfo();
    private InvenInfo _invenInfo = new InvenInfo();
    private TeamInfo _teamInfo = new TeamInfo();
    private QuestInfo _questInfo = new QuestInfo();
    private CommanderInfo _commanderInfo = new CommanderInfo();
    private RelicInfo _relicInfo = new RelicInfo();
    private BattleInfo _battleInfo = new BattleInfo();
    private EtcInfo _etcInfo = new EtcInfo();
    private ExploreInfo _exploreInfo = new ExploreInfo();
    private EmblemInfo _emblemInfo = new EmblemInfo();
    private DungeonEnemyInfo _dungeonEnemyInfo = new DungeonEnemyInfo();
    /// <summary>
    /// kInvalidValue means no dungeon is selected, which SetDungeonInfo maps to the Stage battle
    /// type.
    /// </summary>
    private int _dungeonId = ConstHelper.kInvalidValue;

    public bool autoTouch
    {
        get
        {
            // Stored inside the settings object so it persists with the "etc" save.
            return etcInfo.etcData._autoTouch;
        }
        set
        {
            etcInfo.etcData._autoTouch = value;
        }
    }

    public BattleType battleType
    {
        get
        {
            return _battleType;
        }
    }

    public BattleType prevBattleType
    {
        get
        {
            return _prevBattleType;
        }
    }

    public int dungeonId
    {
        get
        {
            return _dungeonId;
        }
    }

    public AccountInfo accountInfo
    {
        get
        {
            return _accountInfo;
        }
    }

    public StageInfo stageInfo
    {
        get
        {
            return _stageInfo;
        }
    }

    public InvenInfo invenInfo
    {
        get
        {
            return _invenInfo;
        }
    }

    public TeamInfo teamInfo
    {
        get
        {
            return _teamInfo;
        }
    }

    public QuestInfo questInfo
    {
        get
        {
            return _questInfo;
        }
    }

    public CommanderInfo commanderInfo
    {
        get
        {
            return _commanderInfo;
        }
    }

    public RelicInfo relicInfo
    {
        get
        {
            return _relicInfo;
        }
    }

    public BattleInfo battleInfo
    {
        get
        {
            return _battleInfo;
        }
    }

    public EtcInfo etcInfo
    {
        get
        {
            return _etcInfo;
        }
    }

    public ExploreInfo exploreInfo
    {
        get
        {
            return _exploreInfo;
        }
    }

    public EmblemInfo emblemInfo
    {
        get
        {
            return _emblemInfo;
        }
    }

    public DungeonEnemyInfo dungeonEnemyInfo
    {
        get
        {
            return _dungeonEnemyInfo;
        }
    }

    public GameInfo()
    {
    }

    /// <summary>
    /// Each section receives this object as its owner before loading its own save, in the order
    /// listed.
    /// </summary>
    public void FirstSetting()
    {
        _accountInfo.FirstSetting(this);
        _stageInfo.FirstSetting(this);
        _invenInfo.FirstSetting(this);
        _teamInfo.FirstSetting(this);
        _questInfo.FirstSetting(this);
        _commanderInfo.FirstSetting(this);
        _relicInfo.FirstSetting(this);
        _etcInfo.FirstSetting(this);
        _exploreInfo.FirstSetting(this);
        _emblemInfo.FirstSetting(this);
        _dungeonEnemyInfo.FirstSetting(this);
    }

    public void Update()
    {
        _questInfo.Update();
        _commanderInfo.Update();
        _battleInfo.Update();
    }

    /// <summary>
    /// Saving happens on focus loss; regaining focus only notifies the commander section.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            _commanderInfo.OnApplicationFocus();
        }
        else
        {
            SaveData();
        }
    }

    public void SaveData()
    {
        _accountInfo.SaveDataToLocal();
        _stageInfo.SaveDataToLocal();
        _invenInfo.SaveDataToLocal();
        _teamInfo.SaveDataToLocal();
        _questInfo.SaveDataToLocal();
        _commanderInfo.SaveDataToLocal();
        _relicInfo.SaveDataToLocal();
        _etcInfo.SaveDataToLocal();
        _exploreInfo.SaveDataToLocal();
        _emblemInfo.SaveDataToLocal();
        _dungeonEnemyInfo.SaveDataToLocal();
    }

    /// <summary>
    /// The argument order defines the cloud layout: index 0 is account, 8 explore, 9 emblem, 10
    /// dungeon enemy. Each section's text must not contain ';', or the split in SyncClouadData
    /// would shift every later part.
    /// </summary>
    public string TranslateSaveData()
    {
        string result = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10}", new object[]
        {
            _accountInfo.TranslateSaveData(),
            _stageInfo.TranslateSaveData(),
            _invenInfo.TranslateSaveData(),
            _teamInfo.TranslateSaveData(),
            _questInfo.TranslateSaveData(),
            _commanderInfo.TranslateSaveData(),
            _relicInfo.TranslateSaveData(),
            _etcInfo.TranslateSaveData(),
            _exploreInfo.TranslateSaveData(),
            _emblemInfo.TranslateSaveData(),
            _dungeonEnemyInfo.TranslateSaveData()
        });
        return result;
    }

    public void SyncClouadData(string cloudData)
    {
        string[] parts = cloudData.Split(new char[]
        {
            ';'
        });
        _accountInfo.SyncClouadData(parts[0]);
        _stageInfo.SyncClouadData(parts[1]);
        _invenInfo.SyncClouadData(parts[2]);
        _teamInfo.SyncClouadData(parts[3]);
        _questInfo.SyncClouadData(parts[4]);
        _commanderInfo.SyncClouadData(parts[5]);
        _relicInfo.SyncClouadData(parts[6]);
        _etcInfo.SyncClouadData(parts[7]);
        _exploreInfo.SyncClouadData(parts[8]);
        // Strings with 9 or 10 parts are also accepted: 10 parts restores emblems, 11 also
        // restores dungeon enemies, and absent sections keep their current in-memory data. Fewer
        // than 9 parts throws at the indexing above.
        int partCount = parts.Length;
        if (11 == partCount || 10 == partCount)
        {
            _emblemInfo.SyncClouadData(parts[9]);
        }
        if (11 == partCount)
        {
            _dungeonEnemyInfo.SyncClouadData(parts[10]);
        }
        // Writes the merged result to local storage right away.
        SaveData();
    }

    /// <summary>
    /// Remembers the previous battle type before switching. Special dungeons use Dungeon3Battle and
    /// enter the dungeon-enemy section; normal ones use Dungeon.
    /// </summary>
    public void SetDungeonInfo(int dungeonId)
    {
        _prevBattleType = _battleType;
        _dungeonId = dungeonId;
        if (dungeonId != ConstHelper.kInvalidValue)
        {
            Res.Dungeon data = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(_dungeonId);
            if (!data._isSpecial)
            {
                _battleType = BattleType.Dungeon;
            }
            else
            {
                _battleType = BattleType.Dungeon3Battle;
                dungeonEnemyInfo.EnterDungeon();
            }
        }
        else
        {
            _battleType = BattleType.Stage;
        }
    }

    /// <summary>
    /// Base gold scales with the current stage index: 5 per stage for enemy kills, 1 per stage for
    /// steal and background, and 0 for any other type. Example: stage 40 yields 200 for a kill.
    /// </summary>
    public long GetCommanderOrigGold(CommanderFunctionType type)
    {
        long origGold = 0L;
        switch (type)
        {
            case CommanderFunctionType.GoldEnemyKill:
                origGold = stageInfo.stageData._currStageIndex * 5;
                break;
            case CommanderFunctionType.GoldSteal:
                origGold = stageInfo.stageData._currStageIndex;
                break;
            case CommanderFunctionType.GoldBackground:
                origGold = stageInfo.stageData._currStageIndex;
                break;
        }
        return origGold;
    }

    /// <summary>
    /// Adds the commander's per-level value to the base, then adds MathFunc.GetValuePercent of that
    /// sum for the combined relic and transmigration percent. Example: stage 40, _value 10 and
    /// level 3 give 200 + 30 = 230 before the bonus.
    /// </summary>
    public long GetGoldByEnemyKill()
    {
        int lv = commanderInfo.GetLv(2);
        Res.Commander data = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(2);
        long commanderOrigGold = GetCommanderOrigGold(data._functionType);
        commanderOrigGold += data._value * (long)lv;
        int goldPercent = relicInfo.GetAccumValue(RelicType.EnemyKillGold);
        goldPercent += stageInfo.GetTransmigrationGoldPercent();
        long valuePercent = MathFunc.GetValuePercent(commanderOrigGold, goldPercent);
        return commanderOrigGold + valuePercent;
    }

    /// <summary>
    /// Same scheme as kill gold, but with commander 1 and the touch relic.
    /// </summary>
    public long GetGoldByTouch()
    {
        int lv = commanderInfo.GetLv(1);
        Res.Commander data = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(1);
        long commanderOrigGold = GetCommanderOrigGold(data._functionType) + data._value * (long)lv;
        int goldPercent = relicInfo.GetAccumValue(RelicType.TouchGold);
        goldPercent += stageInfo.GetTransmigrationGoldPercent();
        long valuePercent = MathFunc.GetValuePercent(commanderOrigGold, goldPercent);
        return commanderOrigGold + valuePercent;
    }

    public long GetGoldByBackground()
    {
        int lv = commanderInfo.GetLv(3);
        Res.Commander data = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(3);
        long commanderOrigGold = GetCommanderOrigGold(data._functionType) + data._value * (long)lv;
        // The background bonus percent comes from the commander section rather than from relics.
        int goldPercent = commanderInfo.GetGoldPercentValue(CommanderFunctionType.GoldBackground);
        goldPercent += stageInfo.GetTransmigrationGoldPercent();
        long valuePercent = MathFunc.GetValuePercent(commanderOrigGold, goldPercent);
        return commanderOrigGold + valuePercent;
    }

    /// <summary>
    /// Reward points equal how far the best cleared stage exceeds _transmigrationMaxStage, floored
    /// at 0; for example 120 against 100 gives 20 critical points. Team reset, stage reset and a
    /// full save follow.
    /// </summary>
    public void Transmigration()
    {
        int rewardPoint = stageInfo.stageData._maxClearStageIndex - stageInfo.stageData._transmigrationMaxStage;
        if (rewardPoint < 0)
        {
            rewardPoint = 0;
        }
        invenInfo.AddItem(ItemIndex.CriticalPoint, rewardPoint, UsePointType.Transmigration);
        teamInfo.Transmigration();
        _prevBattleType = BattleType.Stage;
        stageInfo.ResetStage();
        SaveData();
    }

    /// <summary>
    /// Grants shop costume pieces up to what the costume still needs. The surplus, or the whole
    /// amount if the costume is already at max level, becomes generic CostumePiece items, and a
    /// popup reports the converted count.
    /// </summary>
    public void AddCostumePieceByShop(int charId, int costumeId, int count)
    {
        CharacterData characterData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
        Res.Costume data = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(costumeId);
        bool converted = false;
        int convertCount = 0;
        CostumeData costume = characterData.GetCostume(costumeId);
        if (characterData.HasCostume(costumeId) && costume._lv >= data._maxLv)
        {
            converted = true;
            convertCount = count;
            invenInfo.AddItem(ItemIndex.CostumePiece, count, UsePointType.Shop);
        }
        else
        {
            // An owned costume needs what its RemainCount reports for the piece count; an unowned
            // one needs the full piece count.
            int needCount = data.PieceCount;
            if (costume != null)
            {
                needCount = costume.RemainCount(needCount);
            }
            int costumePieceCount = characterData.GetCostumePieceCount(costumeId);
            // Example: needing 10, holding 7 and buying 5 gives 3 to the costume and converts 2. A
            // total exactly equal to the need converts nothing.
            if (costumePieceCount + count > needCount)
            {
                converted = true;
                int addCount = needCount - costumePieceCount;
                convertCount = count - addCount;
                teamInfo.AddCostumePiece(charId, costumeId, addCount);
                invenInfo.AddItem(ItemIndex.CostumePiece, convertCount, UsePointType.Shop);
            }
            else
            {
                teamInfo.AddCostumePiece(charId, costumeId, count);
            }
        }
        if (converted)
        {
            string capt = string.Format(ResourceMgr.GetCapt("costume_convert_allround_piece"), ResourceMgr.GetCapt(data._nameCaptId), convertCount);
            MsgPopupData param = new MsgPopupData(capt, false, false);
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, param, null);
        }
    }
}
