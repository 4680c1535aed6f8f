/*
 * Plays a two-step grade-up animation for one character, from _curGrade to the next grade, then
 * lets the player confirm. SetupDialog fills in the old and new frames and stars, shows the old
 * grade's stat bonus, hides the new frame and the OK button, and starts the old frame's scale and
 * rotation tweens. OnFinishedScale reveals the new frame and plays its scale tween.
 * OnFinishedEffect switches the stat text to the new grade and shows OK, which closes with kOk.
 */
using UnityEngine;

public class GradeUpEffectPopup : Popup
{
    #region UI
    public UILabel _titleLb;
    public UILabel _okBtLb;
    public UILabel _statLb;

    public TweenRotation _origRotTw;
    public TweenScale _origScale;
    public TweenScale _newScale;

    public GameObject _okBt;

    public UISprite _origFrameSp;
    public UISprite _newFrameSp;
    public UISprite _origStarSp;
    public UISprite _newStarSp;

    public UISprite[] _charSps;
    #endregion UI

    private GradeUpEffectPopupData _popupData;

    private void Awake()
    {
    }

    /// <summary>
    /// 팝업 보여주기 시작
    /// </summary>
    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, System.Object> finishCb = null, System.Action<BtResultType, System.Object> closeFinishCb = null)
    {
        _popupData = popupData as GradeUpEffectPopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    /// <summary>
    /// 팝업 다이얼로그 셋업
    /// </summary>
    protected override void SetupDialog()
    {
        base.SetupDialog();

        var charRes = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_popupData._charId);
        var origGradeRes = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(_popupData._curGrade);
        // The new grade is always _curGrade + 1, so the grade table must hold a row for it.
        var newGradeRes = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(_popupData._curGrade + 1);
        for (int index = 0; index < _charSps.Length; ++index)
        {
            _charSps[index].spriteName = charRes._iconSpName;
        }

        _origFrameSp.spriteName = origGradeRes._frameSpName;
        _newFrameSp.spriteName = newGradeRes._frameSpName;
        _origStarSp.spriteName = origGradeRes._starSpName;
        // MakePixelPerfect gives each star sprite the native size of the image just assigned to
        // it.
        _origStarSp.MakePixelPerfect();
        _newStarSp.spriteName = newGradeRes._starSpName;
        _newStarSp.MakePixelPerfect();

        _titleLb.text = ResourceMgr.GetCapt("grade_up");
        _okBtLb.text = ResourceMgr.GetCapt("ok");
        _statLb.text = string.Format(ResourceMgr.GetCapt("grade_up_all_stat"), origGradeRes._stat);

        // OK stays hidden until OnFinishedEffect, so the OK button cannot close the popup
        // mid-animation.
        NGUITools.SetActiveSelf(_okBt, false);
        NGUITools.SetActiveSelf(_newFrameSp.gameObject, false);

        _origScale.PlayForward();
        _origRotTw.PlayForward();
    }

    public void OnFinishedScale()
    {
        NGUITools.SetActiveSelf(_newFrameSp.gameObject, true);
        _newScale.PlayForward();
    }

    public void OnFinishedEffect()
    {
        var newGradeRes = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(_popupData._curGrade + 1);
        _statLb.text = string.Format(ResourceMgr.GetCapt("grade_up_all_stat"), newGradeRes._stat);

        NGUITools.SetActiveSelf(_okBt, true);
    }

    /// <summary>
    /// 확인 버튼 클릭
    /// </summary>
    public void OnClickOkBt()
    {
        SoundMgr.PlayClickSound();

        ProcHide(BtResultType.kOk, null);
    }

    /// <summary>
    /// back 버튼 클릭.
    /// </summary>
    protected override void OnClickBackBt()
    {
        // Only the base handling runs here; this override adds no ProcHide of its own, unlike
        // OnClickOkBt.
        base.OnClickBackBt();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
