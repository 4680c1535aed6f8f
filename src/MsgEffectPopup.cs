/*
 * Shows a message whose letters tween in and then back out, and closes without any button press.
 * SetupDialog sets the duration, starts the forward tween and sets _forward. OnFinishedTween plays
 * the reverse on its first call and hides the popup on the next one.
 */
using System;
using UnityEngine;

public class MsgEffectPopup : Popup
{
    public UILabel _contentLb;
    public TweenLetters _tweenLetters;

    MsgEffectPopupData _popupData;

    /// <summary>
    /// True after the forward tween starts. It decides whether the next tween end reverses the
    /// animation or closes the popup.
    /// </summary>
    bool _forward;

    void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb)
    {
        _popupData = popupData as MsgEffectPopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        _tweenLetters.duration = _popupData._duration;

        _contentLb.effectColor = Color.yellow;
        _contentLb.text = _popupData._content;

        _tweenLetters.Play(true);
        _forward = true;
    }

    public void OnFinishedTween()
    {
        if(_forward)
        {
            _tweenLetters.Play(false);
            _forward = false;
        }
        else
            ProcHide(BtResultType.kOk, null);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        // The base handler runs either way, but the popup closes only when the data does not
        // disable the back button.
        if(!_popupData._disableBackBt)
        {
            ProcHide(BtResultType.kCancel, null);
        }
    }
}
