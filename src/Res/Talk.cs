/*
 * Holds one talk record. After the base load it copies five required string fields from the JSON
 * dictionary: two caption ids, the talker sprite name and position, and the id held under
 * "nextTalkId".
 */
using UnityEngine;
using System.Collections.Generic;

namespace Res
{
	public class Talk : Data
	{
        public string _talkerCaptId;

        public string _talkCaptId;

        public string _talkerSpName;

        public string _talkerSpPos;

        public string _nextTalkId;

        public override void Load ( object obj )
        {
            base.Load( obj );

            Dictionary<string, object> dict = (Dictionary<string, object>)obj;

            _talkerCaptId = (string)dict["talkerCaptId"];
            _talkCaptId = (string)dict["talkCaptId"];
            _talkerSpName = (string)dict["talkerSpName"];
            _talkerSpPos = (string)dict["talkerSpPos"];
            _nextTalkId = (string)dict["nextTalkId"];
        }
    }
}
