/*
 * Turns one JSON-style record, given as a string-keyed dictionary, into a commander definition.
 * Load first lets the base class read its part, then reads each key by direct unboxing cast. A
 * missing key throws KeyNotFoundException, and a value boxed as another type throws
 * InvalidCastException. Both function-type strings go through the same private converter, while
 * the element and stat strings go through CommonUtil.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class Commander : Data
    {
        public CommanderFunctionType _functionType;
        public CommanderFunctionType _goldFuncType;
        public StatusIndex _statIndex;
        public ItemIndex _lvUpItemIndex;
        public ElementType _elementType;

        public string _nameCaptId;
        public string _descCaptId;
        public string _iconSpName;

        public int _value;
        public int _maxLv;

        public bool _active;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            // functionType
            string functionTypeStr = (string)jsonLoad["functionType"];
            _functionType = ConvertCommanderFunctionType(functionTypeStr);

            _nameCaptId = (string)jsonLoad["nameCaptId"];
            _descCaptId = (string)jsonLoad["descCaptId"];

            _iconSpName = (string)jsonLoad["iconSpName"];
            _value = (int)jsonLoad["value"];
            _maxLv = (int)jsonLoad["maxLv"];

            // lvUpItemIdx
            _lvUpItemIndex = (ItemIndex)jsonLoad["lvUpPriceItemIndex"];

            // active
            _active = (bool)jsonLoad["active"];

            string elemTypeStr = (string)jsonLoad["elementType"];
            _elementType = CommonUtil.ConvertElementType( elemTypeStr );

            string statTypeStr = (string)jsonLoad["statusIndex"];
            _statIndex = CommonUtil.ConvertStatType( statTypeStr );

            string goldFuncTypeStr = (string)jsonLoad["goldFuncType"];
            // Uses the same converter as _functionType, so this field can hold any of the same
            // five values or None.
            _goldFuncType = ConvertCommanderFunctionType(goldFuncTypeStr);
        }

        /// <summary>
        /// Matches exactly and is case-sensitive. Any other string, including null, yields None.
        /// For example, "goldSteal" gives GoldSteal but "GoldSteal" gives None.
        /// </summary>
        private CommanderFunctionType ConvertCommanderFunctionType( string typeStr )
        {
            CommanderFunctionType type = CommanderFunctionType.None;

            switch( typeStr )
            {
                case "goldSteal":
                    type = CommanderFunctionType.GoldSteal;
                    break;

                case "goldEnemyKill":
                    type = CommanderFunctionType.GoldEnemyKill;
                    break;

                case "goldBackground":
                    type = CommanderFunctionType.GoldBackground;
                    break;

                case "commanderAtk":
                    type = CommanderFunctionType.CommanderAtk;
                    break;

                case "increaseStatus":
                    type = CommanderFunctionType.IncreaseStatus;
                    break;
            }

            return type;
        }
    }
}
