/*
 * Shows a chain of tutorial pages over a paused game. Each tutorial record selects one UI group
 * and one page inside it, and that page's labels are filled from the record's caption ids. OK
 * steps along _nextTutorialId, and at the end of the chain marks the starting tutorial ended and
 * closes. While open the game stays paused and the banner ad is kept hidden; Hide undoes both.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialPopupUiData
{
    public GameObject _mainUi;
    public TutorialPopupPageUiData[] _pageUis;
}

[Serializable]
public class TutorialPopupPageUiData
{
    public GameObject _pageUi;
    /// <summary>
    /// Filled in order from resData._captIds, so the record needs at least as many caption ids as
    /// there are labels.
    /// </summary>
    public UILabel[] _labels;

    public void RefreshUi(Res.Tutorial resData)
    {
        for (int i = 0; i < _labels.Length; ++i)
        {
            _labels[i].text = ResourceMgr.GetCapt(resData._captIds[i]);
        }
    }
}

public class TutorialPopup : Popup
{
    public TutorialPopupUiData[] _tutorialUis;

    private TutorialPopupData _popupData;
    /// <summary>
    /// Starts at the id from the popup data and advances with each OK.
    /// </summary>
    private string _curTutorialId;

    void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, object> finishCb, System.Action<BtResultType, object> closeFinishCb)
    {
        _popupData = popupData as TutorialPopupData;

        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        // Fixed at 1000 ahead of the base setup, overriding the depth passed to Show.
        _baseDepth = 1000;
        base.SetupDialog();

        DontDestroySingleton<GameMgr>.Instance.SetPause(true);
        DontDestroySingleton<GameMgr>.Instance.adsCtrl.HideBanner();

        _curTutorialId = _popupData._tutorialId;

        UpdateUi();
    }

    protected override void Update()
    {
        base.Update();

        // Hides the banner again if it comes back while the tutorial is up.
        if (DontDestroySingleton<GameMgr>.Instance.adsCtrl.IsBannerOnScreen())
            DontDestroySingleton<GameMgr>.Instance.adsCtrl.HideBanner();
    }

    private void UpdateUi()
    {
        var tData = DontDestroySingleton<ResourceMgr>.Instance.tutorialLoader.GetData(_curTutorialId);

        for (int i = 0; i < _tutorialUis.Length; ++i)
        {
            // Only the group whose index matches _tutorialUiIndex is shown; the rest are hidden.
            if (tData._tutorialUiIndex == i)
            {
                NGUITools.SetActiveSelf(_tutorialUis[i]._mainUi, true);
                UpdatePageUi(_tutorialUis[i], tData);
            }
            else
                NGUITools.SetActiveSelf(_tutorialUis[i]._mainUi, false);
        }
    }

    private void UpdatePageUi(TutorialPopupUiData tutorialPopupUiData, Res.Tutorial resData)
    {
        for (int i = 0; i < tutorialPopupUiData._pageUis.Length; ++i)
        {
            // Pages inside the group follow the same rule, by _tutorialPageIndex.
            if (resData._tutorialPageIndex == i)
            {
                NGUITools.SetActiveSelf(tutorialPopupUiData._pageUis[i]._pageUi, true);
                tutorialPopupUiData._pageUis[i].RefreshUi(resData);
            }
            else
                NGUITools.SetActiveSelf(tutorialPopupUiData._pageUis[i]._pageUi, false);
        }
    }

    public void OnClickOkBt()
    {
        SoundMgr.PlayClickSound();

        var tData = DontDestroySingleton<ResourceMgr>.Instance.tutorialLoader.GetData(_curTutorialId);

        if (!string.IsNullOrEmpty(tData._nextTutorialId))
        {
            _curTutorialId = tData._nextTutorialId;
            UpdateUi();
        }
        else
        {
            // Ends the tutorial the popup was opened with, not the last id in the chain.
            DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.EndTutorial(_popupData._tutorialId);
            ProcHide(BtResultType.kCancel);
        }
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
    }

    public override void Hide()
    {
        base.Hide();

        // Reverses the pause and banner hiding from SetupDialog.
        DontDestroySingleton<GameMgr>.Instance.SetPause(false);
        DontDestroySingleton<GameMgr>.Instance.adsCtrl.ShowBanner();
    }
}
