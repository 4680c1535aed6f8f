/*
 * Holds the inspector-set widgets of the emblem buy tab and fills them when EmblemUi calls
 * RefreshUi: one scroll row per configured buy entry, plus a count label for each listed currency
 * item. It keeps the owner passed in so that each row's SetInfo receives it.
 */
using System;
using UnityEngine;

[Serializable]
public class EmblemBuyTabData {
	public ItemIndex[] _itemindices;
	public UILabel[] _itemLbs;

	public UIScrollView _scrollView;
	public UIWrapContent _uiWarp;

	int _listCount;

	EmblemUi _owner;

	public void RefreshUi(EmblemUi owner) {
		_owner = owner;

		_listCount = DontDestroySingleton<ResourceMgr>.Instance.settingLoader._buyEmblemIndies.Count;


		_uiWarp.onInitializeItem = OnInitializeItem;
		_uiWarp.minIndex = -(_listCount - 1);
		_uiWarp.SortBasedOnScrollMovement();
		_scrollView.ResetPosition();

		// _itemLbs is read in step with _itemindices, so it needs at least as many labels.
		for(int i=0; i<_itemindices.Length; i++) {
			ItemIndex index = _itemindices[i];

			long amount = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum(index);
			_itemLbs[i].text = MathFunc.CalcNumber(amount);
		}
	}

	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		UIPrefabLoader itemLoader = go.GetComponent<UIPrefabLoader>();
		if(itemLoader._itemList.Count == 0) {
			itemLoader.CreateItem();
		}
		EmblemBuyListUi buyListUi = itemLoader._itemList[0].GetComponent<EmblemBuyListUi>();

		int index = Math.Abs(realIndex);
		// Each scroll row shows one buy entry, using only the first item of its child.
		if(index < _listCount) {
			buyListUi.gameObject.SetActive(true);

			buyListUi.SetInfo(_owner, DontDestroySingleton<ResourceMgr>.Instance.settingLoader._buyEmblemIndies[index]);
		}
		else {
			buyListUi.gameObject.SetActive(false);
		}
	}

	public void OnRefreshUi(int listIdx, int costumeId) {
	}
}
