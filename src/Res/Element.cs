/*
 * Reads an element definition, turning string fields into enums and a Unity Color. Attack type and
 * color use private switch converters that fall back to None and white, and the element type goes
 * through CommonUtil. Numeric fields are unboxed directly; gradeItemIndex is unboxed as int before
 * the enum cast.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class Element : Data
    {
        public AttackType _attackType;
        public ElementType _elementType;

        public int _atkRng;
        public ItemIndex _gradeItemIndex;

        public string _elementSpName;
        public string _gradeItemSpName;
        public string _commanderAtkEffectId;
        public string _defaultWeaponSpPath;

        public Color _commanderAtkColor;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _elementSpName = (string)jsonLoad["elementSpName"];
            _gradeItemSpName = (string)jsonLoad["gradeItemSpName"];
            _commanderAtkEffectId = (string)jsonLoad["commanderAtkEffectId"];
            _defaultWeaponSpPath = (string)jsonLoad["defaultWeaponSpPath"];

            string colorStr = (string)jsonLoad["commanderAtkColor"];
            // The converted Color is stored, not the source string, so a misspelled color name
            // only shows up as white.
            _commanderAtkColor = ConvertColor( colorStr );

            string elemTypeStr = (string)jsonLoad["elementType"];
            _elementType = CommonUtil.ConvertElementType(elemTypeStr);

            string atkTypeStr = (string)jsonLoad["attackType"];
            _attackType = ConvertAttackType(atkTypeStr);

            _atkRng = (int)jsonLoad["atkRng"];
            _gradeItemIndex = (ItemIndex)(int)jsonLoad["gradeItemIndex"];
        }

        /// <summary>
        /// Matches exactly and is case-sensitive: "atk" gives Atk and "matk" gives Matk. Any other
        /// string, or null, gives None.
        /// </summary>
        private AttackType ConvertAttackType( string attackTypeStr )
        {
            AttackType type = AttackType.None;

            switch( attackTypeStr )
            {
                case "atk":
                    type = AttackType.Atk;
                    break;

                case "matk":
                    type = AttackType.Matk;
                    break;
            }
    
            return type;
        }

        /// <summary>
        /// Recognizes only the lower-case names red, blue and green. Every other value, such as
        /// "yellow" or "Red", produces Color.white.
        /// </summary>
        private Color ConvertColor( string colorStr )
        {
            Color color = Color.white;

            switch( colorStr )
            {
                case "red":
                    color = Color.red;
                    break;

                case "blue":
                    color = Color.blue;
                    break;

                case "green":
                    color = Color.green;
                    break;
            }

            return color;
        }
    }
}
