/*
 * Defines two data types read from string-keyed records. One is a dungeon with its enemies and
 * rewards; the other is a continuation entry with front and back enemy lines and per-win emblem
 * rewards. Each Load calls the base Load and then reads keys by direct cast, so a missing key or a
 * mismatched boxed type throws. Every list field is parsed from a string by
 * CommonUtil.ConvertStrToList.
 */
using System.Collections.Generic;

namespace Res
{
    public class Dungeon : Data
    {
        public List<int> _enemies;
        public List<int> _rewardItemIndices;
        public List<int> _rewardItemCounts;
        public List<int> _rewardCostumeIds;

        public bool _isSpecial;

        public int _battleLv;
        public int _recommandLv;
        public int _dungeonGroupId;
        public int _rewardCostumePieceCount;


        public string _nameCaptId;
        public string _frameSpName;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _isSpecial = (bool)jsonLoad["isSpecial"];

            // recommandLv
            _recommandLv = (int)jsonLoad["recommandLv"];
            _battleLv = (int)jsonLoad["battleLv"];
            _dungeonGroupId = (int)jsonLoad["dungeonGroupId"];

            _nameCaptId = (string)jsonLoad["nameCaptId"];
            _frameSpName = (string)jsonLoad["frameSpName"];

            // enemies
            string str = (string)jsonLoad["enemies"];
            _enemies = CommonUtil.ConvertStrToList<int>(str);

            // reward
            str = (string)jsonLoad["rewardItemIndices"];
            _rewardItemIndices = CommonUtil.ConvertStrToList<int>(str);
            str = (string)jsonLoad["rewardItemCounts"];
            _rewardItemCounts = CommonUtil.ConvertStrToList<int>(str);
            str = (string)jsonLoad["rewardCostumeIds"];
            _rewardCostumeIds = CommonUtil.ConvertStrToList<int>(str);
            // Unlike the three reward lists above it, this is one count read as a plain int, not a
            // parsed list.
            _rewardCostumePieceCount = (int)jsonLoad["rewardCostumePieceCount"];
        }
    }

    public class DungeonContinue : Data
    {
        public List<int> _frontLineEnemies;
        public List<int> _backLineEnemies;
        public List<int> _rewardCostumeIds;
        public List<int> _rewardCostumePieceCounts;
        public List<int> _rewardEmblemCounts;

        /// <summary>
        /// Created empty with the object. Load fills it with exactly three lists in a fixed order:
        /// position 0 from "1WinRewardEmblems", 1 from "2WinRewardEmblems" and 2 from
        /// "3WinRewardEmblems". Calling Load again appends three more.
        /// </summary>
        public List<List<int>> _winRewardEmblems = new List<List<int>>();

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            string str = (string)jsonLoad["frontLineEnemies"];
            _frontLineEnemies = CommonUtil.ConvertStrToList<int>(str);

            str = (string)jsonLoad["backLineEnemies"];
            _backLineEnemies = CommonUtil.ConvertStrToList<int>(str);

            str = (string)jsonLoad["1WinRewardEmblems"];
            List<int> rewardEmblemIndies = CommonUtil.ConvertStrToList<int>(str);
            // Appending in this order is what ties each position in _winRewardEmblems to its key,
            // so reordering these three blocks changes which list each position holds.
            _winRewardEmblems.Add(rewardEmblemIndies);

            str = (string)jsonLoad["2WinRewardEmblems"];
            rewardEmblemIndies = CommonUtil.ConvertStrToList<int>(str);
            _winRewardEmblems.Add(rewardEmblemIndies);

            str = (string)jsonLoad["3WinRewardEmblems"];
            rewardEmblemIndies = CommonUtil.ConvertStrToList<int>(str);
            _winRewardEmblems.Add(rewardEmblemIndies);

            str = (string)jsonLoad["rewardEmblemCounts"];
            _rewardEmblemCounts = CommonUtil.ConvertStrToList<int>(str);
            str = (string)jsonLoad["rewardCostumeIds"];
            _rewardCostumeIds = CommonUtil.ConvertStrToList<int>(str);
            str = (string)jsonLoad["rewardCostumePieceCounts"];
            // Unlike Dungeon, which keeps a single piece count, this type keeps costume piece
            // counts as a list parsed like the other lists.
            _rewardCostumePieceCounts = CommonUtil.ConvertStrToList<int>(str);
        }
    }
}
