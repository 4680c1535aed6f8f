/*
 * Drives the commander panel: a recycled scrolling list of commanders loaded from resource data,
 * an auto-touch toggle, a transmigration button and the commander attack gauge with its pulsing
 * attack button. Refresh rebuilds everything from game state. After that, two game events keep it
 * current: the attack event redraws only the gauge, and the stage event calls Refresh on every
 * list item already created. OnInitializeItem fills list rows lazily and records each item it
 * creates, so stage updates can reach those items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommanderUi : MainPanelUi {

	public GameObject _activeAttackUi;
	public GameObject _activeAttackOpenBt;
	public TweenScale _activeAttackBtTw;
	public UIButton _activeAttackBt;
	public UISlider _activeAttackSl;
	public UISprite _activeAttackIconSp;
	public UISprite _activeAttackBtSp;

	public UILabel _transmigrationBtLb;
	public UILabel _autoTouchBtLb;
	public UILabel _activeAttackGaugeLb;
	public UIToggle _autoTouchBt;

	public UIScrollView _scrollView;
	public UIWrapContent _uiWarp;
	int _listCount;
	/// <summary>
	/// Every CommanderListUi created so far, gathered the first time each wrap child is
	/// initialised; this class only ever adds to it.
	/// </summary>
	List<CommanderListUi> _allItemUis = new List<CommanderListUi>();

	public override void RegisterEventListener() {
		DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kUpdateCommanderAtkUiEvt, HandleEventType);
		DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kUpdateCurrStageEvt, HandleEventType);
	}

	public override void UnregisterEventListener() {
		DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kUpdateCommanderAtkUiEvt, HandleEventType);
		DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kUpdateCurrStageEvt, HandleEventType);
	}

	public override void OpenUi() {
		base.OpenUi();
		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.IsShowTutorial("tuto_2")) {
			DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.TutorialPopup, PopupBtType.kOk, new TutorialPopupData("tuto_2"));
		}
	}

	/// <summary>
	/// The attack event touches only the gauge widgets, while a stage change re-refreshes existing
	/// rows without rebuilding the scroll list.
	/// </summary>
	void HandleEventType(EventMsg evtMsg) {
		switch(evtMsg._evtType) {
		case GameEventType.kUpdateCommanderAtkUiEvt:
			RefreshActiveAttackUi();	
			break;
		case GameEventType.kUpdateCurrStageEvt:
			RefreshCurrList();
			break;
		}
	}

	public override void Refresh() {
		_transmigrationBtLb.text = ResourceMgr.GetCapt("transmigration");

		List<string> keys = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader._ids;
		_listCount = keys.Count;
		_uiWarp.onInitializeItem = OnInitializeItem;
		// Rows are numbered downward from zero, so minIndex is the negative of the last index;
		// with 5 commanders it is -4, and OnInitializeItem turns realIndex -4 back into index 4.
		_uiWarp.minIndex = -(_listCount - 1);
		_uiWarp.SortBasedOnScrollMovement();
		_scrollView.ResetPosition();


		_autoTouchBt.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.autoTouch;
		RefreshAutoTouch();
		
		// Each refresh re-opens the attack panel, even if the player had collapsed it with the
		// close button.
		NGUITools.SetActiveSelf(_activeAttackOpenBt, false);
		NGUITools.SetActiveSelf(_activeAttackUi, true);
		RefreshActiveAttackUi();
	}

	void RefreshCurrList() {
		for(int i=0; i<_allItemUis.Count; ++i) {
			_allItemUis[i].Refresh();
		}
	}

	void RefreshAutoTouch() {
		// The label names the action the toggle would take next, so it reads stop while auto-touch
		// is on.
		if(_autoTouchBt.value) {
			_autoTouchBtLb.text = ResourceMgr.GetCapt("auto_touch_stop");
		}
		else {
			_autoTouchBtLb.text = ResourceMgr.GetCapt("auto_touch");
		}
	}

	void RefreshActiveAttackUi() {
		// The slider fill is gauge over max; a gauge of 15 with a max of 30 gives 0.5.
		int gauge = DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.commanderAtkGauge;
		string elementId = DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.commanderAtkElementId;

		_activeAttackSl.value = (float) gauge / ConstHelper.kCommanderAtkMaxGauge;
		_activeAttackGaugeLb.text = string.Format("{0}/{1}", gauge, ConstHelper.kCommanderAtkMaxGauge);
		if(string.IsNullOrEmpty(elementId)) {
			_activeAttackIconSp.spriteName = null;
		}
		else {
			Res.Element element = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(elementId);
			_activeAttackIconSp.spriteName = element._elementSpName;
		}

		// Integer division picks the button sprite; with a level step of 10, a gauge of 25 gives
		// level 2. The gauge must stay within the sprite table, or the index throws.
		int gaugeLv = gauge / ConstHelper.kCommanderAtkGaugeLv;
		_activeAttackBtSp.spriteName = ConstHelper.kCommanderAtkSpNames[gaugeLv];
		// Tween and button change only on a transition between zero and non-zero levels, so
		// repeated refreshes at the same level do not restart the pulse.
		if(gaugeLv == 0) {
			if(_activeAttackBtTw.enabled) {
				_activeAttackBt.isEnabled = false;
				_activeAttackBtTw.enabled = false;
				// The stopped pulse leaves the attack button at its normal scale.
				_activeAttackBtTw.transform.localScale = Vector3.one;
			}
		}
		else {
			if(!_activeAttackBtTw.enabled) {
				_activeAttackBt.isEnabled = true;
				_activeAttackBtTw.ResetToBeginning();
				_activeAttackBtTw.enabled = true;
			}
		}
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		UIPrefabLoader itemLoader = go.GetComponent<UIPrefabLoader>();
		// Prefab content is created once per wrap child; recycled children skip this and keep
		// their items, so _allItemUis receives each item once.
		if(itemLoader._itemList.Count == 0) {
			itemLoader.CreateItem();
			for(int i=0; i<itemLoader._itemList.Count; i++) {
				CommanderListUi itemUi = itemLoader._itemList[i].GetComponent<CommanderListUi>();
				_allItemUis.Add(itemUi);
			}
		}
		CommanderListUi listUi = itemLoader._itemList[0].GetComponent<CommanderListUi>();

		int index = Math.Abs(realIndex);
		// Children scrolled past the end of the data are hidden rather than filled.
		if(index < _listCount) {
			listUi.gameObject.SetActive(true);

			List<string> keys = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader._ids;
			Res.Commander data = DontDestroySingleton<ResourceMgr>.Instance.commanderLoader.GetData(keys[index]);
			listUi.SetInfo(this, data);
		}
		else {
			listUi.gameObject.SetActive(false);
		}
	}

	public void OnClickStageResetBt() {
		SoundMgr.PlayClickSound();

		// Transmigration and the scene reload happen only on OK; any other result leaves the game
		// untouched.
		DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.TransmigrationPopup, PopupBtType.kOk, null, delegate(BtResultType result, object closeData) {
			if(result == BtResultType.kOk) {
				DontDestroySingleton<GameMgr>.Instance.gameInfo.Transmigration();
				DontDestroySingleton<GameMgr>.Instance.MoveScene(ConstHelper.kGameScene, false);
			}
		});
	}

	public void OnClickAutoTouchBt() {
		SoundMgr.PlayClickSound();

		// Both the label and the saved flag are read from the toggle's current value, so game
		// state follows what the toggle shows.
		RefreshAutoTouch();
		DontDestroySingleton<GameMgr>.Instance.gameInfo.autoTouch = _autoTouchBt.value;

		// The confirmation message appears only when auto-touch is switched on, not off.
		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.autoTouch) {
			DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "activate_auto_touch");
		}
	}

	public void OnClickActiveAttackOpenBt() {
		SoundMgr.PlayClickSound();

		NGUITools.SetActiveSelf(_activeAttackOpenBt, false);
		NGUITools.SetActiveSelf(_activeAttackUi, true);
	}

	public void OnClickActiveAttackCloseBt() {
		SoundMgr.PlayClickSound();

		NGUITools.SetActiveSelf(_activeAttackOpenBt, true);
		NGUITools.SetActiveSelf(_activeAttackUi, false);
	}
	
	public void OnClickUseCommanderAttackBt() {
		// The sound and the attack coroutine both depend on the check passing, so a rejected press
		// is silent.
		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.CheckAndWaitCommanderAttack()) {
			SoundMgr.PlayClickSound();
			_owner.StartCoroutineWaitAndCommanderAttack();
		}
	}
}
