/*
 * Shows the quest list in a wrapped scroll view. Refresh filters quest ids from the resource
 * loader against the player's quest records, then hooks OnInitializeItem into the wrap content,
 * which binds each visible row by index. The reward button collects every earned reward for active
 * quests and then refreshes the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestUi : MainPanelUi
{
    public UILabel _receiveAllBtLb;
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;

    private int _listCount;
    /// <summary>
    /// Filtered quest ids in loader order, rebuilt on every Refresh.
    /// </summary>
    private List<string> _questList = new List<string>();

    public override void Refresh()
    {
        SortQuestList();
        _listCount = _questList.Count;
        _receiveAllBtLb.text = ResourceMgr.GetCapt("receive_all");

        _uiWarp.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitializeItem);
        // Rows are indexed from 0 down to -(count-1). With 5 quests minIndex is -4, and
        // OnInitializeItem turns each negative realIndex back into a list index.
        _uiWarp.minIndex = -(_listCount - 1);
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();
    }

    private void SortQuestList()
    {
        _questList.Clear();

        _questList.AddRange(DontDestroySingleton<ResourceMgr>.Instance.questLoader._questIds);

        // Walks backwards so RemoveAt doesn't shift entries still to be checked. Looping quests
        // are kept. A one-time quest with no player record stays only if flagged first, and one
        // with a record stays until its reward is received.
        for (int i = _questList.Count - 1; i >= 0; --i)
        {
            var resData = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(_questList[i]);

            // 1. Active check
            if (!resData._active)
            {
                _questList.RemoveAt(i);
                continue;
            }

            // 2. first, Repeat check
            if (resData._loop)
                continue;

            var pcData = DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.GetQuestData(resData._resIdx);
            if (pcData == null)
            {
                if (resData._first)
                    continue;
                else
                    _questList.RemoveAt(i);
            }
            else
            {
                if (!pcData._received)
                    continue;
                else
                    _questList.RemoveAt(i);
            }
        }

        // 3. Remove previous quest
        for (int i = _questList.Count - 1; i >= 0; --i)
        {
            var resData = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(_questList[i]);
            if (resData._loop)
                continue;

            var pcData = DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.GetQuestData(resData._resIdx);
            // An in-progress, unreceived one-time quest is dropped if any other entry still in the
            // list shares its category. Two such quests of one category leave only the earlier
            // one.
            if (pcData != null && !pcData._received)
            {
                int index = _questList.FindIndex((string questId) =>
                {
                    var data = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(questId);
                    return ((data._category == resData._category) && (questId != resData._id));
                });

                if (index >= 0)
                    _questList.RemoveAt(i);
            }
        }
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPrefabLoader ui = go.GetComponent<UIPrefabLoader>();
        // The row's item is created on first use and reused after that.
        if (ui._itemList.Count == 0)
        {
            ui.CreateItem();
        }

        var itemUi = ui._itemList[0].GetComponent<QuestListUi>();

        // realIndex is zero or negative here, so -3 maps to quest 3. Indices past the list hide
        // the row.
        int itemIdx = Math.Abs(realIndex);
        if (itemIdx < _listCount)
        {
            itemUi.gameObject.SetActive(true);

            var resData = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(_questList[itemIdx]);
            itemUi.SetInfo(this, resData._resIdx);
        }
        else
        {
            itemUi.gameObject.SetActive(false);
        }
    }

    public void OnClickRewardBt()
    {
        SoundMgr.PlayClickSound();

        for (int i = 0; i < DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.questList.Count; ++i)
        {
            var pcData = DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.questList[i];

            var resData = DontDestroySingleton<ResourceMgr>.Instance.questLoader.GetData(pcData._questId);
            if (!resData._active)
                continue;

            // first repeat
            if (!resData._loop && pcData._received)
                continue;
            
            // completed
            if (pcData._clearCount >= resData._clearValue)
            {
                // Grants one reward per full clear: 7 clears with a clear value of 3 calls
                // ProcReward twice.
                var receiveCount = pcData._clearCount / resData._clearValue;
                for (int j = 0; j < receiveCount; ++j)
                {
                    DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.ProcReward(resData._resIdx);
                }
            }
        }

        // Rebuilds the list so received quests drop out.
        Refresh();
    }
}
