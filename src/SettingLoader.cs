/*
 * Reads the single "setting" JSON object into public fields once, at construction through
 * ResLoader. The fields cover starting currency amounts, stage values, transmigration and lv5up
 * parameters, two boolean switches and two index lists parsed from strings.
 */
using System.Collections.Generic;

using UnityEngine;

public class SettingLoader : ResLoader
{
    public bool _showConsoleStat;

    public bool _iapTestMode;

    public long _initGem;

    public long _initGold;

    public long _initGradeUpItem;

    public int _lastStageSettingId;

    public int _relicPrice;

    public int _forcedStage;

    // transmigration
    public int _minTransmigrationStage;

    public int _transmigrationGoldPercent;

    // lv5up
    public int _lv5upActiveTouchCount;

    public float _lv5upDurationSec;

    public float _lv5upTouchGapDurationSec;

	public List<int> _buyEmblemIndies;

    public List<int> _adsCostumePieceIndices;


    public override void LoadAllData()
    {
        object jsonObj = GetResDict("setting");
        Dictionary<string, object> dict = (Dictionary<string, object>)jsonObj;

        // These three values are read through the GetJsonLong dictionary extension rather than a
        // plain unboxing cast.
        _initGem                    = dict.GetJsonLong( "initGem" );
        _initGold                   = dict.GetJsonLong( "initGold" );
        _initGradeUpItem            = dict.GetJsonLong( "initGradeUpItem" );
        // Plain (int) and (bool) casts unbox the value, and they throw InvalidCastException unless
        // the boxed value has exactly that type.
        _lastStageSettingId         = (int)dict["lastStageSettingId"];
        _relicPrice                 = (int)dict["relicPrice"];
        _minTransmigrationStage     = (int)dict["minTransmigrationStage"];
        _transmigrationGoldPercent  = (int)dict["transmigrationGoldPercent"];
        _lastStageSettingId         = (int)dict["lastStageSettingId"];
        _forcedStage                = (int)dict["forcedStage"];
        _showConsoleStat            = (bool)dict["showConsoleStat"];
        _iapTestMode                = (bool)dict["iapTestMode"];
        _lv5upActiveTouchCount      = (int)dict["lv5upActiveTouchCount"];
        // The value is unboxed as double first, because the stored number is a boxed double and an
        // unboxing cast straight to float would throw. The double is then narrowed to float, so
        // 1.5 stays 1.5.
        _lv5upDurationSec           = (float)(double)dict["lv5upDurationSec"];
        _lv5upTouchGapDurationSec   = (float)(double)dict["lv5upTouchGapDurationSec"];
		_buyEmblemIndies            = CommonUtil.ConvertStrToList<int>( (string)dict["buyEmblemIndies"] );
        _adsCostumePieceIndices     = CommonUtil.ConvertStrToList<int>( (string)dict["adsCostumePieceIndices"] );
    }
}
