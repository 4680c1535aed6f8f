/*
 * Lets the player pick a display language: each language button stores its choice through GameMgr
 * and then moves to the game scene. SetupDialog fills the title and the language labels by index.
 * Leaving without a choice hides this popup and opens the option popup.
 */
using System;
using UnityEngine;

public class LanguagePopup : Popup
{
    public UILabel _titleLb;
    public UILabel[] _langLbs;

    void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb)
    {
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        _titleLb.text = ResourceMgr.GetCapt("language");

        // Captions are looked up as lang_0, lang_1 and so on by array position, so the order of
        // _langLbs set in the inspector decides which caption each label shows.
        for( int i = 0; i < _langLbs.Length; i++ )
        {
            _langLbs[i].text = ResourceMgr.GetCapt("lang_" + i);
        }
    }

    public void OnClickEnBt()
    {
        // The language is stored before the scene move, so it is already set when the game scene
        // loads. The other language buttons repeat these two steps with their own LangType.
        DontDestroySingleton<GameMgr>.Instance.SetLangType(LangType.En);
        DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
    }

    public void OnClickJpBt()
    {
        DontDestroySingleton<GameMgr>.Instance.SetLangType(LangType.Jp);
        DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
    }

    public void OnClickCnBt()
    {
        DontDestroySingleton<GameMgr>.Instance.SetLangType(LangType.Cn);
        DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
    }

    public void OnClickTwBt()
    {
        DontDestroySingleton<GameMgr>.Instance.SetLangType(LangType.Tw);
        DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
    }

    public void OnClickKrBt()
    {
        DontDestroySingleton<GameMgr>.Instance.SetLangType(LangType.Kr);
        DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
    }

    public void OnClickBackArrowBt()
    {
        // Both exits hide first and then reopen the option popup. The arrow reports kOk and the
        // back button reports kCancel.
        ProcHide(BtResultType.kOk, null);
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.OptionPopup, PopupBtType.kOk, null, null);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        ProcHide(BtResultType.kCancel, null);
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.OptionPopup, PopupBtType.kOk, null, null);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
