/*
 * Stores one int for each of eight compass directions, read from keys north through southwest.
 * GetIndex turns a FormationDirectionType into the matching stored value. Load must run before
 * lookups return anything but the default zeros.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Res
{
    public class Neighbor : Data
    {
        public int _north;
        public int _south;
        public int _east;
        public int _west;
        public int _northeast;
        public int _northwest;
        public int _southeast;
        public int _southwest;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _north     = (int)jsonLoad["north"];
            _south     = (int)jsonLoad["south"];
            _east      = (int)jsonLoad["east"];
            _west      = (int)jsonLoad["west"];
            _northeast = (int)jsonLoad["northeast"];
            _northwest = (int)jsonLoad["northwest"];
            _southeast = (int)jsonLoad["southeast"];
            _southwest = (int)jsonLoad["southwest"];
        }

        /// <summary>
        /// Returns the stored int for the eight named directions, so NorthEast returns whatever the
        /// northeast key held. Any other enum value leaves the result at ConstHelper.kInvalidValue.
        /// </summary>
        public int GetIndex( FormationDirectionType type )
        {
            int index = ConstHelper.kInvalidValue;
            switch( type )
            {
                case FormationDirectionType.North:
                    index = _north;
                    break;

                case FormationDirectionType.South:
                    index = _south;
                    break;

                case FormationDirectionType.East:
                    index = _east;
                    break;

                case FormationDirectionType.West:
                    index = _west;
                    break;

                case FormationDirectionType.NorthEast:
                    index = _northeast;
                    break;

                case FormationDirectionType.NorthWest:
                    index = _northwest;
                    break;

                case FormationDirectionType.SouthEast:
                    index = _southeast;
                    break;

                case FormationDirectionType.SouthWest:
                    index = _southwest;
                    break;
            }

            return index;
        }
    }
}
