/*
 * Reads two int lists, reward item indices and reward item counts, each parsed from its own string
 * by CommonUtil.ConvertStrToList. Load does not check that the two lists have the same length.
 */
using System.Collections.Generic;

namespace Res
{
    public class StageReward : Data
    {
        public List<int> _rewardItemIndices;
        public List<int> _rewardItemCounts;
        public override void Load(object obj)
        {
            base.Load(obj);

            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            // reward
            string str = (string)jsonLoad["rewardItemIndices"];
            _rewardItemIndices = CommonUtil.ConvertStrToList<int>(str);
            str = (string)jsonLoad["rewardItemCounts"];
            _rewardItemCounts = CommonUtil.ConvertStrToList<int>(str);
        }
    }
}
