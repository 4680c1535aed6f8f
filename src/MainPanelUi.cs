/*
 * Base for main-menu panels. OpenUi registers listeners, activates _go and refreshes; CloseUi
 * unregisters and deactivates. Checking _opened together with _go.activeSelf makes a repeated open
 * or close return early instead of registering or unregistering twice.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// 메인메뉴 UI
/// </summary>
public class MainPanelUi : MonoBehaviour {
	public GameObject _go;

	protected GameUiCtrl _owner;
	protected bool _opened = false;

	public void Init(GameUiCtrl uiCtrl)
	{
		_owner = uiCtrl;
	}

	public virtual void OpenUi()
	{
		if (_go.activeSelf && _opened)
			return;

		RegisterEventListener();
		_go.SetActive(true);
		Refresh();

		_opened = true;
	}

	public virtual void CloseUi(MainMenuType activeMenu)
	{
		if (_go.activeSelf == false && _opened == false)
			return;

		UnregisterEventListener();
		_go.SetActive(false);

		_opened = false;
	}

	public virtual void RegisterEventListener()
	{

	}

	public virtual void UnregisterEventListener()
	{

	}

	public virtual void Refresh()
	{
		
	}
}
