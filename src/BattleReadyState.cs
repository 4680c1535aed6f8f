/*
 * Sets up the field before each turn loop and then hands control to BattleTurnStart. Enter listens
 * for wait-UI events, clears the fade flag and starts a fade with two callbacks. OnFinishedFadeIn
 * resets the victory flag, spawns enemies, posts map, stage and character UI events, and rebuilds
 * the party through ResetPlacement. OnFinishedFadeOut raises _finishedFade. Update switches state
 * only when that flag is set, at least one team slot is filled and the battle is not paused. A
 * kUpdateWaitUiEvt received while this state is listening reruns ResetPlacement, and Exit removes
 * the listener that Enter added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//==========================================================================
// クラス      ：ステージ準備状態クラス
// クラス説明  ：ステージ準備状態を制御するクラス
// 補足説明    ：なし
//==========================================================================
public class BattleReadyState : BattleStateMachine
{



    //==========================================================================
    // 変数宣言
    //==========================================================================
    #region 変数宣言

    //======================================================================
    // private変数
    //======================================================================
    #region private変数

    private bool _finishedFade;

    #endregion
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
    /// ステージ準備状態クラスコンストラクタ
    /// </summary>
    public BattleReadyState()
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
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kUpdateWaitUiEvt, HandleEventType);

        // BattleStateMgr creates each state once and reuses it, so a true value left from the
        // previous visit would let Update leave before the new fade has finished.
        _finishedFade = false;

        // 画面のフェードイン開始
        DontDestroySingleton<GameMgr>.Instance.StartFade(0.3f, 0.1f, OnFinishedFadeIn, OnFinishedFadeOut);
    }

    /// <summary>
    /// ステートから抜けるときの処理
    /// </summary>
    public override void Exit()
    {
        // イベントリスナー登録解除
        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kUpdateWaitUiEvt, HandleEventType);
    }

    /// <summary>
    /// ステージ準備状態更新
    /// </summary>
    public override void Update()
    {
        // All three conditions must hold in the same frame. An empty party keeps the game here
        // even after the fade, because BattleState indexes its attack list without a length check.
        if (_finishedFade && !IsEmpty() && !DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.pause)
        {
            // SetState calls Exit on this state first, which unregisters the wait-UI listener
            // before the turn starts.
            DontDestroySingleton<GameMgr>.Instance.battleStateMgr.SetState(BattleStateIndex.BattleTurnStart);
        }
    }


    /// <summary>
    /// イベントプロセス
    /// </summary>
    /// <param name="evtMsg">イベントメッセージ</param>

    private void HandleEventType(EventMsg evtMsg)
    {
        // Only kUpdateWaitUiEvt is registered in Enter, so that is the only case the switch needs
        // to handle.
        GameEventType evtType = evtMsg._evtType;

        switch (evtType)
        {
            case GameEventType.kUpdateWaitUiEvt:
                // This rebuilds the party mid-state, for example after the placement changes,
                // using the same diff rules as the fade-in setup.
                ResetPlacement();
                break;
        }
    }

    /// <summary>
    /// ステージのフェードイン終了時のコールバック処理
    /// </summary>
    public void OnFinishedFadeIn()
    {
        // 勝利情報をリセット
        DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.ResetVictory();

        // 敵オブジェクト生成
        DontDestroySingleton<GameMgr>.Instance.InstantiateEnemy();

        // マップ変更
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kChangeMapSpEvt, 0, 0));

        // 敵情報を更新する
        {
            // The stage UI receives the battle type and a resource id. For Stage battles the id is
            // the current stage index; for every other type it is the dungeon id.
            Hashtable data = new Hashtable();
            data["battleType"] = DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType;
            if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType == BattleType.Stage)
            {
                data["resId"] = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.stageData._currStageIndex;
                // The counter is incremented once per Stage setup. BattleResultState reloads the
                // game scene instead of looping back here once it reaches 40.
                DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.accumContinueStage++;
            }
            else
            {
                data["resId"] = DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonId;
            }
            // The map, stage and character UI updates are pushed as event messages rather than
            // called directly.
            DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateStageUiEvt, data, 0, 0));
            DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kUpdateCharacterInfoUiEvt, 0, 0));
        }

        // キャラクター配置変更
        ResetPlacement();
    }

    /// <summary>
    /// 画面のフェードアウト終了時のコールバック処理
    /// </summary>
    public void OnFinishedFadeOut()
    {
        _finishedFade = true; // 画面のフェードアウト終了
    }
    #endregion
    #endregion

    //===========================================================================
    // プライベート関数
    //===========================================================================
    #region プライベート関数
    /// <summary>
    /// キャラクターを追加
    /// </summary>
    private void AddCharacter(int teamCharId, int slotIdx)
    {
        // The level is looked up from team data by the team character id and passed through
        // unchanged to the character manager.
        int lv = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData.GetCharacterLv(teamCharId);
        DontDestroySingleton<GameMgr>.Instance.characterMgr.AddCharacter(false, teamCharId, slotIdx, lv);
    }

    /// <summary>
    /// 空かどうか
    /// </summary>
    private bool IsEmpty()
    {
        // The result starts true and is cleared by any non-null slot. It is true only when all
        // kTeamSlotCount team slots are null; enemies are not checked.
        bool bRes = true;

        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            Character character = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            if (character != null)
            {
                bRes = false;
            }
        }
        return bRes;
    }

    /// <summary>
    /// パーティ配置をリセットする
    /// </summary>
    private void ResetPlacement()
    {
        // 全キャラのアビリティマネージャーをクリア
        ClearAllAblityMgr();

        // When reloadAsset is set, every occupied slot is destroyed and recreated, even if it
        // holds the same character. The flag is cleared at the end, so it applies to one pass
        // only.
        bool reload = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.reloadAsset;
        // The list is read by slot index 0 to kTeamSlotCount-1, so it must hold at least that many
        // entries. A slot with no character is marked with kInvalidValue.
        List<int> placement = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharactersByBattleType();
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            // Each slot is compared with its new id. If slot 2 holds character 5: an id of 5 with
            // no reload resets status, 7 destroys and adds 7, and kInvalidValue destroys only. An
            // empty slot given 7 gets 7 added.
            int newTeamCharId = placement[i];
            Character oldCharacter = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            if (oldCharacter != null)
            {
                if (newTeamCharId == ConstHelper.kInvalidValue)
                {
                    // キャラがおらず残ってるキャラがいる→削除
                    DontDestroySingleton<GameMgr>.Instance.characterMgr.DestroyCharacter(i);
                }
                else if (newTeamCharId != oldCharacter.charId || reload)
                {
                    // キャラが変わった→削除して再生成
                    DontDestroySingleton<GameMgr>.Instance.characterMgr.DestroyCharacter(i);
                    // The replacement goes into the same slot index, so teamList[i] stays aligned
                    // with placement[i].
                    AddCharacter(newTeamCharId, i);
                }
                else
                {
                    // キャラが同じ→ステータスリセット
                    oldCharacter.ResetStatus();
                }
            }
            else if (newTeamCharId != ConstHelper.kInvalidValue)
            {
                // キャラがいなかった→追加
                AddCharacter(newTeamCharId, i);
            }
        }
        // Abilities are rebuilt only after every slot is settled, since ClearAllAblityMgr wiped all
        // of them at the start.
        RefreshAblitiy();
        // Clearing the flag here means later ResetPlacement calls reuse unchanged characters
        // again.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.reloadAsset = false;
    }

    /// <summary>
    /// パーティとエネミーの全アビリティマネージャをクリア
    /// </summary>
    private void ClearAllAblityMgr()
    {
        // The same index walks both lists, so enemyList is read up to kTeamSlotCount as well.
        // Clearing every apply point (kAll) on both sides leaves nothing stale before
        // RefreshAblitiy runs.
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            Character team = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            Character enemy = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];
            if (team != null)
            {
                team.ClearAbilityMgr(SkillApplyPoint.kAll);
            }
            if (enemy != null)
            {
                enemy.ClearAbilityMgr(SkillApplyPoint.kAll);
            }
        }
    }

    /// <summary>
    /// パーティの全アビリティマネージャを更新
    /// </summary>
    private void RefreshAblitiy()
    {
        // Enemies are refreshed as well as the party, because ClearAllAblityMgr also wiped the
        // enemies' ability managers.
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            Character team = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            Character enemy = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];

            if (team != null)
            {
                // Always and battle-long skills and the turn skill (kAttack/kAttacked) are rebuilt;
                // turn-start, initial-attack and hp-change points are refreshed when they happen.
                team.RefreshAbility(SkillApplyPoint.kAlways | SkillApplyPoint.kBattle | SkillApplyPoint.kAttack | SkillApplyPoint.kAttacked);
                // The status UI is redrawn after the ability refresh so it reflects the rebuilt
                // abilities.
                team.RefreshBattleStatusUi();
            }
            if (enemy != null)
            {
                enemy.RefreshAbility(SkillApplyPoint.kAlways | SkillApplyPoint.kBattle | SkillApplyPoint.kAttack | SkillApplyPoint.kAttacked);
                enemy.RefreshBattleStatusUi();
            }
        }
    }
    #endregion
}
