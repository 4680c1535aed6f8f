/*
 * Numeric helpers: percentages, angle wrapping, a quadratic Bezier point, upgrade cost curves,
 * explore rewards, and short-form formatting of large counts. The formatters share
 * CalcMokAndRamain, which renders a whole part and two truncated decimal digits. AdjustLimitValue
 * caps values at ConstHelper.kLimitQuadrillion.
 */
using Res;
using System;
using UnityEngine;

public class MathFunc
{
    /// <summary>
    /// Gives the whole percent, truncated, so 1 of 3 gives 33. target must be nonzero, since the
    /// float division otherwise yields infinity or NaN.
    /// </summary>
    public static int GetPercent(int curr, int target)
    {
        float per = (float)curr / (float)target;
        int ret = (int)(per * 100);

        return ret;
    }

    /// <summary>
    /// Computed in float and truncated toward zero, so 250 at 15% gives 37.5, returned as 37. The
    /// long overload does the same in double.
    /// </summary>
    public static int GetValuePercent(int target, int percent)
    {
        float calc = (float)target * (float)percent / 100;

        return (int)calc;
    }

    public static long GetValuePercent(long target, int percent)
    {
        double calc = (double)target * (double)percent / 100;

        return (long)calc;
    }

    /// <summary>
    /// The result lies in [0, 360), so -30 becomes 330 and 725 becomes 5.
    /// </summary>
    public static float WrapAngle(float angle)
    {
        while (angle < 0)
            angle += 360;
        return Mathf.Repeat(angle, 360);
    }

    //quadratic bezier curve : Vector3 
    public static Vector3 Bezier3(Vector3 p1, Vector3 p2, Vector3 p3, float mu)
    {
        // mu 0 gives p1 and mu 1 gives p3. At 0.5 the point is 0.25 p1 + 0.5 p2 + 0.25 p3, so p2
        // pulls the curve without lying on it.
        float mum1, mum12;
        float mu2 = mu * mu;
        mum1 = 1 - mu;
        mum12 = mum1 * mum1;
        Vector3 p = new Vector3();

        p.x = p1.x * mum12 + 2 * p2.x * mum1 * mu + p3.x * mu2;
        p.y = p1.y * mum12 + 2 * p2.y * mum1 * mu + p3.y * mu2;
        p.z = p1.z * mum12 + 2 * p2.z * mum1 * mu + p3.z * mu2;
        return p;
    }

    /// <summary>
    /// Five level bands; only the first and last use lvUpPrice. With price 2: level 10 costs 2^10 /
    /// 2 = 512, level 12 costs 1024 * 2 = 2048, level 31 costs 2048 * 11 = 22528, level 41 costs
    /// 4096 * 11 = 45056, and level 51 costs (18 * 18)^2 = 104976. The power is cast to long before
    /// halving, so odd results round down.
    /// </summary>
    public static long CalcCharacterLvUp(int level, int lvUpPrice)
    {
        long lvUpGold = 0;

        if (level < 12)
        {
            lvUpGold = (long)Math.Pow(lvUpPrice, level) / 2;
        }
        else if (level < 31)
        {
            lvUpGold = 1024 * (level - 10);
        }
        else if (level < 41)
        {
            lvUpGold = 2048 * (level - 20);
        }
        else if (level < 51)
        {
            lvUpGold = 4096 * (level - 30);
        }
        else
        {
            lvUpGold = (long)Math.Pow((level - 33) * (level - 33), lvUpPrice);
        }

        return lvUpGold;
    }

    public static long CalcAbilityLvUp(int level)
    {
        long lvUpGold = 0;

        // Level squared, doubled above 40: level 40 costs 1600 and level 41 costs 3362.
        lvUpGold = (long)Math.Pow(level, 2);
        if (level > 40)
        {
            lvUpGold *= 2;
        }

        return lvUpGold;
    }

    public static long CalcCommanderTouchGoldLvUp(int level)
    {
        long nextAddGold = 0;

        nextAddGold = (long)Math.Pow(level, 2);
        
        return nextAddGold;
    }

    public static long CalcCommanderGoldLvUp(int level)
    {
        long lvUpGold = 0;

        lvUpGold = (long)Math.Pow(level * level, 2) * 10;
        
        return lvUpGold;
    }

    public static int CalcCommanderGemLvUp(int level)
    {
        int lvUpGem = 0;

        lvUpGem = level * 10 + 10;

        return lvUpGem;
    }

    public static int CalcExploreReward(ItemIndex itemIndex, int baseCount, int grade)
    {
        // Grade multiplies the base count before a flat relic addition, so base 2, grade 3 and
        // relic 1 give 7.
        int itemCount = baseCount * grade;

        if (itemIndex == ItemIndex.RedGrade || itemIndex == ItemIndex.BlueGrade || itemIndex == ItemIndex.GreenGrade)
        {
            itemCount += DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.GradeUpItemExplore);
        }
        else if (itemIndex == ItemIndex.AbilityUp)
        {
            itemCount += DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AbilityUpItemExplore);
        }

        return itemCount;
    }

    static string CalcMokAndRamain(long value, long maxValue)
    {
        // The remainder becomes two truncated decimal digits, with a leading zero when needed. So
        // 1050 / 1000 gives "1.05" and 1234 / 1000 gives "1.23". maxValue must be positive.
        long mok = value / maxValue;

        // Whole-number math, so a fraction such as 1140 / 1000 is not truncated one too low.
        long ramainValue = (value - mok * maxValue) * 100 / maxValue;

        string ramainStr = string.Empty;
        if (ramainValue >= 10)
        {
            ramainStr = ramainValue.ToString();
        }
        else
        {
            ramainStr = "0" + ramainValue;
        }

        string resultStr = string.Format("{0}.{1}", mok, ramainStr);

        return resultStr;
    }

    /// <summary>
    /// 2500 gives "2.50K" and 1500000 gives "1.50M". Values under 1000, negatives included, print
    /// unchanged, and T is the last suffix however large the value.
    /// </summary>
    public static string CalcNumber(long money)
    {
        if (money < ConstHelper.kThousand)
        {
            return money.ToString();
        }
        else
        {
            string resultStr = string.Empty;
            if (money < ConstHelper.kMillion)
            {
                resultStr = CalcMokAndRamain(money, ConstHelper.kThousand) + "K";
                return resultStr;
            }
            else if (money < ConstHelper.kBillion)
            {
                resultStr = CalcMokAndRamain(money, ConstHelper.kMillion) + "M";
                return resultStr;
            }
            else if (money < ConstHelper.kTrillion)
            {
                resultStr = CalcMokAndRamain(money, ConstHelper.kBillion) + "B";
            }
            else
            {
                resultStr = CalcMokAndRamain(money, ConstHelper.kTrillion) + "T";
            }

            return resultStr;
        }
    }

    /// <summary>
    /// Searches the Number table from its last id to its first and uses the first entry whose
    /// half-open [min, max) range holds the value. A positive quadrillionNum is matched on the
    /// quadrillion range. It is then either split by CalcMokAndRamain, or, with _lowNumDisp, shown
    /// whole with num / (_maxNum + 1) as its two decimals. Otherwise quadrillion entries are
    /// skipped and num is matched, and an entry starting at 0 prints it plainly. No match returns
    /// an empty string.
    /// </summary>
    public static string CalcNumberNew(long quadrillionNum, long num)
    {
        string resultStr = string.Empty;

        for (int i = DontDestroySingleton<ResourceMgr>.Instance.numberLoader._ids.Count - 1; i >= 0; --i)
        {
            string id = DontDestroySingleton<ResourceMgr>.Instance.numberLoader._ids[i];
            Res.Number number = DontDestroySingleton<ResourceMgr>.Instance.numberLoader.GetData(id);

            if (quadrillionNum > 0)
            {
                if (quadrillionNum < number._maxQuadrillionNum && quadrillionNum >= number._minQuadrillionNum)
                {
                    if (number._lowNumDisp == false)
                    {
                        resultStr = CalcMokAndRamain(quadrillionNum, number._minQuadrillionNum);
                        resultStr = string.Format(number._strFormat, resultStr);
                    }
                    else
                    {
                        double ramain = ((double)num / (double)(number._maxNum + 1));
                        int ramainValue = (int)(ramain * 100);

                        string ramainStr = string.Empty;
                        if (ramainValue >= 10)
                        {
                            ramainStr = ramainValue.ToString();
                        }
                        else
                        {
                            ramainStr = "0" + ramainValue;
                        }

                        resultStr = string.Format(number._strFormat, quadrillionNum, ramainStr);
                    }

                    break;
                }
            }
            else
            {
                if (number._maxQuadrillionNum > 0)
                {
                    continue;
                }

                if (num < number._maxNum && num >= number._minNum)
                {
                    if (number._minNum == 0)
                    {
                        resultStr = num.ToString();
                    }
                    else
                    {
                        resultStr = CalcMokAndRamain(num, number._minNum);
                        resultStr = string.Format(number._strFormat, resultStr);
                    }

                    break;
                }
            }
        }

        return resultStr;
    }

    public static long AdjustLimitValue(long value)
    {
        long adjValue = value;

        // Values above the cap and negative values both become kLimitQuadrillion, so -5 returns
        // 2000000000000000.
        if (adjValue > ConstHelper.kLimitQuadrillion || adjValue < 0)
        {
            adjValue = ConstHelper.kLimitQuadrillion;
        }

        return adjValue;
    }
}
