/*
 * Sets up the battle scene. Awake instantiates the game UI prefab, and when the UI root reports a
 * tall screen it scales the scene to 0.85 and raises it by one unit. It then initializes GameMgr
 * with this scene and the UI controller, initializes the UI, and picks the background. Start
 * subscribes to the map-sprite change event, whose handler picks the background again. OnDestroy
 * unsubscribes only when the application is not quitting, which OnApplicationQuit records.
 */
using UnityEngine;

public class GameScene : MonoBehaviour
{
    public Transform _teamPosTf;
    public Transform _enemyPosTf;
    public SpriteRenderer[] _bgSr;

    private bool _quit = false;
    /// <summary>
    /// Last element index shown in stage battles, so the background is reloaded only when the stage
    /// moves into a different element.
    /// </summary>
    private int _prevElementIdx = ConstHelper.kInvalidValue;

    private void Awake()
    {
        GameObject uiGo = ResourceMgr.InstantiateGameObj(ResourceMgr.Load(ConstHelper.kGameSceneUiPfPath), Vector3.zero, Quaternion.identity, null);
        GameUiCtrl uiCtrl = uiGo.GetComponent<GameUiCtrl>();
        UIRoot root = uiGo.GetComponent<UIRoot>();
        int height = root.activeHeight;

        // 9:19(화면비율), 1920 x 1080 (기준해상도)
        if (root.isHeightHigh == true)
        {
            transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
            transform.localPosition = new Vector3(0, 1, 0);
        }

        // GameMgr is initialized before uiCtrl.Init and before ChangeBgSprite, both of which read
        // GameMgr state.
        DontDestroySingleton<GameMgr>.Instance.Init(this, uiCtrl);
        uiCtrl.Init();

        ChangeBgSprite();
    }

    void Start()
    {
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kChangeMapSpEvt, HandleEventType);
    }

    void OnApplicationQuit()
    {
        _quit = true;
    }

    void OnDestroy()
    {
        if (_quit == false)
        {
            DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kChangeMapSpEvt, HandleEventType);
        }
    }

    void Update()
    {

    }

    void HandleEventType(EventMsg evtMsg)
    {
        GameEventType evtType = evtMsg._evtType;
        switch (evtType)
        {
            case GameEventType.kChangeMapSpEvt:
                {
                    ChangeBgSprite();
                }
                break;
        }
    }

    void ChangeBgSprite()
    {
        Sprite sprite = null;
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType == BattleType.Stage)
        {
            int stageIdx = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.stageData._currStageIndex;
            int curElementIdx = CommonUtil.CalcElementIdxByStage(stageIdx);
            // If the element is unchanged, sprite stays null and the early return below leaves the
            // current background in place.
            if (_prevElementIdx != curElementIdx)
            {
                sprite = Resources.Load<Sprite>(ConstHelper.kStageBgSpPaths[curElementIdx]);
            }

            _prevElementIdx = curElementIdx;

        }
        else
        {
            sprite = Resources.Load<Sprite>(ConstHelper.kDungeonBgSpPath);
        }

        if (sprite == null)
        {
            return;
        }
        // Only the first background renderer is replaced.
        _bgSr[0].sprite = sprite;
    }
}
