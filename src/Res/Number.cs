/*
 * Reads number display settings. Four longs (minimum and maximum values, each with a
 * quadrillion-named partner) are read through GetJsonLong, followed by a format string and a
 * low-number display flag. The dictionary type is written out in full because this file has no
 * using directives.
 */
namespace Res
{
    public class Number : Data
    {
        public bool _lowNumDisp;

        public long _minQuadrillionNum;
        public long _minNum;

        public long _maxQuadrillionNum;
        public long _maxNum;

        public string _strFormat;

        public override void Load(object obj)
        {
            base.Load(obj);
            System.Collections.Generic.Dictionary<string, object> jsonLoad = (System.Collections.Generic.Dictionary<string, object>)obj;

            _minQuadrillionNum = jsonLoad.GetJsonLong("minQuadrillionNum");
            _minNum = jsonLoad.GetJsonLong("minNum");

            _maxQuadrillionNum = jsonLoad.GetJsonLong("maxQuadrillionNum");
            _maxNum = jsonLoad.GetJsonLong("maxNum");

            _strFormat = (string)jsonLoad["strFormat"];
            _lowNumDisp = (bool)jsonLoad["lowNumDisp"];
        }
    }
}
