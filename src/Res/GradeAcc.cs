/*
 * Collects the values stored under keys built from ConstHelper.kGradeString plus 1, 2, 3 and so
 * on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Res
{
    public class GradeAcc : Data
    {
        public List<int> _spineSlotIdxByGrade = new  List<int>();

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;
            // Suffixes run from 1 up to the record's total key count, and absent keys are skipped,
            // so a gap shifts later values down. For example, a five-key record with keys for
            // suffixes 1, 2 and 4 yields three values, and the suffix-4 value sits at position 2.
            for (int idx = 0; idx < jsonLoad.Count; ++idx)
            {
                int gradeKey = idx + 1;
                string gradeString = string.Format("{0}{1}", ConstHelper.kGradeString, gradeKey);

                if (jsonLoad.ContainsKey(gradeString))
                {
                    int gradeValue = (int)jsonLoad[gradeString];

                    _spineSlotIdxByGrade.Add(gradeValue);
                }
            }
        }
    }
}
