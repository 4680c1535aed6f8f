/*
 * Totals formation buff stats for four fixed stat types and shows the ones that are not zero.
 * Callers run ResetStat, then AccumStat once per source, then UpdateUi. Labels are filled in
 * _statTypes order and packed to the front, and the rest are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FormationBuffStatUi : MonoBehaviour
{
    public UILabel[]        _buffLbs        = null;

    StatusIndex[]           _statTypes      = new StatusIndex[] { StatusIndex.MagicDefense, StatusIndex.Defense, StatusIndex.Speed, StatusIndex.Attack };
    int[]                   _stats          = new int[ 4 ];

    public void ResetStat()
    {
        for( int i = 0; i < _stats.Length; ++i )
        {
            _stats[ i ]         = 0;
        }
    }

    public void AccumStat( List< StatusIndex > statType, List< int > stats )
    {
        for( int i = 0; i < statType.Count; ++i )
        {
            StatusIndex     statIdx = statType[ i ];
            // Maps the incoming stat to its slot in _statTypes, so each entry of statType is
            // expected to be one of those four types.
            int             idx     = Array.FindIndex( _statTypes, ( temp ) => { return ( statIdx == temp ); } );
                            _stats[ idx ]   += stats[ i ];
        }
    }

    public void UpdateUi( int charId )
    {
        int     idx     = 0;

        if( charId != ConstHelper.kInvalidValue )
        {
            for( int i = 0; i < _stats.Length; ++i )
            {
                int     stat    = _stats[ i ];
                if( stat == 0 )
                {
                    continue;
                }

                // Example: totals of {0, 5, 0, 3} put Defense in label 0 and Attack in label 1;
                // labels 2 onward are hidden by the loop below.
                NGUITools.SetActiveSelf( _buffLbs[ idx ].gameObject, true );

                _buffLbs[ idx ].text    = string.Format( "{0} {1}", CommonUtil.GetStatusAbbreviation( _statTypes[ i ] ), stat );
                ++idx;
            }
        }

        for( ; idx < _buffLbs.Length; ++idx )
        {
            NGUITools.SetActiveSelf( _buffLbs[ idx ].gameObject, false );
        }
    }
}
