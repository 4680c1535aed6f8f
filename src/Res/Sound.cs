/*
 * Reads a sound entry: an asset path, a type mapped from "bgm", "effect" or "ui" to SoundType, and
 * a volume.
 */
using System.Collections.Generic;

namespace Res
{
    public class Sound : Data
    {
        public float _volume;

        public SoundType _type;

        public string _path;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _path = (string)jsonLoad["path"];
            _type = ConvertSoundType((string)jsonLoad["type"]);
            // The volume must arrive boxed as double. It is unboxed as double and then narrowed to
            // float.
            _volume = (float)((double)jsonLoad["volume"]);
        }
        /// <summary>
        /// Unmatched or null strings fall through to None.
        /// </summary>
        private SoundType ConvertSoundType(string typeStr)
        {
            SoundType type = SoundType.None;
            switch (typeStr)
            {
                case "bgm":
                    type = SoundType.Bgm;
                    break;

                case "effect":
                    type = SoundType.Effect;
                    break;

                case "ui":
                    type = SoundType.Ui;
                    break;

                default:
                    break;
            }

            return type;
        }
    }
}
