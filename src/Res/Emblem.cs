/*
 * Reads an emblem definition and answers stat lookups. Load fills the matching lists _statIndies
 * and _stats from two strings. GetStatus finds a stat's position in the first list and returns the
 * value at that position in the second. Buy item indices are converted from ints to ItemIndex as
 * they are appended.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class Emblem : Data
    {
        /// <summary>
        /// Both enum lists start empty, and Load appends to them, so each call adds one entry per
        /// parsed token.
        /// </summary>
        public List<ItemIndex> _buyItemIndies = new List<ItemIndex>();
        public List<StatusIndex> _statIndies = new List<StatusIndex>();

        public int _lv;
        public int _nextIdx;
        public int _priority;

        public List<int> _elementIndies;
        public List<int> _buyItemCounts;

        public List<int> _stats;

        public string _elementCaptId;
        public string _iconSpName;
        public string _frameSpName;

        public long _upgradeGold;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _elementCaptId = (string)jsonLoad["elementCaptId"];

            _iconSpName = (string)jsonLoad["iconSpName"];
            _frameSpName = (string)jsonLoad["frameSpName"];

            _priority = (int)jsonLoad["priority"];
            _lv = (int)jsonLoad["lv"];
            _nextIdx = (int)jsonLoad["nextIdx"];

            _upgradeGold = jsonLoad.GetJsonLong("upgradeGold");

            // elementIndies
            string str = (string)jsonLoad["elementIndies"];
            _elementIndies = CommonUtil.ConvertStrToList<int>(str);

            // buyItemCounts
            str = (string)jsonLoad["buyItemCounts"];
            _buyItemCounts = CommonUtil.ConvertStrToList<int>(str);

            // buyItemIndies
            str = (string)jsonLoad["buyItemIndies"];
            List<int> tempBuyItemIndies = CommonUtil.ConvertStrToList<int>(str);
            for (int idx = 0; idx < tempBuyItemIndies.Count; ++idx)
            {
                _buyItemIndies.Add((ItemIndex)tempBuyItemIndies[idx]);
            }

            // stats
            str = (string)jsonLoad["stats"];
            _stats = CommonUtil.ConvertStrToList<int>(str);

            // statIndies
            str = (string)jsonLoad["statIndies"];
            List<int> tempStatIndies = CommonUtil.ConvertStrToList<int>(str);
            for (int idx = 0; idx < tempStatIndies.Count; ++idx)
            {
                _statIndies.Add((StatusIndex)tempStatIndies[idx]);
            }
        }

        /// <summary>
        /// Uses the first match in _statIndies, so later duplicates are ignored. If _statIndies
        /// holds [a, b] and _stats holds [5, 40], asking for b finds index 1 and returns 40. A stat
        /// not in the list returns 0. _stats must be at least as long as _statIndies for any found
        /// index.
        /// </summary>
        public int GetStatus( StatusIndex statIdx )
        {
            int idx = _statIndies.FindIndex( temp => 
            {
                return temp == statIdx;
            });

            if( idx >= 0 )
            {
                return _stats[idx];
            }
            return 0;
        }
    }
}
