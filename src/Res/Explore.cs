/*
 * Reads an explore entry: name caption id, icon sprite name, clear time, reward count, level and
 * reward item. Base Load runs first, and each key is read by direct cast, so a missing key throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class Explore : Data
    {
        public ItemIndex _rewardItemIndex;

        public int _clearTime;
        public int _rewardCount;
        public int _lv;

        public string _nameCaptId;
        public string _iconSpName;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _nameCaptId = (string)jsonLoad["nameCaptId"];

            _iconSpName = (string)jsonLoad["iconSpName"];

            _clearTime = (int)jsonLoad["clearTime"];
            _rewardCount = (int)jsonLoad["rewardCount"];
            _lv = (int)jsonLoad["lv"];

            _rewardItemIndex = (ItemIndex)jsonLoad["rewardItemIndex"];
        }
    }
}
