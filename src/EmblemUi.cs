/*
 * Hosts the two-tab emblem panel: a buy tab and a compose tab, each with its own data object. The
 * current tab index decides which panel object is shown and which tab data Refresh rebuilds. The
 * index is kept between openings, so the panel reopens on the last tab used. An emblem list update
 * event triggers a full Refresh.
 */
using UnityEngine;

public class EmblemUi : MainPanelUi {
	[SerializeField]
	public UIToggle[] _panelTabs;
	public UILabel[] _tabLbs;

	public GameObject[] _panelUis;

	public EmblemBuyTabData _buyTabData;
	public EmblemComposeTabData _composeTabData;

	int _curTabIdx = 0;

	public override void RegisterEventListener() {
		DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kUpdateEmblemListEvt, HandleEventType);
	}

	public override void UnregisterEventListener() {
		DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kUpdateEmblemListEvt, HandleEventType);
	}

	public override void OpenUi() {
		base.OpenUi();

		RefreshMainPanelUi(_curTabIdx, true);
	}

	public override void CloseUi(MainMenuType activeMenu) {
		base.CloseUi(activeMenu);
	}

	/// <summary>
	/// Shows only the panel at index and hides the rest; the tab toggle is forced on only when
	/// setToogle is true.
	/// </summary>
	void RefreshMainPanelUi(int index, bool setToogle) {
		for(int i=0; i<_panelUis.Length; i++) {
			if(i == index) {
				NGUITools.SetActiveSelf(_panelUis[i], true);
				if(setToogle) {
					_panelTabs[i].value = true;
				}
			}
			else {
				NGUITools.SetActiveSelf(_panelUis[i], false);
			}
		}
	}

	public override void Refresh() {
		base.Refresh();

		for(int i=0; i<_tabLbs.Length; i++) {
			_tabLbs[i].text = ResourceMgr.GetCapt(string.Format("emblem_ui_tab_{0}", i+1));
		}

		// Only the active tab's data is rebuilt; an index other than 0 or 1 rebuilds neither tab.
		switch(_curTabIdx) {
		case 0:
			_buyTabData.RefreshUi(this);
			break;
		case 1:
			_composeTabData.RefreshUi(this);
			break;
		}
	}

	void HandleEventType(EventMsg evtMsg) {
		switch(evtMsg._evtType) {
		case GameEventType.kUpdateEmblemListEvt:
			Refresh();
			break;
		}
	}


	public void OnClickFirstTabBt(bool setToogle = false) {
		// Passing true skips the click sound and also forces the tab toggle on.
		if(!setToogle) {
			SoundMgr.PlayClickSound();
		}

		_curTabIdx = 0;
		RefreshMainPanelUi(_curTabIdx, setToogle);
		Refresh();
	}

	public void OnClickSecondTabBt(bool setToogle = false) {
		if(!setToogle) {
			SoundMgr.PlayClickSound();
		}

		_curTabIdx = 1;
		RefreshMainPanelUi(_curTabIdx, setToogle);
		Refresh();
	}

	public void OnClickHelpBt() {
		SoundMgr.PlayClickSound();
		DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.HelpPopup, PopupBtType.kOk, new HelpPopupData("emblem_info"));
	}
}
