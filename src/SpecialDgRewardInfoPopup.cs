/*
 * Popup that fills one reward row per win from the dungeon-continue record chosen by an
 * OnlyIdxPopupData id, showing emblem icons with counts and costume piece icons with a count.
 * DungeonWinRewardInfo holds the NGUI widgets of one row, and the row's position in
 * _rewardInfoDatas selects both its caption and its part of the record.
 */
using UnityEngine;

[System.Serializable]
public class DungeonWinRewardInfo
{
    public UILabel _titleLb;
    public UILabel _costumeCntLb;
    
    public UILabel[] _emblemCntLbs;
    public UISprite[] _emblemSps;
    public UISprite[] _costumeSps;
}

public class SpecialDgRewardInfoPopup : Popup
{
    #region Values
    public GameObject _okBt;
    public GameObject _backBt;
    public UILabel _titleLb;

    public DungeonWinRewardInfo[] _rewardInfoDatas;

    private OnlyIdxPopupData _popupData;
    #endregion
    
    #region Methods
    private void Awake()
    {

    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt,
        PopupData popupData, System.Action<int, BtResultType, object> finishCb, System.Action<BtResultType, object> closeFinishCb)
    {
        // Stored before base.Show because base.Show may run SetupDialog at once; data of any other
        // type leaves this null.
        _popupData = popupData as OnlyIdxPopupData;
        
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        _titleLb.text = ResourceMgr.GetCapt("reward_info");

        for (int rewardInfoIdx = 0; rewardInfoIdx < _rewardInfoDatas.Length; rewardInfoIdx++)
        {
            UpdateRewardUi(rewardInfoIdx);
        }
    }

    private void UpdateRewardUi(int index)
    {
        // Looked up once per row, so the same record is fetched again for every index.
        Res.DungeonContinue resDg =
            DontDestroySingleton<ResourceMgr>.Instance.dungeonContinueLoader.GetData(_popupData._id);

        DungeonWinRewardInfo rewardInfoData = _rewardInfoDatas[index];
        
        // Row 0 uses the caption win_reward_0, row 1 uses win_reward_1, and so on.
        rewardInfoData._titleLb.text = ResourceMgr.GetCapt(string.Format("win_reward_{0}", index));
        for (int j = 0; j < rewardInfoData._emblemSps.Length; j++)
        {
            // The record's emblem lists are indexed by row, and each sprite slot j reads the j-th
            // id, so a row's list needs at least as many ids as the row has sprites.
            var emblemIds = resDg._winRewardEmblems[index];

            // Each row shows its own win's emblem count, as Complete3BattleDungeon pays it.
            int emblemId = emblemIds[j];
            Res.Emblem emblemData = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(emblemId);
            rewardInfoData._emblemSps[j].spriteName = emblemData._iconSpName;
            rewardInfoData._emblemCntLbs[j].text = string.Format(ConstHelper.kPlusValue,
                    resDg._rewardEmblemCounts[index]);
        }
        
        for (int j = 0; j < rewardInfoData._costumeSps.Length; j++)
        {
            int costumeId = resDg._rewardCostumeIds[j];

            Res.Costume costumeData =
                DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(costumeId);
            rewardInfoData._costumeSps[j].spriteName = costumeData._pieceSpName;
        }
         
        rewardInfoData._costumeCntLb.text = string.Format(ConstHelper.kPlusValue,
            resDg._rewardCostumePieceCounts[index]);
    }
    
    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kCancel);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        // Escape closes only while the back button object is active; the arrow button closes in
        // every case.
        if (_backBt.activeSelf)
        {
            ProcHide(BtResultType.kCancel);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }
    #endregion
}
