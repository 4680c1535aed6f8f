/*
 * Reads only a caption id after the base load. A missing captId key throws.
 */
using System.Collections.Generic;

namespace Res
{
    public class Help : Data
    {
        public string _captId;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;
            _captId = (string)jsonLoad["captId"];
        }
    }
}
