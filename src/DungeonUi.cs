/*
 * Shows the dungeon groups from resource data in a recycled scroll list, with a tutorial popup on
 * open when the tutorial flag says so, and a help popup button. Refresh sizes the list from the
 * group ids, and OnInitializeItem maps each scrolled-in row to the group at that position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonUi : MainPanelUi {
	public UIScrollView _scrollView;
	public UIWrapContent _uiWarp;
	int _listCount;

	public override void OpenUi() {
		base.OpenUi();

		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.IsShowTutorial("tuto_3")) {
			DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.TutorialPopup, PopupBtType.kOk, new TutorialPopupData("tuto_3"));
		}
	}

	public override void CloseUi(MainMenuType activeMenu) {
		base.CloseUi(activeMenu);
	}

	public override void Refresh() {
		List<string> keys = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader._ids;
		_listCount = keys.Count;
		_uiWarp.onInitializeItem = OnInitializeItem;
		// Row indices run from 0 down to minIndex; 3 groups give minIndex -2, which
		// OnInitializeItem maps back to index 2.
		_uiWarp.minIndex = -(_listCount - 1);
		_uiWarp.SortBasedOnScrollMovement();
		_scrollView.ResetPosition();
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		UIPrefabLoader itemLoader = go.GetComponent<UIPrefabLoader>();
		if(itemLoader._itemList.Count == 0) {
			itemLoader.CreateItem();
		}
		DungeonGroupListUi listUi = itemLoader._itemList[0].GetComponent<DungeonGroupListUi>();

		int index = Math.Abs(realIndex);
		// Rows past the last group stay in the pool but are hidden.
		if(index < _listCount) {
			listUi.gameObject.SetActive(true);

			List<string> keys = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader._ids;
			Res.DungeonGroup data = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(keys[index]);
			listUi.SetInfo(this, data);
		}
		else {
			listUi.gameObject.SetActive(false);
		}
	}

	public void OnClickHelpBt() {
		SoundMgr.PlayClickSound();
		DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.HelpPopup, PopupBtType.kOk, new HelpPopupData("dungeon_info"));
	}
}
