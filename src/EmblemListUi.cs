/*
 * Shows one emblem row. SetInfo stores the owning EmblemUi and the emblem id, then Refresh takes
 * icon, frame and level from the emblem resource table and the owned count from game state.
 * Clicking opens the compose popup for this emblem, and an Ok result makes the owner refresh, so
 * every row can be redrawn after a compose.
 */
using UnityEngine;

public class EmblemListUi : MonoBehaviour
{
    public UILabel      _countLb        = null;
    public UILabel      _lvLb           = null;

    public UISprite     _iconSp         = null;
    public UISprite     _frameSp        = null;

    EmblemUi            _owner          = null;

    /// <summary>
    /// Starts invalid, so SetInfo must run before Refresh or OnClick, since both look the emblem up
    /// by this id.
    /// </summary>
    int                 _emplemId       = ConstHelper.kInvalidValue;

    void Start()
    {
    }

    public void SetInfo( EmblemUi owner, int emplemId )
    {
        _owner      = owner;
        _emplemId   = emplemId;

        Refresh();
    }

    public void Refresh()
    {
        Res.Emblem resData = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData( _emplemId );

        _iconSp.spriteName      = resData._iconSpName;
        _frameSp.spriteName     = resData._frameSpName;

        EmblemData emblemData   = DontDestroySingleton<GameMgr>.Instance.gameInfo.emblemInfo.GetEmblemData( _emplemId );
        
        _countLb.text           = string.Format( ConstHelper.kCountValue, emblemData._cnt );
        _lvLb.text              = string.Format( ConstHelper.kLevelFormat, resData._lv );
    }

    public void OnClick()
    {
        SoundMgr.PlayClickSound();

        DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.EmblemComposePopup, PopupBtType.kOk, new EmblemComposePopupData( _emplemId ), ( result, closeData ) =>
        {
            if( result != BtResultType.kOk )
            {
                return;
            }

            _owner.Refresh();
        } );
    }
}
