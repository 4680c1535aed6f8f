/*
 * Loads quests as Res.Quest records, keeps every quest id in _questIds and groups resource indices
 * by clear type in _typeQuestTbl. _questIds stays in table enumeration order until Empty runs,
 * which sorts it by ascending _priority.
 */
using System.Collections.Generic;

using UnityEngine;

public class QuestLoader : ResKeyIdxLoader
{
    public List<string> _questIds = new List<string>();

    public Dictionary<QuestClearType, List<int>> _typeQuestTbl = new Dictionary<QuestClearType, List<int>>();

	public QuestLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "quest" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _questIds.Add( kvp.Key );

            Res.Quest q = GetData( kvp.Key );
            // The first quest of a clear type creates that type's list, and later quests append to
            // it, so each list holds indices in enumeration order.
            if ( _typeQuestTbl.ContainsKey(q._clearType) == false ) {
                List<int> tmp = new List<int>();
                tmp.Add( q._resIdx );
                _typeQuestTbl.Add( q._clearType, tmp );
            }
            else {
                List<int> tmp = _typeQuestTbl[q._clearType];
                tmp.Add( q._resIdx );
                _typeQuestTbl[q._clearType] = tmp;
            }
        }
   	}

    public override void Empty()
    {
        base.Empty();
        _questIds.Sort( SortByPriority );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Quest();
    }

    public Res.Quest GetData(string id)
    {
        Res.Quest data = GetResData( id ) as Res.Quest;
        return data;
    }

    public Res.Quest GetData(int resIdx)
    {
        Res.Quest data = GetResData( resIdx ) as Res.Quest;
        return data;
    }

    /// <summary>
    /// Reads both quests through ResourceMgr.Instance.questLoader rather than this instance, so
    /// that loader must already hold these ids. For example, priorities 5 and 2 return 1, which
    /// moves the second id ahead.
    /// </summary>
    private static int SortByPriority(string a, string b)
    {
        Res.Quest qa = ResourceMgr.Instance.questLoader.GetData( a );
        Res.Quest qb = ResourceMgr.Instance.questLoader.GetData( b );

        if (qa._priority < qb._priority) {
            return -1;
        } else if ( qa._priority > qb._priority ) {
            return 1;
        }
        return 0;
    }
};
