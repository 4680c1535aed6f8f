/*
 * Reads a relic definition: name caption id, icon sprite name and three lists parsed from strings.
 * Relic type tokens are converted one by one through a private switch into RelicType values, while
 * the percent flags and values are parsed directly as bool and int lists. Load does not compare
 * the lengths of the three lists.
 */
using System.Collections.Generic;

namespace Res
{
    public class Relic : Data
    {
        /// <summary>
        /// Starts empty and Load appends to it. An unrecognized token still adds a None entry, so
        /// positions follow the token order in the source string.
        /// </summary>
        public List<RelicType> _relicTypes = new List<RelicType>();

        public string _nameCaptId;
        public string _iconSpName;

        public List<int> _values;
        public List<bool> _percents;
        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _nameCaptId = (string)jsonLoad["nameCaptId"];
            _iconSpName = (string)jsonLoad["iconSpName"];

            string str = (string)jsonLoad["relicTypes"];
            List<string> relicTypes = CommonUtil.ConvertStrToList<string>(str);
            for(int idx = 0; idx < relicTypes.Count; ++idx)
            {
                _relicTypes.Add(ConvertRelicType(relicTypes[idx]));
            }

            str = (string)jsonLoad["percents"];
            _percents = CommonUtil.ConvertStrToList<bool>(str);

            str = (string)jsonLoad["values"];
            _values = CommonUtil.ConvertStrToList<int>(str);
        }

        /// <summary>
        /// Recognizes twelve strings by exact, case-sensitive match. The stat tokens are short, so
        /// "hp" gives HpStat and "mdef" gives MdefStat. Longer tokens such as "gradeUpItemExplore"
        /// must match in full and are not taken as "gradeUpItem". Anything else yields None.
        /// </summary>
        private RelicType ConvertRelicType(string typeStr)
        {
            RelicType type = RelicType.None;
            switch (typeStr)
            {
                case "enemyKillGold":
                    type = RelicType.EnemyKillGold;
                    break;

                case "touchGold":
                    type = RelicType.TouchGold;
                    break;

                case "allStat":
                    type = RelicType.AllStat;
                    break;

                case "gradeUpItem":
                    type = RelicType.GradeUpItem;
                    break;

                case "hp":
                    type = RelicType.HpStat;
                    break;

                case "atk":
                    type = RelicType.AtkStat;
                    break;

                case "spd":
                    type = RelicType.SpdStat;
                    break;

                case "def":
                    type = RelicType.DefStat;
                    break;

                case "mdef":
                    type = RelicType.MdefStat;
                    break;

                case "abilityUpItem":
                    type = RelicType.AbilityUpItem;
                    break;

                case "gradeUpItemExplore":
                    type = RelicType.GradeUpItemExplore;
                    break;

                case "abilityUpItemExplore":
                    type = RelicType.AbilityUpItemExplore;
                    break;
            }
            return type;
        }
    }
}
