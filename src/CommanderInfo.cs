/*
 * Manages owned commanders. It persists CommanderData locally or through cloud text, and
 * precomputes two lookup tables from it: per-element stat bonuses and per-gold-function
 * percentages. PreProcData rebuilds these tables after the first load, every cloud sync and every
 * level change. It also pays background gold: Update grants one payout each time the in-app timer
 * reaches the configured interval. OnApplicationFocus turns the time elapsed since the stored
 * receive time into whole payouts and carries the remainder into the timer. FirstSetting must run
 * first, because it stores the owner used for gold and inventory calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class CommanderInfo
{
    CommanderData _commanderData;
    GameInfo _owner;

    /// <summary>
    /// Seconds accumulated toward the next in-app payout; OnApplicationFocus reseeds it from the
    /// elapsed time.
    /// </summary>
    float _accumSec;
    /// <summary>
    /// Per element, a six-slot list indexed by StatusIndex that holds summed stat bonuses; filled
    /// only by PreProcData.
    /// </summary>
    Dictionary<ElementType, List<int>> _accumStatTbl = new Dictionary<ElementType, List<int>>();
    /// <summary>
    /// Summed gold percentage per gold function type; filled only by PreProcData.
    /// </summary>
    Dictionary<CommanderFunctionType, int> _accumGoldPercentTbl = new Dictionary<CommanderFunctionType, int>();

    #region FirstSetting
    public CommanderInfo()
    {
    }

    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;

        LoadDataFromLocal();
        PreProcData();
    }
    #endregion

    #region Manage
    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("commander", _commanderData);
    }

    public void LoadDataFromLocal()
    {
        _commanderData = SaveMgr.LoadClassData<CommanderData>("commander");
        if (_commanderData == null)
        {
            _commanderData = new CommanderData();
            // A first-time player starts with commanders 3 and 4 at level 1, and the receive clock
            // starts now; nothing is saved at this point.
            _commanderData.AddData(3);
            _commanderData.AddData(4);
            _commanderData._receivedTime = CommonUtil.GetUtcNow();
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_commanderData);
    }

    public void SyncClouadData(string cloudData)
    {
        _commanderData = PlayerPrefsSerializer.Decode<CommanderData>(cloudData);
        // The decoded data replaces the current one, so the derived tables must be rebuilt from
        // it.
        PreProcData();
    }

    public void Update()
    {
        // No payouts while nothing is loaded or while the pregame scene is active.
        if (_commanderData == null || SceneManager.GetActiveScene().name == ConstHelper.kPregameScene)
        {
            return;
        }

        // The check runs before this frame's delta is added, and resetting to zero drops any
        // overshoot past the interval.
        if (_accumSec >= ConstHelper.kCommanderGoldBackgroundSec)
        {
            _accumSec = 0f;

            // Stamping the receive time keeps OnApplicationFocus from paying again for the
            // interval just paid here.
            _commanderData._receivedTime = CommonUtil.GetUtcNow();
            
            long goldCnt = _owner.GetGoldByBackground();
            // AddItem's return value replaces goldCnt and is the amount shown in the floating
            // label.
            goldCnt = _owner.invenInfo.AddItem(ItemIndex.Gold, goldCnt, UsePointType.CommanderGoldBackgroundAppOn);
            string effMsg = string.Format("{0} {1}", MathFunc.CalcNumber(goldCnt), ResourceMgr.GetCapt("gold_background"));
            CommonUtil.AddDamageLabelEffect(ConstHelper.kGoldUiPfName, effMsg);
        }

        _accumSec += Time.deltaTime;
        return;
    }

    public void OnApplicationFocus()
    {
        // Without a stored receive time there is no elapsed span to pay for.
        if (_commanderData == null || string.IsNullOrEmpty(_commanderData._receivedTime) == true)
        {
            return;
        }

        // The stored string is parsed and converted to UTC before subtracting; the cast below
        // truncates fractional seconds.
        DateTime oldTime = DateTime.Parse(_commanderData._receivedTime).ToUniversalTime();
        DateTime nowTime = DateTime.UtcNow;
        TimeSpan dast = nowTime - oldTime;
        int passSec = (int)dast.TotalSeconds;
        if (passSec >= ConstHelper.kCommanderGoldBackgroundSec)
        {
            // Example: with a 600-second interval and 1,500 seconds away, cntOfItemTime is 2 and
            // remainAccumSec is 300.
            int cntOfItemTime = passSec / ConstHelper.kCommanderGoldBackgroundSec;
            int remainAccumSec = passSec % ConstHelper.kCommanderGoldBackgroundSec;
            _accumSec = remainAccumSec;
            // The new receive time is backdated by the remainder, so those leftover seconds count
            // toward the next payout instead of being lost.
            nowTime = nowTime.AddSeconds(-_accumSec);
            _commanderData._receivedTime = nowTime.ToString("yyyy/MM/dd HH:mm:ssZ");

            long goldCnt = _owner.GetGoldByBackground() * cntOfItemTime;
            goldCnt = _owner.invenInfo.AddItem(ItemIndex.Gold, goldCnt, UsePointType.CommanderGoldBackgroundAppOff);
            string msg = string.Format(ResourceMgr.GetCapt("confirm_gold_background"), MathFunc.CalcNumber(goldCnt));

            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, new MsgPopupData(msg));
        }
        else
        {
            // A shorter absence only seeds the timer with the elapsed seconds; the receive time
            // stays unchanged.
            _accumSec = passSec;
        }
    }
    #endregion

    #region Lv
    public int GetLv(int commanderId)
    {
        CommanderLvData targetData = _commanderData.GetData(commanderId);
        if (targetData == null)
        {
            // Unowned commanders read as level 0.
            return 0;
        }

        return targetData._lv;
    }

    public void LvUp(int commanderId, ItemIndex itemIndex, long price)
    {
        CommanderLvData targetData = _commanderData.GetData(commanderId);
        // Buying an unowned commander adds it at level 1; otherwise its level rises by one.
        if (targetData == null)
        {
            _commanderData.AddData(commanderId);
        }
        else
        {
            _commanderData.LvUp(commanderId);
        }

        // The price is spent after the level change, then the tables are rebuilt so the new level
        // takes effect immediately; no save happens here.
        _owner.invenInfo.UseItem(itemIndex, price);
        PreProcData();
    }
    #endregion

    #region Access Value
    public int GetStatusValue(StatusIndex statIndex, ElementType elementType)
    {
        if (_accumStatTbl.ContainsKey(elementType) == true)
        {
            List<int> statValueList = _accumStatTbl[elementType];
            // The list is indexed by the StatusIndex value; elements with no stat commanders
            // return 0.
            return statValueList[(int)statIndex];
        }

        return 0;
    }

    public int GetGoldPercentValue(CommanderFunctionType type)
    {
        if (_accumGoldPercentTbl.ContainsKey(type) == true)
        {
            return _accumGoldPercentTbl[type];
        }

        return 0;
    }
    #endregion

    #region Help
    /// <summary>
    /// Rebuilds both tables from scratch. A stat commander adds its value plus its level to one
    /// stat of its element, so value 5 at level 3 adds 8. Independently, any commander with a gold
    /// function type adds its value times its level, so value 5 at level 3 adds 15. Commanders
    /// sharing an element or gold type accumulate.
    /// </summary>
    void PreProcData()
    {
        _accumGoldPercentTbl.Clear();
        _accumStatTbl.Clear();

        List<CommanderLvData> commanderLvList = _commanderData._commanderLvList;
        for (int i = 0; i < commanderLvList.Count; ++i)
        {
            CommanderLvData data = commanderLvList[i];
            Res.Commander commanderData = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(data._commanderId);

            if (commanderData._functionType == CommanderFunctionType.IncreaseStatus)
            {
                List<int> statValueList = null;
                // A new element gets a zeroed list that is registered only after its first
                // addition.
                if (_accumStatTbl.ContainsKey(commanderData._elementType) == false)
                {
                    statValueList = new List<int>();
                    InitStatValueList(statValueList);
                }
                else
                {
                    statValueList = _accumStatTbl[commanderData._elementType];
                }
                int totalValue = commanderData._value + data._lv;
                statValueList[(int)commanderData._statIndex] += totalValue;
                if (_accumStatTbl.ContainsKey(commanderData._elementType) != true)
                {
                    _accumStatTbl.Add(commanderData._elementType, statValueList);
                }
            }

            if (commanderData._goldFuncType != CommanderFunctionType.None)
            {
                int totalValue = commanderData._value * data._lv;
                if (_accumGoldPercentTbl.ContainsKey(commanderData._goldFuncType) == true)
                {
                    _accumGoldPercentTbl[commanderData._goldFuncType] += totalValue;
                }
                else
                {
                    _accumGoldPercentTbl.Add(commanderData._goldFuncType, totalValue);
                }
            }
        }
    }

    void InitStatValueList(List<int> statValueList)
    {
        // The size is fixed at six, so any StatusIndex used as an index must be below six.
        int statCount = 6;
        for (int i = 0; i < statCount; ++i)
        {
            statValueList.Add(0);
        }
    }
    #endregion
}
