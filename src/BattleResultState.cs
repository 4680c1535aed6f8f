/*
 * Finishes a battle and decides where play continues. Enter listens for the end-message UI event,
 * clears allies for any non-Stage battle, destroys enemies, and posts a VICTORY or DEFEAT banner
 * followed by a wait-UI event. When the end-message event arrives, ProcBattleEnd saves and
 * branches on the battle type. Stage battles may show a defeat tip, then go back to BattleReady,
 * or reload the game scene once 40 stages have been run in a row. Dungeon battles always finish
 * with MoveScene, directly or from the close callback of a reward popup. Exit removes the
 * listener.
 */
using System.Collections;
//==========================================================================
// クラス      ：ステージ結果状態クラス
// クラス説明  ：ステージ結果状態を制御するクラス
// 補足説明    ：なし
//==========================================================================
public class BattleResultState : BattleStateMachine
{

    //==========================================================================
    // 変数宣言
    //==========================================================================
    #region 変数宣言

    //======================================================================
    // プライベートメンバ変数
    //======================================================================

    private string _defeatStageCaptId = "defeat_stage_base";
    /// <summary>
    /// The tip caption id is this prefix with a number from 1 to 7 appended, for example
    /// "defeat_stage_tip3".
    /// </summary>
    private string _defeatTipPrefixCaptId = "defeat_stage_tip";
    #endregion

    //==========================================================================
    // パブリック関数
    //==========================================================================
    #region パブリック関数

    //======================================================================
    // クラスの初期化/終端処理
    //======================================================================
    #region クラスの初期化/終端処理
    /// <summary>
    /// ステージ結果状態クラスコンストラクタ
    /// </summary>
    public BattleResultState()
    {
    }
    #endregion

    //======================================================================
    // 通常のパブリック変数
    //======================================================================
    #region 通常のパブリック変数

    /// <summary>
    /// ステートに入ったときの処理
    /// </summary>
    public override void Enter()
    {
        // イベントリスナー登録
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kUpdateEndBattleMsgUiEvt, HandleEventType);

        // ダンジョンの場合 味方を破棄する
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType != BattleType.Stage)
        {
            // Stage battles keep their allies here, so BattleReadyState's ResetPlacement can reuse
            // the same characters and only reset their status.
            DontDestroySingleton<GameMgr>.Instance.characterMgr.ResetAlly();
            
        }

        // エネミーを破棄する
        DontDestroySingleton<GameMgr>.Instance.DestroyEnemy();

        // UIに勝ち負けを表示
        string content = string.Empty;
        string color = string.Empty;
        // This reads the outcome after BattleState has called VictoryStage or DefeatStage just
        // before switching to this state.
        bool victory = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.isVictory;
        if(victory)
        {
            content = "VICTORY";
            color = "yellow";
        }
        else
        {
            content = "DEFEAT";
            color = "red";
        }
        // The banner is described by the keys "active", "msg" and "color". Victory shows "VICTORY"
        // in yellow; anything else shows "DEFEAT" in red.
        Hashtable data = new Hashtable();
        data["active"] = true;
        data["msg"] = content;
        data["color"] = color;
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateBattleMsgUiEvt, data, 0, 0));
        // BattleReadyState listens for this same event type while it is the current state.
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateWaitUiEvt, 0, 0));
    }

    /// <summary>
    /// ステートから抜けるときの処理
    /// </summary>
    public override void Exit()
    {
        // イベントリスナー登録解除
        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kUpdateEndBattleMsgUiEvt, HandleEventType);
    }

    /// <summary>
    /// 戦闘終了に遷移
    /// </summary>
    private void ProcBattleEnd()
    {
        // セーブ実行
        DontDestroySingleton<GameMgr>.Instance.gameInfo.SaveData();

        // Dungeon3Battle has its own path. Any type other than Stage or Dungeon3Battle takes the
        // plain dungeon path.
        switch (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType)
        {
            case BattleType.Stage:
                ProcStageBattleEnd();
                break;
            case BattleType.Dungeon3Battle:
                ProcDungeon3BattleEnd();
                break;
            default:
                ProcDungeonBattleEnd();
                break;
        }
    }

    private void ProcStageBattleEnd()
    {
        // The popup has a null callback, so it does not hold up the transition below, which runs
        // straight after.
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.defeatDispOn && !DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.isVictory)
        {
            // 表示設定ONで敗北の場合は表示
            string txt = ResourceMgr.GetCapt(_defeatStageCaptId);
            // Range with int arguments excludes the upper bound, so tipNo is 1 to 7.
            int tipNo = UnityEngine.Random.Range(1, 8); // 1～7
            // If tipNo is 3, the base caption is followed by the caption for "defeat_stage_tip3".
            txt += ResourceMgr.GetCapt(_defeatTipPrefixCaptId + tipNo);
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, new MsgPopupData(txt, false, false), null);
        }

        // BattleReadyState increments the counter on each Stage setup. From 40 onward the game
        // scene is reloaded instead of starting another BattleReady cycle.
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.accumContinueStage >= 40)
        {
            // 連続で戦闘した時 scene遷移して戦闘状態からロビー状態になる
            DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
        }
        else
        {
            // This loops back to another fade, enemy spawn and party placement in
            // BattleReadyState.
            DontDestroySingleton<GameMgr>.Instance.battleStateMgr.SetState(BattleStateIndex.BattleReady);
        }
    }

    /// <summary>
    /// After a loss the dungeon info is cleared and the scene changes at once. After a win the
    /// scene change waits until the reward popup closes.
    /// </summary>
    private void ProcDungeonBattleEnd()
    {
        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.isVictory)
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.SetDungeonInfo(ConstHelper.kInvalidValue);
            DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
            return;
        }

        // A ref argument must be assigned before the call, so both start as kInvalidValue. They
        // keep that value if CompleteDungeon never writes them.
        int getGameCoin = ConstHelper.kInvalidValue;
        int getCharacterGold = ConstHelper.kInvalidValue;
        DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.CompleteDungeon(ref getGameCoin, ref getCharacterGold);
        RewardPopupData data = new RewardPopupData(Res.LoaderType.kDungeonLoader, DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonId, ConstHelper.kInvalidValue, null, getGameCoin, getCharacterGold);
        // The move back to the game scene happens only in the close callback, so the player sees
        // the reward first.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonRewardPopup, PopupBtType.kOk, data, (result, closeData) =>
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.SetDungeonInfo(ConstHelper.kInvalidValue);
            DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
        });
    }

    /// <summary>
    /// Three cases are possible. A loss at step 0 leaves with no reward. A win whose step after
    /// WinBattle is below 3 leaves without clearing the dungeon info. Any other case, a win
    /// reaching step 3 or a loss at step 1 or later, shows the continue-reward popup.
    /// </summary>
    private void ProcDungeon3BattleEnd()
    {
        bool victory = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.isVictory;

        // 最初のステップで負けた場合はロビーに戻る
        if (!victory && DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.currStep == 0)
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.LoseBattle();
            DontDestroySingleton<GameMgr>.Instance.gameInfo.SetDungeonInfo(ConstHelper.kInvalidValue);
            DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
            return;
        }

        // 勝った場合、3ステップ未満ならそのままロビーに戻る
        if (victory)
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.WinBattle();
            if (DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.currStep < 3)
            {
                // Unlike the other exits, this one keeps the dungeon info, so the dungeon's step
                // state is carried forward.
                DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
                return;
            }
        }

        int getGameCoin = ConstHelper.kInvalidValue;
        int getCharacterGold = ConstHelper.kInvalidValue;
        DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.Complete3BattleDungeon(ref getGameCoin, ref getCharacterGold);
        // currStep is captured into the popup data before LoseBattle runs below.
        DungeonContinueRewardPopupData data = new DungeonContinueRewardPopupData(DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonId, DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.currStep, getGameCoin, getCharacterGold);
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonContinueRewardPopup, PopupBtType.kOk, data, (result, closeData) =>
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.SetDungeonInfo(ConstHelper.kInvalidValue);
            DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
        });
        // This runs right after the popup is requested, not in its close callback.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.LoseBattle();
    }

    /// <summary>
    /// イベントプロセス
    /// </summary>
    /// <param name="evtMsg">イベントメッセージ</param>

    private void HandleEventType(EventMsg evtMsg)
    {
        // Enter registers only for kUpdateEndBattleMsgUiEvt, so that event is the only trigger for
        // ProcBattleEnd.
        GameEventType evtType = evtMsg._evtType;

        switch (evtType)
        {
            case GameEventType.kUpdateEndBattleMsgUiEvt:
                ProcBattleEnd();
                break;
        }
    }


    #endregion
    #endregion
}
