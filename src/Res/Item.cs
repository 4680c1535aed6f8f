/*
 * Reads only an icon sprite name after the base load. The iconSpName key must be present.
 */
using System.Collections.Generic;


namespace Res
{
    public class Item : Data
    {
        public string _iconSpName;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;
            _iconSpName = (string)jsonLoad["iconSpName"];
        }
    }
}
