/*
 * Fills an account-summary popup with the player's accumulated bonuses and closes it from either
 * back action. SetupDialog overrides the Popup base. It reads the transmigration count, relic
 * totals and one commander gold value from GameMgr's game info, formats each with a localized
 * caption, and joins the results into one description label. The coupon button is hidden for the
 * Kr language; otherwise it opens the coupon screen through GameMgr. Both back paths end in
 * ProcHide with kCancel and no data.
 */
using System;
using UnityEngine;

public class AccountInfoPopup : Popup
{
    public UILabel _okBtLb;
    public UILabel _nameLb;
    public UILabel _descLb;
    public UILabel _couponBtLb;
    public GameObject _couponBt;

    private void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb)
    {
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();
        
        _nameLb.text = ResourceMgr.GetCapt("option_account_info");
        // For every language except Kr, the coupon button only gets its caption. For Kr the whole
        // button object is switched off, so its click handler is not offered there.
        if (GameMgr.Instance.langType != LangType.Kr)
            _couponBtLb.text = ResourceMgr.GetCapt("option_coupon");
        else
        {
            NGUITools.SetActiveSelf(_couponBt, false);
        }

        // Segments are appended in a fixed order and no separator is added here, so any line
        // breaks between entries must come from the caption formats themselves.
        string descTxt = string.Empty;

        // 환생 횟수
        descTxt += string.Format(ResourceMgr.GetCapt("transmigration_count"), GameMgr.Instance.gameInfo.stageInfo.stageData._transmigrationCnt);

        // 스텟 강화 적용
        int accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AllStat);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_all_stat"), accumValue);

        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.HpStat);
        // The five stat lines share one caption that takes the stat name first and the value
        // second. For example, an HpStat total of 30 formats as (caption, "Hp", 30).
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_stat"), "Hp", accumValue);

        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AtkStat);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_stat"), "Atk", accumValue);

        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.SpdStat);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_stat"), "Spd", accumValue);

        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.DefStat);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_stat"), "Def", accumValue);

        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.MdefStat);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_stat"), "Mdef", accumValue);

        // 적 처지 골드 획득
        int percent = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.EnemyKillGold) + GameMgr.Instance.gameInfo.stageInfo.GetTransmigrationGoldPercent();
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_kill_gold"), percent);

        // 동전 터치 골드 획득
        percent = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.TouchGold) + GameMgr.Instance.gameInfo.stageInfo.GetTransmigrationGoldPercent();
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_touch_gold"), percent);

        // 배경 획득 골드
        percent = GameMgr.Instance.gameInfo.commanderInfo.GetGoldPercentValue(CommanderFunctionType.GoldBackground) + GameMgr.Instance.gameInfo.stageInfo.GetTransmigrationGoldPercent();
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_back_gold"), percent);

        // 등급 업그레이드 아이템 획득 퍼센트
        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.GradeUpItem);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_grade_item"), accumValue);

        // 램프 획득 퍼센트
        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AbilityUpItem);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_ability_item"), accumValue);

        // 등급 업그레이드 아이템 DP 획득 퍼센트
        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.GradeUpItemExplore);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_grade_item_explore"), accumValue);

        // 램프 DP 획득 퍼센트
        accumValue = GameMgr.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AbilityUpItemExplore);
        descTxt += string.Format(ResourceMgr.GetCapt("option_account_info_ability_item_explore"), accumValue);

        _descLb.text = descTxt;
    }

    public void OnClickCouponBt()
    {
        SoundMgr.PlayClickSound();

        GameMgr.Instance.igawCtrl.ShowCoupon();
    }

    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();

        ProcHide(BtResultType.kCancel, null);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();

        // The hardware back path runs the base handler first, then closes exactly as the
        // back-arrow button does.
        ProcHide(BtResultType.kCancel, null);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
