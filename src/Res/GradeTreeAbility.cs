/*
 * Parses the record's "tree" string into an int list with CommonUtil.ConvertStrToList after the
 * base class loads its part.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class GradeTreeAbility : Data
    {
        public List<int> _tree;
        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            string treeStr = (string)jsonLoad["tree"];
            _tree = CommonUtil.ConvertStrToList<int>(treeStr);
        }
    }
}
