/*
 * Shows one shop product and handles buying it with a real payment or by watching an ad. SetInfo
 * fills the row, switches between the buy and ad buttons by _priceType, and for gold products
 * computes the gold amount in advance. Ad products also track a cooldown from the stored
 * _receivedTime, which Update rechecks about once a second. A successful purchase runs ProcBuy to
 * grant the product. A completed ad runs the reward callback in OnClickAdvBt, calls ProcAdv, and
 * then calls SetInfo again so the row rereads its cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopListUi : MonoBehaviour
{
    public GameObject   _buyBt                  = null;
    public GameObject   _advBt                  = null;

    public UILabel      _nameLb                 = null;
    public UILabel      _descLb                 = null;
    public UILabel      _advBtLb                = null;
    public UILabel      _buyBtLb                = null;
    public UILabel      _noSubscriptionWithdrawalLb = null;

    public UISprite     _iconSp                 = null;
    public UISprite     _subIconSp              = null;

    public UIButton     _adBt                   = null;

    ShopUi              _owner                  = null;

    Res.Shop            _resData                = null;

    /// <summary>
    /// Whether the ad button may be used. SetInfo sets it true, and UpdateTimeUi clears it while
    /// the ad cooldown runs.
    /// </summary>
    bool                _activateBt             = false;

    int                 _curSec                 = 0;
    
    /// <summary>
    /// Gold granted by an ad for gold products; it is fixed when SetInfo runs, not when the ad
    /// finishes.
    /// </summary>
    long                _gold                   = 0;

    float               _accumTime              = 0.0f;

    /// <summary>
    /// Time of the last ad view for this product; empty means no cooldown is running.
    /// </summary>
    string              _receivedTime           = null;

    void Start()
    {
        Refresh();
    }

    public void SetInfo( ShopUi owner, Res.Shop resData )
    {
        _owner      = owner;
        _resData    = resData;

        SetInfo();
    }

    void SetInfo()
    {
        _nameLb.text            = ResourceMgr.GetCapt( _resData._nameCaptId );
        _iconSp.spriteName      = _resData._iconSpName;

        NGUITools.SetActiveSelf( _subIconSp.gameObject, !string.IsNullOrEmpty( _resData._subIconSpName ) );
        _subIconSp.spriteName   = _resData._subIconSpName;

        if( _resData._priceType == ConstHelper.kShopAdv )
        {
            // Defaults to empty, so a product with no ad data has no cooldown and its button is
            // usable.
            _receivedTime       = string.Empty;

            ShopAdvData     advData = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData.GetShopAdvData( _resData._resIdx );
            if( advData != null )
            {
                _receivedTime   = advData._receivedTime;
            }

            // isAdv true shows the ad button and hides the buy button and withdrawal notice; false
            // does the reverse.
            SetActiveBts( true );

            _advBtLb.text       = ResourceMgr.GetCapt( "shop_watch_adv" );
        }
        else
        {
            SetActiveBts( false );

            _buyBtLb.text       = _resData._price.ToString();
            _noSubscriptionWithdrawalLb.text    = ResourceMgr.GetCapt( "no_subscription_withdrawal" );
        }
        
        if( _resData._buyItemIndex == ItemIndex.Gold )
        {
            // Example: if the three gold sources sum to 500 and _buyItemValue is 1000, the offer
            // is 500 * 10 + 1000 = 6000, capped at kLimitQuadrillion.
            _gold               = DontDestroySingleton<GameMgr>.Instance.gameInfo.GetGoldByBackground() + DontDestroySingleton<GameMgr>.Instance.gameInfo.GetGoldByEnemyKill() + DontDestroySingleton<GameMgr>.Instance.gameInfo.GetGoldByTouch();
            _gold               *= 10;
            _gold               += _resData._buyItemValue;
            
            if( _gold > ConstHelper.kLimitQuadrillion )
            {
                _gold           = ConstHelper.kLimitQuadrillion;
            }

            _descLb.text        = string.Format( ResourceMgr.GetCapt( _resData._descCaptId ), MathFunc.CalcNumber( _gold ) );
        }
        else
        {
            _descLb.text        = ResourceMgr.GetCapt( _resData._descCaptId );
        }

        // The Refresh that follows may set this back to false if the ad cooldown has not finished.
        _activateBt             = true;
        Refresh();
    }

    void Refresh()
    {
        UpdateTimeUi();
    }

    void SetActiveBts( bool isAdv )
    {
        NGUITools.SetActiveSelf( _noSubscriptionWithdrawalLb.gameObject, !isAdv );
        NGUITools.SetActiveSelf( _advBt, isAdv );
        NGUITools.SetActiveSelf( _buyBt, !isAdv );
    }

    void UpdateTimeUi()
    {
        // No cooldown is pending, so the label and _activateBt are left as they are.
        if( string.IsNullOrEmpty( _receivedTime ) )
        {
            return;
        }

                _curSec                     = 0;
                DateTime    dt1             = DateTime.Parse( _receivedTime ).ToUniversalTime();
                DateTime    dt2             = DateTime.UtcNow;
                TimeSpan    diff            = dt2 - dt1;
        
                int         sec             = ( int )diff.TotalSeconds;
                _curSec                     = sec;

        // Below kShopAdsSec the button is blocked and its label shows the remaining time without
        // zero padding, such as 0:5:3 for 303 seconds.
        if( sec < ConstHelper.kShopAdsSec )
        {
            _activateBt             = false;

            int         leftSec     = ConstHelper.kShopAdsSec - _curSec;
            if( leftSec < 0 )
            {
                leftSec             = 0;
            }

            TimeSpan    span        = new TimeSpan( 0, 0, leftSec );
            _advBtLb.text           = string.Format( "{0}:{1}:{2}", span.Hours, span.Minutes, span.Seconds );
        }
        else
        {
            _activateBt             = true;
            // Clearing the time ends the cooldown, so later ticks return early and the button
            // stays active.
            _receivedTime           = string.Empty;
            _advBtLb.text           = ResourceMgr.GetCapt( "shop_watch_adv" );
        }
    }

    void Update()
    {
        _accumTime              += Time.deltaTime;
        
        if( _accumTime >= 1.0f )
        {
            _accumTime          = 0.0f;

            Refresh();
        }
    }

    public void OnClickBuyBt()
    {
        SoundMgr.PlayClickSound();

        // In IAP test mode no store call is made: a confirm popup appears, then an effect popup
        // whose close runs ProcBuy.
        if( DontDestroySingleton<ResourceMgr>.Instance.settingLoader._iapTestMode )
        {
            MsgPopupData    msgData     = new MsgPopupData( ResourceMgr.GetCapt( "iap_warning" ), false, false );

            DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.MsgPopup, PopupBtType.kOkCancel, msgData, ( temp, closeDataTemp ) =>
            {
                // Cancel ends the flow without granting anything.
                if( temp == BtResultType.kCancel )
                {
                    return;
                }

                MsgEffectPopupData  data    = new MsgEffectPopupData( "구매중(임시)", 1.0f, false, true );
                DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.MsgEffectPopup, PopupBtType.kOk, data, ( result, closeData ) =>
                {
                    // ProcBuy runs on any close result of this popup.
                    ProcBuy();
                } );
            } );
        }
        else
        {
            // Real purchases go through the store by product id, and the product is granted only
            // when the callback reports success.
            DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.Purchase( _resData._id, ( result ) =>
            {
                if( result )
                {
                    ProcBuy();
                }
            } );
        }
    }

    void ProcBuy()
    {
        if( !_resData._isConsume )
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.PurchaseProduct( _resData._id );
        }

        // When the product names a costume, its pieces are added to that costume's character,
        // whatever the product type.
        if( _resData._costumeId != ConstHelper.kInvalidValue )
        {
            Res.Costume     costumeRes  = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData( _resData._costumeId );
            DontDestroySingleton<GameMgr>.Instance.gameInfo.AddCostumePieceByShop( costumeRes._charId, _resData._costumeId, _resData._costumePieceValue );
        }

        if( _resData._productType == ShopProductType.Item )
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.AddItem( _resData._buyItemIndex, _resData._buyItemValue, UsePointType.Shop );
        }
        else if( _resData._productType == ShopProductType.RemoveBanner )
        {
            // Removing the banner reloads the game scene instead of granting an item.
            DontDestroySingleton<GameMgr>.Instance.MoveScene( ConstHelper.kGameScene, false );
        }

        // The owner list is refreshed for non-consumables, except RemoveBanner, which reloads the
        // scene instead.
        if( !_resData._isConsume && _resData._productType != ShopProductType.RemoveBanner )
        {
            _owner.Refresh();
        }

        DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup( PopupBtType.kOk, "iap_purchase_complete", null );
    }

    public void OnClickAdvBt()
    {
        SoundMgr.PlayClickSound();

        if( !_activateBt )
        {
            return;
        }

        // If the ad controller is not ready, no ad is shown and a message explains why.
        if( !DontDestroySingleton<GameMgr>.Instance.adsCtrl.IsReady() )
        {
            DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup( PopupBtType.kOk, "shop_not_ready_adv", null );
            return;
        }

        List< int >     candidateList   = null;
        // Costume candidates are gathered before the ad plays, so a full collection is reported
        // without showing an ad.
        if( _resData._productType == ShopProductType.CostumeByDungeon )
        {
            candidateList               = new List< int >();

            Res.Costume     costumeRes  = null;
            List< int >     indices     = DontDestroySingleton<ResourceMgr>.Instance.settingLoader._adsCostumePieceIndices;
            for( int i = 0; i < indices.Count; ++i )
            {
                int         costumeId   = indices[ i ];
                
                costumeRes              = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData( costumeId );
                
                CharacterData   charData    = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData( costumeRes._charId );
                // Costumes whose character is not found on the team are skipped.
                if( charData == null )
                {
                    continue;
                }

                CostumeData     costumeData = charData.GetCostume( costumeId );
                // A costume is a candidate when none of it is held yet, or when its piece count is
                // below what RemainCount returns for the costume's total pieces.
                if( ( costumeData == null ) || ( costumeData._pieceCnt < costumeData.RemainCount( costumeRes.PieceCount ) ) )
                {
                    candidateList.Add( costumeId );
                }
            }

            if( candidateList.Count == 0 )
            {
                DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup( PopupBtType.kOk, "costume_piece_is_full", null );
                return;
            }
        }

        // The callback runs after the ad, using candidateList and _gold as they were before the ad
        // played.
        DontDestroySingleton<GameMgr>.Instance.adsCtrl.Show( () =>
        {
            string      spName  = string.Empty;
            long        val     = 0;
            string      desc    = string.Empty;
            if( _resData._productType == ShopProductType.Item )
            {
                if( _resData._buyItemIndex == ItemIndex.Gold )
                {
                    // Gold rewards use the amount computed in SetInfo; other items use the fixed
                    // _buyItemValue.
                    DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.AddItem( _resData._buyItemIndex, _gold, UsePointType.Ads );
                    val     = _gold;
                }
                else
                {
                    DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.AddItem( _resData._buyItemIndex, _resData._buyItemValue, UsePointType.Ads );
                    val     = _resData._buyItemValue;
                }

                Res.Item    itemRes             = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData( ( int )_resData._buyItemIndex );
                spName  = itemRes._iconSpName;
                desc    = string.Format( ResourceMgr.GetCapt( "ads_reward_desc" ), MathFunc.CalcNumber( val ) );
            }
            else if( _resData._productType == ShopProductType.CostumeByDungeon )
            {
                val                         = _resData._buyItemValue;

                // Random.Range with ints excludes the upper bound, so index runs from 0 to Count -
                // 1.
                int         index           = UnityEngine.Random.Range( 0, candidateList.Count );
                int         costumeId       = candidateList[ index ];

                Res.Costume     costumeRes  = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData( costumeId );
                
                Res.Character   charRes     = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData( costumeRes._charId );
                
                DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.AddCostumePiece( costumeRes._charId, costumeId, ( int )val );

                spName  = costumeRes._pieceSpName;
                // The text lists the costume name, piece caption and character name, then the
                // reward amount, then the current piece count when the character is found.
                desc    = string.Format( "{0} {1}({2})\n", ResourceMgr.GetCapt( costumeRes._nameCaptId ), ResourceMgr.GetCapt( "costume_piece" ), ResourceMgr.GetCapt( charRes._nameCaptId ) );
                desc    += string.Format( ResourceMgr.GetCapt( "ads_reward_desc" ), MathFunc.CalcNumber( val ) );

                CharacterData   charData        = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData( costumeRes._charId );
                if( charData != null )
                {
                    desc                        += string.Format( "\n{0} : {1}", ResourceMgr.GetCapt( "costume_piece_count" ), charData.GetCostumePieceCount( costumeId ) );
                }
            }
            else if( _resData._productType == ShopProductType.Emblem )
            {
                val                 = _resData._buyItemValue;

                // The emblem is chosen at random from _buyEmblemIndies, which needs at least one
                // entry.
                int     index       = UnityEngine.Random.Range( 0, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._buyEmblemIndies.Count );
                int     emblemId    = DontDestroySingleton<ResourceMgr>.Instance.settingLoader._buyEmblemIndies[ index ];
                DontDestroySingleton<GameMgr>.Instance.gameInfo.emblemInfo.AddEmblem( emblemId, ( int )val );

                Res.Emblem  emblemRes   = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData( emblemId );
                spName  = emblemRes._iconSpName;
                desc    = string.Format( ResourceMgr.GetCapt( "ads_reward_desc" ), MathFunc.CalcNumber( val ) );
            }

            // One icon popup shows whichever reward was granted; for product types not handled
            // above, icon and text stay empty.
            MsgIconPopupData    data    = new MsgIconPopupData( spName, desc, ResourceMgr.GetCapt( "ads_reward_title" ) );
            DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.MsgIconPopup, PopupBtType.kOk, data, null );

            // ProcAdv gets the product's resource index before SetInfo reloads the row, which
            // rereads _receivedTime from GetShopAdvData.
            DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.ProcAdv( _resData._resIdx );
            SetInfo();
        } );
    }
}
