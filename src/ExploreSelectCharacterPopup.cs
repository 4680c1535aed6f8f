/*
 * Lets the player choose one team character to send exploring and returns its id to the opener.
 * SetupDialog drops every team character already in the explore list. UpdateUi then draws the
 * captions, the selection slot and a wrap-content list of five characters per row, filled on
 * demand by OnInitializeItem. OnSelect records the pick and redraws the slot. The start button
 * closes with kOk and the character id as the result object, while both back controls close with
 * kCancel and no result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 탐색 캐릭터 선택 팝업
/// </summary>
public class ExploreSelectCharacterPopup : Popup
{
    #region UI
    public UILabel _titleLb;
    public UILabel _okBtLb;

    public UISprite _charSp;
    public UISprite _frameSp;
    public UISprite _elementSp;
    public UISprite _starSp;
    
    public UILabel _charNameLb;
    public UILabel _charLvLb;
    
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;
    #endregion UI

    /// <summary>
    /// Filtered list size, cached by UpdateList for the cell bounds check in OnInitializeItem.
    /// </summary>
    private int _listCount;

    private int _itemLowCount = 5;
    /// <summary>
    /// Stays kInvalidValue until a character is selected; the start button ignores clicks while it
    /// holds that value.
    /// </summary>
    private int _charId = ConstHelper.kInvalidValue;

    private List<CharacterData> _showCharList = new List<CharacterData>();

    private void Awake()
    {
    }

    /// <summary>
    /// 팝업 보여주기 시작
    /// </summary>
    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, System.Object> finishCb = null, System.Action<BtResultType, System.Object> closeFinishCb = null)
    {
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    /// <summary>
    /// 팝업 다이얼로그 셋업
    /// </summary>
    protected override void SetupDialog()
    {
        base.SetupDialog();

        List<CharacterData> charList =  DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList;
        for (int index = 0; index < charList.Count; ++index)
        {
            var charData = charList[index];
            // A character whose _charId already appears in exploreList is left out of the list.
            int existIdx = DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.exploreList.FindIndex(temp => temp._charId == charData._charId);
            if (existIdx >= 0)
            {
                continue;
            }

            _showCharList.Add(charData);
        }

        UpdateUi();
    }

    private void UpdateUi()
    {
        _titleLb.text = ResourceMgr.GetCapt("char_selecting");
        _okBtLb.text = ResourceMgr.GetCapt("explore_start");

        UpdateSlot();
        UpdateList();
    }

    private void UpdateSlot()
    {
        // With no selection the slot shows nothing; the frame keeps whatever sprite it last had.
        if (_charId == ConstHelper.kInvalidValue)
        {
            _charSp.spriteName = string.Empty;
            _elementSp.spriteName = string.Empty;
            _starSp.spriteName = string.Empty;

            _charNameLb.text = string.Empty;
            _charLvLb.text = string.Empty;
        }
        else
        {
            var charRes = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
            var elementRes = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charRes._elementId);

            _charSp.spriteName = charRes._iconSpName;
            _elementSp.spriteName = elementRes._elementSpName;
            _charNameLb.text = ResourceMgr.GetCapt(charRes._nameCaptId);
            var charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_charId);
            var gradeRes = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(charData._grade);
            _charLvLb.text = string.Format(ConstHelper.kLevelFormat, charData._level);
            _frameSp.spriteName = gradeRes._frameSpName;
            _starSp.spriteName = gradeRes._starSpName;
        }
    }

    private void UpdateList()
    {
        _listCount = _showCharList.Count;
        // Same row bound as the emblem picker: for a non-empty list, rows run from 0 down to
        // minIndex. For example, 7 characters give 7/5=1 with a remainder, so minIndex is -1 and
        // there are two rows.
        int minIndex = -((_listCount / _itemLowCount) - (((_listCount % _itemLowCount) > 0) ? 0 : 1));

        _uiWarp.onInitializeItem = OnInitializeItem;
        _uiWarp.minIndex = minIndex;
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // set item info.
        UIPrefabLoader prefabLoader = go.GetComponent<UIPrefabLoader>();
        if (prefabLoader._itemList.Count == 0)
        {
            prefabLoader.CreateItem();
        }

        for (int listIdx = 0; listIdx < prefabLoader._itemList.Count; ++listIdx)
        {
            ExploreSelectCharListUi listUi = prefabLoader._itemList[listIdx].GetComponent<ExploreSelectCharListUi>();
            // abs(realIndex) selects the row and listIdx the cell. For example, realIndex -1 with
            // cell 3 maps to 8, which is hidden when the list holds 7 characters.
            int dataIdx = Math.Abs(realIndex) * _itemLowCount + listIdx;
            if (dataIdx < _listCount)
            {
                listUi.gameObject.SetActive(true);
                listUi.SetInfo(this, _showCharList[dataIdx]);
            }
            else
            {
                listUi.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 캐릭터 선택
    /// </summary>
    public void OnSelect(int charId)
    {
        _charId = charId;
        UpdateSlot();
    }

    /// <summary>
    /// 탐색 시작 버튼 클릭
    /// </summary>
    public void OnClickOkBt()
    {
        SoundMgr.PlayClickSound();

        if (_charId == ConstHelper.kInvalidValue)
        {
            return;
        }

        // The selected id is passed to ProcHide as the result object for the opener.
        ProcHide(BtResultType.kOk, _charId);
    }

    /// <summary>
    /// 백 버튼 클릭
    /// </summary>
    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();

        ProcHide(BtResultType.kCancel, null);
    }

    /// <summary>
    /// back 버튼 클릭.
    /// </summary>
    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();

        ProcHide(BtResultType.kCancel, null);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
