/*
 * Reads a prefab path and a name after the base class loads its part. If either key is missing,
 * Load throws.
 */
using System.Collections.Generic;

namespace Res
{
    public class Effect : Data
    {
        public string _pfPath;
        public string _name;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;
            _pfPath = (string)jsonLoad["pfPath"];
            _name = (string)jsonLoad["name"];
        }
    }
}
