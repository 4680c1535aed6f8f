/*
 * Reads typed values from dictionaries of boxed objects, turns millisecond Unix timestamps into
 * local time, finds transforms by name, round-trips Vector3 through comma text, and cuts UTF-8
 * byte ranges out of strings without splitting characters. The dictionary getters check the key
 * and unbox the value. When that cast fails they log it and fall back to zero or an empty string.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ExtensionMethos
{
    /// <summary>
    /// json에 실수형이 정수형으로 들어올 때 Cast 에러를 방지하기 위해
    /// double을 float로 바꿔주는 extension method
    /// </summary>
    /// <returns>The json float.</returns>
    /// <param name="dict">Dict.</param>
    /// <param name="key">Key.</param>
    /// <typeparam name="TKey">The 1st type parameter.</typeparam>
    /// <typeparam name="TValue">The 2nd type parameter.</typeparam>
    public static float GetJsonFloat<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
    {
        bool has = dict.ContainsKey(key);
        if (has)
        {
            try
            {
                object value = dict[key];
                // A boxed int or long cannot be unboxed as double, so whole numbers are widened
                // through long to float, and a stored 3 returns 3f; other types, a boxed float
                // included, throw and end as 0.
                if (value is int || value is long)
                    return System.Convert.ToInt64(value);
                return (float)(double)value;
            }
            catch (System.InvalidCastException)
            {
                Debug.Log("!! Invalid Cast value:" + dict[key] + " type:" + dict[key].GetType());
            }
        }
        return 0.0f;
    }

    public static int GetJsonInt<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
    {
        bool has = dict.ContainsKey(key);
        if (has)
        {
            try
            {
                // Unboxing needs the exact type, so a stored long or double throws and returns 0
                // even when its value would fit an int.
                return (int)(object)dict[key];
            }
            catch (System.InvalidCastException)
            {
                Debug.Log("!! Invalid Cast value:" + dict[key] + " type:" + dict[key].GetType());
            }
        }
        return 0;
    }

    public static long GetJsonLong<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
    {
        bool has = dict.ContainsKey(key);
        if (has)
        {
            try
            {
                object result = dict[key];
                // A boxed int must be unboxed as int and then widened; unboxing it straight to
                // long would throw.
                if (result.GetType() == typeof(int))
                    return (int)(object)dict[key];
                else
                    return (long)(object)dict[key];
            }
            catch (System.InvalidCastException)
            {
                Debug.Log("!! Invalid Cast value:" + dict[key] + " type:" + dict[key].GetType());
            }
        }
        return 0;
    }

    public static string GetJsonString<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
    {
        bool has = dict.ContainsKey(key);
        if (has)
        {
            try
            {
                // Non-string values are not converted with ToString; a stored number logs and
                // yields an empty string.
                return (string)(object)dict[key];
            }
            catch (System.InvalidCastException)
            {
                Debug.Log("!! Invalid Cast value:" + dict[key] + " type:" + dict[key].GetType());
            }
        }
        return string.Empty;
    }

    public static System.DateTime ConvertDateTime(this long number)
    {
        // Reads the number as milliseconds after the Unix epoch in UTC, then shifts it to the
        // device's local time zone.
        System.DateTime dt
            = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)
                .AddMilliseconds(number).ToLocalTime();

        return dt;
    }

    /// <summary>
    /// Searches depth-first in child order, checking each child's name before its subtree, so a
    /// match under an earlier sibling wins over a later sibling; returns null when nothing matches.
    /// </summary>
    public static Transform FindChildRecursive(this Transform srcTrans, string findChildName)
    {
        int childrenCount = srcTrans.childCount;
        for (int idx = 0; idx < childrenCount; ++idx)
        {
            Transform childTrans = srcTrans.GetChild(idx);
            if (childTrans.name == findChildName)
                return childTrans;
            else if (childTrans.childCount > 0)
            {
                Transform foundTransInChild = childTrans.FindChildRecursive(findChildName);
                if (foundTransInChild != null)
                    return foundTransInChild;
            }
        }
        return null;
    }

    public static string ToCommaString(this Vector3 vec)
    {
        // Invariant culture keeps the decimal separator a dot, so commas only separate components
        // and ToVector3 can split the text back.
        System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
        return vec.x.ToString(invariant) + "," + vec.y.ToString(invariant) + "," + vec.z.ToString(invariant);
    }

    public static Vector3 ToVector3(this string str)
    {
        // Needs at least three comma-separated numbers; fewer throw IndexOutOfRangeException and
        // bad text throws FormatException, neither caught here.
        string[] strVec = str.Split(',');
        System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
        return new Vector3(
            float.Parse(strVec[0], invariant),
            float.Parse(strVec[1], invariant),
            float.Parse(strVec[2], invariant));
    }

    /// <summary>
    /// startIdx and length count UTF-8 bytes, not characters, and the result holds only whole
    /// characters; null, empty text or any exception gives an empty string.
    /// </summary>
    public static string SubStringCustom(this string srcText, int startIdx, int length)
    {
        try
        {
            if (srcText == null || srcText == string.Empty)
                return string.Empty;

            System.Text.Encoding utf8 = System.Text.Encoding.GetEncoding("utf-8");

            byte[] srcTextBytes = utf8.GetBytes(srcText);
            int maxLength = srcTextBytes.Length;

            //유효 자릿수 체크, 조정(외부에서 대충 받아서 넣어도 작동하게) 
            if (startIdx < 0)
                startIdx = 0;
            else if (startIdx > maxLength)
                startIdx = maxLength;

            //동일하게 범위 벗어날 경우 땜빵. Out of Range 익셉션 체크할거라면 latter 보다 앞단에서 예외처리 할 것. 
            if (length < 0)
                length = 0;
            else if (length > maxLength - startIdx)
                length = maxLength - startIdx;

            if (startIdx < maxLength)
            {
                int realStartIdx = 0;
                int dummyLength = 0; //범위벗어나는거 방지용 

                if (startIdx >= 1)
                {
                    // Moves realStartIdx from one character start to the next until it reaches
                    // startIdx; a start inside a character moves on to the next one and the
                    // skipped bytes come off length. For "가나다" (9 bytes), startIdx 3 lands exactly
                    // on 나.
                    while (true)
                    {
                        realStartIdx += 1;
                        // UTF-8 continuation bytes (10xxxxxx) belong to the character before
                        // them; a Korean character takes three bytes.
                        while (realStartIdx < maxLength && (srcTextBytes[realStartIdx] & 0xC0) == 0x80)
                            realStartIdx += 1;

                        if (realStartIdx >= startIdx)
                        {
                            if (realStartIdx > startIdx)
                                length -= realStartIdx - startIdx;

                            break;
                        }
                    }
                }

                // An end that falls inside a character leaves that character out.
                int byteCount = length;
                // For "가나다" with startIdx 0 and length 4, byte 4 is a continuation byte, so
                // byteCount drops to 3 and only 가 is returned.
                while (byteCount > 0 && realStartIdx + byteCount < maxLength && (srcTextBytes[realStartIdx + byteCount] & 0xC0) == 0x80)
                    --byteCount;

                dummyLength = byteCount;

                // Zero or less means no whole character fits: startIdx 4 with length 3 skips to
                // byte 6, leaves length 1, and trimming takes it to 0.
                if (dummyLength >= 1)
                    return utf8.GetString(srcTextBytes, realStartIdx, dummyLength);
            }
        }

        catch (System.Exception e)
        {
            Debug.Log("Exception:" + e.ToString());
        }

        return string.Empty;
    }
}
