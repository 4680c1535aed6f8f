/*
 * Drives the main game screen: the top bar, the menu tabs, battle messages and the battle start
 * button. Start places the banner, initializes every panel, picks the first tab, sets the start
 * button for the battle type, and puts the battle state machine into BattleReady. After that,
 * changes arrive as GameMgr events registered in RegisterEvent and routed through HandleEventType.
 * Every tab button goes through RefreshMainPanelUi, which opens the panel whose index equals the
 * MainMenuType and closes the rest. Two coroutines are used: one captures and shares a screenshot,
 * the other waits for all units to settle before the commander attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Res;

/// <summary>
/// 게임 UI 컨트롤러
/// </summary>
public class GameUiCtrl : IUiCtrl
{
    public UIRoot _uiRoot;
    public GameObject _goldIconGo;
    public GameObject _questMarkGo;

    public GameObject _battleStartBt;
    public GameObject _waitModeUi;
    public GameObject _stageInfoBt;
    public GameObject _rightArrowSp;
    public GameObject _leftArrowSp;
    public UILabel _stageLb;
    public UILabel _goldLb;
    public UILabel _gemLb;
    public UISprite _goldIconSp;
    public BattleMsgUi _battleMsgUi;
    public AutoFadeUi _fadeUi;

    public Transform _topUi;
    
    public UIScrollView _buttonTabSv;
    public UIToggle[] _panelTabs;
    public MainPanelUi[] _panelUis;
    public UILabel[] _panelTabLbs;

    private void Awake()
    {
        this.name = "UI Root";
    }

    protected override void Start()
    {
        base.Start();

        // 유저 광고제거 여부
        if (!GameMgr.Instance.gameInfo.etcInfo.BannerOff())
        {
            _topUi.localPosition = new Vector3(0, -90, 0);

            if (!GLink.isActive)
                GameMgr.Instance.adsCtrl.ShowBanner();
        }
        else
            GameMgr.Instance.adsCtrl.DestroyBanner();

        // 패널UI 초기화
        for (int i = 0; i < _panelUis.Length; i++)
            _panelUis[i].Init(this);

        var battleType = GameMgr.Instance.gameInfo.battleType;
        // Coming back to a stage battle from another battle type preselects the Dungeon tab; every
        // other case preselects the Hero tab. Passing true sets the toggle and skips the click
        // sound.
        if (battleType == BattleType.Stage && GameMgr.Instance.gameInfo.prevBattleType != BattleType.Stage)
            DungeonButton(true);
        else
            TeammateButton(true);

        // Non-stage battles hide the start button and open the dungeon battle list. Stage battles
        // show the button only while stageLoop is set.
        if (battleType != BattleType.Stage)
        {
            NGUITools.SetActiveSelf(_battleStartBt, false);
            PopupManager.Instance.ShowPopup(PopupType.DungeonBattleListPopup, PopupBtType.kOk, null, null);
        }
        else
            NGUITools.SetActiveSelf(_battleStartBt, GameMgr.Instance.gameInfo.stageInfo.stageLoop);

        // The continue-stage counter is cleared before the state machine enters BattleReady.
        GameMgr.Instance.gameInfo.battleInfo.accumContinueStage = 0;
        GameMgr.Instance.battleStateMgr.SetState(BattleStateIndex.BattleReady);

        UpdateGoldUi();
        UpdateBattleMsgUi(false, string.Empty, string.Empty);
        NGUITools.SetActiveSelf(_questMarkGo, false);

        // Calling it once here matches the arrows to the scroll view's starting position before
        // any drag.
        _buttonTabSv.onDragFinished = OnDragFinished;
        OnDragFinished();
        
        GameMgr.Instance.remoteCtrl.FetchAsync();
    }
	
	void Update()
    {
        // 종료 물어보기
        if (Input.GetKeyUp(KeyCode.Escape) && !PopupManager.Instance.ExistPopup())
        {
            PopupManager.Instance.ShowMsgPopup(PopupBtType.kOkCancel, "confirm_exit", (BtResultType result, object closeData) => 
                                                       {
                                                            if (result == BtResultType.kOk)
                                                                CommonUtil.Exit();
                                                       });
        }
    }

    protected override void RegisterEvent()
    {
        // These six event types must match the ones removed in UnregisterEvent, because the same
        // HandleEventType method is the listener for all of them.
        GameMgr.Instance.RegisterEventListener(GameEventType.kUpdateBattleMsgUiEvt, HandleEventType);
        GameMgr.Instance.RegisterEventListener(GameEventType.kUpdateStageUiEvt, HandleEventType);
        GameMgr.Instance.RegisterEventListener(GameEventType.kUpdateGoldUiEvt, HandleEventType);
        GameMgr.Instance.RegisterEventListener(GameEventType.kActivateQuestMarkEvt, HandleEventType);
        GameMgr.Instance.RegisterEventListener(GameEventType.kDeactivateQuestMarkEvt, HandleEventType);
        GameMgr.Instance.RegisterEventListener(GameEventType.kUpdateWaitUiEvt, HandleEventType);
    }

    protected override void UnregisterEvent()
    {
        GameMgr.Instance.UnregisterEventListener(GameEventType.kUpdateBattleMsgUiEvt, HandleEventType);
        GameMgr.Instance.UnregisterEventListener(GameEventType.kUpdateStageUiEvt, HandleEventType);
        GameMgr.Instance.UnregisterEventListener(GameEventType.kUpdateGoldUiEvt, HandleEventType);
        GameMgr.Instance.UnregisterEventListener(GameEventType.kActivateQuestMarkEvt, HandleEventType);
        GameMgr.Instance.UnregisterEventListener(GameEventType.kDeactivateQuestMarkEvt, HandleEventType);
        GameMgr.Instance.UnregisterEventListener(GameEventType.kUpdateWaitUiEvt, HandleEventType);
    }

    private void HandleEventType(EventMsg evtMsg)
    {
        switch (evtMsg._evtType)
        {
            case GameEventType.kUpdateBattleMsgUiEvt:
                // The event must carry "active" as bool and "msg" and "color" as strings, since
                // they are cast directly.
                bool active = (bool)evtMsg._params["active"];
                UpdateBattleMsgUi(active, (string)evtMsg._params["msg"], (string)evtMsg._params["color"]);
                break;
            case GameEventType.kUpdateStageUiEvt:
                BattleType battleType = (BattleType)evtMsg._params["battleType"];
                int resId = (int)evtMsg._params["resId"];

                UpdateStageUi(battleType, resId);
                break;
            case GameEventType.kUpdateGoldUiEvt:
                UpdateGoldUi();
                break;
            case GameEventType.kDeactivateQuestMarkEvt:
                NGUITools.SetActiveSelf(_questMarkGo, false);
                break;
            case GameEventType.kActivateQuestMarkEvt:
                NGUITools.SetActiveSelf(_questMarkGo, true);
                break;
            case GameEventType.kUpdateWaitUiEvt:
                // EndRetryTimeEvt 가 CalcGoldReward 이전에 수행되어서 처리한다.
                bool stageLoop = GameMgr.Instance.gameInfo.stageInfo.stageLoop;
                NGUITools.SetActiveSelf(_battleStartBt, stageLoop);
                break;
        }
    }

    private void UpdateBattleMsgUi(bool active, string msg, string color)
    {
        // The message object's visibility follows the flag. When shown, the callback hides it
        // again (active is true there, so !active is false) and then pushes
        // kUpdateEndBattleMsgUiEvt to announce the end.
        NGUITools.SetActiveSelf(_battleMsgUi.gameObject, active);
        if (active)
        {
            _battleMsgUi.Show(color, msg, delegate()
                              {
                                  NGUITools.SetActiveSelf(_battleMsgUi.gameObject, !active);
                                  // 이벤트 발생
                                  GameMgr.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateEndBattleMsgUiEvt, 0, 0));
                              });
        }
    }

    private void UpdateStageUi(BattleType battleType, int resId)
    {
        if (battleType == BattleType.Stage)
        {
            // Stage battles show the numeric stage; other types look the name caption up through
            // the dungeon data for resId.
            _stageLb.text = string.Format("Stage {0}", resId.ToString());
        }
        else
        {
            Dungeon dungeonData = ResourceMgr.Instance.dungeonLoader.GetData(resId);
            _stageLb.text = ResourceMgr.GetCapt(dungeonData._nameCaptId);
        }

        // The info button is placed left of the label by half the label width (integer division)
        // plus 40. A label at x 0 with width 200 puts the button at x -140.
        Vector3 pos = _stageLb.transform.localPosition;
        pos.x -= _stageLb.width / 2 + 40;
        _stageInfoBt.transform.localPosition = pos;
    }

    private void UpdateGoldUi()
    {
        // Gold is held as two items, billions and the remainder, and CalcNumberNew combines them
        // for display. Gems are shown as a plain number.
        long gold = GameMgr.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.Gold);
        long goldBillion = GameMgr.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.GoldBillion);
        _goldLb.text = MathFunc.CalcNumberNew(goldBillion, gold);

        long gem = GameMgr.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.Gem);
        _gemLb.text = gem.ToString();
    }

    #region MainMenu
    /// <summary>
    /// _panelTabLbs and _panelTabs are indexed with the same i as _panelUis, so they need at least
    /// as many entries, and panel order must follow MainMenuType values. Tab captions use keys
    /// menu_tab_1 onward and are reset on every call. When setToogle is false, the toggle is left
    /// unchanged.
    /// </summary>
    private void RefreshMainPanelUi(MainMenuType mainMenuType, bool setToogle)
    {
        for (int i = 0; i < _panelUis.Length; ++i)
        {
            _panelTabLbs[i].text = ResourceMgr.GetCapt(string.Format("menu_tab_{0}", i + 1));

            if (i == (int)mainMenuType)
            {
                _panelUis[i].OpenUi();

                if (setToogle)
                    _panelTabs[i].value = true;
            }
            else
            {
                _panelUis[i].CloseUi(mainMenuType);
            }
        }
    }
    #endregion

    #region 배치/시간비율
    public void StartFade(float aFadeOutTime, float aFadeInTime, VoidCallback fadeInEndCb, VoidCallback fadeOutEndCb)
    {
        _fadeUi.StartFade(aFadeOutTime, aFadeInTime, fadeInEndCb, fadeOutEndCb);
    }
    #endregion

    #region 버튼
    public void CommanderButton(bool setToogle = false)
    {
        // Clicks use the default false and play the click sound; Start passes true to set the tab
        // silently.
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Commander, setToogle);
    }

    public void TeammateButton(bool setToogle = false)
    {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Hero, setToogle);
    }

    public void QuestButton(bool setToogle = false)
    {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Quest, setToogle);
    }

    public void DungeonButton(bool setToogle = false)
    {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Dungeon, setToogle);
    }

    public void RelicButton(bool setToogle = false)
    {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Relic, setToogle);
    }

    public void ShopButton(bool setToogle = false)
    {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Shop, setToogle);
    }

    public void ExploreButton(bool setToogle = false)
    {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Explore, setToogle);
    }

    public void EmblemButton(bool setToogle = false)
    {
        if (setToogle == false)
            SoundMgr.PlayClickSound();

        RefreshMainPanelUi(MainMenuType.Emblem, setToogle);
    }

    public void OnClickShareBt()
    {
        SoundMgr.PlayClickSound();

        StartCoroutine(PostScreenshot());
    }

    private IEnumerator PostScreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels capture the finished frame. The texture
        // is destroyed as soon as ShareMedia returns.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        GameMgr.Instance.gameServiceCtrl.ShareMedia("Title", ResourceMgr.GetCapt("share_msg"), tex);
        Destroy(tex);
    }

    public void OnClickOptionBt()
    {
        SoundMgr.PlayClickSound();

        PopupManager.Instance.ShowPopup(PopupType.OptionPopup, PopupBtType.kOk, null, null);
    }

    public void OnClickBattleStart()
    {
        SoundMgr.PlayClickSound();

        // After the stage loop is reset the button stays hidden until kUpdateWaitUiEvt finds
        // stageLoop set again.
        GameMgr.Instance.gameInfo.stageInfo.ResetStageLoop();
        NGUITools.SetActiveSelf(_battleStartBt, false);
    }

    public void OnClickStageInfoBt()
    {
        SoundMgr.PlayClickSound();

        PopupManager.Instance.ShowPopup(PopupType.StageInfoPopup, PopupBtType.kOk, null, null);
    }

    public void StartCoroutineWaitAndCommanderAttack()
    {
        StartCoroutine(WaitAndCommanderAttack());
    }

    private IEnumerator WaitAndCommanderAttack()
    {
        // Polls once per frame. For each slot up to kTeamSlotCount it checks the team and enemy
        // character at that index, and any non-null unit not in Idle, AttackWait or Dead keeps it
        // waiting. Once all have settled, one more frame passes before ProcCommanderAttack.
        bool stepNext = false;
        while (!stepNext)
        {
            bool allWait = true;
            for (int i = 0; i < ConstHelper.kTeamSlotCount; ++i)
            {
                Character ownerCha = GameMgr.Instance.characterMgr.teamList[i];
                if (ownerCha != null && !ownerCha.IsCurrState(UnitStateIndex.Idle) && !ownerCha.IsCurrState(UnitStateIndex.AttackWait) && !ownerCha.IsCurrState(UnitStateIndex.Dead))
                {
                    allWait = false;
                    break;
                }

                Character targetCha = GameMgr.Instance.characterMgr.enemyList[i];
                if (targetCha != null && !targetCha.IsCurrState(UnitStateIndex.Idle) && !targetCha.IsCurrState(UnitStateIndex.AttackWait) && !targetCha.IsCurrState(UnitStateIndex.Dead))
                {
                    allWait = false;
                    break;
                }
            }

            if (allWait)
                stepNext = true;

            yield return null;
        }

        GameMgr.Instance.gameInfo.battleInfo.ProcCommanderAttack();
    }

    public void OnDragFinished()
    {
        // The arrows follow the scroll offset. At x 0 or more only the right arrow shows, below
        // -121 only the left shows, and in between, such as -60, both show.
        var x = _buttonTabSv.transform.localPosition.x;
        if (x >= 0)
        {
            NGUITools.SetActiveSelf(_rightArrowSp, true);
            NGUITools.SetActiveSelf(_leftArrowSp, false);
        }
        else if (x < -121)
        {
            NGUITools.SetActiveSelf(_leftArrowSp, true);
            NGUITools.SetActiveSelf(_rightArrowSp, false);
        }
        else
        {
            NGUITools.SetActiveSelf(_rightArrowSp, true);
            NGUITools.SetActiveSelf(_leftArrowSp, true);
        }
    }
    #endregion
}
