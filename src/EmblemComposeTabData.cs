/*
 * Lists the emblems the player owns for the compose tab, in rows of six. RefreshUi gathers the
 * owned emblem ids, orders them by resource priority and sizes the scroll list by rows.
 * OnInitializeItem then fills each row's slots from that sorted list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EmblemComposeTabData {

	public UIScrollView _scrollView;
	public UIWrapContent _uiWarp;

	int _listCount;

	EmblemUi _owner;

	int _itemLowCount = 6;

	List<int> _sortedEmblemIdList = new List<int>();

	public void RefreshUi(EmblemUi owner) {
		_sortedEmblemIdList.Clear();
		for(int i=0; i<DontDestroySingleton<GameMgr>.Instance.gameInfo.emblemInfo.storageData._emblemList.Count; i++) {
			EmblemData data = DontDestroySingleton<GameMgr>.Instance.gameInfo.emblemInfo.storageData._emblemList[i];
			// Emblems with a zero count are left out, so only owned ones appear.
			if(data._cnt == 0)
				continue;

			_sortedEmblemIdList.Add(data._emblemId);
		}
		// Lower priority values come first; List.Sort is not stable, so emblems with equal
		// priority may appear in any order.
		_sortedEmblemIdList.Sort(ComparePriority);

		_owner = owner;
		_listCount = _sortedEmblemIdList.Count;

		// minIndex is minus the last row index: 13 emblems give 13/6 = 2 with remainder 1, so rows
		// 0 to 2; 12 give 2 with no remainder, so the count drops to 1 and rows 0 to 1.
		int resultCount = _listCount / _itemLowCount;
		int remain = _listCount % _itemLowCount;
		if(remain == 0) {
			resultCount--;
		}

		_uiWarp.onInitializeItem = OnInitializeItem;
		_uiWarp.minIndex = -resultCount;
		_uiWarp.SortBasedOnScrollMovement();
		_scrollView.ResetPosition();
	}

	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		UIPrefabLoader itemLoader = go.GetComponent<UIPrefabLoader>();
		if(itemLoader._itemList.Count == 0) {
			itemLoader.CreateItem();
		}

		for(int c=0; c<itemLoader._itemList.Count; c++) {
			EmblemListUi emblemListUi = itemLoader._itemList[c].GetComponent<EmblemListUi>();

			// Slot c of row r shows item r*6+c; with 13 emblems, row 2 shows only index 12 and
			// hides its other five slots.
			int index = Math.Abs(realIndex) * _itemLowCount + c;
			if(index < _listCount) {
				emblemListUi.gameObject.SetActive(true);

				emblemListUi.SetInfo(_owner, _sortedEmblemIdList[index]);
			}
			else {
				emblemListUi.gameObject.SetActive(false);
			}
		}
	}

	public void OnRefreshUi(int listIdx, int costumeId) {
	}

	static int ComparePriority(int left, int right) {
		Res.Emblem leftData = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(left);
		Res.Emblem rightData = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(right);

		if(leftData._priority < rightData._priority) {
			return -1;
		}
		if(leftData._priority > rightData._priority) {
			return 1;
		}

		return 0;
	}
}
