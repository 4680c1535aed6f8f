/*
 * Parses one support-skill record from its JSON dictionary. After the base Ability load it reads
 * the trigger, target, turn and HP-condition settings, then splits list-valued strings into stat
 * types, stat values and buff areas. Private converters turn each string into an enum; a string
 * they do not recognise falls back to None, or to kAlways for the apply point. Load also fixes the
 * icon sprite name and colour used for every support skill.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Res
{
    public class SupportSkill : Ability
    {
        public SkillApplyPoint _applyPoint;

        public SkillTarget _target;

        public SkillTargetPeople _targetPeople;

        public int _turn = 0;

        public int _actionValue = 0;

        public int _hpCondition;

        public string _statRatioType;

        public string _action;

        public string _conditionOptr;

        public List<int> _statValues;

        public List<StatusIndex> _statTypes = new List<StatusIndex>();

		public List<FormationDirectionType> _buffArea = new List<FormationDirectionType>();

		public List<int> _buffAreaUi;


		public override void Load ( object obj )
		{
			base.Load( obj );

			loaderType = LoaderType.kSupportSkillLoader;

			Dictionary<string, object> dict = (Dictionary<string, object>)obj;

			// Each dict[...] index throws KeyNotFoundException if its key is absent, and each cast
			// throws if the boxed type differs. Every one of these keys must therefore be present
			// with the matching JSON type.
			_applyPoint		    = ConvertSkillApplyPoint( (string)dict["applyPoint"] );
			_target		        = ConvertSkillTarget( (string)dict["target"] );
            _targetPeople       = ConvertSkillTargetPeople( (string)dict["targetPeople"] );
			_turn		        = (int)dict["turn"];
			_hpCondition	    = (int)dict["hpCondition"];
			_conditionOptr		= (string)dict["conditionOptr"];
            _action             = (string)dict["action"];

			// This check covers only a key that is present with a null value, in which case
			// _actionValue keeps its default of 0. A missing key still throws on the indexer.
			if ( dict ["actionValue"] != null )
				_actionValue 	= (int)dict["actionValue"];

            // _statTypes is appended to, not reset, so Load expects a fresh instance such as the
            // one NewData supplies. Each piece of the split string goes through
            // CommonUtil.ConvertStatType.
            List<string> statStrs = CommonUtil.ConvertStrToList<string>( (string)dict["statTypes"] );
            for (int i = 0; i < statStrs.Count; ++i) {
                _statTypes.Add( CommonUtil.ConvertStatType(statStrs[i]) );
            }

            _statValues         = CommonUtil.ConvertStrToList<int>( (string)dict["statValues"] );
            _statRatioType      = (string)dict["statRatioType"];

            _iconSpName         = "Icon_ability_support";
            _iconSpColor        = CommonUtil.ConvertHexToColor( "00FFCC" );

			// _buffAreaUi keeps the raw integers from its own key, while _buffArea holds
			// directions parsed from the separate "buffArea" string.
			_buffAreaUi			= CommonUtil.ConvertStrToList<int>( (string)dict["buffAreaUi"] );
			List<string> areaStrs = CommonUtil.ConvertStrToList<string>( (string)dict["buffArea"] );

			for (int i = 0; i < areaStrs.Count; ++i) {
				_buffArea.Add( ConvertFormationDirectionType(areaStrs[i]) );
			}
		}

        /// <summary>
        /// Maps lower-case compass names to directions. A string switch compares exactly and
        /// case-sensitively, so "North" or an unknown word yields None.
        /// </summary>
        private FormationDirectionType ConvertFormationDirectionType(string typeStr)
        {
			FormationDirectionType type = FormationDirectionType.None;
			switch (typeStr) {
                case "north"        : type = FormationDirectionType.North; break;
                case "northeast"    : type = FormationDirectionType.NorthEast; break;
                case "northwest"    : type = FormationDirectionType.NorthWest; break;
                case "south"        : type = FormationDirectionType.South; break;
                case "southeast"    : type = FormationDirectionType.SouthEast; break;
                case "southwest"    : type = FormationDirectionType.SouthWest; break;
                case "west"         : type = FormationDirectionType.West; break;
                case "east"         : type = FormationDirectionType.East; break;

                default : break;
			}

			return type;
		}

        /// <summary>
        /// Any string outside the five listed names, including null, keeps the default kAlways,
        /// which is the same result as "always".
        /// </summary>
        private SkillApplyPoint ConvertSkillApplyPoint(string typeStr)
        {
			SkillApplyPoint actPoint = SkillApplyPoint.kAlways;
			switch ( typeStr ) {
                case "always"       : actPoint = SkillApplyPoint.kAlways; break;
                case "initAttack"   : actPoint = SkillApplyPoint.kinitAttack; break;
                case "battle"       : actPoint = SkillApplyPoint.kBattle; break;
                case "turnStart"    : actPoint = SkillApplyPoint.kTurnStart; break;
                case "hpChange"     : actPoint = SkillApplyPoint.kHpChange; break;
			}
			return actPoint;
		}

        /// <summary>
        /// Matches only "myself", "ally" and "opponent"; anything else returns None.
        /// </summary>
        private SkillTarget ConvertSkillTarget(string typeStr)
        {
            SkillTarget type = SkillTarget.None;
            switch ( typeStr ) {
                case "myself"       : type = SkillTarget.MySelf; break;
                case "ally"         : type = SkillTarget.Ally; break;
                case "opponent"     : type = SkillTarget.Opponent; break;
            }
            return type;
        }

        /// <summary>
        /// Matches only "one", "around" and "all"; anything else returns None.
        /// </summary>
        private SkillTargetPeople ConvertSkillTargetPeople(string typeStr)
        {
            SkillTargetPeople type = SkillTargetPeople.None;
            switch ( typeStr ) {
                case "one"      : type = SkillTargetPeople.One; break;
                case "around"   : type = SkillTargetPeople.Around; break;
                case "all"      : type = SkillTargetPeople.All; break;
            }
            return type;
        }
    }
}
