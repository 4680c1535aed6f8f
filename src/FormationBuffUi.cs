/*
 * Shows the support skill's buff area as a grid of sprites. A null skill hides the whole panel;
 * otherwise each cell follows the _buffAreaUi entry at the same index.
 */
using UnityEngine;

public class FormationBuffUi : MonoBehaviour
{
    public UISprite[]       _buffSp         = null;
    /// <summary>
    /// Parallel to _buffSp, and _buffAreaUi must have at least as many entries.
    /// </summary>
    public TweenColor[]     _buffTw         = null;

    public void UpdateUi( Res.SupportSkill resData )
    {
        if( resData == null )
        {
            NGUITools.SetActiveSelf( gameObject, false );
            return;
        }

        NGUITools.SetActiveSelf( gameObject, true );

        for( int i = 0; i < _buffSp.Length; ++i )
        {
            // kInvalidValue hides the cell, 0 shows a plain white cell, and any other value shows
            // a green cell with its color tween played.
            int     isBuff  = resData._buffAreaUi[ i ];
            if( isBuff == ConstHelper.kInvalidValue )
            {
                NGUITools.SetActiveSelf( _buffSp[ i ].gameObject, false );
                continue;
            }
            
            NGUITools.SetActiveSelf( _buffSp[ i ].gameObject, true );
            if( isBuff == 0 )
            {
                _buffTw[ i ].enabled    = false;
                _buffSp[ i ].color      = Color.white;
            }
            else
            {
                _buffTw[ i ].enabled    = true;
                _buffTw[ i ].from       = Color.green;
                _buffTw[ i ].PlayForward();

                _buffSp[ i ].color      = Color.green;
            }
        }
    }
}
