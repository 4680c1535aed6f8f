/*
 * Lets the player pick a team character for an emblem and then either equip the emblem or take off
 * the character's current one. SetupDialog keeps only team characters whose element is among the
 * emblem's allowed elements, then UpdateUi draws the selection slot and the scrolling list. The
 * list is a wrap content with five characters per row, filled on demand through OnInitializeItem.
 * OnSelect stores the chosen id and redraws only the slot and buttons. Equip and unequip change
 * the team data, push an emblem list update event and close with kOk, while both back controls
 * close with kCancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 엠블렘 장착 팝업
/// </summary>
public class EmblemSelectCharacterPopup : Popup
{
    #region UI
    public UILabel _titleLb;
    public UILabel _warningLb;
    public UILabel _okLb;
    
    public UISprite _charSp;
    public UISprite _frameSp;
    public UISprite _elementSp;
    public UISprite _starSp;
    public UISprite _emblemIconSp;
    public UISprite _emblemFrameSp;
    
    public UILabel _charNameLb;
    public UILabel _charLvLb;
    public UILabel _emblemNameLb;
    public UILabel[] _okCancelLb;
    
    public GameObject _okUi;
    public GameObject _okCancelUi;
    
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;
    #endregion UI

    /// <summary>
    /// Number of filtered characters. UpdateList sets it, and OnInitializeItem uses it to hide
    /// cells past the end.
    /// </summary>
    private int _listCount;
    private EmblemSelectCharacterPopupData _popupData;

    /// <summary>
    /// Characters per list row; both the row-bound formula and the data index in OnInitializeItem
    /// depend on it.
    /// </summary>
    private int _itemLowCount = 5;
    /// <summary>
    /// Selected character id. kInvalidValue means none, which leaves the slot blank and makes both
    /// equip and unequip do nothing.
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
        _popupData = popupData as EmblemSelectCharacterPopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    /// <summary>
    /// 팝업 다이얼로그 셋업
    /// </summary>
    protected override void SetupDialog()
    {
        base.SetupDialog();

        var emblemRes = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_popupData._emblemId);
        List<CharacterData> charList = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList;
        for (int index = 0; index < charList.Count; ++index)
        {
            var charData = charList[index];
            var charRes = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charData._charId);
            var elementRes = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charRes._elementId);
            // A character is listed only when its element's _resIdx appears in the emblem's
            // _elementIndies; every other character is skipped.
            if (!emblemRes._elementIndies.Contains(elementRes._resIdx))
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
        _warningLb.text = ResourceMgr.GetCapt("emblem_equip_warning");

        UpdateSlotAndBt();
        UpdateList();
    }

    private void UpdateSlotAndBt()
    {
        // With no selection the slot is cleared, the equipped-emblem frame is hidden and only the
        // single equip button is shown.
        if (_charId == ConstHelper.kInvalidValue)
        {
            _charSp.spriteName = string.Empty;
            _elementSp.spriteName = string.Empty;
            _starSp.spriteName = string.Empty;

            _charNameLb.text = string.Empty;
            _charLvLb.text = string.Empty;

            NGUITools.SetActiveSelf(_emblemFrameSp.gameObject, false);
            // _dialogType is the base popup's button mode. It is rewritten here so that the switch
            // below picks which button group to show.
            _dialogType = PopupBtType.kOk;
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

            // The slot shows the emblem the character already wears, not the one being equipped.
            // In that case an unequip button is added.
            if (charData._equipEmblemId != ConstHelper.kInvalidValue)
            {
                NGUITools.SetActiveSelf(_emblemFrameSp.gameObject, true);
                var emblemRes = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(charData._equipEmblemId);
                _emblemNameLb.text = string.Format(ResourceMgr.GetCapt("emblem_name"), emblemRes._lv, ResourceMgr.GetCapt(emblemRes._elementCaptId));
                _emblemFrameSp.spriteName = emblemRes._frameSpName;
                _emblemIconSp.spriteName = emblemRes._iconSpName;
                _dialogType = PopupBtType.kOkCancel;
            }
            else
            {
                NGUITools.SetActiveSelf(_emblemFrameSp.gameObject, false);
                _dialogType = PopupBtType.kOk;
            }
        }

        // Exactly one of the two button groups stays active: the OK-cancel group for kOkCancel,
        // and the single OK group otherwise.
        bool isActiveOkCancel = false;
        switch (_dialogType)
        {
            case PopupBtType.kOk:
            {
                _okLb.text = DontDestroySingleton<ResourceMgr>.Instance.captLoader.GetCaption("equip");
                break;
            }
            case PopupBtType.kOkCancel:
            {
                isActiveOkCancel = true;
                // _okCancelLb needs two entries: index 0 labels equip and index 1 labels unequip.
                _okCancelLb[0].text = DontDestroySingleton<ResourceMgr>.Instance.captLoader.GetCaption("equip");
                _okCancelLb[1].text = DontDestroySingleton<ResourceMgr>.Instance.captLoader.GetCaption("unequip");
                break;
            }
        }        
        NGUITools.SetActiveSelf(_okCancelUi, isActiveOkCancel);
        NGUITools.SetActiveSelf(_okUi, !isActiveOkCancel);
    }

    private void UpdateList()
    {
        _listCount = _showCharList.Count;
        // Row bound for the wrap content, whose row indices run from 0 down to minIndex. For
        // example, 12 characters give 12/5=2 with a remainder, so minIndex is -2 and there are
        // three rows. 10 characters give 2 minus 1, so minIndex is -1 and there are two rows.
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
        // A row's cells are created once, on its first use; later calls reuse them as the wrap
        // content recycles the row.
        if (prefabLoader._itemList.Count == 0)
        {
            prefabLoader.CreateItem();
        }

        for (int listIdx = 0; listIdx < prefabLoader._itemList.Count; ++listIdx)
        {
            EmblemSelectCharListUi listUi = prefabLoader._itemList[listIdx].GetComponent<EmblemSelectCharListUi>();
            // realIndex is zero or negative, so its absolute value picks the row. For example,
            // realIndex -2 with cell 1 gives 2*5+1=11. Any cell at or past _listCount is hidden,
            // as in a partly filled last row.
            int dataIdx = Math.Abs(realIndex) * _itemLowCount + listIdx;
            if (dataIdx < _listCount)
            {
                listUi.gameObject.SetActive(true);
                // Gives the cell this popup along with its character data.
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
        // Only the slot and buttons change; the list keeps its layout and scroll position.
        UpdateSlotAndBt();
    }

    /// <summary>
    /// 엠블렘 장착
    /// </summary>
    public void OnClickOkBt()
    {
        SoundMgr.PlayClickSound();

        // Without a selected character the button does nothing and the popup stays open.
        if (_charId == ConstHelper.kInvalidValue)
        {
            return;
        }

        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.EquipEmblem(_charId, _popupData._emblemId);

        // The event is pushed after the team data changes, so listeners that reread emblem data
        // see the new equipment.
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateEmblemListEvt, 0, 0));
        ProcHide(BtResultType.kOk, null);
    }

    /// <summary>
    /// 엠블렘 장착 해제
    /// </summary>
    public void OnClickUnequipBt()
    {
        SoundMgr.PlayClickSound();

        if (_charId == ConstHelper.kInvalidValue)
        {
            return;
        }

        // Takes off whatever emblem the selected character wears, which need not be this popup's
        // emblem.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.UnequipEmblem(_charId);

        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateEmblemListEvt, 0, 0));
        ProcHide(BtResultType.kOk, null);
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
