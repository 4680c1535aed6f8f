/*
 * Parses the removeSlots string into a list of strings with CommonUtil.ConvertStrToList after the
 * base load.
 */
using System.Collections.Generic;

namespace Res
{
    public class SpineSlot : Data
    {
        public List<string> _removeSlots;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            string removeSlotsStr = (string)jsonLoad["removeSlots"];
            _removeSlots = CommonUtil.ConvertStrToList<string>( removeSlotsStr );
        }
    }
}
