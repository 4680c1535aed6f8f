/*
 * Shows one exploration slot and drives its timer. SetInfo reads the slot at _listIdx from game
 * state and the matching exploration resource. Refresh then picks one of three states from the
 * seconds elapsed since _receivedTime against _clearTime: no character assigned, running, or
 * finished. Update calls Refresh about once a second so the bar and countdown move. The button
 * either opens character selection to start the slot or claims the reward once it is finished, and
 * both paths end in SetInfo so the row reloads the changed slot.
 */
using System;
using UnityEngine;

public class ExploreListUi : MonoBehaviour
{
    public UILabel      _nameLb         = null;
    public UILabel      _countLb        = null;
    public UILabel      _btLb           = null;
    public UILabel      _rewardTitleLb  = null;

    public UISprite     _rewardIconSp   = null;
    public UISprite     _iconSp         = null;

    public UISlider     _progressBar    = null;

    public UIButton     _rewardBt       = null;

    int             _listIdx;
    int             _exploreId;
    int             _charId;
    /// <summary>
    /// Seconds elapsed since the explore started. It stays 0 while no character is assigned, and
    /// OnClickRewardBt compares it to _clearTime.
    /// </summary>
    int             _curSec         = 0;

    float           _accumTime      = 0.0f;
    
    string          _receivedTime   = null;

    Res.Explore     _resData        = null;

    void Start()
    {
    }
    
    public void SetInfo( ExploreUi owner, int listIdx )
    {
        _listIdx = listIdx;

        SetInfo();
    }

    void SetInfo()
    {
        ExploreData exploreData     = DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.GetDataByIdx( _listIdx );

            _exploreId              = exploreData._exploreId;
            _resData                = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData( _exploreId );
            _charId                 = exploreData._charId;
            _receivedTime           = exploreData._receivedTime;

        _rewardTitleLb.text         = ResourceMgr.GetCapt( "reward" );
        _nameLb.text                = ResourceMgr.GetCapt( _resData._nameCaptId ) + string.Format( ConstHelper.kLevelFormat, _resData._lv );
        _rewardIconSp.spriteName    = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData( ( int )_resData._rewardItemIndex )._iconSpName;
    
        Refresh();
    }

    void Refresh()
    {
                _curSec                 = 0;
        // Stays true when idle or finished, so the button is enabled in both cases and disabled
        // only while the explore is running.
        bool    isStandby               = true;

        if( _charId == ConstHelper.kInvalidValue )
        {
            _btLb.text                  = ResourceMgr.GetCapt( "explore_start_bt" );
            _iconSp.spriteName          = _resData._iconSpName;
        }
        else
        {
            // _receivedTime is parsed as a date string and converted to UTC, so the difference
            // with UtcNow does not depend on the local time zone.
            DateTime    dt1             = DateTime.Parse( _receivedTime ).ToUniversalTime();
            DateTime    dt2             = DateTime.UtcNow;
            TimeSpan    diff            = dt2 - dt1;
            
            int         sec             = ( int )diff.TotalSeconds;
                        _curSec         = sec;

            if( sec < _resData._clearTime )
            {
                isStandby               = false;
                _btLb.text              = ResourceMgr.GetCapt( "explore_ing_bt" );
            }
            else
            {
                _btLb.text              = ResourceMgr.GetCapt( "explore_end_bt" );
            }
            
            Res.Character   resData     = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData( _charId );
            _iconSp.spriteName          = resData._iconSpName;
        }

        if( _rewardBt.isEnabled != isStandby )
        {
            _rewardBt.isEnabled = isStandby;
        }

        // Example: with a clearTime of 3600 and 1200 seconds elapsed, the bar gets 0.333 and the
        // label 0:40:0. Idle slots pass 0, which shows an empty bar and the full duration.
        UpdateProgressUi( _curSec, _resData._clearTime );
    }

    void UpdateProgressUi( int curSec, int tatalSec )
    {
        _progressBar.value          = ( float )curSec / tatalSec;

        int         leftSec         = tatalSec - curSec;
        // Past the clear time the remainder goes negative, and clamping it makes the label show
        // 0:0:0.
        if( leftSec < 0 )
        {
            leftSec                 = 0;
        }

        TimeSpan    span            = new TimeSpan( 0, 0, leftSec );
        // Fields are not zero-padded, so 3725 seconds shows as 1:2:5.
        _countLb.text               = string.Format( "{0}:{1}:{2}", span.Hours, span.Minutes, span.Seconds );
    }

    void Update()
    {
        _accumTime                  += Time.deltaTime;
        
        if( _accumTime >= 1.0f )
        {
            // Resetting to zero drops any surplus beyond one second, so refreshes happen in steps
            // of roughly one second.
            _accumTime              = 0.0f;

            Refresh();
        }
    }

    public void OnClickRewardBt()
    {
        SoundMgr.PlayClickSound();
        
        if( _charId == ConstHelper.kInvalidValue )
        {
            DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.ExploreSelectCharacterPopup, PopupBtType.kOk, null, ( result, closeData ) =>
            {
                if( result == BtResultType.kOk )
                {
                    // The selection popup returns the chosen character id as its close data.
                    int     charId      = ( int )closeData;

                    DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.ProcExplore( _listIdx, _exploreId, charId );

                    SetInfo();
                }
            } );
        }
        else if( _curSec >= _resData._clearTime )
        {
            // Only reached once the slot is finished; a running explore does nothing on click.
            DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.ProcReward( _listIdx, _exploreId );

            SetInfo();
        }
    }
}
