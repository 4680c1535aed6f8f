/*
 * Shows a team's formation slots and the stat bonuses that support skills give to other slots, and
 * swaps slot contents by drag and drop. The popup data's battle type decides where the placement
 * comes from: the Stage team, the dungeon placement or one of the three-team placements. Each
 * redraw resets every slot's bonus total, draws each slot while adding its support buffs to the
 * slots named by the neighbor table, and only then shows the totals. A drag start selects and
 * highlights the source slot, and a release swaps it with the target and redraws. Hiding reopens
 * the team editor that matches the battle type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FormationEditPopup : Popup
{
    #region UI
    public UILabel _titleLb;
    public UILabel _descLb;

    public StatusIndex[] _stats;
    public UISprite[] _charSps;
    public UISprite[] _frameSps;
    public UISprite[] _elementSps;
    public UISprite[] _starSps;
    public GameObject[] _highlightGos;
    public UILabel[] _charNames;
    public Transform[] _formationBuffUiTfs;
    public Transform[] _formationStatUiTfs;
    #endregion UI

    private FormationEditPopupData _popupData;

    private int _selectedTeamIdx;

    /// <summary>
    /// One buff display and one stat display per slot transform, built in SetupDialog and indexed
    /// by slot number.
    /// </summary>
    private List<FormationBuffUi> _formationBuffUis = new List<FormationBuffUi>();
    private List<FormationBuffStatUi> _formationBuffStatUis = new List<FormationBuffStatUi>();

    /// <summary>
    /// Drag source slot. It is kInvalidValue before any drag and after every drop.
    /// </summary>
    private int _selectedSlotIdx = ConstHelper.kInvalidValue;

    private void Awake()
    {
    }

    /// <summary>
    /// 팝업 보여주기 시작
    /// </summary>
    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, System.Object> finishCb = null, System.Action<BtResultType, System.Object> closeFinishCb = null)
    {
        _popupData = popupData as FormationEditPopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    /// <summary>
    /// 팝업 다이얼로그 셋업
    /// </summary>
    protected override void SetupDialog()
    {
        base.SetupDialog();

        // Creates a buff UI and a stat UI for each buff transform and gives each unit local scale.
        // _formationStatUiTfs must be at least as long as _formationBuffUiTfs.
        for (int index = 0; index < _formationBuffUiTfs.Length; ++index)
        {
            GameObject buffUiObj = ResourceMgr.InstantiateGameObj(ConstHelper.kFormationBuffUiPfPath,
                Vector3.zero, Quaternion.identity, _formationBuffUiTfs[index]);
            buffUiObj.transform.localScale = Vector3.one;
            _formationBuffUis.Add(buffUiObj.GetComponent<FormationBuffUi>());

            GameObject buffStatUiObj = ResourceMgr.InstantiateGameObj(ConstHelper.kFormationBuffStatUiPath,
                Vector3.zero, Quaternion.identity, _formationStatUiTfs[index]);
            buffStatUiObj.transform.localScale = Vector3.one;
            _formationBuffStatUis.Add(buffStatUiObj.GetComponent<FormationBuffStatUi>());
        }

        // _selectPlacement is used as the team index for Stage and three-team placements and
        // ignored for Dungeon.
        _selectedTeamIdx = _popupData._selectPlacement;

        _titleLb.text = ResourceMgr.GetCapt("team_edit_formation");
        _descLb.text = ResourceMgr.GetCapt("team_edit_formation_desc");

        UpdateUi();
    }

    private void UpdateUi()
    {
        // Picks the placement list by battle type. Stage asks for the selected team, Dungeon uses
        // its single list, and any other type indexes threeTeamPlacements with _selectedTeamIdx.
        List<int> placement = null;
        if (_popupData._battleType == BattleType.Stage)
        {
            placement = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharacterList(_selectedTeamIdx);
        }
        else if (_popupData._battleType == BattleType.Dungeon)
        {
            placement = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._dungeonPlacements;
        }
        else
        {
            placement = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.threeTeamPlacements[_selectedTeamIdx]._placementCharacterList;
        }

        // Totals are cleared before the slot pass because UpdateSlot only adds support buffs to
        // them.
        for (int index = 0; index < _formationBuffStatUis.Count; ++index)
        {
            _formationBuffStatUis[index].ResetStat(); 
        }

        // A slot's support skill can add to several other slots, so every slot is drawn before any
        // total is shown. Rendering inside this loop would miss buffs from later slots.
        for (int index = 0; index < placement.Count; ++index)
        {
            var charId = placement[index];
            UpdateSlot(index, charId);
        }

        for (int index = 0; index < placement.Count; ++index)
        {
            var charId = placement[index];
            // placement.Count must not exceed the number of slot transforms, since both loops
            // index the per-slot lists and arrays directly.
            _formationBuffStatUis[index].UpdateUi(charId);
        }
    }

    private void UpdateSlot(int idx, int charId)
    {
        NGUITools.SetActiveSelf(_highlightGos[idx], false);

        // An empty slot gets the empty frame and a null buff display, and it adds nothing to any
        // total.
        if (charId == ConstHelper.kInvalidValue)
        {
            _charSps[idx].spriteName = string.Empty;
            _elementSps[idx].spriteName = string.Empty;
            _charNames[idx].text = string.Empty;
            _starSps[idx].spriteName = string.Empty;
            _formationBuffUis[idx].UpdateUi(null);
            _frameSps[idx].spriteName = ConstHelper.kEmptySlotFrameSpName;
        }
        else
        {
            var charRes = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
            var elementRes = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charRes._elementId);

            _charSps[idx].spriteName = charRes._iconSpName;
            _elementSps[idx].spriteName = elementRes._elementSpName;
            _charNames[idx].text = ResourceMgr.GetCapt(charRes._nameCaptId);
            var charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
            var gradeRes = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(charData._grade);
            _frameSps[idx].spriteName = gradeRes._frameSpName;
            _starSps[idx].spriteName = gradeRes._starSpName;

            var equipAbilityList = charData.GetEquipAbilitys();
            // Only the first equipped ability of Support type counts. With none, supportSkillRes
            // stays null and no buffs are added.
            int existIdx = equipAbilityList.FindIndex(data => CommonUtil.GetAbilityType(data._abilityId) == AbilityType.Support);
            Res.SupportSkill supportSkillRes = null;
            if (existIdx >= 0)
            {
                supportSkillRes = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(equipAbilityList[existIdx].GetRealAbilityId());
            }

            _formationBuffUis[idx].UpdateUi(supportSkillRes);

            if (supportSkillRes != null)
            {
                // The neighbor table is keyed by this slot's index as a string. GetIndex turns
                // each buff area entry into a target slot, and entries that give kInvalidValue are
                // skipped.
                var neighborRes = DontDestroySingleton<ResourceMgr>.Instance.neighborLoader.GetData(idx.ToString());
                for (int buffIdx = 0; buffIdx < supportSkillRes._buffArea.Count; ++buffIdx)
                {
                    var index = neighborRes.GetIndex(supportSkillRes._buffArea[buffIdx]);
                    if (index != ConstHelper.kInvalidValue)
                    {
                        // Adds the skill's stat types and values to the target slot's running
                        // total.
                        _formationBuffStatUis[index].AccumStat(supportSkillRes._statTypes, supportSkillRes._statValues);
                    }
                }
            }
        }
    }

    private void ResetHighlight()
    {
        for (int index = 0; index < _highlightGos.Length; ++index)
        {
            NGUITools.SetActiveSelf(_highlightGos[index], false);
        }
    }

    private void UpdatePartySlotHighlight(int selectedSlotIdx)
    {
        // Choosing the already selected slot clears the selection, and any other slot becomes the
        // selection. Only the given slot's highlight is changed.
        if (_selectedSlotIdx == selectedSlotIdx)
        {
            _selectedSlotIdx = ConstHelper.kInvalidValue; 
        }
        else
        {
            _selectedSlotIdx = selectedSlotIdx;
        }

        NGUITools.SetActiveSelf(_highlightGos[selectedSlotIdx], _selectedSlotIdx != ConstHelper.kInvalidValue);
    }

    private void SwitchPartySlot(int selectedSlotIdx)
    {
        // A release with no drag source does nothing.
        if (_selectedSlotIdx == ConstHelper.kInvalidValue)
        {
            return;
        }

        // Swaps the release slot with the drag source in the team data, then redraws every slot,
        // which also turns each highlight off in UpdateSlot.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.SwitchTeamPlacement(_popupData._battleType, _selectedTeamIdx, selectedSlotIdx, _selectedSlotIdx);
        UpdateUi();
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

    public void OnClickSlot5()
    {
        UpdateClickSlot(4);
    }

    public void OnClickSlot6()
    {
        UpdateClickSlot(5);
    }

    private void UpdateClickSlot(int slotIdx)
    {
        SoundMgr.PlayClickSound();
    }

    /// <summary>
    /// back 버튼 클릭.
    /// </summary>
    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kOk, null);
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

        // Hiding always reopens the team editor matching the battle type; only Stage passes
        // the popup data back.
        if (_popupData._battleType == BattleType.Stage)
        {
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.TeamEditPopup, PopupBtType.kNoBtn, _popupData, null);
        }
        else if (_popupData._battleType == BattleType.Dungeon)
        {
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonTeamEditPopup, PopupBtType.kNoBtn, null, null);
        }
        else
        {
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonThreeTeamEditPopup, PopupBtType.kNoBtn, null, null);
        }
    }

    public override void OnDragDropStart(int slotIdx)
    {
        // A drop on nothing reaches no popup and leaves its slot selected; a new drag starts afresh.
        _selectedSlotIdx = ConstHelper.kInvalidValue;
        // Clears every highlight first. UpdatePartySlotHighlight then finds no selection, so it
        // always selects and highlights slotIdx.
        ResetHighlight();
        UpdatePartySlotHighlight(slotIdx);
    }

    public override void OnDragDropRelease(int slotIdx)
    {
        // The swap reads _selectedSlotIdx, so it must run before that field is cleared below.
        SwitchPartySlot(slotIdx);
        // The selection and highlight are cleared after every drop, whether or not a swap happened.
        _selectedSlotIdx = ConstHelper.kInvalidValue;
        ResetHighlight();
    }
}
