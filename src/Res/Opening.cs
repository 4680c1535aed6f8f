/*
 * Reads one step of an opening sequence: its view type, text position, image id, caption id, fade
 * time and the id of the next step. _nextOpeningId is what links one step to the following one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class Opening : Data
    {
        public string _captId;
        public string _textPos;
        public string _imgId;
        public string _nextOpeningId;

        public OpeningViewType _type;

        public float _fadeSec;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;
            _type = ConvertType((string)jsonLoad["openingType"]);

            _textPos = (string)jsonLoad["textPos"];
            _nextOpeningId = (string)jsonLoad["nextOpeningId"];
            _imgId = (string)jsonLoad["imgId"];
            _captId = (string)jsonLoad["captId"];
            // The value must be boxed as double. Unboxing any other numeric type throws before the
            // narrowing to float.
            _fadeSec = (float)((double)jsonLoad["fadeSec"]);
        }

        /// <summary>
        /// Static, so it can be called without an Opening instance. Unknown or null strings return
        /// kInvalidType.
        /// </summary>
        public static OpeningViewType ConvertType(string typeStr)
        {
            switch (typeStr)
            {
                case "img-fadein":
                    return OpeningViewType.kImgFadein;

                case "text-fadein":
                    return OpeningViewType.kTextFadein;

                case "text-fadeout":
                    return OpeningViewType.kTextFadeout;

                case "fadeout":
                    return OpeningViewType.kFadeOut;

                default:
                    break;
            }
            return OpeningViewType.kInvalidType;
        }
    }
}
