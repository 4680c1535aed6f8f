/*
 * Keeps a speech bubble over a world object: AddUi instantiates the prefab, Awake hangs it under
 * the UI camera, SetUi activates one layout and fills it, and Update moves it over the owner every
 * frame. DeactivateUi hides it so SetUi can show it again.
 */
using UnityEngine;
public class BattleSpeechBubbleUi : MonoBehaviour
{
	public GameObject[] _mainUis;

	public UILabel[] _skillLbs;

	public UILabel[] _msgLbs;

	public Color[] _hpForegroundColors;

	public int[] _bgSpHeights;

	public int[] _topFrameSpPosYs;

	public int[] _botFrameSpPosYs;

	public UISprite _bgSp;

	public Transform _topFrameSp;

	public Transform _botFrameSp;

	private Camera _mainCamera;

	private Camera _uiCamera;

	private Transform _transform;

	private Transform _ownerTf;

	public static BattleSpeechBubbleUi AddUi(string msg, Transform ownerTf, bool isEnemy)
	{
		GameObject uiObj = ResourceMgr.InstantiateGameObj(ConstHelper.kBattleSpeechBubbleUiPfPath, Vector3.zero, Quaternion.identity);
		BattleSpeechBubbleUi ui = uiObj.GetComponent<BattleSpeechBubbleUi>();
		// Passing the message as both texts means a non-empty message picks layout 2, an empty one
		// layout 0.
		ui.SetUi(ownerTf, msg, msg, isEnemy);
		return ui;
	}

	private void Awake()
	{
		// GameMgr's game UI must exist first; the bubble is parented to its UI root's child named
		// Camera.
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

	private void Update()
	{
		UpdatePos();
	}

	private void UpdatePos()
	{
		if (_ownerTf != null)
		{
			// Maps the owner through the main camera's viewport into the UI camera; z is zeroed so
			// the main camera's depth does not carry over.
			Vector3 viewportPos = _mainCamera.WorldToViewportPoint(_ownerTf.position);
			viewportPos.z = 0f;
			_transform.position = _uiCamera.ViewportToWorldPoint(viewportPos);
		}
	}

	public void SetUi(Transform ownerTransform, string skillName, string msg, bool isEnemy)
	{
		base.gameObject.SetActive(true);
		bool noSkillName = string.IsNullOrEmpty(skillName);
		bool noMsg = string.IsNullOrEmpty(msg);
		// Layout 2 shows skill name and message, 1 the skill name only, 0 anything else, such as a
		// message without a skill name.
		int layoutIdx = 0;
		if (!noSkillName && !noMsg)
		{
			layoutIdx = 2;
		}
		else if (!noSkillName)
		{
			layoutIdx = 1;
		}
		for (int i = 0; i < this._mainUis.Length; i++)
		{
			if (i == layoutIdx)
			{
				NGUITools.SetActiveSelf(this._mainUis[i], true);
				if (_skillLbs[i] != null)
				{
					_skillLbs[i].text = skillName;
					// Color 0 is for allies, 1 for enemies.
					if (!isEnemy)
					{
						_skillLbs[i].color = _hpForegroundColors[0];
					}
					else
					{
						_skillLbs[i].color = _hpForegroundColors[1];
					}
				}
				if (_msgLbs[i] != null)
				{
					_msgLbs[i].text = msg;
					if (!isEnemy)
					{
						_msgLbs[i].color = _hpForegroundColors[0];
					}
					else
					{
						_msgLbs[i].color = _hpForegroundColors[1];
					}
				}
				_bgSp.height = _bgSpHeights[i];
				_topFrameSp.localPosition = new Vector3(0f, _topFrameSpPosYs[i], 0f);
				_botFrameSp.localPosition = new Vector3(0f, _botFrameSpPosYs[i], 0f);
			}
			else
			{
				NGUITools.SetActiveSelf(this._mainUis[i], false);
			}
		}
		_ownerTf = ownerTransform;
		UpdatePos();
	}

	public void DeactivateUi()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
	}

	public void DestroyUi()
	{
		ResourceMgr.DestroyGameObj(base.gameObject, 0f);
	}
}
