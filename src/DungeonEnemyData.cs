/*
 * Serializable enemy line-ups for a chained dungeon, one placement per team, plus _makeStep, the
 * highest team index that CreateEnemyData regenerates.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DungeonEnemyData
{
    public int _makeStep;
    public List<PlacementData> _enemies;

    #region Reset
    public void Reset()
    {
        if (_enemies == null)
        {
            _enemies = new List<PlacementData>();
            for (int i = 0; i < ConstHelper.kThreeBattleMaxTeamCount; ++i)
            {
                _enemies.Add(new PlacementData());
            }
            // Only a missing list is built here; with _makeStep 2, CreateEnemyData then
            // regenerates teams 0, 1 and 2.
            _makeStep = 2;
        }
    }
    #endregion
}
