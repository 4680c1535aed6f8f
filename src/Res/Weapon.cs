/*
 * Parses one weapon record on top of the base Ability load. It converts the stat name to a
 * StatusIndex, copies the value, skill number, sprite path and effect id, and then fixes the
 * weapon icon sprite and colour. Every key read here must be present, or the indexer throws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Res
{
    public class Weapon : Ability
    {
        public StatusIndex _statType;

        public int _statValue;

        public int _skill;

        public string _spPath;

        public string _effectId;

        public override void Load ( object obj )
        {
            base.Load( obj );

            loaderType  = LoaderType.kWeaponLoader;

            Dictionary<string, object> dict = (Dictionary<string, object>)obj;

            _statType           = CommonUtil.ConvertStatType( (string)dict["statType"] );
            _statValue          = (int)dict["statValue"];
            _skill              = (int)dict["skill"];
            _spPath             = (string)dict["spPath"];
            _effectId           = (string)dict["effectId"];

            _iconSpName         = "Icon_ability_weapon";
            _iconSpColor        = CommonUtil.ConvertHexToColor("FF0000");
        }
    }
}
