/*
 * Runs the exploration panel: a recycled scroll list of exploration slots, plus gem-priced buttons
 * to reroll all slots and to add a slot. Refresh sorts the slots in game state before counting
 * them, so the index each row passes to ExploreListUi matches the sorted order. After a successful
 * action the panel calls Refresh again to redraw the prices and the list.
 */
using System;
using UnityEngine;

public class ExploreUi : MainPanelUi {
	public GameObject _refreshIconGo;

	public UILabel _expandSlotBtLb;
	public UILabel _expandSlotPriceLb;
	public UILabel _refreshBtLb;
	public UILabel _refreshPriceLb;

	public UIScrollView _scrollView;
	public UIWrapContent _uiWarp;
	int _listCount;

	public override void OpenUi() {
		base.OpenUi();

		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.IsShowTutorial("tuto_4")) {
			DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.TutorialPopup, PopupBtType.kOk, new TutorialPopupData("tuto_4"));
		}
	}

	public override void Refresh() {
		_expandSlotBtLb.text = ResourceMgr.GetCapt("explore_expand_slot");
		_refreshBtLb.text = ResourceMgr.GetCapt("explore_refresh");

		_refreshPriceLb.text = ConstHelper.kExploreRefreshPrice.ToString();
		_expandSlotPriceLb.text = ConstHelper.kExpandExploreSlotPrice.ToString();

		// Sorting must come before the list is rebuilt, because rows receive raw slot indices
		// rather than slot data.
		DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.SortSlots();
		_listCount = DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.exploreList.Count;
		_uiWarp.onInitializeItem = OnInitializeItem;
		_uiWarp.minIndex = -(_listCount - 1);
		_uiWarp.SortBasedOnScrollMovement();
		_scrollView.ResetPosition();
	}


	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		UIPrefabLoader itemLoader = go.GetComponent<UIPrefabLoader>();
		if(itemLoader._itemList.Count == 0) {
			itemLoader.CreateItem();
		}
		ExploreListUi exploreListUi = itemLoader._itemList[0].GetComponent<ExploreListUi>();

		int index = Math.Abs(realIndex);
		// Rows past the last slot are hidden; 4 slots give minIndex -3, so realIndex -3 reaches
		// index 3.
		if(index < _listCount) {
			exploreListUi.gameObject.SetActive(true);

			exploreListUi.SetInfo(this, index);
		}
		else {
			exploreListUi.gameObject.SetActive(false);
		}
	}

	public void OnClickRefreshBt() {
		SoundMgr.PlayClickSound();

		// The refresh availability check comes first and explains itself with a message; the gem
		// check after it gives only the colour flash.
		if(!DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.CanRefresh()) {
			DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "explore_can_not_refresh");
			return;
		}


		if(!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(ItemIndex.Gem, ConstHelper.kExploreRefreshPrice)) {
			// Too few gems flashes the price red for half a second; Invoke finds the reset method
			// by its name string, so renaming that method breaks the reset.
			_refreshPriceLb.color = Color.red;
			Invoke("ResetOrigColorRefreshPriceLabel", 0.5f);
			return;
		}

		DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.RefreshAll();
		Refresh();
	}

	public void OnClickHelpBt() {
		SoundMgr.PlayClickSound();
		DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.HelpPopup, PopupBtType.kOk, new HelpPopupData("explore_info"));
	}

	void ResetOrigColorRefreshPriceLabel() {
		_refreshPriceLb.color = Color.yellow;
	}

	public void OnClickExpandSlotBt() {
		SoundMgr.PlayClickSound();

		// Unlike refresh, a slot that cannot be expanded returns without any message.
		if(!DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.CanExpandSlot()) {
			return;
		}


		if(!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(ItemIndex.Gem, ConstHelper.kExpandExploreSlotPrice)) {
			_expandSlotPriceLb.color = Color.red;
			Invoke("ResetOrigColorPriceLabel", 0.5f);
			return;
		}


		DontDestroySingleton<GameMgr>.Instance.gameInfo.exploreInfo.ExpandSlot();
		Refresh();
	}

	void ResetOrigColorPriceLabel() {
		_expandSlotPriceLb.color = Color.yellow;
	}
}
