/*
 * Shows a unit's HP bar, HP number, element sprite and turn counter over its owner: AddUi
 * instantiates and fills it, Awake hangs it under the UI camera, and UpdateUi refreshes the
 * numbers. It has no Update, so it is placed only in Start and SetUi and does not follow a moving
 * owner.
 */
using UnityEngine;
public class BattleStatusUi : MonoBehaviour
{
	public UILabel _hpLb;

	public UISprite _elementTypeSp;

	public UISprite _turnSp;

	public UISlider _hpSl;

	public Color[] _hpForegroundColors;

	private Camera _mainCamera;

	private Camera _uiCamera;

	private Transform _transform;

	private Transform _ownerTf;

	public static BattleStatusUi AddUi(int hp, int turn, Transform ownerTf, string elementSpName, bool isEnemy)
	{
		GameObject uiObj = ResourceMgr.InstantiateGameObj(ConstHelper.kBattleStatusUiPfPath, Vector3.zero, Quaternion.identity);
		BattleStatusUi ui = uiObj.GetComponent<BattleStatusUi>();
		ui.SetUi(ownerTf, hp, turn, elementSpName, isEnemy);
		return ui;
	}

	private void Awake()
	{
		GameUiCtrl gameUiCtrl = DontDestroySingleton<GameMgr>.Instance.gameUi.GetComponent<GameUiCtrl>();
		UIRoot uiRoot = gameUiCtrl._uiRoot;
		Transform cameraTf = uiRoot.transform.Find("Camera");
		_mainCamera = Camera.main;
		_uiCamera = cameraTf.GetComponent<Camera>();
		_transform = base.transform;
		_transform.parent = cameraTf;
		_transform.localPosition = _transform.localPosition;
		_transform.localRotation = Quaternion.identity;
		_transform.localScale = Vector3.one;
	}

	private void Start()
	{
		UpdatePos();
	}

	private void UpdatePos()
	{
		if (_ownerTf != null)
		{
			Vector3 viewportPos = _mainCamera.WorldToViewportPoint(_ownerTf.position);
			viewportPos.z = 0f;
			_transform.position = _uiCamera.ViewportToWorldPoint(viewportPos);
		}
	}

	public void SetUi(Transform ownerTransform, int hp, int turn, string elementSpName, bool isEnemy)
	{
		_ownerTf = ownerTransform;
		// Only the label is set here; the slider is left unchanged until UpdateUi.
		_hpLb.text = hp.ToString();
		_elementTypeSp.spriteName = elementSpName;
		UpdateTurnUi(turn);
		if (!isEnemy)
		{
			_hpSl.foregroundWidget.color = _hpForegroundColors[0];
		}
		else
		{
			_hpSl.foregroundWidget.color = _hpForegroundColors[1];
		}
		UpdatePos();
	}

	public void UpdateUi(int currHp, int maxHp, int turn)
	{
		// For example 30 of 120 HP sets the slider to 0.25.
		_hpSl.value = (float)currHp / (float)maxHp;
		_hpLb.text = currHp.ToString();
		UpdateTurnUi(turn);
	}

	private void UpdateTurnUi(int turn)
	{
		// A negative turn hides the counter; turn 3 shows the sprite named kTurnPrefix followed by
		// 3.
		if (turn >= 0)
		{
			// Active state is changed only when it differs.
			if (!_turnSp.gameObject.activeSelf)
			{
				NGUITools.SetActiveSelf(_turnSp.gameObject, true);
			}
			_turnSp.spriteName = ConstHelper.kTurnPrefix + turn;
		}
		else if (_turnSp.gameObject.activeSelf)
		{
			NGUITools.SetActiveSelf(_turnSp.gameObject, false);
		}
	}

	public void DestroyUi()
	{
		ResourceMgr.DestroyGameObj(base.gameObject, 0f);
	}
}
