/*
 * Shows one owned emblem with its stats and owned count and, when the emblem has a next tier, a
 * preview of that tier with the gold and two-copy condition needed to compose it. Show stores the
 * popup data, SetupDialog sets the fixed captions and calls Refresh, and every later change goes
 * back through Refresh, which rereads the emblem tables and the player's emblem and gold state.
 * Composing spends the copies and gold, redraws, plays a success tween and switches the result to
 * OK. Equip hands the same emblem id to the character selection popup and closes this one.
 */
using UnityEngine;

/// <summary>
/// 엠블렘 합성 팝업
/// </summary>
public class EmblemComposePopup : Popup
{
    #region UI
    public UILabel _nameLb;
    public UILabel _descLb;
    public UILabel _countLb;
    public UILabel _equipBtLb;

    public UILabel _composeNameLb;
    public UILabel _composeDescLb;
    public UILabel _composeBtLb;
    public UILabel _composeGoldLb;
    public UILabel _composeEmblemCountLb;
    public UILabel _successLb;
    public UILabel _closeBtLb;

    public UISprite _iconSp;
    public UISprite _frameSp;
    public UISprite _composeIconSp;
    public UISprite _composeFrameSp;

    public UIButton _composeBt;
    public GameObject _composeEmblemUi;

    public TweenPosition _successTw;
    #endregion

    private EmblemComposePopupData _popupData;
    /// <summary>
    /// Result reported on every close path. It starts as kCancel and becomes kOk after the first
    /// compose, so the opener can tell that emblem or gold data changed.
    /// </summary>
    private BtResultType _btResultType = BtResultType.kCancel;

    private void Awake()
    {
    }

    /// <summary>
    /// 팝업 보여주기 시작
    /// </summary>
    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, System.Object> finishCb = null, System.Action<BtResultType, System.Object> closeFinishCb = null)
    {
        // Kept for Refresh and the button handlers, which all look the emblem up by
        // _popupData._emblemId.
        _popupData = popupData as EmblemComposePopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    /// <summary>
    /// 팝업 다이얼로그 셋업
    /// </summary>
    protected override void SetupDialog()
    {
        base.SetupDialog();

        _closeBtLb.text = ResourceMgr.GetCapt("close");
        _composeBtLb.text = ResourceMgr.GetCapt("compose");
        _successLb.text = ResourceMgr.GetCapt("compose_success");
        _equipBtLb.text = ResourceMgr.GetCapt("equip");

        Refresh();
    }

    private void Refresh()
    {
        // Hidden first so a redraw never leaves the success label showing; for this reason
        // OnClickComposeBt shows the label only after its own call to Refresh.
        NGUITools.SetActiveSelf(_successLb.gameObject, false);

        var emblemRes = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_popupData._emblemId);
        _frameSp.spriteName = emblemRes._frameSpName;
        _iconSp.spriteName = emblemRes._iconSpName;
        _nameLb.text = string.Format(ResourceMgr.GetCapt("emblem_name"), emblemRes._lv, ResourceMgr.GetCapt(emblemRes._elementCaptId));
        // Builds a comma-separated stat list by pairing _statIndies and _stats by position. For
        // example, two stats of 10 and 5 give "X+10, Y+5", with X and Y as the abbreviations.
        // _stats must have at least as many entries as _statIndies.
        string val = string.Empty;
        for (int index = 0; index < emblemRes._statIndies.Count; ++index)
        {
            if (index != 0)
            {
                val += ", ";
            }
            val += string.Format("{0}+{1}", CommonUtil.GetStatusAbbreviation(emblemRes._statIndies[index]), emblemRes._stats[index]);
        }
        _descLb.text = ResourceMgr.GetCapt("emblem_effect") + string.Format(ResourceMgr.GetCapt("emblem_desc"), val);

        var emblemData = DontDestroySingleton<GameMgr>.Instance.gameInfo.emblemInfo.GetEmblemData(_popupData._emblemId);
        _countLb.text = ResourceMgr.GetCapt("quantity_num") + string.Format(ConstHelper.kCountValue, emblemData._cnt);

        // The preview exists only when the emblem has a next tier; otherwise the whole compose
        // section is hidden instead.
        if (emblemRes._nextIdx != ConstHelper.kInvalidValue)
        {
            var nextEmblemRes = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(emblemRes._nextIdx);
            _composeFrameSp.spriteName = nextEmblemRes._frameSpName;
            _composeIconSp.spriteName = nextEmblemRes._iconSpName;
            _composeNameLb.text = ResourceMgr.GetCapt("emblem_compose_info") + string.Format(ResourceMgr.GetCapt("emblem_name"), nextEmblemRes._lv, ResourceMgr.GetCapt(nextEmblemRes._elementCaptId));
            string nextVal = string.Empty;
            for (int index = 0; index < nextEmblemRes._statIndies.Count; ++index)
            {
                if (index != 0)
                {
                    nextVal += ", ";
                }
                nextVal += string.Format("{0}+{1}", CommonUtil.GetStatusAbbreviation(nextEmblemRes._statIndies[index]), nextEmblemRes._stats[index]);
            }
            _composeDescLb.text = ResourceMgr.GetCapt("emblem_effect") + string.Format(ResourceMgr.GetCapt("emblem_desc"), nextVal);
            // The condition is always two copies of the current emblem, and it reuses the name
            // text already built into _nameLb.
            _composeEmblemCountLb.text = ResourceMgr.GetCapt("emblem_compose_condition") + _nameLb.text + string.Format(ConstHelper.kCountValue, 2);
            _composeGoldLb.text = MathFunc.CalcNumber(nextEmblemRes._upgradeGold);
            
            // Compose is enabled only when the player holds the next tier's _upgradeGold and at
            // least two copies. For example, a count of 1 disables it whatever the gold.
            if (DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(ItemIndex.Gold, nextEmblemRes._upgradeGold) &&
                emblemData._cnt >= 2)
            {
                _composeBt.isEnabled = true;
            }
            else
            {
                _composeBt.isEnabled = false;
            }
        }
        else
        {
            NGUITools.SetActiveSelf(_composeEmblemUi, false);
        }
    }

    /// <summary>
    /// Hides the label again once the success tween that OnClickComposeBt started has finished.
    /// </summary>
    public void OnFinishedSuccessTw()
    {
        NGUITools.SetActiveSelf(_successLb.gameObject, false);
    }

    /// <summary>
    /// Equip 버튼 클릭
    /// </summary>
    public void OnClickEquipBt()
    {
        SoundMgr.PlayClickSound();

        var emblemSelectData = new EmblemSelectCharacterPopupData(_popupData._emblemId);
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.EmblemSelectCharacterPopup, PopupBtType.kOk, emblemSelectData, null);

        // Closes with the current result, so a compose done before equipping is still reported as
        // kOk.
        ProcHide(_btResultType, null);
    }

    /// <summary>
    /// Compose 
    /// </summary>
    public void OnClickComposeBt()
    {
        SoundMgr.PlayClickSound();

        // The gold spent is the next tier's _upgradeGold, the same figure that Refresh showed and
        // checked.
        var emblemRes = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_popupData._emblemId);
        var nextEmblemRes = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(emblemRes._nextIdx);
        // Spends the emblems first and then the gold. The Refresh call below rereads both, so the
        // button disables itself when fewer than two copies or too little gold remain.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.emblemInfo.ComposeEmblem(_popupData._emblemId);
        DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(ItemIndex.Gold, nextEmblemRes._upgradeGold);

        Refresh();

        _btResultType = BtResultType.kOk;

        // Rewinding before playing lets the tween restart on repeated composes;
        // OnFinishedSuccessTw hides the label when the tween ends.
        _successTw.ResetToBeginning();
        NGUITools.SetActiveSelf(_successLb.gameObject, true);
        _successTw.PlayForward();
    }

    /// <summary>
    /// Close 버튼 클릭
    /// </summary>
    public void OnClickCloseBt()
    {
        SoundMgr.PlayClickSound();

        ProcHide(_btResultType, null);
    }

    /// <summary>
    /// 백버튼 클릭
    /// </summary>
    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();

        ProcHide(_btResultType, null);
    }
}
