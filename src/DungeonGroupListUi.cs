/*
 * Shows one dungeon group row: its reward icons, whether it is unlocked, and whether it can be
 * entered or how long remains until it can. Update reruns the time check each frame. The buttons
 * open the group's story or help popup and, when entry is allowed, the dungeon list popup.
 */
using UnityEngine;

public class DungeonGroupListUi : MonoBehaviour
{
    public GameObject _lockSp;
    public UILabel _nameLb;
    public UILabel _rewardTitleLb;
    public UILabel _timeTitleLb;
    public UILabel _timeLb;
    public UILabel _goBtLb;

    public UISprite _iconSp;
    public UISprite _frameSp;
    public UISprite[] _rewardItemSpNames;

    public UIButton _goBt;
    public UIButton _storyBt;

    private int _dungeonGroupId;
    /// <summary>
    /// The last elapsed-second value read, so the countdown text is rebuilt only when the second
    /// changes.
    /// </summary>
    private int _prevSec;
    private Res.DungeonGroup _resData;

    // Use this for initialization
    void Start()
    {
        Refresh();
    }

    public void SetInfo(DungeonUi owner, Res.DungeonGroup resData)
    {
        _prevSec = 0;
        _resData = resData;
        _dungeonGroupId = _resData._resIdx;
        // Reward icons fill in order: items for normal groups or emblems for special ones, then
        // costume pieces, and then the remaining sprites are hidden. The first loop needs no more
        // entries than there are sprites. Extra costumes are skipped but still advance i. For
        // example, 3 sprites with 1 item and 1 costume show the item, then the costume, and hide
        // the third sprite.
        int i = 0;
        if (!_resData._isSpecial)
        {
            for (; i < _resData._rewardItemIndices.Count; ++i)
            {
                NGUITools.SetActiveSelf(_rewardItemSpNames[i].gameObject, true);
                Res.Item resItem = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData(_resData._rewardItemIndices[i]);
                _rewardItemSpNames[i].spriteName = resItem._iconSpName;
            }
        }
        else
        {
            for (; i < _resData._rewardEmblemIndices.Count; ++i)
            {
                NGUITools.SetActiveSelf(_rewardItemSpNames[i].gameObject, true);
                Res.Emblem resEmblem = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_resData._rewardEmblemIndices[i]);
                _rewardItemSpNames[i].spriteName = resEmblem._iconSpName;
            }
        }
        
        for (int j = 0; j < _resData._rewardCostumeIndices.Count; ++j)
        {
            if (_rewardItemSpNames.Length > i) 
            {
                NGUITools.SetActiveSelf(_rewardItemSpNames[i].gameObject, true);
                Res.Costume resCostume = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(_resData._rewardCostumeIndices[j]);
                _rewardItemSpNames[i].spriteName = resCostume._pieceSpName;
            }
            i++;
        }

        for (; i < _rewardItemSpNames.Length; ++i)
        {
            NGUITools.SetActiveSelf(_rewardItemSpNames[i].gameObject, false);
        }

        _nameLb.text = ResourceMgr.GetCapt(_resData._nameCaptId);
        _rewardTitleLb.text = ResourceMgr.GetCapt("dg_reward_item");
        _goBtLb.text = ResourceMgr.GetCapt("enter");
        _iconSp.spriteName = _resData._iconSpName;
        _frameSp.spriteName = _resData._frameSpName;
        // A locked group shows the lock sprite and disables both buttons.
        bool unlocked = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.stageData.UnlockDungeon(_dungeonGroupId);
        NGUITools.SetActiveSelf(_lockSp, !unlocked);
        _goBt.isEnabled = unlocked;
        _storyBt.isEnabled = unlocked;
        Refresh();
    }
    private void Refresh() {
        UpdateTimeUi();
    }

    private void UpdateTimeUi()
    {
        bool canEnter = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.CanEnterDungeon(_resData._resIdx);
        if (canEnter)
        {
            _timeTitleLb.text = ResourceMgr.GetCapt("dg_enter");
            NGUITools.SetActiveSelf(_timeLb.gameObject, false);
        }
        else
        {
            _timeTitleLb.text = ResourceMgr.GetCapt("dg_waiting_time");
            NGUITools.SetActiveSelf(_timeLb.gameObject, true);
            int sec = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.GetDurationSec(_resData._resIdx);
            if (_prevSec != sec)
            {
                _prevSec = sec;
                // The remaining wait is the group's duration minus the elapsed seconds, split into
                // hours, minutes and seconds without zero padding; 3725 seconds shows as 1:2:5.
                int reqDurationSec = _resData._durationSec - sec;
                int hour = reqDurationSec / 3600;
                reqDurationSec -= hour * 3600;
                int min = reqDurationSec / 60;
                int second = reqDurationSec % 60;
                _timeLb.text = string.Format("{0}:{1}:{2}", hour, min, second);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTimeUi();
    }

    public void OnClickStoryBt()
    {
        SoundMgr.PlayClickSound();
        // Normal groups open a story popup and special groups a help popup, both from the same
        // description caption.
        if (!_resData._isSpecial)
        {
            CaptIdPopupData popupData = new CaptIdPopupData(_resData._descCaptId);
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.StoryPopup, PopupBtType.kOk, popupData, null);
        }
        else 
        {
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.HelpPopup, PopupBtType.kOk, new HelpPopupData(_resData._descCaptId), null);
        }
    }

    public void OnClickRewardBt()
    {
        SoundMgr.PlayClickSound();
        // Only an enterable group opens the dungeon list popup; otherwise a message explains the
        // wait.
        bool canEnter = DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.CanEnterDungeon(_resData._resIdx);
        if (!canEnter)
        {
            DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "can_not_enter_dungeon_wait_time", null);
        }
        else
        {
            DungeonListPopupData popupData = new DungeonListPopupData(_dungeonGroupId);
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.DungeonListPopup, PopupBtType.kOk, popupData, (result, closeData) =>
            {
            });
        }
    }
}
