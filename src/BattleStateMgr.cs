//==========================================================================
// クラス      ：ステートマシンクラス
// クラス説明  ：ステート状態を構成するクラス
// 補足説明    ：なし
//==========================================================================
public class BattleStateMgr
{

    //==========================================================================
    // 変数宣言
    //==========================================================================
    #region 変数宣言
    //======================================================================
    // プライベートメンバ変数
    //======================================================================

    // 現在状態
    private BattleStateMachine _currState = null;
    /// <summary>
    /// Holds the state replaced by the last SetState; IsPrevState reads it.
    /// </summary>
    private BattleStateMachine _prevState = null;

    // ステート配列
    private BattleStateMachine[] _states = new BattleStateMachine[(int)BattleStateIndex.Max];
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
    /// ステートマシンクラスコンストラクタ
    /// </summary>
    public BattleStateMgr()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Each index is turned into a class name such as BattleReady to "BattleReadyState". Every
        // member from BattleReady up to Max therefore needs a BattleStateMachine subclass of that
        // exact name. Each state is created once and reused on every later SetState.
        BattleStateMachine state = null;

        // 全てのステートを生成
        for (BattleStateIndex i = BattleStateIndex.BattleReady; i < BattleStateIndex.Max; i++)
        {
            // 文字列からステートを生成
            CommonUtil.CreateInstanceToString<BattleStateMachine>(ref state, string.Format("{0}State", i.ToString()));

            // ステートを登録
            _states[(int)i] = state;
            // ステートの初期化
            state.Init(i);
        }
    }

    /// <summary>
    /// 終端処理
    /// </summary>
    public void Uninit()
    {
        // After this, a SetState call would index a null array. Update keeps running the current
        // state as long as _currState is set.
        _states = null;
    }

    #endregion
    //======================================================================
    // 通常のパブリック変数
    //======================================================================
    #region 通常のパブリック変数

    /// <summary>
    /// ステートのアップデート
    /// </summary>
    public void Update()
    {
        // Nothing runs until the first SetState call.
        if (_currState == null)
        {
            return;
        }

        _currState.Update();
    }

    /// <summary>
    /// ステートの変更
    /// </summary>
    /// <param name="state">ステート</param>
    public virtual void SetState(BattleStateIndex state)
    {
        // 次のステートが入る前にまだステートが登録しているなら切り替える前に現在状態のExitを呼んでおく
        _prevState = _currState;
        // The current state is swapped before Exit and Enter are called, so during the old state's
        // Exit, IsCurrState already reports the new state. Setting the same state again calls Exit
        // and then Enter on the same instance.
        _currState = _states[(int)state];

        if (_prevState != null)
        {
            // Enter may call SetState itself: BattleTurnStart.Enter sets Battle. The nested call
            // then makes TurnStart the previous state, exits it, and enters Battle before this
            // outer call returns.
            _prevState.Exit();
        }
        
        // 次のステートのEnterを呼んで登録を切り替える
        _currState.Enter();

    }

    /// <summary>
    /// ステートが現在の状態かを調べる
    /// </summary>
    /// <param name="state">状態</param>
    /// <returns>true:現在の状態　false:現在の状態ではない</returns>
    public bool IsCurrState(BattleStateIndex state)
    {
        // Before the first SetState, no state matches.
        if (_currState == null) return false;

        if (_currState.GetStateIndex() == state) return true;

        return false;
    }
    /// <summary>
    /// 一つ前のステートに入っていたかを調べる。
    /// </summary>
    /// <param name="state">状態</param>
    /// <returns>true:直前の状態　false:直前が違う状態</returns>
    public bool IsPrevState(BattleStateIndex state)
    {
        // Before the second SetState, no previous state exists and this returns false.
        if (_prevState == null) return false;

        if (_prevState.GetStateIndex() == state) return true;

        return false;
    }
    #endregion
    #endregion


}
