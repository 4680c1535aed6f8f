/*
 * Drives the pre-game page flow on the UI root. On Start every page in the inspector dictionary is
 * initialized with this controller and the login page is entered. Only one page is active at a
 * time: Update forwards each frame to it, and each switch leaves the old page before entering the
 * new one. MoveNextStep either advances from login to opening or, once a "createdData" save key
 * exists, loads the game scene.
 */
using System;

[Serializable]
public class PregamePageDictionary : SerializableDictionary<PregamePageUi.PageUiType, PregamePageUi>
{
}

public class PreGameUiCtrl : IUiCtrl
{
    public UIRoot _uiRoot;
    public PregamePageDictionary _pregamePageDict;

    /// <summary>
    /// Null until the first MoveNextPageUi call, so Update does nothing before then.
    /// </summary>
    private PregamePageUi _curActivePageUi = null;

    void Awake()
    {
        name = "UI Root";
    }

    protected override void Start()
    {
        base.Start();

        // Pages must be initialized before the first one is entered below.
        InitPageUi();
        MoveNextPageUi();
    }

    void Update()
    {
        if (_curActivePageUi != null)
            _curActivePageUi.UpdateCustom();
    }

    private void InitPageUi()
    {
        foreach (var pair in _pregamePageDict)
        {
            pair.Value.Init(this);
        }
    }

    protected override void RegisterEvent()
    {
    }

    protected override void UnregisterEvent()
    {
    }

    private void HandleEventType(EventMsg evtMsg)
    {
        switch (evtMsg._evtType)
        {
            case GameEventType.kUpdateWaitUiEvt:
                break;
        }
    }

    private void MoveNextPageUi()
    {
        // The next page depends on the current one: none leads to login, login leads to opening,
        // and any other page yields the invalid type.
        PregamePageUi.PageUiType nextPageUiType = PregamePageUi.PageUiType.kInvalidPageUiType;
        if (_curActivePageUi == null)
            nextPageUiType = PregamePageUi.PageUiType.kLoginPageUi;
        else
        {
            var currPageType = _curActivePageUi.GetPageUiType();
            if (currPageType == PregamePageUi.PageUiType.kLoginPageUi)
                nextPageUiType = PregamePageUi.PageUiType.kOpeningPageUi;
        }
        MoveNextPageUi(nextPageUiType);
    }

    private void MoveNextPageUi(PregamePageUi.PageUiType nextPageUiType)
    {
        PregamePageUi newActivePageUi = null;

        _pregamePageDict.TryGetValue(nextPageUiType, out newActivePageUi);

        // The outgoing page leaves before the new one enters, so their lifecycles never overlap.
        if (_curActivePageUi != null)
            _curActivePageUi.LeavePage();

        _curActivePageUi = newActivePageUi;

        _curActivePageUi.EnterPage();
    }

    public void MoveNextStep()
    {
        if (!SaveMgr.ExistValue("createdData"))
            MoveNextPageUi();
        else
            GoToInGame();
    }

    public void GoToInGame()
    {
        UnityServiceCtrl.SetUser(DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.userId);
        UnityServiceCtrl.CustomAppStateEvent(AppStateType.EnterGameScene);

        // Marks the first run as done, so later MoveNextStep calls skip straight to the game.
        if (!SaveMgr.ExistValue("createdData"))
            SaveMgr.SaveValue("createdData", 0);

        DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
    }
}
