/*
 * Wraps Unity Ads rewarded video and a UM_AdManager banner. Init must run first: it starts Unity
 * Ads when the platform supports it, hooks the result callback into the shared ShowOptions and
 * sets up the banner manager. Show plays the video and keeps the finish callback, and the result
 * callback runs that callback only for a finished view. The banner is created lazily, its id is
 * kept in _admobBannerId, and every banner call except DestroyBanner returns early while the
 * banner-off setting holds.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsCtrl
{
    const string _androidId = "1592832";

    const string _iosId = "1592833";

    // 보상형 동영상 ad 보는데 사용
    const string _rewardedVideoId = "rewardedVideo"; 

    public bool IsPlaying {get; private set;}

    /// <summary>
    /// Makes repeated Init calls return without initializing Unity Ads or UM_AdManager again.
    /// </summary>
    bool _initialized = false;

    /// <summary>
    /// Reused by every Show; its resultCallback is set only when Init finds Unity Ads supported.
    /// </summary>
    ShowOptions _unityAdsOpt = new ShowOptions();
    VoidCallback _finishCb = null;

    bool _isBannerPosAnchor = true;

    /// <summary>
    /// Stays kInvalidValue until ShowBanner creates a banner, and returns to it after DestroyBanner
    /// so the next ShowBanner creates a new one.
    /// </summary>
    int _admobBannerId = ConstHelper.kInvalidValue;

	public void Init(IUiCtrl gameUi)
    {
        if(_initialized)
            return ;

        _initialized = true;

        if(Advertisement.isSupported)
        {
            Advertisement.Initialize(_androidId, false);
            _unityAdsOpt.resultCallback = OnUnityAdsResultCb;
        }
        else 
        {
            Debug.Log(" 플랫폼이 UnityAds를 지원하고 있지 않습니다 ");
        }

        UM_AdManager.Init();

        var gameUiCtrl = gameUi as GameUiCtrl;
        // Tall screens (isHeightHigh) give false.
        _isBannerPosAnchor = !gameUiCtrl._uiRoot.isHeightHigh;
	}

    public void Show(VoidCallback finishCb)
    {
        Advertisement.Show(_rewardedVideoId, _unityAdsOpt);

        IsPlaying = true;

        _finishCb = finishCb;
    }

    public bool IsReady()
    {
        return Advertisement.IsReady();
    }

    /// <summary>
    /// Clears IsPlaying before running the finish callback, so the callback already sees the ad as
    /// over.
    /// </summary>
    void ProcResult(bool updateLocalGem) 
    {
        IsPlaying = false;

        if(_finishCb != null)
            _finishCb();
    }

    // UnityEngine.Advertisements.ShowOptions 로 등록해 결과를 받아 뭔가 하고 싶으면 등록하자
	void OnUnityAdsResultCb(ShowResult result)
	{
        // Skipped or failed views end the play without the finish callback, so no reward is paid.
        if(result != ShowResult.Finished)
        {
            IsPlaying = false;
            return ;
        }

        ProcResult(false);
	}

    public void ShowBanner()
    {
        if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.BannerOff())
            return ;

        if(_admobBannerId == ConstHelper.kInvalidValue)
        {
            if(_isBannerPosAnchor)
                _admobBannerId = UM_AdManager.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
            else 
                _admobBannerId = UM_AdManager.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
        }

        UM_AdManager.ShowBanner(_admobBannerId);
    }

    public void HideBanner()
    {
        if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.BannerOff())
            return ;

        if(_admobBannerId != ConstHelper.kInvalidValue)
            UM_AdManager.HideBanner(_admobBannerId);
    }

    public void DestroyBanner()
    {
        if(_admobBannerId != ConstHelper.kInvalidValue)
            UM_AdManager.DestroyBanner(_admobBannerId);

        // Reset even when no banner existed, so the state afterwards is always "no banner".
        _admobBannerId = ConstHelper.kInvalidValue;
    }

    public bool IsBannerOnScreen()
    {
        if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.BannerOff())
            return false;

        if(_admobBannerId == ConstHelper.kInvalidValue)
            return false;
        
        return UM_AdManager.IsBannerOnScreen(_admobBannerId);
    }
}
