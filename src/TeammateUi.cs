using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero panel (MainMenuType.Hero): one row per recruitable hero, recruited or not. A click on
/// a recruited hero's row opens its info popup, unless a team edit popup is open and takes the
/// click for itself.
/// </summary>
public class TeammateUi : MainPanelUi
{
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;

    private int _listCount;
    private bool _activeTeamEditPopup;
    private List<CharacterInfoUi> _allItemUis = new List<CharacterInfoUi>();
    // The hero each row shows, and whether it was recruited when the row was drawn.
    private Dictionary<CharacterInfoUi, int> _rowCharIds = new Dictionary<CharacterInfoUi, int>();
    private Dictionary<CharacterInfoUi, bool> _rowActives = new Dictionary<CharacterInfoUi, bool>();

    public override void RegisterEventListener()
    {
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kUpdateCharacterInfoUiEvt, HandleEventType);
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kClickCharacterInfoUiEvt, HandleEventType);
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kActiveTeamEditPopupEvt, HandleEventType);
    }

    public override void UnregisterEventListener()
    {
        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kUpdateCharacterInfoUiEvt, HandleEventType);
        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kClickCharacterInfoUiEvt, HandleEventType);
        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kActiveTeamEditPopupEvt, HandleEventType);
    }

    private void HandleEventType(EventMsg evtMsg)
    {
        switch (evtMsg._evtType)
        {
            case GameEventType.kUpdateCharacterInfoUiEvt:
                RefreshCurrList();
                break;
            case GameEventType.kActiveTeamEditPopupEvt:
                _activeTeamEditPopup = (bool)evtMsg._params["active"];
                break;
            case GameEventType.kClickCharacterInfoUiEvt:
                // While a team edit popup is open the click picks a hero for its slot instead.
                if (_activeTeamEditPopup)
                    return;

                int charId = (int)evtMsg._params["charId"];
                // Grade, abilities, costume and emblem may change in the popup, so the rows are
                // redrawn when it closes.
                DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.CharacterInfoPopup, PopupBtType.kOk, new CharacterInfoPopupData(charId), (result, closeData) =>
                {
                    RefreshCurrList();
                });
                break;
        }
    }

    public override void Refresh()
    {
        _listCount = DontDestroySingleton<ResourceMgr>.Instance.characterLoader._myTeamIds.Count;

        _uiWarp.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitializeItem);
        // Rows run from realIndex 0 down to -(count-1).
        _uiWarp.minIndex = -(_listCount - 1);
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();
    }

    public void OnClickTeamEditBt()
    {
        SoundMgr.PlayClickSound();

        // Opens the stage team editor on the current team with the data FormationEditPopup.Hide
        // passes back, so both ways in show the same popup.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.TeamEditPopup, PopupBtType.kNoBtn, new FormationEditPopupData(BattleType.Stage, DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._currPlacementIdx), null);
    }

    private void RefreshCurrList()
    {
        for (int i = 0; i < _allItemUis.Count; ++i)
        {
            CharacterInfoUi itemUi = _allItemUis[i];
            // A cloud load replaces the team before the scene reloads, so whether the row's hero
            // is recruited is read again; a row whose answer changed is set up anew.
            int charId;
            if (_rowCharIds.TryGetValue(itemUi, out charId) && _rowActives[itemUi] != DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.IsTeammate(charId))
            {
                SetRow(itemUi, charId);
            }
            else
            {
                itemUi.Refresh();
            }
        }
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPrefabLoader ui = go.GetComponent<UIPrefabLoader>();
        // Rows are recorded once per wrap cell so RefreshCurrList reaches every one of them.
        if (ui._itemList.Count == 0)
        {
            ui.CreateItem();
            _allItemUis.Add(ui._itemList[0].GetComponent<CharacterInfoUi>());
        }

        var itemUi = ui._itemList[0].GetComponent<CharacterInfoUi>();

        int itemIdx = Math.Abs(realIndex);
        if (itemIdx < _listCount)
        {
            itemUi.gameObject.SetActive(true);

            var resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(DontDestroySingleton<ResourceMgr>.Instance.characterLoader._myTeamIds[itemIdx]);
            SetRow(itemUi, resChar._resIdx);
        }
        else
        {
            itemUi.gameObject.SetActive(false);
        }
    }

    private void SetRow(CharacterInfoUi itemUi, int charId)
    {
        // A hero without saved data is not recruited yet, so its row offers the join button.
        bool active = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.IsTeammate(charId);
        _rowCharIds[itemUi] = charId;
        _rowActives[itemUi] = active;
        itemUi.SetInfo(this, charId, active);
    }
}
