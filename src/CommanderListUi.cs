/*
 * Shows one commander skill row: its level, a description built from that level, and the price of
 * the next level, with a button that levels the skill through commanderInfo. As with the character
 * panel, quick repeated level-ups reveal a five-level button for a set time. For skills of the
 * IncreaseStatus and CommanderAtk types, Update skips this whole timer. Refresh caches _currLv,
 * and UpdateLv5Ui, CanActiveLv5UpBt and Level5UpBt all take their prices from it.
 */
using UnityEngine;

public class CommanderListUi : MonoBehaviour
{
    public UILabel _nameLb;
    public UILabel _descLb;
    public UILabel _lvLb;
    public UILabel _lvUpBtLb;
    public UILabel _priceLb;
    public UILabel _lv5UpPriceLb;

    public UISprite _iconSp;
    public UISprite _itemIconSp;

    public GameObject _lvUpBt;
    public UIButton _level5UpBt;

    /// <summary>
    /// Resource row for the skill. SetInfo sets it, and Update and Refresh both need it.
    /// </summary>
    private Res.Commander _resData;
    private int _currLv;

    private int _curActiveTouchCount;
    private float _curActiveDuration;
    private float _curTouchGapDuration;

    private void Start()
    {
        Refresh();
    }

    private void Update()
    {
        if(_resData == null) 
        {
            return;
        }

        // These two types never show the five-level button; their touches are still counted but
        // never acted on.
        if(_resData._functionType == CommanderFunctionType.IncreaseStatus || 
            _resData._functionType == CommanderFunctionType.CommanderAtk) 
        {
            return;
        }

        if (_curActiveTouchCount > 0)
        {
            _curTouchGapDuration += Time.deltaTime;
        }

        if (_curTouchGapDuration > 0f && _curTouchGapDuration > DontDestroySingleton<ResourceMgr>.Instance.settingLoader._lv5upTouchGapDurationSec)
        {
            _curTouchGapDuration = 0f;
            _curActiveTouchCount = 0;
        }

        if (!_level5UpBt.gameObject.activeSelf)
        {
            if (_curActiveTouchCount == 0) return;

            if (_curActiveTouchCount >= DontDestroySingleton<ResourceMgr>.Instance.settingLoader._lv5upActiveTouchCount)
            {
                _level5UpBt.gameObject.SetActive(true);
                UpdateLv5Ui();
            }
        }
        else
        {
            if (_curActiveDuration > DontDestroySingleton<ResourceMgr>.Instance.settingLoader._lv5upDurationSec)
            {
                _curActiveDuration = 0f;
                _level5UpBt.gameObject.SetActive(false);
            }
            else
            {
                _curActiveDuration += Time.deltaTime;
            }
        }
    }

    public void SetInfo(CommanderUi owner, Res.Commander resData)
    {
        _curTouchGapDuration = 0f;
        _curActiveTouchCount = 0;

        _resData = resData;
        _iconSp.spriteName = _resData._iconSpName;
        // Gold uses the gold icon, and every other level-up item uses the gem icon.
        if(_resData._lvUpItemIndex == ItemIndex.Gold) 
        {
            _itemIconSp.spriteName = "Item_Gold";
        }
        else 
        {
            _itemIconSp.spriteName = "Item_Gem";
        }
        _nameLb.text = ResourceMgr.GetCapt(_resData._nameCaptId);
        // Skills flagged inactive show a fixed literal on the button instead of a caption, and
        // OnClickLvUpBt ignores them.
        if(!_resData._active) 
        {
            _lvUpBtLb.text = "준비중";
        }
        else 
        {
            _lvUpBtLb.text = ResourceMgr.GetCapt("lv_up");
        }
        Refresh();
    }

    public void Refresh()
    {
        // Skipped while the row's GameObject is inactive; Start calls it when the object first
        // becomes active.
        if (!gameObject.activeSelf)
        {
            return;
        }

        _level5UpBt.gameObject.SetActive(false);

        _currLv = DontDestroySingleton<GameMgr>.Instance.gameInfo.commanderInfo.GetLv(_resData._resIdx);

        // The level-up button is hidden once the level reaches _maxLv.
        NGUITools.SetActiveSelf(_lvUpBt, _currLv < _resData._maxLv);

        _lvLb.text = string.Format(ConstHelper.kLevelFormat, _currLv);

        // Total effect at the current level: for example, a _value of 50 at level 4 gives 200.
        long calcIncrease = _resData._value * _currLv;
        string valueCalcNumber = MathFunc.CalcNumber(calcIncrease);
        // The caption gets different arguments by type. CommanderAtk gets the value alone. Other
        // types without a gold function get the base gold value and the value. Gold-function
        // skills get the formatted value and the raw value.
        if (_resData._goldFuncType == CommanderFunctionType.None) 
        {
            if(_resData._functionType == CommanderFunctionType.CommanderAtk) 
            {
                _descLb.text = string.Format(ResourceMgr.GetCapt(_resData._descCaptId), valueCalcNumber);
            }
            else 
            {
                long originValue = DontDestroySingleton<GameMgr>.Instance.gameInfo.GetCommanderOrigGold(_resData._functionType);
                string originCalcNumber = MathFunc.CalcNumber(originValue);
                _descLb.text = string.Format(ResourceMgr.GetCapt(_resData._descCaptId), originCalcNumber, valueCalcNumber);
            }
        }
        else 
        {
            _descLb.text = string.Format(ResourceMgr.GetCapt(_resData._descCaptId), valueCalcNumber, calcIncrease);
        }

        long priceValue = 0;
        // Price of the next level: the touch-gold formula for the three gold types, and otherwise
        // the gold or gem formula chosen by the level-up item. OnClickLvUpBt repeats this choice,
        // so the two must change together.
        if(_resData._functionType == CommanderFunctionType.GoldSteal || 
            _resData._functionType == CommanderFunctionType.GoldEnemyKill || 
            _resData._functionType == CommanderFunctionType.GoldBackground) 
        {
            priceValue = MathFunc.CalcCommanderTouchGoldLvUp(_currLv + 1);
        }
        else 
        {
            if(_resData._lvUpItemIndex == ItemIndex.Gold) 
            {
                priceValue = MathFunc.CalcCommanderGoldLvUp(_currLv + 1);
            }
            else 
            {
                priceValue = MathFunc.CalcCommanderGemLvUp(_currLv + 1);
            }
        }
        _priceLb.text = MathFunc.CalcNumber(priceValue);
        
    }

    /// <summary>
    /// Sums the touch-gold prices of levels _currLv + 1 to _currLv + 5 for the five-level label. A
    /// total at or above kLimitQuadrillion, or a negative one from overflow, shows the coming_soon
    /// caption instead.
    /// </summary>
    private void UpdateLv5Ui() {
        long calcLevelPrice = 0;
        bool canLv5Up = true;
        for (int i = 0; i < 5; ++i) 
        {
            long lvUpPrice = MathFunc.CalcCommanderTouchGoldLvUp(_currLv + i + 1);
            calcLevelPrice += lvUpPrice;
            if (calcLevelPrice >= ConstHelper.kLimitQuadrillion || calcLevelPrice < 0)
            {
                canLv5Up = false;
                break;
            }
        }

        if (canLv5Up)
        {
            _lv5UpPriceLb.text = MathFunc.CalcNumber(calcLevelPrice);
        }
        else
        {
            _lv5UpPriceLb.text = ResourceMgr.GetCapt("coming_soon");
        }

        if (_level5UpBt.gameObject.activeSelf)
        {
            if (!CanActiveLv5UpBt())
            {
                _level5UpBt.defaultColor = new Color(1f, 1f, 1f, 0.75f);
                _level5UpBt.pressed = new Color(1f, 1f, 1f, 0.75f);
                _level5UpBt.pressedSprite = string.Empty;
                _lv5UpPriceLb.color = Color.red;
            }
            else
            {
                _level5UpBt.defaultColor = new Color(1f, 1f, 1f, 1f);
                _level5UpBt.pressed = new Color(1f, 1f, 1f, 1f);
                _level5UpBt.pressedSprite = "button_h";
                _lv5UpPriceLb.color = Color.yellow;
            }
        }
    }

    /// <summary>
    /// Also refuses when any of the five levels would pass _maxLv. For example, at level 8 with a
    /// max of 10, level 11 is the third step and ends the check.
    /// </summary>
    private bool CanActiveLv5UpBt()
    {
        long calcLevelPrice = 0;
        for (int i = 0; i < 5; ++i)
        {
            int curLv = _currLv + i + 1;
            if (curLv > _resData._maxLv)
            {
                return false;
            }

            long lvUpPrice = MathFunc.CalcCommanderTouchGoldLvUp(curLv);
            calcLevelPrice += lvUpPrice;
            if (calcLevelPrice >= ConstHelper.kLimitQuadrillion || calcLevelPrice < 0)
            {
                return false;
            }

            // The five-level total is checked against the item this skill levels with, the one
            // Level5UpBt pays with.
            if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(_resData._lvUpItemIndex, calcLevelPrice))
            {
                return false;
            }
        }
        return true;
    }

    public void OnClickLvUpBt()
    {
        SoundMgr.PlayClickSound();
        if (!_resData._active) 
        {
            return;
        }
        // Reads the level from commanderInfo rather than from the cached _currLv.
        int currLv = DontDestroySingleton<GameMgr>.Instance.gameInfo.commanderInfo.GetLv(_resData._resIdx);
        if (_resData._maxLv <= currLv)
        {
            return;
        }

        long calcLevelPrice = 0;
        if (_resData._functionType == CommanderFunctionType.GoldSteal ||
            _resData._functionType == CommanderFunctionType.GoldEnemyKill ||
            _resData._functionType == CommanderFunctionType.GoldBackground)
        {
            calcLevelPrice = MathFunc.CalcCommanderTouchGoldLvUp(currLv + 1);
        }
        else
        {
            if (_resData._lvUpItemIndex == ItemIndex.Gold)
            {
                calcLevelPrice = MathFunc.CalcCommanderGoldLvUp(currLv + 1);
            }
            else
            {
                calcLevelPrice = MathFunc.CalcCommanderGemLvUp(currLv + 1);
            }
        }

        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(_resData._lvUpItemIndex, calcLevelPrice))
        {
            _priceLb.color = Color.red;
            // Half-second red flash; the Invoke string must match the name of the reset method.
            Invoke("ResetOrigColorLevelUpPriceLabel", 0.5f);
            return;
        }

        // commanderInfo.LvUp receives the item type and the price of this level.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.commanderInfo.LvUp(_resData._resIdx, _resData._lvUpItemIndex, calcLevelPrice);

        Refresh();

        // Extends the touch streak that Update watches.
        _curTouchGapDuration = 0f;
        _curActiveTouchCount++;
    }

    public void Level5UpBt() {
        if (!CanActiveLv5UpBt()) {
            return;
        }

        SoundMgr.PlayClickSound();
        _curActiveDuration = 0f;
        _curTouchGapDuration = 0f;

        // Prices levels _currLv + 1 to _currLv + 5 with the same formula the check used. _currLv
        // does not change until Refresh.
        for (int i = 0; i < 5; ++i) 
        {
            long calcLevelPrice = MathFunc.CalcCommanderTouchGoldLvUp(_currLv + i + 1);
            DontDestroySingleton<GameMgr>.Instance.gameInfo.commanderInfo.LvUp(_resData._resIdx, _resData._lvUpItemIndex, calcLevelPrice);
        }

        Refresh();
    }

    private void ResetOrigColorLevelUpPriceLabel()
    {
        _priceLb.color = Color.yellow;
    }
}
