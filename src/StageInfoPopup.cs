/*
 * Popup that shows, for each enemy slot, the matching enemy's element icon, name, level, chosen
 * stats and ability names, read from the character manager's enemy list and the resource tables.
 * Slots without an enemy are hidden, and a help button opens a help popup on top.
 */
using System;
using UnityEngine;

public class StageInfoPopup : Popup
{
    #region Values
    [Serializable]
    public class EnemyInfo
    {
        public GameObject _slotUi;
        public UILabel[] _statLbs;
        public UILabel _nameLb;
        public UILabel _lvLb;
        public UILabel _abilityTitleLb;
        public UILabel _abilityListLb;
        public UISprite _elementSp;
    }
    
    public EnemyInfo[] _enemyInfo;
    /// <summary>
    /// Each entry picks the stat shown by the label at the same position in every slot's _statLbs.
    /// </summary>
    public StatusIndex[] _stats;
    
    public UILabel _titleLb;
    #endregion
    
    #region Methods
    private void Awake()
    {

    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt,
        PopupData popupData, System.Action<int, BtResultType, object> finishCb, System.Action<BtResultType, object> closeFinishCb)
    {
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        RefreshUi();
    }

    public void RefreshUi()
    {
        _titleLb.text = ResourceMgr.GetCapt("stage_info");

        for (int i = 0; i < _enemyInfo.Length; i++)
        {
            EnemyInfo ui = _enemyInfo[i];
            
            // Slot i reads enemy i, so the enemy list needs at least as many entries as there are
            // slots; a null entry hides the slot.
            Character enemyChar = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];
            if (enemyChar == null)
            {
                NGUITools.SetActiveSelf(ui._slotUi, false);
                continue;
            }
            
            Res.Character resCharacter =
                DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(enemyChar.charId);

            Res.Element resElement =
                DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(resCharacter._elementId);
            ui._elementSp.spriteName = resElement._elementSpName;
            ui._nameLb.text = ResourceMgr.GetCapt(resCharacter._nameCaptId);
            ui._lvLb.text = string.Format(ConstHelper.kLevelFormat, enemyChar.level);

            ui._abilityTitleLb.text = ResourceMgr.GetCapt("ability_title");
            for (int j = 0; j < _stats.Length; ++j)
            {
                // Values are read with SkillApplyPoint.kAlways and written as plain integers.
                int statusValue = enemyChar.GetStatusValue(_stats[j], SkillApplyPoint.kAlways);
                ui._statLbs[j].text = string.Format("{0}", statusValue);
            }
            
            string strAbility = string.Empty;
            for (int j = 0; j < enemyChar.abilitys.Count; j++)
            {
                Res.Ability resAbility = ResourceMgr.GetAbility(enemyChar.abilitys[j]._abilityId);
                // Each ability name ends in a newline, so two abilities give two lines; with no
                // abilities the string stays empty and the check below puts in the nothing
                // caption.
                strAbility += string.Format("{0}\n", ResourceMgr.GetCapt(resAbility._nameCaptId));
            }

            if (string.IsNullOrEmpty(strAbility))
            {
                strAbility = ResourceMgr.GetCapt("nothing");
            }

            ui._abilityListLb.text = strAbility;
        }
    }

    public void OnClickHelpBt()
    {
        SoundMgr.PlayClickSound();

        HelpPopupData popupData = new HelpPopupData("char_info");
        PopupManager popupMgr = DontDestroySingleton<PopupManager>.Instance;
        // Opened through the manager, which counts this popup as open, so the help popup gets a
        // higher base depth and sits above it.
        popupMgr.ShowPopup(PopupType.HelpPopup, PopupBtType.kOk, popupData);
    }
    
    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();
        // The back arrow reports kOk, while the Escape key reports kCancel.
        ProcHide(BtResultType.kOk);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        
        ProcHide(BtResultType.kCancel);
    }

    public override void Hide()
    {
        base.Hide();
    }
    #endregion
}
