/*
 * Keeps item counts and applies the game's rules when adding, spending or checking them. Gems are
 * split between free Gem and GemPaid entries that read as one total and are spent free-first; gold
 * reaching one quadrillion overflows into GoldBillion units and is borrowed back when spending;
 * other items are capped just below a quadrillion. Every add or use pushes a gold UI event unless
 * test mode is on, and gem changes save the whole game through the owner.
 */
using System;

public class InvenInfo
{
    private InvenData _invenData;
    private GameInfo _owner;
    /// <summary>
    /// Set by CreateMemberDataForTest; suppresses the UI events, which need the GameMgr singleton.
    /// </summary>
    private bool _testMode;

    public long consumedPaidGem
    {
        get
        {
            return _invenData._consumedPaidGem;
        }
    }

    public long consumedCostumePiece
    {
        get
        {
            return _invenData._consumedCostumePiece;
        }
    }

    public InvenInfo()
    {
    }

    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;
        LoadDataFromLocal();
    }

    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("inventory", _invenData);
    }

    public void LoadDataFromLocal()
    {
        _invenData = SaveMgr.LoadClassData<InvenData>("inventory");
        if (_invenData == null)
        {
            _invenData = new InvenData();
            // A fresh inventory already uses the long format, so the migration branch below never
            // runs for it.
            _invenData._intToLong = true;
            // Debug grants make AddItem skip the gem save, so no full save runs while later
            // sections in GameInfo.FirstSetting are still unloaded.
            AddItem(ItemIndex.Gold, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._initGold, UsePointType.Debug);
            AddItem(ItemIndex.Gem, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._initGem, UsePointType.Debug);
            AddItem(ItemIndex.RedGrade, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._initGradeUpItem, UsePointType.Debug);
            AddItem(ItemIndex.BlueGrade, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._initGradeUpItem, UsePointType.Debug);
            AddItem(ItemIndex.GreenGrade, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._initGradeUpItem, UsePointType.Debug);
            AddItem(ItemIndex.AbilityUp, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._initGradeUpItem, UsePointType.Debug);
            AddItem(ItemIndex.CostumePiece, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._initGradeUpItem, UsePointType.Debug);
        }
        else if (!_invenData._intToLong)
        {
            _invenData._intToLong = true;
            long itemNum = GetItemNum(ItemIndex.GoldBillion);
            long itemCount = itemNum * ConstHelper.kBillion;
            int idx = _invenData._itemList.FindIndex((ItemData inItemData) => inItemData._itemIndex == ItemIndex.GoldBillion);
            if (idx >= 0)
            {
                _invenData._itemList[idx]._num = 0L;
            }
            AddItem(ItemIndex.Gold, itemCount, UsePointType.Debug);
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_invenData);
    }

    public void SyncClouadData(string cloudData)
    {
        _invenData = PlayerPrefsSerializer.Decode<InvenData>(cloudData);
    }

    /// <summary>
    /// For Gem the result is free plus paid gems; GetItemNumOnly reads a single entry. Missing
    /// entries count as 0.
    /// </summary>
    public long GetItemNum(ItemIndex itemIndex)
    {
        ItemData itemData = _invenData.GetItemData(itemIndex);
        if (itemIndex == ItemIndex.Gem)
        {
            long totalNum = 0L;
            if (itemData != null)
            {
                totalNum = itemData._num;
            }
            ItemData paidData = _invenData.GetItemData(ItemIndex.GemPaid);
            if (paidData != null)
            {
                totalNum += paidData._num;
            }
            return totalNum;
        }
        if (itemData == null)
        {
            return 0L;
        }
        return itemData._num;
    }

    public long GetItemNumOnly(ItemIndex itemIndex)
    {
        ItemData itemData = _invenData.GetItemData(itemIndex);
        if (itemData == null)
        {
            return 0L;
        }
        return itemData._num;
    }

    public long AddItem(ItemIndex itemIndex, long num, UsePointType usePoint)
    {
        // Amounts above kLimitQuadrillion or below zero are reported with their raw value, while
        // the adjNum from AdjustLimitValue is what is actually added and returned.
        long adjNum = MathFunc.AdjustLimitValue(num);
        if (num > ConstHelper.kLimitQuadrillion || num < 0L)
        {
            UnityServiceCtrl.CustomItemLimitOverEvent(itemIndex, num, usePoint);
        }
        ulong newNum = 0uL;
        ItemData itemData = _invenData.GetItemData(itemIndex);
        if (itemData == null)
        {
            itemData = new ItemData();
            itemData._itemIndex = itemIndex;
            itemData._num = adjNum;
            newNum = (ulong)adjNum;
        }
        else
        {
            newNum = (ulong)(itemData._num + adjNum);
            itemData._num += adjNum;
        }
        if (itemIndex == ItemIndex.Gold && newNum >= (ulong)ConstHelper.kQuadrillion)
        {
            // Gold keeps only the remainder below kQuadrillion, and each whole kQuadrillion
            // becomes one GoldBillion through a recursive add. Example: a total of 2.3 times
            // kQuadrillion gives quadrillionCount 2, leaving 0.3 times kQuadrillion as gold.
            int quadrillionCount = (int)(newNum / (ulong)ConstHelper.kQuadrillion);
            for (int i = 0; i < quadrillionCount; i++)
            {
                itemData._num -= ConstHelper.kQuadrillion;
            }
            AddItem(ItemIndex.GoldBillion, quadrillionCount, usePoint);
        }
        else if (itemIndex != ItemIndex.Gold)
        {
            // Non-gold items are clamped to kQuadrillion - 1 with a popup; a warning popup appears
            // from 900,000,000,000,000 upward.
            if (newNum >= (ulong)ConstHelper.kQuadrillion)
            {
                itemData._num = ConstHelper.kQuadrillion - 1L;
                DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "item_count_max_over", null);
            }
            else if (newNum >= 900000000000000uL)
            {
                DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "item_count_max_over_soon", null);
            }
        }
        _invenData.AddItem(itemData);
        if (!_testMode)
        {
            DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateGoldUiEvt, 0L, 0L));
        }
        // Debug grants return before the gem save, so setup and migration stay local.
        if (usePoint == UsePointType.Debug)
        {
            return adjNum;
        }
        if (itemIndex == ItemIndex.Gem)
        {
            _owner.SaveData();
        }
        return adjNum;
    }

    /// <summary>
    /// Subtracts from the entry and then settles results at or below zero: gold borrows from
    /// GoldBillion, gems take the shortfall from GemPaid, and other items are removed. No balance
    /// check happens here, so callers use IsHaveItem first.
    /// </summary>
    public void UseItem(ItemIndex itemIndex, long num)
    {
        long adjNum = MathFunc.AdjustLimitValue(num);

        ItemData itemData = _invenData.GetItemData(itemIndex);
        if (itemData == null)
        {
            // With no free gem entry at all, the whole amount comes from paid gems if there are
            // enough; otherwise nothing changes and only a log line is written.
            if (itemIndex == ItemIndex.Gem && GetItemNum(ItemIndex.GemPaid) >= adjNum)
            {
                UseGemPaid(adjNum);
            }
            else
            {
                UnityEngine.Debug.Log(string.Format("없는 아이템을 사용합니다. {0}", itemIndex));
            }
            return;
        }
        itemData._num -= adjNum;
        long remainNum = itemData._num;
        if (remainNum <= 0L)
        {
            // Negative gold borrows one GoldBillion unit, or two when the deficit exceeds
            // kQuadrillion, adding the matching amount back. Example: 100 gold spending 150 leaves
            // -50, which becomes kQuadrillion - 50 and uses one GoldBillion.
            if (itemIndex == ItemIndex.Gold && remainNum < 0L && GetItemNum(ItemIndex.GoldBillion) > 0L)
            {
                if (remainNum < -ConstHelper.kQuadrillion)
                {
                    itemData._num = ConstHelper.kLimitQuadrillion + itemData._num;
                    _invenData.AddItem(itemData);
                    UseItem(ItemIndex.GoldBillion, 2L);
                }
                else
                {
                    itemData._num = ConstHelper.kQuadrillion + itemData._num;
                    _invenData.AddItem(itemData);
                    UseItem(ItemIndex.GoldBillion, 1L);
                }
            }
            else
            {
                // An entry at or below zero is dropped, so a later GetItemNum returns 0 for it.
                _invenData.DeleteItem(itemData);
            }
            // Example: 30 free gems paying 50 leaves -20, so the free entry is deleted and 20 are
            // taken from GemPaid.
            if (itemIndex == ItemIndex.Gem && remainNum < 0L)
            {
                UseGemPaid(Math.Abs(remainNum));
            }
        }
        else
        {
            _invenData.AddItem(itemData);
        }
        if (itemIndex == ItemIndex.CostumePiece)
        {
            // Counts the requested amount as consumed, whichever path the deduction took.
            _invenData._consumedCostumePiece += adjNum;
        }
        if (!_testMode)
        {
            DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateGoldUiEvt, 0L, 0L));
        }
        if (itemIndex == ItemIndex.Gem)
        {
            _owner.SaveData();
        }
    }

    /// <summary>
    /// Amounts outside 0..kLimitQuadrillion are refused. For gold short of the amount, any
    /// GoldBillion unit counts as cover, except that a shortfall above kQuadrillion with only one
    /// unit fails. Gem checks include paid gems through GetItemNum.
    /// </summary>
    public bool IsHaveItem(ItemIndex itemIndex, long num)
    {
        if (num > ConstHelper.kLimitQuadrillion || num < 0L)
        {
            return false;
        }
        long itemNum = GetItemNum(itemIndex);
        if (itemNum < num)
        {
            if (itemIndex == ItemIndex.Gold && GetItemNum(ItemIndex.GoldBillion) > 0L)
            {
                long shortNum = num - itemNum;
                long goldBillionNum = GetItemNum(ItemIndex.GoldBillion);
                if (shortNum > ConstHelper.kQuadrillion && goldBillionNum == 1L)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public void CreateMemberDataForTest()
    {
        _testMode = true;
        _invenData = new InvenData();
    }

    /// <summary>
    /// Spends paid gems and adds the amount to the consumed-paid total; does nothing when the paid
    /// balance is 0 or less.
    /// </summary>
    private void UseGemPaid(long num)
    {
        long itemNum = GetItemNum(ItemIndex.GemPaid);
        if (itemNum <= 0L)
        {
            return;
        }
        UseItem(ItemIndex.GemPaid, num);
        _invenData._consumedPaidGem += num;
    }
}
