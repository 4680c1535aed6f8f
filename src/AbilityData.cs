/*
 * Serializable record of one learned ability; its real ability id is the entry at _treeIdx in the
 * ability's grade tree resource.
 */
using UnityEngine;

[System.Serializable]
public class AbilityData {
    public int _abilityId;
    public int _level;
    public int _treeIdx;

    public AbilityData() {
    }

    public virtual int GetRealAbilityId() {
        Res.GradeTreeAbility resData = ResourceMgr.Instance.gradeTreeAbilityLoader.GetData( _abilityId );
        int realAbilityId = resData._tree[_treeIdx];

        return realAbilityId;
    }
}
