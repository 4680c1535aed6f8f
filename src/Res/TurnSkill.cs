/*
 * Parses one turn-skill record. After the base Ability load it reads the stat, action, target,
 * value, turn count and two area flags, converts the apply point to an enum, and sets the
 * turn-skill icon sprite and colour.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Res
{
    public class TurnSkill : Ability
    {
        public SkillApplyPoint _applyPoint;

        public string _statType;

        public string _action;

        public string _target;

        public int _statValue;

        public int _turn;

        public bool _areaDmg;

        public bool _areaHeal;

        public override void Load ( object obj )
        {
            base.Load( obj );

            loaderType          = LoaderType.kTurnSkillLoader;

            Dictionary<string, object> dict = (Dictionary<string, object>)obj;

            _statType           = (string)dict["statType"];
            _action             = (string)dict["action"];
            _applyPoint	        = ConvertSkillApplyPoint( (string)dict["applyPoint"] );
            // Unlike SupportSkill, the target stays a raw string with no enum conversion.
            _target		        = (string)dict["target"];
            _statValue	        = (int)dict["statValue"];
            _turn               = (int)dict["turn"];
            _areaDmg            = (bool)dict["areaDmg"];
            _areaHeal           = (bool)dict["areaHeal"];

            _iconSpName         = "Icon_ability_turn";
            _iconSpColor        = CommonUtil.ConvertHexToColor("EE82EE");
        }

		/// <summary>
		/// Recognises only "attack" and "attacked"; any other string falls back to kAlways. For
		/// example, "turnStart" becomes kTurnStart in SupportSkill but kAlways here, so the two
		/// skill kinds read the same text differently.
		/// </summary>
		private SkillApplyPoint ConvertSkillApplyPoint(string typeStr)
		{
			SkillApplyPoint actPoint = SkillApplyPoint.kAlways;

			switch ( typeStr ) {
                case "attack"   : actPoint = SkillApplyPoint.kAttack; break;
                case "attacked" : actPoint = SkillApplyPoint.kAttacked; break;
			}
			return actPoint;
		}
    }
}
