/*
 * Builds a costume definition from a string-keyed record and derives its total piece count. Scalar
 * values are read by direct unboxing casts, and lvUpPieceCnt is read through the GetJsonLong
 * extension. The two list fields are parsed from strings by CommonUtil.ConvertStrToList.
 */
using System.Collections.Generic;

namespace Res
{
    public class Costume : Data
    {
        public List<int> _buyItemCounts;

        /// <summary>
        /// Created with the object and filled by Load through appending, with each parsed int
        /// converted to ItemIndex in order, so each Load call adds one entry per parsed value.
        /// </summary>
        public List<ItemIndex> _buyItemTypes = new List<ItemIndex>();

        public StatusIndex _statIndex;

        public long _lvUpPieceCnt;

        public int _charId;
        public int _statPercentValue;
        public int _pieceCountIdx;
        public int _addLvUpValue;
        public int _maxLv;

        public string _iconSpName;
        public string _pieceSpName;
        public string _nameCaptId;
        public string _descCaptId;
        public string _pfPath;
        public string _couponCode;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _statIndex = (StatusIndex)(int)jsonLoad["statIndex"];
            _statPercentValue = (int)jsonLoad["statPercentValue"];

            // charId
            _charId = (int)jsonLoad["charId"];
            _pieceCountIdx = (int)jsonLoad["pieceCountIdx"];

            _lvUpPieceCnt = jsonLoad.GetJsonLong("lvUpPieceCnt");

            _addLvUpValue = (int)jsonLoad["addLvUpValue"];
            _maxLv = (int)jsonLoad["maxLv"];

            _nameCaptId = (string)jsonLoad["nameCaptId"];
            _descCaptId = (string)jsonLoad["descCaptId"];
            _iconSpName = (string)jsonLoad["iconSpName"];
            _pieceSpName = (string)jsonLoad["pieceSpName"];
            _pfPath = (string)jsonLoad["pfPath"];

            // couponCode
            _couponCode = (string)jsonLoad["couponCode"];

            // buyItemCounts
            string str = (string)jsonLoad["buyItemCounts"];
            _buyItemCounts = CommonUtil.ConvertStrToList<int>(str);

            // buyItemTypes
            str = (string)jsonLoad["buyItemTypes"];
            List<int> intItemTypes = CommonUtil.ConvertStrToList<int>(str);
            for (int idx = 0; idx < intItemTypes.Count; ++idx)
            {
                _buyItemTypes.Add((ItemIndex)intItemTypes[idx]);
            }
        }

        /// <summary>
        /// Adds the buy count at position _pieceCountIdx to the per-level piece count times _maxLv.
        /// For counts [10, 20, 30], _pieceCountIdx 1, _lvUpPieceCnt 5 and _maxLv 10, the result is
        /// 20 + 5 * 10 = 70. Load must run first, and _pieceCountIdx must fall inside
        /// _buyItemCounts or the list indexer throws.
        /// </summary>
        public int PieceCount
        {
            get
            {
                return _buyItemCounts[_pieceCountIdx] + ((int)_lvUpPieceCnt * _maxLv);
            }
        }
    }
}
