/*
 * Edits the three dungeon teams through one flat row of slot UIs. A flat slot index splits into a
 * team (index divided by kMaxAllyTeamSlotCount) and a position (the remainder). UpdatePartySlots
 * copies each team's placements, with empty ones removed, into a 3×4 array and draws every slot.
 * UpdateList shows every owned character, placed or not. UpdateClickSlot selects a slot, and
 * OnSelectItem swaps the picked character into that team through ChangeDungeon3TeamCharacter
 * before rebuilding both views. Hide pushes kUpdateDungeonListPopup for the dungeon list popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class DungeonThreeTeamEditPopup : Popup
{
    public UILabel _titleLb;

    /// <summary>
    /// One label per team's formation button, all given the same caption.
    /// </summary>
    public UILabel[] _formationBtLbs;

    /// <summary>
    /// Flat list of slot UIs across all teams. Each one gets this popup and its flat index in
    /// SetupDialog.
    /// </summary>
    public DungeonTeamSlotUi[] _dgTeamSlotUis;

    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;
    private int _listCount;

    /// <summary>
    /// Indexed [team, position], with three teams of four entries each and empty entries holding
    /// kInvalidValue.
    /// </summary>
    private int[,] _simpleTeamArr;

    /// <summary>
    /// Characters per grid row, used for the row count and for each item's index.
    /// </summary>
    private int _itemLowCount = 5;

    /// <summary>
    /// Flat slot index of the selected slot, or kInvalidValue until a slot is chosen.
    /// </summary>
    private int _selectedSlotIdx = ConstHelper.kInvalidValue;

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

        for (int i = 0; i < _dgTeamSlotUis.Length; i++)
        {
            _dgTeamSlotUis[i].Init(this, i);
        }

        UpdateUi();
    }

    private void UpdateUi()
    {
        _titleLb.text = ResourceMgr.GetCapt("party_manage");

        for(int i = 0; i < _formationBtLbs.Length; i++)
        {
            _formationBtLbs[i].text = ResourceMgr.GetCapt("team_edit_formation");
        }


        UpdatePartySlots();
        UpdateList();
    }

    private void UpdatePartySlots()
    {
        // Update Selected Frame & Active
        _simpleTeamArr = new int[,] { { ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue }, 
                                        { ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue },
                                        { ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue
                                        , ConstHelper.kInvalidValue }};

        // Each placement fills one row of the array, so there can be at most three placements.
        for (int i = 0; i < DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.threeTeamPlacements.Count; i++)
        {
            PlacementData placementData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.threeTeamPlacements[i];

            int placementCharIdx = 0;

            List<int> placements = placementData._placementCharacterList;

            for (int j = 0; j < ConstHelper.kTeamSlotCount; j++)
            {
                int charId = ConstHelper.kInvalidValue;

                if (placements != null)
                {
                    charId = placements[j];
                }

                // Filled ids are packed to the front of their team row. For example, [invalid, 4,
                // 8, invalid] becomes [4, 8, invalid, invalid].
                if (charId != ConstHelper.kInvalidValue)
                {
                    _simpleTeamArr[i, placementCharIdx] = charId;
                    placementCharIdx++;
                }
            }
        }

        for (int slotIdx = 0; slotIdx < _dgTeamSlotUis.Length; slotIdx++)
        {
            // The flat index splits into team and position. For example, with four slots per team,
            // slot 6 is team 1, position 2.
            int teamIdx = slotIdx / ConstHelper.kMaxAllyTeamSlotCount;
            int subIdx = slotIdx % ConstHelper.kMaxAllyTeamSlotCount;

            // A full redraw passes kInvalidValue as the first argument, while UpdateClickSlot
            // passes the selected index for the slot it redraws.
            _dgTeamSlotUis[slotIdx].UpdateUi(ConstHelper.kInvalidValue, _simpleTeamArr[teamIdx, subIdx]);
        }
    }

    private void UpdateList()
    {
        // Unlike the single-team editor, no placed characters are filtered out, so the grid holds
        // every character.
        _listCount = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList.Count;

        _charIdList.Clear();

        for (int listIdx = 0; listIdx < _listCount; listIdx++)
        {
            int charId = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList[listIdx]._charId;

            _charIdList.Add(charId);
        }

        _listCount = _charIdList.Count;

        // Same row math as the single-team editor. For example, 7 characters at 5 per row give
        // minIndex -1, which makes two rows.
        int lastRowIdx = _listCount / _itemLowCount;
        int divVal = _listCount % _itemLowCount;

        if ( divVal == 0 )
        {
            lastRowIdx--;
        }

        _uiWarp.onInitializeItem = OnInitializeItem;
        _uiWarp.minIndex = -lastRowIdx;
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();
    }

    private bool FindCharIdInTeam(int charId)
    {
        for(int i = 0; i < _simpleTeamArr.GetLength(0); i++)
        {
            for(int j = 0; j < _simpleTeamArr.GetLength(1); j++)
            {
                if(_simpleTeamArr[i, j] == charId)
                {
                    return true;
                }
            }
        }

        return false;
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
            DungeonThreeTeamEditListUi listUi = uiPrefabLoader._itemList[i].GetComponent<DungeonThreeTeamEditListUi>();

            // Row and column map to a list index. For example, realIndex -1 and item 3 give 1*5+3
            // = 8.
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

    private void ResetHighlights()
    {
        for(int i = 0; i < _dgTeamSlotUis.Length; i++)
        {
            // Each slot UI receives the selected flat index and updates its own highlight.
            _dgTeamSlotUis[i].ResetHighlight(_selectedSlotIdx);
        }
    }

    public void UpdateClickSlot(int slot)
    {
        SoundMgr.PlayClickSound();

        _selectedSlotIdx = slot;

        ResetHighlights();

        int teamIdx = _selectedSlotIdx / ConstHelper.kMaxAllyTeamSlotCount;
        int subIdx = _selectedSlotIdx % ConstHelper.kMaxAllyTeamSlotCount;
        // Reads the packed array, so a slot past a team's filled count gives kInvalidValue.
        int charId = _simpleTeamArr[teamIdx, subIdx];

        // Only the tapped slot is redrawn with its selection index.
        _dgTeamSlotUis[_selectedSlotIdx].UpdateUi(_selectedSlotIdx, charId);
    }

    public void OnClickTeam1FormationChangeBt()
    {
        ProcFormationChangeBt(0);
    }

    public void OnClickTeam2FormationChangeBt()
    {
        ProcFormationChangeBt(1);
    }

    public void OnClickTeam3FormationChangeBt()
    {
        ProcFormationChangeBt(2);
    }

    public void ProcFormationChangeBt(int teamIdx)
    {
        // The formation editor opens for the chosen team in Dungeon3Battle mode, and this popup
        // then closes with kCancel.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.FormationEditPopup, PopupBtType.kOk, new FormationEditPopupData(BattleType.Dungeon3Battle, teamIdx));
        ProcHide(BtResultType.kCancel);
    }

    public override void OnSelectItem(int charId)
    {
        if (_selectedSlotIdx == ConstHelper.kInvalidValue)
        {
            return;
        }

        int teamIdx = _selectedSlotIdx / ConstHelper.kMaxAllyTeamSlotCount;
        int subIdx = _selectedSlotIdx % ConstHelper.kMaxAllyTeamSlotCount;

        // Sends the team, that team's current id at the selected position (kInvalidValue for an
        // empty one) and the picked id. The selection is kept for further picks.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.ChangeDungeon3TeamCharacter(teamIdx, _simpleTeamArr[teamIdx, subIdx], charId);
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

        // Pushed on every hide, so the dungeon list popup redraws its party row from the updated
        // placements.
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateDungeonListPopup
                                                                          , 0, 0));
    }
}
