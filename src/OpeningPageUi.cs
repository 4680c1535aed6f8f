/*
 * Plays a data-driven opening sequence. Each step id selects a row from openingLoader with a view
 * type, fade seconds, an optional image, an optional caption with its position, and the next id.
 * UpdateCustom fades the background or the active label by RealTime.deltaTime divided by the fade
 * seconds; when the fade completes it moves to the next id. OnClickNextBt snaps the current fade
 * to its end value and advances at once. An empty next id hands control to the owner's GoToInGame.
 */
using UnityEngine;

public class OpeningPageUi : PregamePageUi
{
    public UILabel _topDescLb;
    public UILabel _botDescLb;
    public UITexture _bgTx;
    public BoxCollider _nextBtCollider;

    private OpeningViewType _curViewType;
    private bool _isTopText;
    /// <summary>
    /// Starting step id; it is advanced in place and becomes empty when the sequence ends, which
    /// makes UpdateCustom stop.
    /// </summary>
    private string _curOpeningId = "opening-1-1";

    public override PregamePageUi.PageUiType GetPageUiType()
    {
        return PregamePageUi.PageUiType.kOpeningPageUi;
    }

    public override void Init(PreGameUiCtrl owner)
    {
        base.Init(owner);
        gameObject.SetActive(false);
    }

    public override void EnterPage()
    {
        base.EnterPage();
        DontDestroySingleton<SoundMgr>.Instance.PlaySound("bgm_opening");
        gameObject.SetActive(true);

        UpdatePageUi(_curOpeningId);
        _bgTx.alpha = 0;
        // Alphas are cleared after the first step is set up, so the first fade-in starts from
        // invisible.
        _topDescLb.alpha = _botDescLb.alpha = 0;
    }

    public override void LeavePage()
    {
        base.LeavePage();
        gameObject.SetActive(false);
    }

    public override void UpdateCustom()
    {
        base.UpdateCustom();

        if (string.IsNullOrEmpty(_curOpeningId))
        {
            return;
        }

        if (_curViewType == OpeningViewType.kImgFadein)
        {
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);

            if (_bgTx.alpha < 1.0f)
            {
                // Alpha grows by deltaTime / fadeSec per update: with _fadeSec 2 it gains 0.5 per
                // second and reaches 1 after about two seconds.
                _bgTx.alpha += RealTime.deltaTime / data._fadeSec;
            }
            else
            {
                _curOpeningId = data._nextOpeningId;
                UpdatePageUi(_curOpeningId);
            }
        }
        else if (_curViewType == OpeningViewType.kTextFadein)
        {
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);
            if (GetLabel().alpha < 1.0f)
            {
                GetLabel().alpha += RealTime.deltaTime / data._fadeSec;
            }
            else
            {
                _curOpeningId = data._nextOpeningId;
                UpdatePageUi(_curOpeningId);
            }
        }
        else if (_curViewType == OpeningViewType.kTextFadeout)
        {
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);
            if (GetLabel().alpha > 0.0f)
            {
                GetLabel().alpha -= RealTime.deltaTime / data._fadeSec;
            }
            else
            {
                _curOpeningId = data._nextOpeningId;
                UpdatePageUi(_curOpeningId);
            }
        }
        else if (_curViewType == OpeningViewType.kFadeOut)
        {
            // kFadeOut ends when the label reaches zero; the background drops by the same amount
            // each update, so both fade together from equal alpha.
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);
            if (GetLabel().alpha > 0.0f)
            {
                float applyValue = RealTime.deltaTime / data._fadeSec;
                GetLabel().alpha -= applyValue;
                _bgTx.alpha -= applyValue;
            }
            else
            {
                _curOpeningId = data._nextOpeningId;
                UpdatePageUi(_curOpeningId);
            }
        }
    }

    private void UpdatePageUi(string openingId)
    {
        if (string.IsNullOrEmpty(openingId))
        {
            // A null or empty id ends the opening here instead of looking up a row.
            _owner.GoToInGame();
            return;
        }

        Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(openingId);
        _curViewType = data._type;

        // A step without an image or caption keeps the previous texture or label text.
        if (string.IsNullOrEmpty(data._imgId) == false)
        {
            CommonUtil.LoadImg(_bgTx, data._imgId);
        }

        if (string.IsNullOrEmpty(data._captId) == false)
        {
            // The label choice changes only for steps that have a caption, so a caption-less text
            // fade acts on the last label used.
            _isTopText = false;
            if (data._textPos == "top")
            {
                _isTopText = true;
            }

            GetLabel().text = ResourceMgr.GetCapt(data._captId);
        }
    }

    private UILabel GetLabel()
    {
        if (_isTopText)
        {
            return _topDescLb;
        }
        return _botDescLb;
    }

    public void OnClickNextBt()
    {
        if (_curViewType == OpeningViewType.kImgFadein)
        {
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);
            _bgTx.alpha = 1.0f;
            _curOpeningId = data._nextOpeningId;
            UpdatePageUi(_curOpeningId);
        }
        else if (_curViewType == OpeningViewType.kTextFadein)
        {
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);
            GetLabel().alpha = 1.0f;
            _curOpeningId = data._nextOpeningId;
            UpdatePageUi(_curOpeningId);
        }
        else if (_curViewType == OpeningViewType.kTextFadeout)
        {
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);
            GetLabel().alpha = 0.0f;
            _curOpeningId = data._nextOpeningId;
            UpdatePageUi(_curOpeningId);
        }
        else if (_curViewType == OpeningViewType.kFadeOut)
        {
            Res.Opening data = DontDestroySingleton<ResourceMgr>.Instance.openingLoader.GetData(_curOpeningId);
            GetLabel().alpha = 0.0f;
            _bgTx.alpha = 0.0f;
            _curOpeningId = data._nextOpeningId;
            UpdatePageUi(_curOpeningId);
        }
    }
}
