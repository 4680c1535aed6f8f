/*
 * Reads a rotation flag and an int list parsed from the enemies string, after the base class loads
 * its part.
 */
using System.Collections.Generic;

namespace Res
{
    public class Stage : Data
    {
        public List<int> _enemies;

        public bool _rotation;

        public override void Load(object obj)
        {
            base.Load(obj);

            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _rotation = (bool)jsonLoad["rotation"];

            // enemies
            string str = (string)jsonLoad["enemies"];
            _enemies = CommonUtil.ConvertStrToList<int>(str);
        }
    }
}
