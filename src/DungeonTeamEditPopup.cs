/*
 * Edits the single dungeon team, which has four party slots above a grid of characters not yet
 * placed. UpdatePartySlots copies the placed ids, with empty placements removed, into
 * _simpleTeamArr and draws each slot with its grade, level and support-skill buff. UpdateList
 * builds the grid from the characters missing from the placements. The user first taps a slot,
 * then picks a grid character through OnSelectItem. That call hands the swap to teamInfo and
 * rebuilds both views. Hide pushes kUpdateDungeonListPopup so the dungeon list popup redraws its
 * party row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class DungeonTeamEditPopup : Popup
{
    public UILabel _titleLb;
    public UILabel _formationBtLb;
    public UISprite[] _charSps;
    public UISprite[] _frameSps;
    public UISprite[] _elementSps;
    public UISprite[] _starSps;
    public GameObject[] _highlightGos;
    public UILabel[] _charNames;
    public UILabel[] _charLvLbs;
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;
    public Transform[] _formationBuffUiTfs;
    /// <summary>
    /// Set to the total character count, then replaced by the number of unplaced characters
    /// actually listed.
    /// </summary>
    private int _listCount;

    /// <summary>
    /// Placed character ids with empty placements removed, in order. Index i is what slot i shows
    /// and what a selection of slot i replaces.
    /// </summary>
    private int[] _simpleTeamArr;

    /// <summary>
    /// One buff display per slot, created in SetupDialog and indexed by slot number in UpdateSlot.
    /// </summary>
    private List<FormationBuffUi> _formationBuffUis = new List<FormationBuffUi>();

    /// <summary>
    /// Number of characters per grid row, used both for the row count and for the index of each
    /// item.
    /// </summary>
    private int _itemLowCount = 5;

    /// <summary>
    /// Stays kInvalidValue until a slot is tapped; until then OnSelectItem ignores picks.
    /// </summary>
    private int _selectedSlotIdx = ConstHelper.kInvalidValue;

    /// <summary>
    /// Ids shown in the grid, in team character list order.
    /// </summary>
    private List<int> _charIdList = new List<int>();

    private void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt
                              , PopupData popupData, Action<int, BtResultType, object> finishCb = null
                              , Action<BtResultType, object> closeFinishCb = null)
    {
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        // One FormationBuffUi is instantiated under each anchor transform. UpdateSlot indexes
        // these by slot, so there must be at least as many anchors as slots.
        for (int i = 0; i < _formationBuffUiTfs.Length; i++)
        {
            GameObject formationBuffUI = ResourceMgr.InstantiateGameObj(ConstHelper.kFormationBuffUiPfPath, Vector3.zero, Quaternion.identity, _formationBuffUiTfs[i]);
            // The scale is set to one after parenting, so the instantiated prefab shows at its
            // authored size under the anchor.
            formationBuffUI.transform.localScale = Vector3.one;
            _formationBuffUis.Add(formationBuffUI.GetComponent<FormationBuffUi>());
        }

        UpdateUi();
    }

    private void UpdateUi()
    {
        _titleLb.text = ResourceMgr.GetCapt("party_manage");
        _formationBtLb.text = ResourceMgr.GetCapt("team_edit_formation");

        UpdatePartySlots();
        UpdateList();
    }

    private void UpdatePartySlots()
    {
        // Update Selected Frame & Active
        int placementCharIdx = 0;

        // One entry per slot UI, all empty at first and filled front to back below.
        _simpleTeamArr = new int[] { ConstHelper.kInvalidValue
                                    , ConstHelper.kInvalidValue
                                    , ConstHelper.kInvalidValue
                                    , ConstHelper.kInvalidValue };

        List<int> placements = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._dungeonPlacements;

        // Example: placements [invalid, 7, invalid, 3] give [7, 3, invalid, invalid], so filled
        // slots always come first.
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            int charId = ConstHelper.kInvalidValue;

            // Null placements leave every slot empty. Otherwise placements must hold
            // kTeamSlotCount entries.
            if (placements != null)
            {
                charId = placements[i];
            }

            if (charId != ConstHelper.kInvalidValue)
            {
                _simpleTeamArr[placementCharIdx] = charId;
                placementCharIdx++;
            }
        }

        for (int idx = 0; idx < _simpleTeamArr.Length; idx++)
        {
            UpdateSlot(idx, _simpleTeamArr[idx]);
        }
    }

    private void UpdateSlot(int idx, int charId)
    {
        // Each slot redraw also syncs its highlight with the current selection.
        NGUITools.SetActiveSelf(_highlightGos[idx], _selectedSlotIdx == idx);

        // An empty slot shows only the empty frame and clears its buff display with null.
        if (charId == ConstHelper.kInvalidValue)
        {
            _charSps[idx].spriteName = string.Empty;
            _elementSps[idx].spriteName = string.Empty;
            _charNames[idx].text = string.Empty;
            _charLvLbs[idx].text = string.Empty;
            _frameSps[idx].spriteName = ConstHelper.kEmptySlotFrameSpName;
            _starSps[idx].spriteName = string.Empty;

            _formationBuffUis[idx].UpdateUi(null);
        }
        else
        {
            Res.Character characterData = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
            Res.Element elementData = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(characterData._elementId);

            _charSps[idx].spriteName = characterData._iconSpName;
            _elementSps[idx].spriteName = elementData._elementSpName;
            _charNames[idx].text = ResourceMgr.GetCapt(characterData._nameCaptId);

            CharacterData teamData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
            Res.Grade gradeData = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(teamData._grade);
            _charLvLbs[idx].text = string.Format(ConstHelper.kLevelFormat, teamData._level);
            _frameSps[idx].spriteName = gradeData._frameSpName;
            _starSps[idx].spriteName = gradeData._starSpName;

            // The first equipped ability of type Support supplies the slot's buff skill. With
            // none, the buff display gets null.
            List<AbilityData> abilities = teamData.GetEquipAbilitys();
            int supportIdx = abilities.FindIndex((AbilityData data) =>
            {
                return CommonUtil.GetAbilityType(data._abilityId) == AbilityType.Support;
            });

            Res.SupportSkill findSkill = null;
            if(supportIdx >= 0)
            {
                findSkill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(abilities[supportIdx].GetRealAbilityId());
            }

            _formationBuffUis[idx].UpdateUi(findSkill);
        }
    }

    private void UpdateList()
    {
        List<int> placements = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._dungeonPlacements;
        _listCount = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList.Count;

        _charIdList.Clear();

        // Only characters absent from the placements are listed; null placements list everyone.
        for (int listIdx = 0; listIdx < _listCount; listIdx++)
        {
            int charId = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList[listIdx]._charId;

            if(placements == null)
            {
                _charIdList.Add(charId);
            }
            else
            {
                int idx = placements.FindIndex((int temp) =>
                {
                    return temp == charId;
                });

                if(idx < 0)
                {
                    _charIdList.Add(charId);
                }
            }
        }

        _listCount = _charIdList.Count;

        // Computes the last row index. For example, 12 characters at 5 per row give 2, so there
        // are rows 0..-2. 10 characters give 2 with no remainder, lowered to 1, so there are rows
        // 0..-1.
        int lastRowIdx = _listCount / _itemLowCount;
        int divVal = _listCount % _itemLowCount;

        if ( divVal == 0 )
        {
            lastRowIdx--;
        }

        _uiWarp.onInitializeItem = OnInitializeItem;
        // Rows are addressed by realIndex from 0 down to minIndex, matching the Mathf.Abs in
        // OnInitializeItem.
        _uiWarp.minIndex = -lastRowIdx;
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPrefabLoader uiPrefabLoader = go.GetComponent<UIPrefabLoader>();

        if (uiPrefabLoader._itemList.Count == 0)
        {
            uiPrefabLoader.CreateItem();

            for (int i = 0; i < uiPrefabLoader._itemList.Count; i++)
            {
            }
        }

        for (int i = 0; i < uiPrefabLoader._itemList.Count; i++)
        {
            DungeonTeamEditListUi listUi = uiPrefabLoader._itemList[i].GetComponent<DungeonTeamEditListUi>();

            // Maps row and column to a list index. For example, realIndex -2 and item 1 give 2*5+1
            // = 11. Items past _listCount in the last row are hidden.
            int idx = Mathf.Abs(realIndex) * _itemLowCount + i;
            if (idx < _listCount)
            {
                listUi.gameObject.SetActive(true);

                listUi.SetInfo(this, _charIdList[idx]);
            }
            else
            {
                listUi.gameObject.SetActive(false);
            }
        }
    }

    private void ResetHighlight()
    {
        for (int i = 0; i < _highlightGos.Length; i++)
        {
            NGUITools.SetActiveSelf(_highlightGos[i], _selectedSlotIdx == i);
        }
    }

    public void OnClickSlot1()
    {
        UpdateClickSlot(0);
    }

    public void OnClickSlot2()
    {
        UpdateClickSlot(1);
    }

    public void OnClickSlot3()
    {
        UpdateClickSlot(2);
    }

    public void OnClickSlot4()
    {
        UpdateClickSlot(3);
    }

    private void UpdateClickSlot(int slot)
    {
        SoundMgr.PlayClickSound();

        _selectedSlotIdx = slot;

        ResetHighlight();

        // The slot reads the compacted array, so tapping the third slot selects the third filled
        // character, or kInvalidValue if fewer are placed.
        int charId = _simpleTeamArr[_selectedSlotIdx];

        UpdateSlot(_selectedSlotIdx, charId);
    }

    public void OnClickFormationChangeBt()
    {
        // The formation editor opens for a Dungeon battle with team index -1. This popup then
        // closes, and its Hide pushes the refresh event.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.FormationEditPopup, PopupBtType.kOk, new FormationEditPopupData(BattleType.Dungeon, -1));
        ProcHide(BtResultType.kCancel);
    }

    public override void OnSelectItem(int charId)
    {
        if (_selectedSlotIdx == ConstHelper.kInvalidValue)
        {
            return;
        }

        // Hands over the selected slot's current id, which may be kInvalidValue for an empty slot,
        // along with the picked id. The selection is kept, so further picks keep targeting the
        // same slot.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.ChangeDungeonTeamCharacter(_simpleTeamArr[_selectedSlotIdx], charId);
        UpdatePartySlots();
        UpdateList();
    }

    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();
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

        // Pushed after every hide, whatever the result, so the dungeon list popup redraws its
        // party row.
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateDungeonListPopup
                                                                          , 0, 0));
    }
}
