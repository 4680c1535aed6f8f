/*
 * Acts as the hub that persists across scene loads: controllers created with the object (game
 * info, drops, labels, ads, coupons, services) live on, while the battle state and character
 * managers are rebuilt by each game-scene Init. The pre-game Init only settles the language; the
 * game-scene Init clears the event handler, builds the per-scene managers, wires them to the scene
 * UI and starts music. Each frame, Update dispatches queued events and advances battle state
 * unless paused, then ticks game info and game services. MoveScene saves, hides popups, tears down
 * the UI and characters, and records the scene being left before loading the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameMgr : DontDestroySingleton<GameMgr>
{
    private EventHandler _eventHandler;
    private InputCtrl _inputCtrl;
    private BattleStateMgr _battleStateMgr;
    private IUiCtrl _gameUi;
    private CharacterMgr _characterMgr;
    /// <summary>
    /// True only after the game-scene Init has run. It decides which app-exit event is sent and
    /// holds back focus changes until then.
    /// </summary>
    private bool _isInGameUi;

    /// <summary>
    /// These are created with the object, so their state carries over from one scene to the next.
    /// The fields above them are replaced on every game-scene Init.
    /// </summary>
    private GameInfo _gameInfo = new GameInfo();
    private DropItemMgr _dropItemMgr = new DropItemMgr();
    private LabelEffectMgr _labelEffectMgr = new LabelEffectMgr();
    private AdsCtrl _adsCtrl = new AdsCtrl();
    private IgawCtrl _igawCtrl = new IgawCtrl();
    private GameServiceCtrl _gameServiceCtrl = new GameServiceCtrl();
    private UnityServiceCtrl _remoteCtrl = new UnityServiceCtrl();

    private bool _pause;

    private LangType _langType = LangType.Kr;

    /// <summary>
    /// Holds the name of the scene that was active when MoveScene was last called, and stays empty
    /// until the first call.
    /// </summary>
    private string _prevGameScene = string.Empty;

    public EventHandler eventHandler { get { return _eventHandler; } }
    public InputCtrl inputCtrl { get { return _inputCtrl; } }
    public GameInfo gameInfo { get { return _gameInfo; } }
    public BattleStateMgr battleStateMgr { get { return _battleStateMgr; } }
    public IUiCtrl gameUi { get { return _gameUi; } }
    public CharacterMgr characterMgr { get { return _characterMgr; } }
    public DropItemMgr dropItemMgr { get { return _dropItemMgr; } }
    public LabelEffectMgr labelEffectMgr { get { return _labelEffectMgr; } }
    public AdsCtrl adsCtrl { get { return _adsCtrl; } }
    public IgawCtrl igawCtrl { get { return _igawCtrl; } }
    public GameServiceCtrl gameServiceCtrl { get { return _gameServiceCtrl; } }

    public UnityServiceCtrl remoteCtrl { get { return _remoteCtrl; } }

    public LangType langType { get { return _langType; } }

    //=======================================================================
    // Unity Methods
    //=======================================================================

    public void Init(PreGameScene gameScene, IUiCtrl gameUi)
    {
        // The pre-game scene only needs the language settled before captions are shown. No
        // per-scene managers are built here.
        _isInGameUi = false;
        SetInitLangType();
    }

    public void Init(GameScene gameScene, IUiCtrl gameUi)
    {
        _isInGameUi = true;

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // The handler is created in SingletonAwaked, so it exists here. It is cleared before this
        // scene's objects register with it.
        _eventHandler.Clear();

        _gameUi = gameUi;

       
        // A fresh instance is made on each game-scene load. MoveScene has already uninitialized
        // the previous character manager through UninitMember.
        _battleStateMgr = new BattleStateMgr();
        _battleStateMgr.Init();

        _characterMgr = new CharacterMgr();
        _characterMgr.Init(gameScene);

        _adsCtrl.Init(_gameUi);

        // IgawCtrl ignores every call after the first, so repeated scene loads register the user
        // only once.
        _igawCtrl.SetUser(DontDestroySingleton<GameMgr>.Instance, gameInfo.accountInfo.userId);

        // The component stays on the persistent object, so it is added only on the first
        // game-scene load.
        if (_inputCtrl == null)
        {
            _inputCtrl = gameObject.AddComponent<InputCtrl>();
        }

        _dropItemMgr.Init(gameUi);
        _labelEffectMgr.Init(gameUi);

        gameInfo.questInfo.InitCheckQuestMark();

        // Every battle type other than Stage gets the dungeon track.
        if (gameInfo.battleType == BattleType.Stage)
        {
            DontDestroySingleton<SoundMgr>.Instance.PlaySound("bgm_stage");
        }
        else
        {
            DontDestroySingleton<SoundMgr>.Instance.PlaySound("bgm_dungeon");
        }

        // This runs only when arriving from the pre-game scene. A reload from one game scene to
        // another skips it.
        if (_prevGameScene == ConstHelper.kPregameScene)
        {
            GLink.sharedInstance().executeHome();
        }
    }

    protected override void SingletonAwaked()
    {
        // Creating the handler at Awake makes it available before either Init runs and before any
        // listener registers.
        _eventHandler = gameObject.AddComponent<EventHandler>();
    }

    protected override void OnApplicationQuit()
    {
        // The event name depends on which Init ran last.
        if (_isInGameUi)
        {
            UnityServiceCtrl.CustomAppStateEvent(AppStateType.AppExiGameScene);
        }
        else
        {
            UnityServiceCtrl.CustomAppStateEvent(AppStateType.AppExitPreGameScene);
        }

        // Update checks eventHandler for null, so clearing the field stops dispatch after the
        // component is destroyed.
        Destroy(_eventHandler);
        _eventHandler = null;
        gameInfo.SaveData();

        base.OnApplicationQuit();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (_gameInfo != null)
        {
            // Each focus change starts its own coroutine. Several can wait at once and are
            // released together once the game scene is ready.
            StartCoroutine(WaitOnApplicationFocuse(focus));
        }
    }

    private void OnApplicationPause(bool pause)
    {
        igawCtrl.OnApplicationPause(pause);
    }

    private IEnumerator WaitOnApplicationFocuse(bool focus)
    {
        // While in the pre-game scene, focus changes are held here and are not passed to gameInfo.
        while (_isInGameUi == false)
        {
            yield return null;
        }

        gameInfo.OnApplicationFocus(focus);
    }

    private void Update()
    {
        // Pausing stops event dispatch and battle updates, but game info and game services keep
        // ticking.
        if (eventHandler != null && !_pause)
        {
            eventHandler.DispatchEventMsg();
        }

        if (battleStateMgr != null && !_pause)
        {
            battleStateMgr.Update();
        }

        if (_gameInfo != null)
        {
            gameInfo.Update();
        }

        if (_gameServiceCtrl != null)
        {
            gameServiceCtrl.Update();
        }
    }

    //=======================================================================
    // Methods
    //=======================================================================

    private void UninitMember()
    {
        // Both members can be null, because the pre-game Init never assigns them.
        if (gameUi != null)
        {
            gameUi.Uninit();
        }

        if (characterMgr != null)
        {
            characterMgr.UnInit();
        }

        Debug.Log("GameMgr UninitMember Complete!");
    }

    public void RegisterEventListener(GameEventType evtType, EventHandleDelegate handleDelegate)
    {
        eventHandler.RegisterEventListener(evtType, handleDelegate);
    }

    public void UnregisterEventListener(GameEventType evtType, EventHandleDelegate handleDelegate)
    {
        eventHandler.UnregisterEventListener(evtType, handleDelegate);
    }

    public void PushEventMsg(EventMsg eventMsg)
    {
        eventHandler.PushEventMsg(eventMsg);
    }

    public void InstantiateEnemy()
    {
        BattleType battleType = gameInfo.battleType;
        // Stages are keyed by the current stage index. Every other battle type is keyed by
        // dungeonId.
        int key = gameInfo.stageInfo.stageData._currStageIndex;

        if (battleType != BattleType.Stage)
        {
            key = gameInfo.dungeonId;
        }

        characterMgr.CreateEnemy(battleType, key);
    }

    public void DestroyEnemy()
    {
        characterMgr.DestroyEnemy();
    }

    public void MoveGameScene(int dungeonId)
    {
        // The dungeon is recorded in the persistent gameInfo before the scene changes, so the next
        // scene reads it from there.
        gameInfo.SetDungeonInfo(dungeonId);
        MoveScene(ConstHelper.kGameScene);
    }

    public void MoveScene(string targetSceneName, bool skipLoading = false)
    {
        // The data is saved before teardown, so the save reflects the scene being left.
        gameInfo.SaveData();

        DontDestroySingleton<PopupManager>.Instance.ForceHidePopup();

        UninitMember();

        // This is read before the load starts, so it still names the scene being left. The next
        // game-scene Init compares it with the pre-game scene name.
        _prevGameScene = SceneManager.GetActiveScene().name;
        StartCoroutine(LoadAsyncScene(targetSceneName));
    }

    private IEnumerator LoadAsyncScene(string sceneName)
    {
        // The coroutine only waits for the load to finish. Nothing runs after it completes.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync(sceneName);

        while (asyncOp.isDone == false)
        {
            yield return null;
        }
    }

    public void StartFade(float aFadeOutTime, float aFadeInTime, VoidCallback fadeInEndCb, VoidCallback fadeOutEndCb)
    {
        // This needs a game-scene Init that stored a GameUiCtrl, since the cast result is used
        // directly.
        GameUiCtrl gameUi = this.gameUi as GameUiCtrl;
        gameUi.StartFade(aFadeOutTime, aFadeInTime, fadeInEndCb, fadeOutEndCb);
    }

    //=======================================================================
    // etc
    //=======================================================================
    public void SetPause(bool pause)
    {
        _pause = pause;
        // Besides telling the characters, the flag also gates event dispatch and battle updates in
        // Update.
        characterMgr.SetPause(pause);
    }

    //=======================================================================
    //igaw 
    //=======================================================================

    public void HandleIgaworksCouponValidationDidComplete(string result)
    {
        igawCtrl.HandleIgaworksCouponValidationDidComplete(result);
    }

    //=======================================================================
    // Language Method
    //=======================================================================
    
    public void SetInitLangType()
    {
        // En is only an initial value, because both branches overwrite it.
        LangType langType = LangType.En;

        // On first run, the language comes from the system setting and is persisted through
        // SetLangType, which also reloads captions and images. Later runs read back the saved
        // string and reload nothing.
        if(false == SaveMgr.ExistLanguage())
        {
            langType = CommonUtil.GetLangType(Application.systemLanguage);
            SetLangType(langType);
        }
        else
        {
            langType = CommonUtil.GetLangType(SaveMgr.LoadLanguage());
        }

        _langType = langType;
    }

    public void SetLangType(LangType langType)
    {
        _langType = langType;

        // Caption and image data are reloaded so that text and pictures follow the new language.
        DontDestroySingleton<ResourceMgr>.Instance.captLoader.LoadAllData();
        DontDestroySingleton<ResourceMgr>.Instance.imgLoader.LoadAllData();

        // The language is stored as a string and turned back into a LangType by GetLangType in
        // SetInitLangType.
        SaveMgr.SaveLanguage(CommonUtil.GetLangString(_langType));
    }
}
