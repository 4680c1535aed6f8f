/*
 * Reads a dungeon group record: a special flag, member dungeon ids, duration and unlock values,
 * caption ids, sprite names and three reward lists. Base Load runs first. Every value is then
 * taken by direct cast from its key, so any absent key throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Res
{
    public class DungeonGroup : Data
    {
        public List<int> _dungeons;
        public List<int> _rewardItemIndices;
        public List<int> _rewardCostumeIndices;
        public List<int> _rewardEmblemIndices;

        public bool _isSpecial;

        public int _durationSec;
        public int _unlock;

        public string _iconSpName;
        public string _frameSpName;
        public string _nameCaptId;
        public string _descCaptId;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _isSpecial = (bool)jsonLoad["isSpecial"];

            // dungeon
            string str = (string)jsonLoad["dungeons"];
            // The ids are kept as plain ints. Nothing here looks them up against Dungeon entries.
            _dungeons = CommonUtil.ConvertStrToList<int>(str);

            _durationSec = (int)jsonLoad["durationSec"];
            _unlock = (int)jsonLoad["unlock"];

            _iconSpName = (string)jsonLoad["iconSpName"];
            _frameSpName = (string)jsonLoad["frameSpName"];
            _nameCaptId = (string)jsonLoad["nameCaptId"];
            _descCaptId = (string)jsonLoad["descCaptId"];

            // reward
            str = (string)jsonLoad["rewardItemIndices"];
            _rewardItemIndices = CommonUtil.ConvertStrToList<int>(str);
            str = (string)jsonLoad["rewardCostumeIndices"];
            _rewardCostumeIndices = CommonUtil.ConvertStrToList<int>(str);
            str = (string)jsonLoad["rewardEmblemIndices"];
            _rewardEmblemIndices = CommonUtil.ConvertStrToList<int>(str);
        }
    }
}
