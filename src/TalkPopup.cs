/*
 * Plays a chain of talk records as a typewriter dialogue. UpdateUi loads a record, shows its
 * talker name and portrait highlight, then starts DisplayMsg, which reveals the text and after a
 * delay shows the next indicator. A screen click either finishes the text at once or, once the
 * indicator is up, moves to the record's next id; an empty id ends the chain, and the click after
 * that closes the popup.
 */
using System.Collections;
using UnityEngine;

public class TalkPopup : Popup
{
    #region Values
    public UILabel _talkerLb;
    public UILabel _talkMsgLb;
    
    public UISprite _leftCharSp;
    public UISprite _rightCharSp;
    
    public GameObject _nextSp;
    public Collider _screenCol;

    private string _curTalkId;
    private string _displayMsg;
    private TalkPopupData _popupData;
    #endregion
    
    #region Methods
    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt,
        PopupData popupData, System.Action<int, BtResultType, object> finishCb, System.Action<BtResultType, object> closeFinishCb)
    {
        _popupData = popupData as TalkPopupData;

        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        // Portraits start blank for each popup; later records only replace the sprite on the
        // speaking side, so the other side keeps its last sprite.
        _leftCharSp.spriteName = null;
        _rightCharSp.spriteName = null;

        UpdateUi(_popupData._talkId);
    }
    
    private void UpdateUi(string talkId)
    {
        _curTalkId = talkId;
        if (string.IsNullOrEmpty(_curTalkId))
        {
            // An empty id leaves the label, portraits and next indicator as they were, so the
            // indicator still showing lets the next click close the popup.
            return;
        }

        Res.Talk resTalk = DontDestroySingleton<ResourceMgr>.Instance.talkLoader.GetData(talkId);

        // Display Talker Capt
        if (string.IsNullOrEmpty(resTalk._talkerCaptId))
        {
            NGUITools.SetActiveSelf(_talkerLb.gameObject, false);
        }
        else
        {
            NGUITools.SetActiveSelf(_talkerLb.gameObject, true);
            _talkerLb.text = ResourceMgr.GetCapt(resTalk._talkerCaptId);
        }

        // Display Character Image
        UpdateCharSp(resTalk);

        // Display Contents
        NGUITools.SetActiveSelf(_nextSp, false);
        _screenCol.enabled = true;
        // Stops the previous line's reveal or delay so it cannot overwrite the new text or show
        // the indicator early.
        StopAllCoroutines();
        StartCoroutine(DisplayMsg(resTalk._talkCaptId));       
    }

    private void UpdateCharSp(Res.Talk resTalk)
    {
        // No position greys both portraits, left lights the left one, and any other value lights
        // the right one.
        if (string.IsNullOrEmpty(resTalk._talkerSpPos))
        {
            _leftCharSp.color = Color.gray;
            
            _rightCharSp.color = Color.gray;
        }
        else if (resTalk._talkerSpPos == "left")
        {
            _leftCharSp.spriteName = resTalk._talkerSpName;
            _leftCharSp.color = Color.white;

            _rightCharSp.color = Color.gray;
        }
        else
        {
            _rightCharSp.spriteName = resTalk._talkerSpName;
            _rightCharSp.color = Color.white;

            _leftCharSp.color = Color.gray;
        }
    }

    private IEnumerator DisplayMsg(string captId)
    {
        _displayMsg = ResourceMgr.GetCapt(captId);

        int curCnt = 0;
        // Runs from zero to the full length inclusive, one character every 0.015 seconds: the text
        // Hi shows an empty label, then H, then Hi.
        while (curCnt <= _displayMsg.Length)
        {
            _talkMsgLb.text = _displayMsg.Substring(0, curCnt);
            ++curCnt;
            yield return new WaitForSeconds(0.015f);   
        }

        StartCoroutine(OnDelayFinish(1f));
    }

    private void DisplayMsgImmediately()
    {
        StopAllCoroutines();
        _talkMsgLb.text = _displayMsg;
        // Disabled so clicks during the 0.25 second wait are ignored; OnDelayFinish turns it back
        // on.
        _screenCol.enabled = false;
        StartCoroutine(OnDelayFinish(0.25f));
    }

    private IEnumerator OnDelayFinish(float delaySec)
    {
        yield return new WaitForSeconds(delaySec);

        if (!string.IsNullOrEmpty(_curTalkId))
        {
            NGUITools.SetActiveSelf(_nextSp, true);
            _screenCol.enabled = true;
        }
    }

    public void OnClickScreen()
    {
        if (!string.IsNullOrEmpty(_curTalkId))
        {
            if (_nextSp.activeSelf)
            {
                Res.Talk resTalk = DontDestroySingleton<ResourceMgr>.Instance.talkLoader.GetData(_curTalkId);
                string nextTalkId = resTalk._nextTalkId;
                
                UpdateUi(nextTalkId);
            }
            else
            {
                DisplayMsgImmediately();
            }
        }
        else
        {
            // Talk End
            if (_nextSp.activeSelf)
            {
                ProcHide(BtResultType.kOk);
            }
        }
    }
    
    public void OnClickSkipBt()
    {
        ProcHide(BtResultType.kOk);
    }
    #endregion
}
