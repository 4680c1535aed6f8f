/*
 * Reads eleven ints under keys made from ConstHelper.kLvString followed by 0 through 10, so each
 * list position equals the key's numeric suffix. If any of the eleven keys is missing, Load
 * throws.
 */
using System.Collections.Generic;

namespace Res
{
    public class EnemyLvSlot : Data
    {
        public List<int> _spineSlotIdxByLv = new List<int>();

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;
            for (int idx = 0; idx < 11; ++idx)
            {
                string lvKey = ConstHelper.kLvString + idx;
                int lvValue = (int)jsonLoad[lvKey];

                _spineSlotIdxByLv.Add(lvValue);
            }
        }
    }
}
