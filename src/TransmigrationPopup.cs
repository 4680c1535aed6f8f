/*
 * Confirms a transmigration. SetupDialog fills captions with stage and gold figures from stage
 * data and settings, and totals the grade-up items from stage rewards up to the highest cleared
 * stage. Pressing reset when the current stage meets the minimum hides both buttons and spins the
 * panel with a tween that speeds up every half second. When the spin duration runs out the popup
 * closes with kOk, and back closes with kCancel only while the back button is visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransmigrationPopup : Popup
{
    public GameObject _okBt;
    public GameObject _backBt;
    public TweenRotation _panelTwRot;
    public UILabel _okBtLb;
    public UILabel _nameLb;
    public UILabel _descLb;
    public UILabel _currInfoLb;
    public UILabel _currGoldDescLb;
    public UILabel _currCountLb;
    public UILabel _currStageLb;
    public UILabel _nextInfoLb;
    public UILabel _nextGoldDescLb;
    public UILabel _nextCriticalPointLb;
    public UILabel[] _gradeUpItemCountLbs;
    /// <summary>
    /// Parallel to _gradeUpItemCountLbs: item i is counted into label i.
    /// </summary>
    public ItemIndex[] _gradeUpItems;

    /// <summary>
    /// Running totals keyed by the tracked items, seeded with zero in UpdateGradeItemUi.
    /// </summary>
    private Dictionary<ItemIndex, int> _accumGradeUpItemTbl = new Dictionary<ItemIndex, int>();
    /// <summary>
    /// Tween duration in seconds, cut by 0.2 on each tick of UpdateTwRotTime.
    /// </summary>
    private float _duraction = 1.0f;

    void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, object> finishCb, System.Action<BtResultType, object> closeFinishCb)
    {
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        int maxClearStageIndex = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.stageData._maxClearStageIndex;
        int transmigrationMaxStage = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.stageData._transmigrationMaxStage;
        // Stages cleared beyond the last transmigration's maximum, floored at 0. For example, 120
        // cleared with a maximum of 100 gives 20, which scales the next gold and critical figures.
        int afterMaxStage = maxClearStageIndex - transmigrationMaxStage;
        if (afterMaxStage < 0)
            afterMaxStage = 0;
        var transmigrationGoldPercent = DontDestroySingleton<ResourceMgr>.Instance.settingLoader._transmigrationGoldPercent;

        _nameLb.text = ResourceMgr.GetCapt("transmigration");
        _okBtLb.text = ResourceMgr.GetCapt("transmigration");
        _descLb.text = ResourceMgr.GetCapt("transmigration_desc");
        _nextInfoLb.text = ResourceMgr.GetCapt("transmigration_next");
        _currInfoLb.text = ResourceMgr.GetCapt("transmigration_curr");
        _currStageLb.text = string.Format(ResourceMgr.GetCapt("transmigration_stage"), DontDestroySingleton<ResourceMgr>.Instance.settingLoader._minTransmigrationStage, transmigrationMaxStage);
        _currCountLb.text = string.Format(ResourceMgr.GetCapt("transmigration_count"), DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.stageData._transmigrationCnt);
        // Gold captions scale a stage count by the settings percent: the current one uses the
        // stored maximum, the next one uses the stages gained since.
        _currGoldDescLb.text = string.Format(ResourceMgr.GetCapt("transmigration_gold_desc"), transmigrationMaxStage * transmigrationGoldPercent);
        _nextGoldDescLb.text = string.Format(ResourceMgr.GetCapt("transmigration_next_gold_desc"), afterMaxStage * transmigrationGoldPercent);
        _nextCriticalPointLb.text = string.Format(ResourceMgr.GetCapt("transmigration_next_critical_desc"), afterMaxStage);

        UpdateGradeItemUi(maxClearStageIndex);
    }

    private void UpdateGradeItemUi(int maxClearStageIndex)
    {
        for (int i = 0; i < _gradeUpItems.Length; ++i)
        {
            _accumGradeUpItemTbl.Add(_gradeUpItems[i], 0);
        }

        // Adds the rewards of each stage reward id up to the highest cleared stage. The break
        // assumes the ids are in ascending order.
        for (int i = 0; i < DontDestroySingleton<ResourceMgr>.Instance.stageRewardLoader._ids.Count; ++i)
        {
            int id = DontDestroySingleton<ResourceMgr>.Instance.stageRewardLoader._ids[i];
            if (maxClearStageIndex >= id)
            {
                Res.StageReward stageRewardData = DontDestroySingleton<ResourceMgr>.Instance.stageRewardLoader.GetData(id);
                AccumGradeUpItem(stageRewardData);
            }
            else
                break;
        }

        for (int i = 0; i < _gradeUpItems.Length; ++i)
        {
            _gradeUpItemCountLbs[i].text = string.Format(ConstHelper.kPlusValue, _accumGradeUpItemTbl[_gradeUpItems[i]]);
        }
    }

    private void AccumGradeUpItem(Res.StageReward resData)
    {
        for (int i = 0; i < resData._rewardItemIndices.Count; ++i)
        {
            var itemIdx = (ItemIndex)resData._rewardItemIndices[i];
            // Reward indices and counts are parallel lists, and each count is adjusted by
            // GetItemCountWithRelic before being added.
            var itemCnt = CommonUtil.GetItemCountWithRelic(itemIdx, resData._rewardItemCounts[i]);
            _accumGradeUpItemTbl[(ItemIndex)resData._rewardItemIndices[i]] += itemCnt;
        }
    }

    public void OnClickStageResetBt()
    {
        SoundMgr.PlayClickSound();

        int currStageIdx = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.stageData._currStageIndex;
        // Below the minimum transmigration stage the button does nothing.
        if (currStageIdx < DontDestroySingleton<ResourceMgr>.Instance.settingLoader._minTransmigrationStage)
            return;

        _panelTwRot.PlayForward();
        // Both buttons are hidden so the popup can't be closed during the spin.
        NGUITools.SetActiveSelf(_backBt, false);
        NGUITools.SetActiveSelf(_okBt, false);

        // The first tick comes after 0.5 seconds, then one every 0.5 seconds.
        InvokeRepeating("UpdateTwRotTime", 0.5f, 0.5f);
    }

    private void UpdateTwRotTime()
    {
        _duraction -= 0.2f;
        _panelTwRot.duration = _duraction;

        // As the duration shrinks the tween speeds up, and once it reaches zero or less the popup
        // closes with kOk.
        if (_duraction <= 0.0f)
            ProcHide(BtResultType.kOk);
    }

    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kCancel);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();

        // The back button is hidden during the spin, so the back key is ignored then.
        if (_backBt.activeSelf)
            ProcHide(BtResultType.kCancel);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
