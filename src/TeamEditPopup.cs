/*
 * Edits one team at a time. It shows up to four character slots of the selected team, lets the
 * player pick a slot and swap its character through character-info click events, and pages between
 * teams with arrow buttons. SetupDialog and Hide bracket the popup's life with
 * kActiveTeamEditPopupEvt messages carrying active true and then false. On close the viewed team
 * becomes the current placement, unless it is empty or the popup closed to open the formation
 * editor. The result is kOk when a character was swapped or a different team is viewed, otherwise
 * kCancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeamEditPopup : Popup
{
    public GameObject _selectCharUi;
    public UILabel _titleLb;
    public UILabel _selectCharTitleLb;
    public UILabel _levelLb;
    public UILabel _atkRngLb;
    public UILabel _formationBtLb;
    public StatusIndex[] _stats;
    public UISprite[] _charSps;
    public UISprite[] _frameSps;
    public UISprite[] _elementSps;
    public UISprite[] _starSps;
    public GameObject[] _highlightGos;
    public UILabel[] _charNames;
    public UILabel[] _statLbs;
    /// <summary>
    /// One parent transform per slot. SetupDialog instantiates a formation buff widget under each,
    /// in slot order.
    /// </summary>
    public Transform[] _formationBuffUiTfs;

    /// <summary>
    /// Filled in SetupDialog and indexed like the slot arrays.
    /// </summary>
    private List<FormationBuffUi> _formationBuffUis = new List<FormationBuffUi>();
    /// <summary>
    /// Null when the popup was opened without FormationEditPopupData, in which case the current
    /// placement is shown first.
    /// </summary>
    private FormationEditPopupData _popupData;
    /// <summary>
    /// Character ids of the viewed team, packed to the front and padded with kInvalidValue to four
    /// entries. Slot indices refer to this array, not to placement positions.
    /// </summary>
    private int[] _simpleTeamArr;
    /// <summary>
    /// kInvalidValue until a slot is clicked, and kept when switching teams.
    /// </summary>
    private int _selectedSlotIdx = ConstHelper.kInvalidValue;
    private int _selectedTeamIdx;
    /// <summary>
    /// Set when closing to open the formation editor, so Hide leaves the current placement
    /// unchanged.
    /// </summary>
    private bool _hideFromSubPopup = false;
    /// <summary>
    /// Set by any character swap, and forces a kOk result on close.
    /// </summary>
    private bool _changedTeam = false;

    void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, object> finishCb, System.Action<BtResultType, object> closeFinishCb)
    {
        _popupData = popupData as FormationEditPopupData;

        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        for (int i = 0; i < _formationBuffUiTfs.Length; ++i)
        {
            GameObject formationBuffUiObj = ResourceMgr.InstantiateGameObj(ConstHelper.kFormationBuffUiPfPath, Vector3.zero, Quaternion.identity, _formationBuffUiTfs[i]);
            formationBuffUiObj.transform.localScale = Vector3.one;

            _formationBuffUis.Add(formationBuffUiObj.GetComponent<FormationBuffUi>());
        }

        // Announces that the popup is open. Hide sends the matching event with active set to
        // false.
        Hashtable ht = new Hashtable();
        ht["active"] = true;
        ht["poupIdx"] = _popupIdx;
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kActiveTeamEditPopupEvt, ht));

        if (_popupData == null)
            _selectedTeamIdx = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._currPlacementIdx;
        else
            _selectedTeamIdx = _popupData._selectPlacement;

        _selectCharTitleLb.text = ResourceMgr.GetCapt("character_info");
        _formationBtLb.text = ResourceMgr.GetCapt("team_edit_formation");

        UpdateUi();
    }

    protected override void RegisterEventListener()
    {
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kClickCharacterInfoUiEvt, HandleEventType);
    }

    protected override void UnregisterEventListener()
    {
        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kClickCharacterInfoUiEvt, HandleEventType);
    }

    private void UpdateUi()
    {
        // Rebuilt on each call with empty placements squeezed out, so placement ids [invalid, 12,
        // invalid, 30] become [12, 30, invalid, invalid].
        _simpleTeamArr = new int[] { ConstHelper.kInvalidValue, ConstHelper.kInvalidValue, ConstHelper.kInvalidValue, ConstHelper.kInvalidValue };
        // Team index 0 is titled "Team 1".
        _titleLb.text = string.Format("Team {0}", _selectedTeamIdx + 1);
        List<int> cidList = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharacterList(_selectedTeamIdx);
        int idx = 0;
        for (int i = 0; i < cidList.Count; ++i)
        {
            var cid = cidList[i];
            if (cid != ConstHelper.kInvalidValue)
            {
                _simpleTeamArr[idx] = cid;
                ++idx;
            }
        }

        for (int i = 0; i < _simpleTeamArr.Length; ++i)
        {
            UpdateSlot(i, _simpleTeamArr[i]);
        }
    }

    private void UpdateSlot(int idx, int charId)
    {
        NGUITools.SetActiveSelf(_highlightGos[idx], _selectedSlotIdx == idx);
        // The info panel shows only while a slot is selected, and only when the selected slot
        // holds a character, whichever slot is being drawn.
        NGUITools.SetActiveSelf(_selectCharUi, _selectedSlotIdx != ConstHelper.kInvalidValue && _simpleTeamArr[_selectedSlotIdx] != ConstHelper.kInvalidValue);

        // An empty slot clears its sprites and name, shows the empty frame and clears its buff
        // widget.
        if (charId == ConstHelper.kInvalidValue)
        {
            _charSps[idx].spriteName = string.Empty;
            _elementSps[idx].spriteName = string.Empty;
            _charNames[idx].text = string.Empty;
            _frameSps[idx].spriteName = ConstHelper.kEmptySlotFrameSpName;
            _starSps[idx].spriteName = string.Empty;
            _formationBuffUis[idx].UpdateUi(null);
        }
        else
        {
            // The grade comes from the player's character data, and the frame and star sprites
            // from the matching grade resource.
            Res.Character charData = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
            Res.Element elementData = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charData._elementId);

            _charSps[idx].spriteName = charData._iconSpName;
            _elementSps[idx].spriteName = elementData._elementSpName;
            _charNames[idx].text = ResourceMgr.GetCapt(charData._nameCaptId);

            CharacterData charPcData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
            Res.Grade gradeData = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(charPcData._grade);
            _frameSps[idx].spriteName = gradeData._frameSpName;
            _starSps[idx].spriteName = gradeData._starSpName;

            // Level, attack range and stats are written only for the selected slot, into the
            // shared info panel.
            if (_selectedSlotIdx == idx)
            {
                _levelLb.text = string.Format(ConstHelper.kLevelFormat, charPcData._level);
                _atkRngLb.text = elementData._atkRng.ToString();

                for (int i = 0; i < _stats.Length; ++i)
                {
                    var statusIndex = _stats[i];
                    // Each stat is computed from element, grade, level, equipment and abilities at
                    // SkillApplyPoint.kAlways, then truncated to int for display.
                    var value = (int)CommonUtil.GetStatusValueForUi(statusIndex, elementData._elementType, charPcData._grade, charPcData._level,
                        charPcData._equipCostumeId, charPcData._equipEmblemId, charPcData.GetEquipAbilitys(),
                        charData, SkillApplyPoint.kAlways);
                    _statLbs[i].text = string.Format("{0}", value);
                }
            }

            var equipAbilities = charPcData.GetEquipAbilitys();
            // Uses the first equipped ability of Support type. Without one, the buff widget is
            // given null.
            var suppAbilityIdx = equipAbilities.FindIndex((data) => { return CommonUtil.GetAbilityType(data._abilityId) == AbilityType.Support; });
            Res.SupportSkill supportSkillData = null;
            if (suppAbilityIdx >= 0)
            {
                supportSkillData = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(equipAbilities[suppAbilityIdx].GetRealAbilityId());
            }
            _formationBuffUis[idx].UpdateUi(supportSkillData);
        }
    }

    private void ResetHighlight()
    {
        // Turns on only the highlight of the selected slot.
        for (int i = 0; i < _highlightGos.Length; ++i)
        {
            NGUITools.SetActiveSelf(_highlightGos[i], _selectedSlotIdx == i);
        }
    }

    private void HandleEventType(EventMsg evtMsg)
    {
        switch (evtMsg._evtType)
        {
            case GameEventType.kClickCharacterInfoUiEvt:
                {
                    // Character clicks are ignored until a slot is selected.
                    if (_selectedSlotIdx == ConstHelper.kInvalidValue)
                        return;

                    int charId = (int)evtMsg._params["charId"];
                    // Replaces the selected slot's id, which may be kInvalidValue for an empty
                    // slot, with the clicked character, then redraws the whole team.
                    DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.ChangeTeamCharacter(_selectedTeamIdx, _simpleTeamArr[_selectedSlotIdx], charId);
                    _changedTeam = true;
                    UpdateUi();
                }
                break;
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

    private void UpdateClickSlot(int idx)
    {
        SoundMgr.PlayClickSound();

        _selectedSlotIdx = idx;
        ResetHighlight();
        UpdateSlot(_selectedSlotIdx, _simpleTeamArr[_selectedSlotIdx]);
    }

    public void OnClickFormationChangeBt()
    {
        _hideFromSubPopup = true;
        // The flag is set before ProcHide so that Hide skips updating the current placement. This
        // popup closes with kCancel while the formation editor opens for the same team.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.FormationEditPopup, PopupBtType.kOk, new FormationEditPopupData(BattleType.Stage, _selectedTeamIdx), null);
        ProcHide(BtResultType.kCancel);
    }

    public void OnClickLeftArrowBt()
    {
        SoundMgr.PlayClickSound();

        // Clamped at team 0, but UpdateUi still redraws.
        if (_selectedTeamIdx > 0)
            _selectedTeamIdx--;

        UpdateUi();
    }

    public void OnClickRightArrowBt()
    {
        SoundMgr.PlayClickSound();

        // Clamped at kMaxTeamCount - 1.
        if (_selectedTeamIdx < ConstHelper.kMaxTeamCount - 1)
            _selectedTeamIdx++;

        UpdateUi();
    }

    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();

        // Viewing a team other than the current placement counts as a change even without any
        // swaps.
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._currPlacementIdx != _selectedTeamIdx)
            _changedTeam = true;

        ProcHide(_changedTeam ? BtResultType.kOk : BtResultType.kCancel);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();

        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._currPlacementIdx != _selectedTeamIdx)
            _changedTeam = true;

        ProcHide(_changedTeam ? BtResultType.kOk : BtResultType.kCancel);
    }

    public override void Hide()
    {
        base.Hide();

        {
            // The viewed team becomes the current placement only if it holds a character and the
            // close wasn't for the formation editor.
            bool emptySlot = true;
            List<int> cidList = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharacterList(_selectedTeamIdx);
            for (int i = 0; i < cidList.Count; ++i)
            {
                if (cidList[i] != ConstHelper.kInvalidValue)
                {
                    emptySlot = false;
                    break;
                }
            }

            if (!emptySlot && !_hideFromSubPopup)
                DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._currPlacementIdx = _selectedTeamIdx;
        }

        Hashtable ht = new Hashtable();
        ht["active"] = false;
        ht["poupIdx"] = _popupIdx;
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kActiveTeamEditPopupEvt, ht));
    }
}
