/*
 * Table row types filled from parsed dictionaries. Each Load reads values by key and casts them
 * into typed fields. Data reads the shared index, and each subclass calls base.Load first.
 * Character also turns string fields into enums and lists and groups its ability values by the
 * category CommonUtil derives from each value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class Data
    {
        public int _resIdx;
        public string _id;

        public Data() { }

        public virtual void Load(object obj)
        {
            // The argument must be a Dictionary<string, object>; a missing key throws
            // KeyNotFoundException, and a boxed value of another type throws InvalidCastException.
            Dictionary<string, object> dic = (Dictionary<string, object>)obj;

            _resIdx = (int)(dic["index"]);
        }
    }

    public class Ability : Data
    {
        public int _category;
        public int _grade;
        public int _buyPrice;
        public StatusIndex _lvUpStatType;
        public float _lvUpStatRatio;
        public string _nameCaptId;
        public string _descCaptId;
        public string _iconSpName;
        public Color _iconSpColor;

        public LoaderType loaderType { get; set; }

        public Ability()
            : base()
        {

        }

        public override void Load(object obj)
        {
            base.Load(obj);

            Dictionary<string, object> dic = (Dictionary<string, object>)obj;

            _nameCaptId = (string)(dic["nameCaptId"]);
            // descCaptId and lvUpStatType are optional for abilities; when absent, those fields
            // keep their defaults.
            if (dic.ContainsKey("descCaptId") == true)
            {
                _descCaptId = (string)(dic["descCaptId"]);
            }
            _category = (int)(dic["category"]);
            _grade = (int)(dic["grade"]);
            _buyPrice = (int)(dic["buyPrice"]);
            // The value is unboxed as double first, because a boxed double cannot be unboxed
            // straight to float.
            _lvUpStatRatio = (float)((double)(dic["lvUpStatRatio"]));

            if (dic.ContainsKey("lvUpStatType") == true)
            {
                _lvUpStatType = CommonUtil.ConvertStatType((string)(dic["lvUpStatType"]));
            }
        }
    }

    public class Character : Data
    {
        public int _joinPrice;
        public int _lvUpPrice;
        public int _hp;
        public int _attack;
        public int _speed;
        public int _defense;
        public int _magicDefense;
        public int _spineSlotIdx;
        public ItemIndex _joinPriceType;
        public ItemIndex _lvUpPriceType;
        public ArmyType _armyType;
        public float _lvUpPriceRatio;
        public float _hpRatio;
        public float _attackRatio;
        public float _speedRatio;
        public float _defenseRatio;
        public float _magicDefenseRatio;
        public string _elementId;  // 속성
        public string _prefabPath;
        public string _iconSpName;
        public string _armySpName;
        public string _attackEffect;
        public string _nameCaptId;
        public string _descCaptId;
        public bool _myTeam; // 뽑을 수 있는 캐릭터인지
        public List<int> _abilityValues;
        public List<int> _costumeIds;
        /// <summary>
        /// These collections are created with the object and Load appends to them, so loading one
        /// instance twice would duplicate entries.
        /// </summary>
        public List<AbilityType> _abilityTypes = new List<AbilityType>();
        public Dictionary<AbilityType, List<int>> _sameAbilityTbl = new Dictionary<AbilityType, List<int>>();

        public Character()
            : base()
        {

        }

        public override void Load(object obj)
        {
            base.Load(obj);

            Dictionary<string, object> dic = (Dictionary<string, object>)obj;

            _myTeam = (bool)(dic["myTeam"]);
            _joinPrice = (int)(dic["joinPrice"]);
            _lvUpPrice = (int)(dic["lvUpPrice"]);
            _hp = (int)(dic["hp"]);
            _attack = (int)(dic["attack"]);
            _speed = (int)(dic["speed"]);
            _defense = (int)(dic["defense"]);
            _magicDefense = (int)(dic["magicDefense"]);
            _spineSlotIdx = (int)(dic["spineSlotIdx"]);

            _attackRatio = (float)((double)(dic["attackRatio"]));
            _hpRatio = (float)((double)(dic["hpRatio"]));
            _speedRatio = (float)((double)(dic["speedRatio"]));
            _defenseRatio = (float)((double)(dic["defenseRatio"]));
            _magicDefenseRatio = (float)((double)(dic["magicDefenseRatio"]));
            _lvUpPriceRatio = (float)((double)(dic["lvUpPriceRatio"]));

            _prefabPath = (string)(dic["prefabPath"]);
            _elementId = (string)(dic["elementId"]);
            _attackEffect = (string)(dic["attackEffect"]);
            _nameCaptId = (string)(dic["nameCaptId"]);
            _descCaptId = (string)(dic["descCaptId"]);
            _iconSpName = (string)(dic["iconSpName"]);
            _armySpName = (string)(dic["armySpName"]);

            _armyType = CommonUtil.ConvertArmyType((string)(dic["armyType"]));
            _joinPriceType = ConvertItemType((string)(dic["joinPriceType"]));
            _lvUpPriceType = ConvertItemType((string)(dic["lvUpPriceType"]));
            _costumeIds = CommonUtil.ConvertStrToList<int>((string)(dic["costumeIds"]));
            _abilityValues = CommonUtil.ConvertStrToList<int>((string)(dic["abilityValues"]));

            // Ability types and values are paired by position: abilityValues needs at least as
            // many entries as abilityTypes, or indexing throws ArgumentOutOfRangeException.
            List<string> abilityTypeStrs = CommonUtil.ConvertStrToList<string>((string)(dic["abilityTypes"]));

            for (int i = 0; i < abilityTypeStrs.Count; i++)
            {
                _abilityTypes.Add(ConvertAbilityType(abilityTypeStrs[i]));

                int resAbilityValue = _abilityValues[i];  
                // The grouping key comes from the value through CommonUtil.GetAbilityType, not
                // from the type string just parsed. For example, if the first and third values map
                // to the same category, that category's list holds both, in table order.
                AbilityType abilityClassificationType = CommonUtil.GetAbilityType(resAbilityValue);
                if(_sameAbilityTbl.ContainsKey(abilityClassificationType) == false)
                {
                    List<int> abilitys = new List<int>();
                    abilitys.Add(resAbilityValue);
                    _sameAbilityTbl.Add(abilityClassificationType, abilitys);
                }
                else
                {
                    List<int> abilitys = _sameAbilityTbl[abilityClassificationType];
                    abilitys.Add(resAbilityValue);
                    _sameAbilityTbl[abilityClassificationType] = abilitys;
                }
            }
        }

        private ItemIndex ConvertItemType(string itemTypeStr)
        {
            ItemIndex itemType = ItemIndex.None;
            // Matching is exact and case-sensitive; any other string, including null, gives
            // ItemIndex.None.
            switch (itemTypeStr)
            {
                case "Gem":
                    itemType = ItemIndex.Gem;
                    break;
                case "Gold":
                    itemType = ItemIndex.Gold;
                    break;
            }

            return itemType;
        }

        private AbilityType ConvertAbilityType(string abilityTypeStr)
        {
            // Strings not listed here, including different casing, give AbilityType.None.
            AbilityType abilityType = AbilityType.None;
            switch(abilityTypeStr)
            {
                case "weapon":
                    abilityType = AbilityType.Weapon;
                    break;
                case "turnActive":
                    abilityType = AbilityType.TunActive;
                    break;
                case "support":
                    abilityType = AbilityType.Support;
                    break;
            }

            return abilityType;
        }
    }
}
