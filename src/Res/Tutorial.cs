/*
 * Reads one tutorial record. It unboxes two integer indices directly to int, copies the
 * "nextTutorialId" string, and splits the caption id list out of a single string with
 * CommonUtil.ConvertStrToList.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Res
{
    public class Tutorial : Data
    {
        public int _tutorialUiIndex;

        public int _tutorialPageIndex;

        public string _nextTutorialId;

        public List<string> _captIds;

        public override void Load ( object obj )
        {
            base.Load( obj );

            Dictionary<string, object> dict = (Dictionary<string, object>)obj;

            _tutorialUiIndex    = (int)dict["tutorialUiIndex"];
            _tutorialPageIndex  = (int)dict["tutorialPageIndex"];
            _nextTutorialId     = (string)dict["nextTutorialId"];
            _captIds            = CommonUtil.ConvertStrToList<string>( (string)dict["captIds"] );
        }
    }
}
