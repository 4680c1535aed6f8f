/*
 * Shows one character's details in a four-tab popup: a shared header (icon, element, name, level,
 * stats, grade, emblem, item counts, critical values) and one tab panel at a time. Each tab
 * handler sets _curTabIdx, switches panels, then calls RefreshUi, which re-reads resource and team
 * data and hands off to the tab object matching _curTabIdx. The info and ability-manager tabs fill
 * _abilityList, which the wrap list reads row by row in OnInitializeItem. Actions that change team
 * data call RefreshUi afterwards, and the ad banner is kept hidden until Hide shows it again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CharacterInfoPopup : Popup {
    public UIToggle[] _panelTabs;
    public UILabel[] _tabLbs;
    public GameObject[] _panelUis;    
    /// <summary>
    /// Stat kinds shown in _statLbs, index for index; at most five, since _statValues has five
    /// slots.
    /// </summary>
    public StatusIndex[] _stats;
    /// <summary>
    /// Inventory items whose counts fill _itemLbs at the same indices.
    /// </summary>
    public ItemIndex[] _itemindices;    
    public UILabel[] _statLbs;
    public UILabel[] _itemLbs;
    public UILabel _levelLb;
    public UILabel _atkRngLb;
    public UILabel _nameLb;
    public UILabel _warningLb;
    public UILabel _criUseBtLb;
    public UILabel _criDmgLb;
    public UILabel _criHitLb;
    public UISprite _iconSp;
    public UISprite _elementSp;
    public UISprite _armySp;
    public UISprite _gradeFrameSp;
    public UISprite _gradeStarSp;
    public UISprite _emblemSp;
    public UISprite _emblemFrameSp;
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;
    public CharacterInfoTabData _infoData;     
    public CharacterInfoAbilityMgrData _abilityMgrData;
    public CharacterInfoCostumeTabData _costumeData;
    public CharacterInfoStoryTabData _storyData;
    private List<int> _abilityList = new List<int>();
    private CharacterInfoPopupData _popupData;
    private int _listCount;
    private int _curTabIdx;
    /// <summary>
    /// Last value shown per stat, so the next refresh can tell whether a stat went up and play its
    /// tween.
    /// </summary>
    private int[] _statValues = new int[5];
                
    void Awake() {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt,
        PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb) {
        // Callers must pass a CharacterInfoPopupData: the as-cast gives null otherwise, and every
        // later _popupData._charId read depends on it.
        _popupData = popupData as CharacterInfoPopupData;
        
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog() {
        base.SetupDialog();

        // The banner is hidden on setup; Update hides it again if it comes back while the popup is
        // active.
        GameMgr.Instance.adsCtrl.HideBanner();
        
        // Caption keys are 1-based, so label 0 reads character_info_tab_1.
        for (int i = 0; i < _tabLbs.Length; i++)
            _tabLbs[i].text = ResourceMgr.GetCapt(string.Format("character_info_tab_{0}", i + 1));
        
        _warningLb.text = ResourceMgr.GetCapt("warning_characterinfo");

        // Passing true opens the first tab with no click sound and sets its toggle from code.
        OnClickFirstTabBt(true);
    }

    protected override void Update() {
        base.Update();
        if (gameObject.activeSelf && GameMgr.Instance.adsCtrl.IsBannerOnScreen())
        {
            GameMgr.Instance.adsCtrl.HideBanner();
        }
    }

    /// <summary>
    /// Activates only the panel at index and hides the rest. With setToogle the matching toggle is
    /// also set, so _panelTabs must be at least as long as _panelUis when it is used.
    /// </summary>
    void RefreshMainPanelUi(int index, bool setToogle) {
        for (int i = 0; i < _panelUis.Length; i++) {
            if (i == index) {
                NGUITools.SetActiveSelf(_panelUis[i], true);
                if (setToogle == true)
                    _panelTabs[i].value = true;
            } else
                NGUITools.SetActiveSelf(_panelUis[i], false);
        }
    }

    /// <summary>
    /// The four tab handlers differ only in the index they set; it must match the order of
    /// _panelUis, _panelTabs and the switch cases in RefreshUi. The default false means a user
    /// click, which plays the sound.
    /// </summary>
    public void OnClickFirstTabBt(bool setToogle = false) {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        _curTabIdx = 0;
        RefreshMainPanelUi(_curTabIdx, setToogle);
        RefreshUi(false);
    }
    public void OnClickSecondTabBt(bool setToogle = false) {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        _curTabIdx = 1;
        RefreshMainPanelUi(_curTabIdx, setToogle);
        RefreshUi(false);
    }

    public void OnClickThirdTabBt(bool setToogle = false) {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        _curTabIdx = 2;
        RefreshMainPanelUi(_curTabIdx, setToogle);
        RefreshUi(false);
    }
    public void OnClickFourthTabBt(bool setToogle = false) {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        _curTabIdx = 3;
        RefreshMainPanelUi(_curTabIdx, setToogle);
        RefreshUi(false);
    }

    /// <summary>
    /// playTween animates stat labels whose value rose. updateListUi false skips UpdateList, so the
    /// ability list keeps its rows and scroll position.
    /// </summary>
    public void RefreshUi(bool playTween, bool updateListUi = true) {
        Res.Character resChar = ResourceMgr.Instance.characterLoader.GetData(_popupData._charId);
        Res.Element resElement = ResourceMgr.Instance.elementLoader.GetData(resChar._elementId);
        _iconSp.spriteName = resChar._iconSpName;
        _elementSp.spriteName = resElement._elementSpName;
        _armySp.spriteName = resChar._armySpName;
        _nameLb.text = ResourceMgr.GetCapt(resChar._nameCaptId);
        _atkRngLb.text = resElement._atkRng.ToString();

        _criUseBtLb.text = ResourceMgr.GetCapt("use");
        long currGemCount = 0;
        long currItemCount = 0;
        // Gems show their exact count and other items go through MathFunc.CalcNumber. The gem
        // count and the count of this element's grade item are also kept for the info tab; if
        // either is missing from _itemindices it stays 0.
        for (int i = 0; i < _itemindices.Length; i++) {
            ItemIndex itemindex = _itemindices[i];
            long itemCount = GameMgr.Instance.gameInfo.invenInfo.GetItemNum(itemindex);
            if (itemindex == ItemIndex.Gem)
                _itemLbs[i].text = itemCount.ToString();
            else
                _itemLbs[i].text = MathFunc.CalcNumber(itemCount);

            if (itemindex == ItemIndex.Gem)
                currGemCount = itemCount;
            else if (itemindex == resElement._gradeItemIndex)
                currItemCount = itemCount;
        }

        // 스탯 정보 구하기
        int level = 1;
        // Defaults for a character not on the team: level 1, no costume, no emblem, no abilities
        // and grade 1.
        int equipCostumeId = ConstHelper.kInvalidValue;
        int equipEmblemId = ConstHelper.kInvalidValue;
        List<AbilityData> resultAbilitys = null;
        CharacterData charData = GameMgr.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);
        Res.Grade resGrade = ResourceMgr.Instance.gradeLoader.GetData(1);
        if (charData != null) {
            level = charData._level;
            resultAbilitys = charData.GetEquipAbilitys();
            equipCostumeId = charData._equipCostumeId;
            equipEmblemId = charData._equipEmblemId;
            resGrade = ResourceMgr.Instance.gradeLoader.GetData(charData._grade);            
            // The emblem sprite is shown only while an emblem is equipped.
            NGUITools.SetActiveSelf(_emblemSp.gameObject, charData._equipEmblemId != ConstHelper.kInvalidValue);
            if (charData._equipEmblemId != ConstHelper.kInvalidValue)
                _emblemSp.spriteName = ResourceMgr.Instance.emblemLoader.GetData(charData._equipEmblemId)._iconSpName;
        } else {
            NGUITools.SetActiveSelf(_emblemSp.gameObject, false);
        }

        _levelLb.text = string.Format(ConstHelper.kLevelFormat, level);
        // Each stat is built from element, grade, level, costume, emblem and equipped abilities,
        // then cut to int. If attack was shown as 120 and is now 135, the label tweens and 135 is
        // stored for next time.
        for (int i = 0; i < _stats.Length; i++) {
            int currValue = (int)CommonUtil.GetStatusValueForUi(_stats[i], resElement._elementType,
                resGrade._resIdx, level, equipCostumeId, equipEmblemId, resultAbilitys, resChar, SkillApplyPoint.kAlways);
            if (playTween)
                PlayTween(_statValues[i], currValue, _statLbs[i]);

            _statValues[i] = currValue;
            _statLbs[i].text = string.Format("{0}", _statValues[i]);
        }

        _gradeFrameSp.spriteName = resGrade._frameSpName;
        _gradeStarSp.spriteName = resGrade._starSpName;
        // Resizes the star sprite to its native size, since the sprite name changes with grade.
        _gradeStarSp.MakePixelPerfect();
        
        if(updateListUi == true)
            UpdateList(resChar, charData);

        UpdateCriticalUi(charData);

        // Only the open tab's panel is refreshed; the others are refreshed when their tab is
        // opened.
        switch(_curTabIdx) {
        case 0:
            _infoData.RefreshUi(charData, resElement, currGemCount, currItemCount);
            break;
        case 1:
            _abilityMgrData.RefreshUi(charData);
            break;
        case 2:
            _costumeData.RefreshUi(this, resChar, charData);
            break;
        case 3:
            _storyData.RefreshUi(resChar);
            break;
        }
    }

    /// <summary>
    /// Rebuilds the ability rows for the wrap list. Only tabs 0 and 1 add ids, so other tabs get
    /// zero rows.
    /// </summary>
    void UpdateList(Res.Character resChar, CharacterData charData) {
        if (charData == null)
            charData = GameMgr.Instance.gameInfo.teamInfo.GetCharacterData(resChar._resIdx);

        _abilityList.Clear();

        if(_curTabIdx == 0) {
            _abilityList = _infoData.GetAbilityList(resChar, charData, _abilityList);
        } else if(_curTabIdx == 1) {
            _abilityList = _abilityMgrData.GetAbilityList(resChar, charData, _abilityList);
        }

        // Rows show in ascending id order.
        _abilityList.Sort();
        _listCount = _abilityList.Count;
        _uiWarp.onInitializeItem = OnInitializeItem;
        // Wrap rows use zero or negative real indices, and OnInitializeItem maps them back with
        // Math.Abs. Four abilities give minIndex -3, so real indices 0 to -3 map to rows 0 to 3.
        _uiWarp.minIndex = -(_listCount - 1);
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();

    }

    void UpdateCriticalUi(CharacterData charData) {
        // Each critical damage level is worth kCriticalDmgPercent percent: level 15 is shown
        // through kPercent as 150.
        _criDmgLb.text = string.Format(ConstHelper.kPercent, charData._criticalDmg * ConstHelper.kCriticalDmgPercent);
        _criHitLb.text = string.Format(ConstHelper.kPercent, charData._criticalHit);
    }

    /// <summary>
    /// Tweens only on an increase. The label must carry a UITweener.
    /// </summary>
    void PlayTween(int prevValue, int newValue, UILabel statLb) {
        if (prevValue < newValue) {
            var tween = statLb.GetComponent<UITweener>();
            tween.ResetToBeginning();
            tween.PlayForward();
        }            
    }

    /// <summary>
    /// Each wrap cell creates its prefab item on first use and reuses it after. Cells whose mapped
    /// index is past _listCount are hidden.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        var prefabLoader = go.GetComponent<UIPrefabLoader>();

        if(prefabLoader._itemList.Count == 0) {
            prefabLoader.CreateItem();
        }

        var listUi = prefabLoader._itemList[0].GetComponent<CharacterInfoAbilityListUi>();
        int index = Math.Abs(realIndex);
        if (index < _listCount) {
            listUi.gameObject.SetActive(true);
            listUi.SetInfo(this, _abilityList[index], _popupData._charId);
        } else
            listUi.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Selecting a row matters only on the ability tab. ChangeAbility only stages the choice;
    /// OnClickEquipChangeBt commits it.
    /// </summary>
    public void OnSelectListItemUi(int abilityId) {
        if (_curTabIdx != 1)
            return;

        CharacterData charData = GameMgr.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);
        _abilityMgrData.ChangeAbility(charData, abilityId);
    }

    public void OnClickHelpBt() {
        SoundMgr.PlayClickSound();
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.HelpPopup, PopupBtType.kOk,
            new HelpPopupData("char_info"));
    }

    public void OnClickCriPointBt() {
        SoundMgr.PlayClickSound();        
        // Refreshes once the critical enhance popup closes, since it can change the critical
        // values.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.CriticalEnhancePopup, PopupBtType.kOk, _popupData, 
            (result, closeData) => { RefreshUi(false); });
    }

    public void OnClickGradeUpBt() {
        SoundMgr.PlayClickSound();
        // _canGradeUp is set by the info tab's RefreshUi, so the button has no effect until that
        // tab has been refreshed.
        if (!_infoData._canGradeUp)
            return;

        DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOkCancel, "confirm_grade_up", (result, closeData) => {
            if (result != BtResultType.kOk)
                return;
            // 네트웍 물어볼 필요 없이 그냥 한다 ㅋ
            ProcGradeUp();
        });
    }

    /// <summary>
    /// The effect popup gets the grade from before the upgrade. The grade goes up only in its close
    /// callback, so team data changes after the effect is dismissed.
    /// </summary>
    void ProcGradeUp() {
        CharacterData charData = GameMgr.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);
        GradeUpEffectPopupData popupData = new GradeUpEffectPopupData(_popupData._charId, charData._grade);
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.GradeUpEffectPopup, PopupBtType.kOk, popupData,            
            (result, closeData) => {
                GameMgr.Instance.gameInfo.teamInfo.GradeUp(charData._charId);                
                RefreshUi(false);
            });
    }

    public void OnClickEquipChangeBt() {
        SoundMgr.PlayClickSound();

        // Commits the slot list staged by the ability tab.
        GameMgr.Instance.gameInfo.teamInfo.ChangeAbility(_popupData._charId, _abilityMgrData.equipList);
        
        RefreshUi(false);
    }

    public void OnClickCostumeEquipBt() {
        // costumeEquipType comes from the costume tab's RefreshBottomUi: Unequip while any costume
        // is equipped, otherwise Equip.
        if (_costumeData.costumeEquipType == CharacterInfoCostumeTabData.CostumeEquipType.Equip)
            GameMgr.Instance.gameInfo.teamInfo.EquipCostume(_popupData._charId, _costumeData.selectedCostumeId);
        else if (_costumeData.costumeEquipType == CharacterInfoCostumeTabData.CostumeEquipType.Unequip)
            GameMgr.Instance.gameInfo.teamInfo.UnequipCostume(_popupData._charId);
        // The list is not rebuilt, so the costume list keeps its scroll position.
        RefreshUi(false, false);

        // Re-reads the character after the change so the costume tab shows the new equip state.
        Res.Character resData = ResourceMgr.Instance.characterLoader.GetData(_popupData._charId);
        CharacterData charData = GameMgr.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);
        _costumeData.RefreshUi(this, resData, charData);
    }

    public void OnClickBackArrowBt() {
        SoundMgr.PlayClickSound();
        // The back arrow closes with kOk, while the system back button closes with kCancel.
        ProcHide(BtResultType.kOk);
    }

    protected override void OnClickBackBt() {
        base.OnClickBackBt();
        ProcHide(BtResultType.kCancel);
    }

    public override void Hide() {
        base.Hide();
        // Restores the banner that stayed hidden while the popup was open.
        GameMgr.Instance.adsCtrl.ShowBanner();
    }
}
