/*
 * Runs the login page of the pre-game flow. EnterPage fetches remote settings, then either exits
 * through a popup when the app is closed or checks the version. A passing version check enables
 * UpdateCustom to load one resource loader per call until all are done. FinishLoad then skips
 * straight to the next step for a known user, or shows the login buttons. For Korean language,
 * both login buttons first ask for terms acceptance before creating a user id and moving on.
 */
using UnityEngine;
using System;

public class LoginPageUi : PregamePageUi
{
    public UILabel _subTitleLb;
    public UILabel _platformLoginLb;
    public UILabel _guestLoginLb;
    public UILabel _loadingDescLb;
    public UILabel _tosLb;
    public UITexture _titleTx;

    public GameObject _loginUi;
    public GameObject _tosBt;
    public GameObject _privacyBt;

    private int _curLoadingCount;
    private bool _loadingFinish;
    /// <summary>
    /// Stays false until CheckVersion passes; until then UpdateCustom does no loading, which stops
    /// an outdated build from loading resources.
    /// </summary>
    private bool _versionCheck = false;

    public override PregamePageUi.PageUiType GetPageUiType()
    {
        return PregamePageUi.PageUiType.kLoginPageUi;
    }

    public override void Init(PreGameUiCtrl owner)
    {
        base.Init(owner);
    }

    public override void EnterPage()
    {
        gameObject.SetActive(true);

        UnityServiceCtrl.CustomAppStateEvent(AppStateType.EnterPreGameScene);

        _tosLb.text = ResourceMgr.GetCapt("tos");
        _subTitleLb.text = ResourceMgr.GetCapt("sub_title_name");
        _loadingDescLb.text = ResourceMgr.GetCapt("version_check");

        NGUITools.SetActiveSelf(_loginUi, false);
        // The terms and privacy buttons are shown only for Korean language.
        NGUITools.SetActiveSelf(_tosBt, DontDestroySingleton<GameMgr>.Instance.langType == LangType.Kr);
        NGUITools.SetActiveSelf(_privacyBt, DontDestroySingleton<GameMgr>.Instance.langType == LangType.Kr);
        CommonUtil.LoadImg(_titleTx, DontDestroySingleton<ResourceMgr>.Instance.imgLoader.GetPath("title"));

        // 이벤트 정보 요청
        DontDestroySingleton<GameMgr>.Instance.remoteCtrl.FetchAsync();

        // 공용 점검중인지 체크
        if(DontDestroySingleton<GameMgr>.Instance.remoteCtrl.AppClosed == true)
        {
            DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "app_closed", delegate (BtResultType result, object closeData)
            {
                CommonUtil.Exit();
                return;
            });
        }
        else
        {
            CheckVersion();
        }      
    }

    public override void LeavePage()
    {
        gameObject.SetActive(false);
    }

    public override void UpdateCustom()
    {
        base.UpdateCustom();

        // 버전 체크 
        if(_versionCheck == false)
        {
            return;
        }

        if (_loadingFinish == false)
        {
            LoadResourceManager();
        }
    }

    // 버전정보가 다를경우엔 리소스 로딩을 하지 않는다.
    private void CheckVersion()
    {
        // System.Version needs at least major.minor; a missing build part reads as -1. So app
        // "1.2" against remote "1.2.0" counts as older and exits.
        Version curVersion = new Version(Application.version);
        Version fbVersion = null;

        fbVersion = new Version(DontDestroySingleton<GameMgr>.Instance.remoteCtrl.VersionAndroid);

        // Comparing one part at a time means only a newer remote version blocks: remote 1.3.0 vs
        // app 1.2.9 exits on minor, while remote 1.2.5 vs app 1.3.0 passes.
        if (fbVersion.Major > curVersion.Major)
        {
            ShowVersionMsgAndExit();
        }
        else if (fbVersion.Major == curVersion.Major && fbVersion.Minor > curVersion.Minor)
        {
            ShowVersionMsgAndExit();
        }
        else if (fbVersion.Major == curVersion.Major && fbVersion.Minor == curVersion.Minor && fbVersion.Build > curVersion.Build)
        {
            ShowVersionMsgAndExit();
        }
        else
        {
            _versionCheck = true;
            _loadingDescLb.text = ResourceMgr.GetCapt("resource_loading");
        }
    }

    private void ShowVersionMsgAndExit()
    {
        DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "version_failed", delegate (BtResultType result, object closeData)
        {
            CommonUtil.Exit();
            return;
        });
    }

    public void OnClickPlatformLoginBt()
    {
        SoundMgr.PlayClickSound();
        if (DontDestroySingleton<GameMgr>.Instance.langType == LangType.Kr)
        {
            // The OK choice gives a platform user id (CreateUserId(false)); Cancel leaves the page
            // as it was.
            MsgPopupData data = new MsgPopupData(ResourceMgr.GetCapt("tos_desc"), false, false);
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgTosPopup, PopupBtType.kOkCancel, data, delegate (BtResultType temp, object closeData)
            {
                if (temp == BtResultType.kCancel)
                {
                    return;
                }
                DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.CreateUserId(false);
                DoNextPage();
            });
        }
        else
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.CreateUserId(false);
            DoNextPage();
        }
    }

    public void OnClickGuestLoginBt()
    {
        SoundMgr.PlayClickSound();
        if (DontDestroySingleton<GameMgr>.Instance.langType == LangType.Kr)
        {
            MsgPopupData data = new MsgPopupData(ResourceMgr.GetCapt("tos_desc"), false, false);
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgTosPopup, PopupBtType.kOkCancel, data, delegate (BtResultType temp, object closeData)
            {
                if (temp == BtResultType.kCancel)
                {
                    return;
                }
                CreateGuestUserAndNextPage();
            });
        }
        else
        {
            CreateGuestUserAndNextPage();
        }
    }

    private void CreateGuestUserAndNextPage()
    {
        // The guest path adds a second warning popup after any terms popup, and only its OK
        // creates a guest id (CreateUserId(true)).
        string caption = string.Empty;

        caption = "guestlogin_warning";
        MsgPopupData data = new MsgPopupData(ResourceMgr.GetCapt(caption), false, false);

        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOkCancel, data, delegate (BtResultType result, object closeData)
        {
            if (result == BtResultType.kCancel)
            {
                return;
            }
            DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.CreateUserId(true);
            DoNextPage();
        });
    }

    public void OnClickTosBt()
    {
        SoundMgr.PlayClickSound();
        Application.OpenURL("https://tos.example/terms");
    }

    public void OnClickPrivacyBt()
    {
        SoundMgr.PlayClickSound();
        Application.OpenURL("https://privacy.example/policy");
    }

    private void UpdateLoginBtLb()
    {
        _platformLoginLb.text = ResourceMgr.GetCapt("googlelogin");
        _guestLoginLb.text = ResourceMgr.GetCapt("guestlogin");
    }

    private void LoadResourceManager()
    {
        // Each call loads one loader, whose index is the current count cast to Res.LoaderType, and
        // then shows the count after the caption. The count stops rising once it reaches 33.
        if (_curLoadingCount != 33)
        {
            DontDestroySingleton<ResourceMgr>.Instance.LoadAllData((Res.LoaderType)_curLoadingCount);
            ++_curLoadingCount;
            _loadingDescLb.text = ResourceMgr.GetCapt("resource_loading") + _curLoadingCount.ToString();
        }

        int loadCount = DontDestroySingleton<ResourceMgr>.Instance.GetLoaderCount();
        // The page finishes only when the count equals the loader total reported by ResourceMgr.
        if (_curLoadingCount == loadCount)
        {
            // This is set before FinishLoad, so later UpdateCustom calls stop calling
            // LoadResourceManager.
            _loadingFinish = true;
            FinishLoad();
        }
    }

    /// <summary>
    /// Uuid 체크
    /// </summary>
    private void FinishLoad()
    {
        // FirstSetting runs after all loaders finish, before the stored user id is checked.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.FirstSetting();

        if (string.IsNullOrEmpty(DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.userId))
        {
            _loadingDescLb.text = ResourceMgr.GetCapt("complete_loading");
            NGUITools.SetActiveSelf(_loginUi, true);
            UpdateLoginBtLb();
        }
        else
        {
            DoNextPage();
        }
    }

    private void DoNextPage()
    {
        // The game service controller is initialized before the owner moves to the next pre-game
        // step.
        DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.Init(null, DontDestroySingleton<GameMgr>.Instance);
        _owner.MoveNextStep();
    }
}
