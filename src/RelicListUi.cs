/*
 * Shows one relic with its level and effect text. SetInfo sets the name and icon from the relic
 * resource. Refresh reads the current level from game state and builds one description line per
 * effect through GetRelicDesc, which picks a caption by relic type and fills in the value
 * multiplied by that level.
 */
using UnityEngine;

public class RelicListUi : MonoBehaviour
{
    public UILabel      _nameLb             = null;
    public UILabel      _descLb             = null;
    public UILabel      _lvLb               = null;

    public UISprite     _iconSp             = null;

    public UISprite[]   _rewardItemSpNames  = null;

    Res.Relic           _resData            = null;

    void Start()
    {
        Refresh();
    }

    public void SetInfo( RelicUi owner, Res.Relic resData )
    {
        _resData        = resData;

        _nameLb.text    = ResourceMgr.GetCapt( _resData._nameCaptId );
        _iconSp.spriteName  = _resData._iconSpName;

        Refresh();
    }

    void Refresh()
    {
        string  desc    = string.Empty;
        // _relicTypes, _percents and _values are parallel lists read by the same index, so each
        // needs at least cnt entries.
        int     cnt     = _resData._relicTypes.Count;
        // The level is read fresh on every Refresh, so the text tracks level changes.
        int     lv      = DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetLv( _resData._resIdx );
        for( int i = 0; i < cnt; ++i )
        {
            desc    += GetRelicDesc( _resData._relicTypes[ i ], _resData._percents[ i ], _resData._values[ i ], lv );

            // Newlines go only between lines, so the text has no trailing break.
            if( i < ( cnt - 1 ) )
            {
                desc    += "\n";
            }
        }

        _lvLb.text      = string.Format( ConstHelper.kLevelFormat, lv );
        _descLb.text    = desc;
    }

    string GetRelicDesc( RelicType type, bool percent, int value, int lv )
    {
        string  capt    = null;
        switch( type )
        {
        case RelicType.EnemyKillGold :
            capt        = "relic_kill_enemy_gold_desc";
            break;
        
        case RelicType.TouchGold :
            capt        = "relic_touch_gold_desc";
            break;
        
        case RelicType.GradeUpItem :
            capt        = "relic_gradeUp_desc";
            break;
        
        case RelicType.AllStat :
            capt        = "relic_allStat_desc";
            break;
        
        case RelicType.HpStat :
            capt        = "relic_hpStat_desc";
            break;
        
        case RelicType.AtkStat :
            capt        = "relic_atkStat_desc";
            break;
        
        case RelicType.SpdStat :
            capt        = "relic_spdStat_desc";
            break;
        
        case RelicType.DefStat :
            capt        = "relic_defStat_desc";
            break;
        
        case RelicType.MdefStat :
            capt        = "relic_mdefStat_desc";
            break;
        
        case RelicType.AbilityUpItem :
            capt        = "relic_abilityUp_desc";
            break;
        
        case RelicType.GradeUpItemExplore :
            capt        = "relic_gradeUp_explore_desc";
            break;
        
        case RelicType.AbilityUpItemExplore :
            capt        = "relic_abilityUp_explore_desc";
            break;
        }

        // Example: a value of 2 at level 5 with percent set gives 10%; at level 0 the value shows
        // as 0.
        string  val     = ( value * lv ).ToString();
        if( percent )
        {
            val         += "%";
        }

        // The caption for the type is used as a format string whose {0} receives the scaled value.
        string  desc    = string.Format( ResourceMgr.GetCapt( capt ), val );
        return( desc );
    }
}
