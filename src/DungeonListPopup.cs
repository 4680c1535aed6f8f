/*
 * Shows one dungeon group as a row of party slots above a scrolling list of the group's dungeons.
 * Show stores the popup data. SetupDialog first builds enemy data when the group is special, then
 * RefreshUi fills the labels, the party slots and the list. The group's _isSpecial flag decides
 * two things: whether the party comes from the single dungeon team or from the first of the
 * three-team placements, and which edit popup the party button opens. The kUpdateDungeonListPopup
 * event, which both edit popups push when they hide, redraws only the party row.
 */
using UnityEngine;
using System.Collections.Generic;



public class DungeonListPopup : Popup
{
    public UISprite [] _frameSps;
    public UISprite [] _charSps;
    public UISprite [] _elementSps;
    public UISprite [] _starSps;
    public UILabel [] _charNameLbs;
    public UILabel [] _charLvLbs;
    public UILabel _nameLb;
    public UILabel _partyManageBtLb;
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;

    /// <summary>
    /// Set in Show through an `as` cast, so it is null when the data is another type. Every later
    /// group lookup reads _dungeonGroupId from it.
    /// </summary>
    private DungeonListPopupData _popupData;

    /// <summary>
    /// Set by UpdateList to the resource's own list, not a copy, and read by OnInitializeItem to
    /// map scroll rows to dungeon ids.
    /// </summary>
    private List<int> _dungeonIds;
    private int _listCount;

    /// <summary>
    /// Party character ids with empty placements removed, rebuilt on every UpdatePartyUi, so slot i
    /// shows the i-th filled placement.
    /// </summary>
    private List<int> _dungeonCharIds = new List<int>();

    private void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt
                              , PopupData popupData, System.Action<int, BtResultType, object> finishCb = null
                              , System.Action<BtResultType, object> closeFinishCb = null)
    {
        // Assigned before base.Show so the data is already in place for anything base.Show
        // triggers.
        _popupData = popupData as DungeonListPopupData;

        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        Res.DungeonGroup resDgGroup = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(_popupData._dungeonGroupId);
        // Special groups use the three-team party. Their enemy data is built from the group's
        // first dungeon, so _dungeons must hold at least one id here.
        if(resDgGroup._isSpecial)
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo
                                         .CreateEnemyData(resDgGroup._dungeons[0]);
        }

        RefreshUi();
    }

    protected override void RegisterEventListener()
    {
        // Paired with UnregisterEventListener. The event is pushed by the team edit popups when
        // they hide, so the party row reflects their changes.
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kUpdateDungeonListPopup, HandleEventType);
    }

    protected override void UnregisterEventListener()
    {
        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kUpdateDungeonListPopup, HandleEventType);
    }

    public void RefreshUi()
    {
        _nameLb.text = ResourceMgr.GetCapt("menu_tab_4");
        _partyManageBtLb.text = ResourceMgr.GetCapt("party_manage");

        Res.DungeonGroup groupData = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(_popupData._dungeonGroupId);

        UpdatePartyUi(groupData);

        UpdateList(groupData);
    }

    private void UpdatePartyUi(Res.DungeonGroup resDgGroup)
    {
        _dungeonCharIds.Clear();

        List<int> dungeonPlacements = null;

        if (!resDgGroup._isSpecial)
        {
            dungeonPlacements = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._dungeonPlacements;
        }
        else
        {
            // For special groups only the first of the three teams is shown in this row.
            dungeonPlacements = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.threeTeamPlacements[0]._placementCharacterList;
        }

        if(dungeonPlacements != null)
        {
            for(int j = 0; j < dungeonPlacements.Count; j++)
            {
                // Example: placements [5, invalid, 9, invalid] give [5, 9]. Slots 0 and 1 show
                // those characters, and slots 2 and 3 get the empty frame.
                if(dungeonPlacements[j] != ConstHelper.kInvalidValue)
                {
                    _dungeonCharIds.Add(dungeonPlacements[j]);
                }
            }
        }

        // Frame and star sprites are never hidden. Slots past the party count hide the element,
        // icon, name and level, and show the empty frame with no stars.
        for (int i = 0; i < _frameSps.Length; i++)
        {
            bool isActiveUi = false;
            if (i < _dungeonCharIds.Count)
            {
                isActiveUi = true;

                Res.Character charData = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_dungeonCharIds[i]);
                Res.Element eleData = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charData._elementId);
                
                // The owned character is looked up by the resource's _resIdx. Its grade picks the
                // frame and star sprites and its level fills the label.
                CharacterData teamCharData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charData._resIdx);
                Res.Grade gradeData = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(teamCharData._grade);

                _charSps[i].spriteName = charData._iconSpName;
                _elementSps[i].spriteName = eleData._elementSpName;
                _frameSps[i].spriteName = gradeData._frameSpName;
                _starSps[i].spriteName = gradeData._starSpName;
                _charNameLbs[i].text = ResourceMgr.GetCapt(charData._nameCaptId);
                _charLvLbs[i].text = string.Format(ConstHelper.kLevelFormat, teamCharData._level);
            }
            else
            {
                _frameSps[i].spriteName = ConstHelper.kEmptySlotFrameSpName;
                _starSps[i].spriteName = string.Empty;
            }

            NGUITools.SetActiveSelf(_elementSps[i].gameObject, isActiveUi);
            NGUITools.SetActiveSelf(_charSps[i].gameObject, isActiveUi);
            NGUITools.SetActiveSelf(_charNameLbs[i].gameObject, isActiveUi);
            NGUITools.SetActiveSelf(_charLvLbs[i].gameObject, isActiveUi);
        }
    }

    private void UpdateList(Res.DungeonGroup resData)
    {
        _dungeonIds = resData._dungeons;
        _listCount = resData._dungeons.Count;

        _uiWarp.onInitializeItem = OnInitializeItem;
        // Rows are addressed by realIndex running from 0 down to minIndex. For example, 4 dungeons
        // give minIndex -3, and realIndex 0..-3 map to list entries 0..3 through Mathf.Abs in
        // OnInitializeItem.
        _uiWarp.minIndex = -(_listCount - 1);
        // Re-lays out the wrap children and returns the scroll view to its start, so a refreshed
        // list begins at the first dungeon.
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPrefabLoader uiPrefabLoader = go.GetComponent<UIPrefabLoader>();

        // The row prefab is created only the first time this wrap child is initialized; later
        // calls reuse the created item.
        if(uiPrefabLoader._itemList.Count == 0)
        {
            uiPrefabLoader.CreateItem();

            for(int i = 0; i < uiPrefabLoader._itemList.Count; i++)
            {
            }
        }

        // Each row uses only its first created item, one dungeon per row.
        DungeonListUi listUi = uiPrefabLoader._itemList[0].GetComponent<DungeonListUi>();

        int idx = Mathf.Abs(realIndex);

        // Rows past the end of the dungeon list are hidden rather than filled.
        if (idx < _listCount)
        {
            listUi.gameObject.SetActive(true);
            listUi.SetInfo(this, _dungeonIds[idx]);
        }
        else
        {
            listUi.gameObject.SetActive(false);
        }
    }

    public void OnClickHelpBt()
    {
    }

    public void OnClickPartyManageBt()
    {
        Res.DungeonGroup resDgGroup = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(_popupData._dungeonGroupId);
        // Uses the same _isSpecial split as UpdatePartyUi, so the editor opened matches the party
        // being shown.
        if(!resDgGroup._isSpecial)
        {
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonTeamEditPopup, PopupBtType.kOk);
        }
        else
        {
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonThreeTeamEditPopup, PopupBtType.kOk);
        }
    }

    public void OnClickBackArrowBt()
    {
        ProcHide(BtResultType.kOk);
    }

    /// <summary>
    /// The hardware back button closes with kCancel, while the on-screen back arrow closes with
    /// kOk.
    /// </summary>
    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        ProcHide(BtResultType.kCancel);
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void HandleEventType(EventMsg evtMsg)
    {
        GameEventType type = evtMsg._evtType;
        switch (type)
        {
            case GameEventType.kUpdateDungeonListPopup:
                {
                    // Only the party row is redrawn; the dungeon list is left as it is.
                    Res.DungeonGroup groupData = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(_popupData._dungeonGroupId);
                    UpdatePartyUi(groupData);
                }
                break;
        }
    }
}
