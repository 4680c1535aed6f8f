/*
 * Drives one character panel in the team screen. SetInfo picks a character and whether it has
 * joined, and Refresh fills every label and sprite from resource tables and, for joined
 * characters, from the saved character data. Joined characters get a level-up button. Others get a
 * join button that charges the join price and adds them to the team. Each successful single
 * level-up counts as a touch, and Update watches the gap between touches: enough quick touches
 * reveal a five-level button for a set time. The level-up buttons charge prices based on the level
 * that the last Refresh read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterInfoUi : MonoBehaviour
{
    /// <summary>
    /// Parallel arrays: entry i of _stats is shown in _statLbs[i], and its next-level gain in
    /// _plusStatLbs[i], so both label arrays need at least as many entries as _stats.
    /// </summary>
    public StatusIndex[] _stats;
    public UILabel[] _statLbs;
    public UILabel[] _plusStatLbs;
    public UILabel _levelLb;
    public UILabel _atkRngLb;
    public UILabel _levelUpPriceLb;
    public UILabel _lv5UpPriceLb;
    public UILabel _joinPriceLb;

    public UILabel _nameLb;
    public UILabel _joinLb;
    public UILabel _lvUpBtLb;

    public UILabel _plusLvLb;
    public UILabel _plusHpLb;
    public UILabel _plusAtkLb;
    public UILabel _plusSpdLb;
    public UILabel _plusDefLb;
    public UILabel _plusMdefLb;

    public UISprite _iconSp;
    public UISprite _elementSp;
    public UISprite _armySp;
    public UISprite _gradeFrameSp;
    public UISprite _gradeStarSp;
    public UISprite _emblemSp;

    public GameObject _levelUpBt;
    public GameObject _joinBt;
    public GameObject _joinUi;

    public UIButton _level5UpBt;

    public UISprite[] _abilityIconSps;

    private TeammateUi _owner;
    /// <summary>
    /// Starts invalid, so the Refresh from Start does nothing until SetInfo supplies a character.
    /// </summary>
    private int _charId = ConstHelper.kInvalidValue;
    private int _currLv;
    /// <summary>
    /// Level required by the grade after the current one; Refresh reads it and LevelUp compares
    /// against it to show the grade-up message.
    /// </summary>
    private int _nextGradeReqLv;

    /// <summary>
    /// Touch streak state: the number of quick single level-ups, the seconds since the last one,
    /// and how long the five-level button has been shown.
    /// </summary>
    private int _curActiveTouchCount;
    private long _joinPrice;
    private long _levelPrice;
    private float _curActiveDuration;
    private float _curTouchGapDuration;
    /// <summary>
    /// True when the character is in the team; it selects the level-up layout or the join layout.
    /// </summary>
    private bool _active;

    private void Start()
    {
        Refresh();
    }

    private void Update()
    {
        // The gap only grows during a streak, and once it passes the configured gap the streak is
        // dropped.
        if (_curActiveTouchCount > 0)
        {
            _curTouchGapDuration += Time.deltaTime;
        }

        if(_curTouchGapDuration > 0f && _curTouchGapDuration > DontDestroySingleton<ResourceMgr>.Instance.settingLoader._lv5upTouchGapDurationSec)
        {
            _curTouchGapDuration = 0f;
            _curActiveTouchCount = 0;
        }

        // While the button is hidden, it is shown once the streak reaches the configured touch
        // count. For example, with a count of 3 and a gap of 1 second, three level-ups each less
        // than a second apart reveal it on the next frame.
        if(!_level5UpBt.gameObject.activeSelf) 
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
            // While the button is shown, it is hidden after the configured duration and the timer
            // is zeroed for its next showing.
            if(_curActiveDuration > DontDestroySingleton<ResourceMgr>.Instance.settingLoader._lv5upDurationSec) 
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

    public void SetInfo(TeammateUi owner, int charId, bool active)
    {
        // Clearing the streak keeps touches made on the previous character from counting toward
        // this one.
        _curTouchGapDuration = 0f;
        _curActiveTouchCount = 0;
        _owner = owner;
        _charId = charId;
        _active = active;
        Refresh();
    }

    public void Refresh()
    {
        if(_charId == ConstHelper.kInvalidValue) 
        {
            return;
        }

        // Hidden on every Refresh. If the streak still meets the threshold, Update shows it again
        // on the next frame and recomputes its price for the new level.
        _level5UpBt.gameObject.SetActive(false);

        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
        Res.Element resElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(resChar._elementId);
        _iconSp.spriteName = resChar._iconSpName;
        _elementSp.spriteName = resElement._elementSpName;
        _armySp.spriteName = resChar._armySpName;
        _nameLb.text = ResourceMgr.GetCapt(resChar._nameCaptId);
        _atkRngLb.text = resElement._atkRng.ToString();

        // Defaults for a character not yet in the team: level 1, grade 1, and no costume, emblem
        // or abilities.
        _currLv = 1;
        int grade = 1;
        int equipCostumeId = ConstHelper.kInvalidValue;
        int equipEmblemId = ConstHelper.kInvalidValue;
        List<AbilityData> abilityList = null;
        Res.Grade resGrade = null;
        if (_active)
        {
            CharacterData characterData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_charId);
            _currLv = characterData._level;
            equipCostumeId = characterData._equipCostumeId;
            equipEmblemId = characterData._equipEmblemId;
            grade = characterData._grade;
            abilityList = characterData.GetEquipAbilitys();
            // The grade table must hold an entry for grade + 1, because its required level is read
            // without a check.
            resGrade = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(characterData._grade);
            int nextGrade = characterData._grade + 1;
            Res.Grade resNextGrade = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(nextGrade);
            _nextGradeReqLv = resNextGrade._reqLv;
            // Cached price of the next single level, which LevelUp charges.
            _levelPrice = MathFunc.CalcCharacterLvUp(_currLv, resChar._lvUpPrice);
            _levelUpBt.SetActive(true);
            _joinBt.SetActive(false);
            _levelUpPriceLb.text = MathFunc.CalcNumber(_levelPrice);
            // The emblem sprite is shown only when an emblem is equipped.
            NGUITools.SetActiveSelf(_emblemSp.gameObject, (characterData._equipEmblemId != ConstHelper.kInvalidValue));
            if (characterData._equipEmblemId != ConstHelper.kInvalidValue)
            {
                Res.Emblem resEmblem = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(characterData._equipEmblemId);
                _emblemSp.spriteName = resEmblem._iconSpName;
            }
        }
        else
        {
            // Not joined: a grade 1 frame, the join button, and the resource join price shown as a
            // plain number.
            resGrade = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(1);
            _levelUpBt.SetActive(false);
            _joinBt.SetActive(true);
            _joinPrice = resChar._joinPrice;
            _joinPriceLb.text = string.Format("{0}", _joinPrice);
            NGUITools.SetActiveSelf(_emblemSp.gameObject, false);
        }
        _gradeFrameSp.spriteName = resGrade._frameSpName;
        _gradeStarSp.spriteName = resGrade._starSpName;

        _levelLb.text = string.Format(ConstHelper.kLevelFormat, _currLv);

        for (int i = 0; i < _stats.Length; ++i)
        {
            // Full displayed value of the stat, including grade, equipment and abilities,
            // truncated to int.
            int statusValue = (int)CommonUtil.GetStatusValueForUi(_stats[i], resElement._elementType, grade, _currLv, equipCostumeId, equipEmblemId, abilityList, resChar, SkillApplyPoint.kAlways);
            _statLbs[i].text = string.Format("{0}", statusValue);
        }
        UpdatePlusInfo(_currLv, resChar);

        for (int i = 0; i < _abilityIconSps.Length; ++i)
        {
            // One icon is shown per equipped ability, in list order. Extra icons are hidden, and
            // so are all of them when the character has not joined.
            if (abilityList == null ||i >= abilityList.Count)
            {
                NGUITools.SetActiveSelf(_abilityIconSps[i].gameObject, false);
            }
            else
            {
                Res.Ability resAbility = ResourceMgr.GetAbility(abilityList[i].GetRealAbilityId());
                NGUITools.SetActiveSelf(_abilityIconSps[i].gameObject, true);
                _abilityIconSps[i].spriteName = resAbility._iconSpName;
                _abilityIconSps[i].gradientTop = resAbility._iconSpColor;
            }
        }

        // The join marker shows whether the character is placed for the current battle type.
        bool isPlacement = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharactersByBattleType().Contains(_charId);
        NGUITools.SetActiveSelf(_joinUi, isPlacement);

        _joinLb.text = ResourceMgr.GetCapt("join");
        _lvUpBtLb.text = ResourceMgr.GetCapt("lv_up");
    }

    /// <summary>
    /// Shows, for joined characters only, how much each stat rises at the next level. It uses the
    /// level-only stat formula rather than the full one that Refresh uses. For example, a stat of
    /// 120 now and 128 at the next level gives 8, formatted with kPlusValue.
    /// </summary>
    private void UpdatePlusInfo(int lv, Res.Character resChar)
    {
        int nextLv = lv + 1;
        for (int i = 0; i < _stats.Length; ++i)
        {
            NGUITools.SetActiveSelf(_plusStatLbs[i].gameObject, _active);
            if (_active)
            {
                int curStatusValue = (int)CommonUtil.GetStatusValue(_stats[i], lv, resChar);
                int nextStatusValue = (int)CommonUtil.GetStatusValue(_stats[i], nextLv, resChar);
                _plusStatLbs[i].text = string.Format(ConstHelper.kPlusValue, nextStatusValue - curStatusValue);
            }
        }
    }


    private void UpdateLv5Ui()
    {
        long calcLevelPrice = 0;
        bool canLv5Up = true;
        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
        // Sums the prices of the five levels starting at _currLv. A total at or above
        // kLimitQuadrillion, or a negative one from long overflow, stops the sum and shows the
        // coming_soon caption instead of a number.
        for (int i = 0; i < 5; ++i)
        {
            calcLevelPrice += MathFunc.CalcCharacterLvUp(_currLv + i, resChar._lvUpPrice);
            if(calcLevelPrice >= ConstHelper.kLimitQuadrillion || calcLevelPrice < 0)
            {
                canLv5Up = false;
                break;
            }
        }

        if(canLv5Up) 
        {
            _lv5UpPriceLb.text = MathFunc.CalcNumber(calcLevelPrice);
        }
        else 
        {
            _lv5UpPriceLb.text = ResourceMgr.GetCapt("coming_soon");
        }

        // When affordable, the button gets full opacity, a pressed sprite and a yellow price.
        // Otherwise it gets 0.75 alpha, no pressed sprite and a red price.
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
    /// Runs the same five-level sum as UpdateLv5Ui, but it also fails at any step where the
    /// inventory lacks the running total in the character's level-up currency.
    /// </summary>
    private bool CanActiveLv5UpBt()
    {
        long calcLevelPrice = 0;
        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
        for (int i = 0; i < 5; ++i)
        {
            calcLevelPrice += MathFunc.CalcCharacterLvUp(_currLv + i, resChar._lvUpPrice);
            if (calcLevelPrice >= ConstHelper.kLimitQuadrillion || calcLevelPrice < 0)
            {
                return false;
            }

            if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(resChar._lvUpPriceType, calcLevelPrice))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Rechecks affordability, then pays and levels up one level at a time. _currLv stays fixed
    /// through the loop, so _currLv + i gives the price of each successive level, matching the sum
    /// that was checked. Refresh then reloads the new level.
    /// </summary>
    public void Level5UpBt()
    {
        if (!CanActiveLv5UpBt()) 
        {
            return;
        }

        SoundMgr.PlayClickSound();
        // Restarts the shown timer and the gap, so the button stays up for another full duration.
        _curActiveDuration = 0f;
        _curTouchGapDuration = 0f;
        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
        for (int i = 0; i < 5; ++i)
        {
            long levelPrice = MathFunc.CalcCharacterLvUp(_currLv + i, resChar._lvUpPrice);
            DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(resChar._lvUpPriceType, levelPrice);
            DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.LevelUp(_charId);
        }

        Refresh();
    }

    public void LevelUp()
    {
        SoundMgr.PlayClickSound();
        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
        // On a shortage the price flashes red for half a second. Invoke calls the reset method by
        // name, so the string must match that method.
        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(resChar._lvUpPriceType, _levelPrice))
        {
            _levelUpPriceLb.color = Color.red;
            Invoke("ResetOrigColorLevelUpPriceLabel", 0.5f);
            return;
        }

        DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(resChar._lvUpPriceType, _levelPrice);
        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.LevelUp(_charId);
        // Refresh must come first, so that _currLv and _nextGradeReqLv reflect the level just
        // gained.
        Refresh();
        // The message shows only when the setting is on and the new level equals the level the
        // next grade requires.
        if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.gradeUpDispOn && _nextGradeReqLv == _currLv) 
        {
            DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "msg_grade_up_lv", null);
        }

        // Each successful level-up extends the streak that Update watches.
        _curTouchGapDuration = 0f;
        _curActiveTouchCount++;
    }

    public void JoinBt()
    {
        SoundMgr.PlayClickSound();        
        // For the very first character, a talk popup runs first, and the join happens when it
        // closes, whatever its result.
        if(DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList.Count == 0)
        {
            TalkPopupData popupData = new TalkPopupData("first_hero_1");
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.TalkPopup, PopupBtType.kNoBtn, popupData, (result, closeData) =>
            {
                ProcJoin();
            });
        }
        else
        {
            ProcJoin();
        }
    }

    /// <summary>
    /// Checks the balance even when the price is 0, but only spends when the price is positive.
    /// After the character joins the team, a field character is spawned at level 1 only if none
    /// exists yet. The owning list then refreshes, so SetInfo must have set _owner.
    /// </summary>
    private void ProcJoin()
    {
        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(resChar._joinPriceType, _joinPrice))
        {
            _joinPriceLb.color = Color.red;
            Invoke("ResetOrigColorJoinPriceLabel", 0.5f);
            return;
        }

        if (_joinPrice > 0L)
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(resChar._joinPriceType, _joinPrice);
        }

        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.AddCharacter(_charId);
        if (DontDestroySingleton<GameMgr>.Instance.characterMgr.IsEmpty())
        {
            DontDestroySingleton<GameMgr>.Instance.characterMgr.AddCharacter(false, _charId, ConstHelper.kInvalidValue, 1);
        }
        _owner.Refresh();
    }

    private void OnClick()
    {
        SoundMgr.PlayClickSound();
        // Characters not yet joined play the click sound but raise no event.
        if (!_active)
        {
            return;
        }
        Hashtable param = new Hashtable();
        param["charId"] = _charId;
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kClickCharacterInfoUiEvt, param, 0L, 0L));
    }

    /// <summary>
    /// Both reset methods restore yellow as the normal price color.
    /// </summary>
    private void ResetOrigColorLevelUpPriceLabel()
    {
        _levelUpPriceLb.color = Color.yellow;
    }

    private void ResetOrigColorJoinPriceLabel()
    {
        _joinPriceLb.color = Color.yellow;
    }
}
