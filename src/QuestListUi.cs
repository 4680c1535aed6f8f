/*
 * Shows one quest row and keeps its progress current. SetInfo loads the quest resource, sets the
 * star, texts and repeat marker, then draws the progress. Update polls the quest count every frame
 * and redraws only when the count differs from _prevQuestCount. Claiming the reward after the
 * clear value is reached redraws this row for repeating quests, or asks the owning QuestUi to
 * refresh for other quests.
 */
using UnityEngine;

public class QuestListUi : MonoBehaviour
{
    public UILabel      _nameLb         = null;
    public UILabel      _descLb         = null;
    public UILabel      _countLb        = null;
    public UILabel      _rewardLb       = null;
    public UILabel      _repeatLb       = null;
    public UILabel      _rewardBtLb     = null;

    public UISlider     _progressBar    = null;

    public UIButton     _rewardBt       = null;

    public GameObject   _repeatUi       = null;
    public GameObject[] _stars          = null;

    QuestUi             _owner          = null;

    int                 _questId;
    int                 _rewardGem      = 0;
    /// <summary>
    /// Last count drawn; Update compares against it to avoid redrawing progress that has not
    /// changed.
    /// </summary>
    int                 _prevQuestCount = 0;

    Res.Quest           _resQuest       = null;

    void Start()
    {
        Refresh();
    }

    public void SetInfo( QuestUi owner, int questId )
    {
        _prevQuestCount                 = 0;
        _owner                          = owner;
        _questId                        = questId;

        _resQuest                       = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData( _questId );

        _rewardGem                      = _resQuest._rewardGem;

        for( int i = 0; i < _stars.Length; ++i )
        {
            // Only the star at index _star - 1 is shown; for example, a _star of 3 lights the
            // third. A value outside the array shows none.
            if( ( _resQuest._star - 1 ) == i )
            {
                NGUITools.SetActiveSelf( _stars[ i ], true );
            }
            else
            {
                NGUITools.SetActiveSelf( _stars[ i ], false );
            }
        }

        _nameLb.text                    = ResourceMgr.GetCapt( _resQuest._nameCaptId );
        _descLb.text                    = ResourceMgr.GetCapt( _resQuest._descCaptId );
        _rewardLb.text                  = _rewardGem.ToString();

        NGUITools.SetActiveSelf( _repeatUi, _resQuest._loop );

        _repeatLb.text                  = ResourceMgr.GetCapt( "quest_repeat" );
        _rewardBtLb.text                = ResourceMgr.GetCapt( "reward" );

        Refresh();
    }

    void Refresh()
    {
        // Progress is looked up by the quest's resource index.
        int     questCount              = DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.GetQuestCount( _resQuest._resIdx );

        UpdateProgressUi( questCount );
    }

    void UpdateProgressUi( int questCount )
    {
        bool    isComplete      = false;
        if( questCount >= _resQuest._clearValue )
        {
            isComplete          = true;
        }

        if( _rewardBt.isEnabled != isComplete )
        {
            _rewardBt.isEnabled = isComplete;
        }

        _prevQuestCount         = questCount;
        // Example: a clearValue of 10 and a count of 4 give 0.4 and 4/10. Counts above the clear
        // value are shown as they are, such as 12/10.
        _progressBar.value      = ( float )_prevQuestCount / ( float )_resQuest._clearValue;
        _countLb.text           = string.Format( "{0}/{1}", _prevQuestCount, _resQuest._clearValue );
    }

    void Update()
    {
        int     questCount      = DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.GetQuestCount( _resQuest._resIdx );
        if( _prevQuestCount != questCount )
        {
            UpdateProgressUi( questCount );
        }
    }

    public void OnClickRewardBt()
    {
        SoundMgr.PlayClickSound();

        if( DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.GetQuestCount( _questId ) < _resQuest._clearValue )
        {
            return;
        }

        DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.ProcReward( _questId );
        // Repeating quests stay in the list, so only this row is redrawn; other quests hand off to
        // the owner's Refresh.
        if( _resQuest._loop )
        {
            Refresh();
        }
        else
        {
            _owner.Refresh();
        }
    }

    void OnClick()
    {
        SoundMgr.PlayClickSound();

        // Clicking the row takes the same guarded reward path as the button.
        OnClickRewardBt();
    }
}
