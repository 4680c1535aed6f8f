//==========================================================================
// クラス      ：ターン開始状態クラス
// クラス説明  ：ターン開始状態を制御するクラス
// 補足説明    ：なし
//==========================================================================
public class BattleTurnStartState : BattleStateMachine
{

    //==========================================================================
    // 変数宣言
    //==========================================================================
    #region 変数宣言

    //======================================================================
    // プライベートメンバ変数
    //======================================================================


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
    /// ターン開始状態クラスコンストラクタ
    /// </summary>
    public BattleTurnStartState()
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
        // All turn-start abilities, including those of dead characters, are cleared in their own
        // loop, so every clear finishes before any refresh below.
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            Character team = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            Character enemy = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];
            if (team != null)
            {
                team.ClearAbilityMgr(SkillApplyPoint.kTurnStart);
            }
            if (enemy != null)
            {
                enemy.ClearAbilityMgr(SkillApplyPoint.kTurnStart);
            }
        }

        // Once this loop ends, Enter switches straight to Battle. The manager's Update therefore
        // never reaches this state's Update.
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            Character team = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            Character enemy = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];

            // Only living characters get their turn-start abilities refreshed and their turn-start
            // support action skills run; ally and enemy in the same slot are handled in that
            // order.
            if (team != null && !team.isDead)
            {
                team.RefreshAbility(SkillApplyPoint.kTurnStart);
                team.ProcSupportActionSkill(SkillApplyPoint.kTurnStart);
            }
            if (enemy != null && !enemy.isDead)
            {
                enemy.RefreshAbility(SkillApplyPoint.kTurnStart);
                enemy.ProcSupportActionSkill(SkillApplyPoint.kTurnStart);
            }
        }

        // バトル状態にして終了
        DontDestroySingleton<GameMgr>.Instance.battleStateMgr.SetState(BattleStateIndex.Battle);
    }

    /// <summary>
    /// ステートから抜けるときの処理
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// ターン開始状態更新
    /// </summary>
    public override void Update()
    {
    }
    #endregion
    #endregion


}
