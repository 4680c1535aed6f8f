using System;

/// <summary>
/// Root of all player state; owns each part and fixes their load, save and cloud order.
/// </summary>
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
    private int _dungeonId = ConstHelper.kInvalidValue;

    public bool autoTouch
    {
        get
        {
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
    /// Load order matters: EtcInfo reads stageInfo in tutorials, and ExploreInfo charges through
    /// invenInfo.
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
    /// Saves everything whenever the app loses focus.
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
    /// Joins the eleven parts with ';' in a fixed order that SyncClouadData splits by index, so new
    /// parts go at the end.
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

    /// <summary>
    /// Older backups may hold 9 or 10 parts; missing emblem or dungeon parts keep their local data.
    /// Saves locally after syncing.
    /// </summary>
    public void SyncClouadData(string cloudData)
    {
        string[] array = cloudData.Split(new char[]
        {
            ';'
        });
        _accountInfo.SyncClouadData(array[0]);
        _stageInfo.SyncClouadData(array[1]);
        _invenInfo.SyncClouadData(array[2]);
        _teamInfo.SyncClouadData(array[3]);
        _questInfo.SyncClouadData(array[4]);
        _commanderInfo.SyncClouadData(array[5]);
        _relicInfo.SyncClouadData(array[6]);
        _etcInfo.SyncClouadData(array[7]);
        _exploreInfo.SyncClouadData(array[8]);
        int num = array.Length;
        if (11 == num || 10 == num)
        {
            _emblemInfo.SyncClouadData(array[9]);
        }
        if (11 == num)
        {
            _dungeonEnemyInfo.SyncClouadData(array[10]);
        }
        SaveData();
    }

    /// <summary>
    /// Remembers the previous battle type; kInvalidValue returns to stage play, a special dungeon
    /// also enters the enemy state.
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
    /// Base gold scales with the current stage, e.g. stage 20 gives 100 for enemy kill and 20 for
    /// the other two.
    /// </summary>
    public long GetCommanderOrigGold(CommanderFunctionType type)
    {
        long num = 0L;
        switch (type)
        {
            case CommanderFunctionType.GoldEnemyKill:
                num = (long)(stageInfo.stageData._currStageIndex * 5);
                break;
            case CommanderFunctionType.GoldSteal:
                num = (long)stageInfo.stageData._currStageIndex;
                break;
            case CommanderFunctionType.GoldBackground:
                num = (long)stageInfo.stageData._currStageIndex;
                break;
        }
        return num;
    }

    /// <summary>
    /// Base plus commander value times level, then raised by relic and rebirth percents.
    /// </summary>
    public long GetGoldByEnemyKill()
    {
        int lv = commanderInfo.GetLv(2);
        Res.Commander data = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(2);
        long commanderOrigGold = GetCommanderOrigGold(data._functionType);
        commanderOrigGold += data._value * (long)lv;
        int num = relicInfo.GetAccumValue(RelicType.EnemyKillGold);
        num += stageInfo.GetTransmigrationGoldPercent();
        long valuePercent = MathFunc.GetValuePercent(commanderOrigGold, num);
        return commanderOrigGold + valuePercent;
    }

    public long GetGoldByTouch()
    {
        int lv = commanderInfo.GetLv(1);
        Res.Commander data = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(1);
        long num = GetCommanderOrigGold(data._functionType) + data._value * (long)lv;
        int num2 = relicInfo.GetAccumValue(RelicType.TouchGold);
        num2 += stageInfo.GetTransmigrationGoldPercent();
        long valuePercent = MathFunc.GetValuePercent(num, num2);
        return num + valuePercent;
    }

    public long GetGoldByBackground()
    {
        int lv = commanderInfo.GetLv(3);
        Res.Commander data = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(3);
        long num = GetCommanderOrigGold(data._functionType) + data._value * (long)lv;
        int num2 = commanderInfo.GetGoldPercentValue(CommanderFunctionType.GoldBackground);
        num2 += stageInfo.GetTransmigrationGoldPercent();
        long valuePercent = MathFunc.GetValuePercent(num, num2);
        return num + valuePercent;
    }

    /// <summary>
    /// Rebirth reward is stages cleared beyond the previous rebirth mark, never negative; e.g. 120
    /// against 100 gives 20 points.
    /// </summary>
    public void Transmigration()
    {
        int num = stageInfo.stageData._maxClearStageIndex - stageInfo.stageData._transmigrationMaxStage;
        if (num < 0)
        {
            num = 0;
        }
        invenInfo.AddItem(ItemIndex.CriticalPoint, num, UsePointType.Transmigration);
        teamInfo.Transmigration();
        _prevBattleType = BattleType.Stage;
        stageInfo.ResetStage();
        SaveData();
    }

    /// <summary>
    /// Pieces past what the costume still needs become all-round costume pieces; e.g. 10 bought
    /// with 7 needed adds 7 and converts 3.
    /// </summary>
    public void AddCostumePieceByShop(int charId, int costumeId, int count)
    {
        CharacterData characterData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
        Res.Costume data = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(costumeId);
        bool flag = false;
        int num = 0;
        CostumeData costume = characterData.GetCostume(costumeId);
        if (characterData.HasCostume(costumeId) && costume._lv >= data._maxLv)
        {
            flag = true;
            num = count;
            invenInfo.AddItem(ItemIndex.CostumePiece, count, UsePointType.Shop);
        }
        else
        {
            int num2 = data.PieceCount;
            if (costume != null)
            {
                num2 = costume.RemainCount(num2);
            }
            int costumePieceCount = characterData.GetCostumePieceCount(costumeId);
            if (costumePieceCount + count > num2)
            {
                flag = true;
                int num3 = num2 - costumePieceCount;
                num = count - num3;
                teamInfo.AddCostumePiece(charId, costumeId, num3);
                invenInfo.AddItem(ItemIndex.CostumePiece, num, UsePointType.Shop);
            }
            else
            {
                teamInfo.AddCostumePiece(charId, costumeId, count);
            }
        }
        if (flag)
        {
            string capt = string.Format(ResourceMgr.GetCapt("costume_convert_allround_piece"), ResourceMgr.GetCapt(data._nameCaptId), num);
            MsgPopupData param = new MsgPopupData(capt, false, false);
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, param, null);
        }
    }
}
