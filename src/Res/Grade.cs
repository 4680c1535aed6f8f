/*
 * Reads a grade row after the base class loads its part. Four ints, two sprite names and an active
 * flag are read by direct unboxing casts. Each key must exist and hold the expected boxed type, or
 * Load throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class Grade : Data
    {
        public bool _active;

        public int _stat;
        public int _buyPrice;
        public int _reqItem;
        public int _reqLv;

        public string _frameSpName;
        public string _starSpName;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _stat     = (int)jsonLoad["stat"];
            _buyPrice = (int)jsonLoad["buyPrice"];
            _reqItem  = (int)jsonLoad["reqItem"];
            _reqLv    = (int)jsonLoad["reqLv"];

            _frameSpName = (string)jsonLoad["frameSpName"];
            _starSpName = (string)jsonLoad["starSpName"];

            _active = (bool)jsonLoad["active"];
        }
    }
}
