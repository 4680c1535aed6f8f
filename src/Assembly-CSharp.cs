using System;
using System.Collections.Generic;
using UnityEngine;
using Res;
/// <summary>
/// Each table loader is created on first access through its property and kept for the singleton's
/// lifetime.
/// </summary>
public class ResourceMgr : DontDestroySingleton<ResourceMgr>
{
	private CaptionLoader _captLoader;

	private CharacterLoader _characterLoader;

	private CommanderLoader _commanderLoader;

	private CostumeLoader _costumeLoader;

	private DungeonLoader _dungeonLoader;

	private DungeonContinueLoader _dungeonContinueLoader;

	private DungeonGroupLoader _dungeonGroupLoader;

	private EffectLoader _effectLoader;

	private ElementLoader _elementLoader;

	private EmblemLoader _emblemLoader;

	private EnemyLvSlotLoader _enemyLvSlotLoader;

	private ExploreLoader _exploreLoader;

	private GradeLoader _gradeLoader;

	private GradeAccLoader _gradeAccLoader;

	private GradeTreeAbilityLoader _gradeTreeAbilityLoader;

	private HelpLoader _helpLoader;

	private ItemLoader _itemLoader;

	private ImageLoader _imageLoader;

	private NeighborLoader _neighborLoader;

	private NumberLoader _numberLoader;

	private OpeningLoader _openingLoader;

	private QuestLoader _questLoader;

	private RelicLoader _relicLoader;

	private SettingLoader _settingLoader;

	private ShopLoader _shopLoader;

	private SoundLoader _soundLoader;

	private SpineSlotLoader _spineSlotLoader;

	private StageLoader _stageLoader;

	private StageRewardLoader _stageRewardLoader;

	private SupportSkillLoader _supportSkillLoader;

	private TurnSkillLoader _turnSkillLoader;

	private TalkLoader _talkLoader;

	private TutorialLoader _tutorialLoader;

	private WeaponLoader _weaponLoader;

	public CaptionLoader captLoader
	{
		get
		{
			return (_captLoader == null) ? (_captLoader = new CaptionLoader()) : _captLoader;
		}
	}

	public CharacterLoader characterLoader
	{
		get
		{
			return (_characterLoader == null) ? (_characterLoader = new CharacterLoader()) : _characterLoader;
		}
	}

	public CommanderLoader commanderLoader
	{
		get
		{
			return (_commanderLoader == null) ? (_commanderLoader = new CommanderLoader()) : _commanderLoader;
		}
	}

	public CostumeLoader costumeLoader
	{
		get
		{
			return (_costumeLoader == null) ? (_costumeLoader = new CostumeLoader()) : _costumeLoader;
		}
	}

	public DungeonLoader dungeonLoader
	{
		get
		{
			return (_dungeonLoader == null) ? (_dungeonLoader = new DungeonLoader()) : _dungeonLoader;
		}
	}

	public DungeonContinueLoader dungeonContinueLoader
	{
		get
		{
			return (_dungeonContinueLoader == null) ? (_dungeonContinueLoader = new DungeonContinueLoader()) : _dungeonContinueLoader;
		}
	}

	public DungeonGroupLoader dungeonGroupLoader
	{
		get
		{
			return (_dungeonGroupLoader == null) ? (_dungeonGroupLoader = new DungeonGroupLoader()) : _dungeonGroupLoader;
		}
	}

	public EffectLoader effectLoader
	{
		get
		{
			return (_effectLoader == null) ? (_effectLoader = new EffectLoader()) : _effectLoader;
		}
	}

	public ElementLoader elementLoader
	{
		get
		{
			return (_elementLoader == null) ? (_elementLoader = new ElementLoader()) : _elementLoader;
		}
	}

	public EmblemLoader emblemLoader
	{
		get
		{
			return (_emblemLoader == null) ? (_emblemLoader = new EmblemLoader()) : _emblemLoader;
		}
	}

	public EnemyLvSlotLoader enemyLvSlotLoader
	{
		get
		{
			return (_enemyLvSlotLoader == null) ? (_enemyLvSlotLoader = new EnemyLvSlotLoader()) : _enemyLvSlotLoader;
		}
	}

	public ExploreLoader exploreLoader
	{
		get
		{
			return (_exploreLoader == null) ? (_exploreLoader = new ExploreLoader()) : _exploreLoader;
		}
	}

	public GradeLoader gradeLoader
	{
		get
		{
			return (_gradeLoader == null) ? (_gradeLoader = new GradeLoader()) : _gradeLoader;
		}
	}

	public GradeAccLoader gradeAccLoader
	{
		get
		{
			return (_gradeAccLoader == null) ? (_gradeAccLoader = new GradeAccLoader()) : _gradeAccLoader;
		}
	}

	public GradeTreeAbilityLoader gradeTreeAbilityLoader
	{
		get
		{
			return (_gradeTreeAbilityLoader == null) ? (_gradeTreeAbilityLoader = new GradeTreeAbilityLoader()) : _gradeTreeAbilityLoader;
		}
	}

	public HelpLoader helpLoader
	{
		get
		{
			return (_helpLoader == null) ? (_helpLoader = new HelpLoader()) : _helpLoader;
		}
	}

	public ItemLoader itemLoader
	{
		get
		{
			return (_itemLoader == null) ? (_itemLoader = new ItemLoader()) : _itemLoader;
		}
	}

	public ImageLoader imgLoader
	{
		get
		{
			return (_imageLoader == null) ? (_imageLoader = new ImageLoader()) : _imageLoader;
		}
	}

	public NeighborLoader neighborLoader
	{
		get
		{
			return (_neighborLoader == null) ? (_neighborLoader = new NeighborLoader()) : _neighborLoader;
		}
	}

	public NumberLoader numberLoader
	{
		get
		{
			return (_numberLoader == null) ? (_numberLoader = new NumberLoader()) : _numberLoader;
		}
	}

	public OpeningLoader openingLoader
	{
		get
		{
			return (_openingLoader == null) ? (_openingLoader = new OpeningLoader()) : _openingLoader;
		}
	}

	public QuestLoader questLoader
	{
		get
		{
			return (_questLoader == null) ? (_questLoader = new QuestLoader()) : _questLoader;
		}
	}

	public RelicLoader relicLoader
	{
		get
		{
			return (_relicLoader == null) ? (_relicLoader = new RelicLoader()) : _relicLoader;
		}
	}

	public SettingLoader settingLoader
	{
		get
		{
			return (_settingLoader == null) ? (_settingLoader = new SettingLoader()) : _settingLoader;
		}
	}

	public ShopLoader shopLoader
	{
		get
		{
			return (_shopLoader == null) ? (_shopLoader = new ShopLoader()) : _shopLoader;
		}
	}

	public SoundLoader soundLoader
	{
		get
		{
			return (_soundLoader == null) ? (_soundLoader = new SoundLoader()) : _soundLoader;
		}
	}

	public SpineSlotLoader spineSlotLoader
	{
		get
		{
			return (_spineSlotLoader == null) ? (_spineSlotLoader = new SpineSlotLoader()) : _spineSlotLoader;
		}
	}

	public StageLoader stageLoader
	{
		get
		{
			return (_stageLoader == null) ? (_stageLoader = new StageLoader()) : _stageLoader;
		}
	}

	public StageRewardLoader stageRewardLoader
	{
		get
		{
			return (_stageRewardLoader == null) ? (_stageRewardLoader = new StageRewardLoader()) : _stageRewardLoader;
		}
	}

	public SupportSkillLoader supportSkillLoader
	{
		get
		{
			return (_supportSkillLoader == null) ? (_supportSkillLoader = new SupportSkillLoader()) : _supportSkillLoader;
		}
	}

	public TurnSkillLoader turnSkillLoader
	{
		get
		{
			return (_turnSkillLoader == null) ? (_turnSkillLoader = new TurnSkillLoader()) : _turnSkillLoader;
		}
	}

	public TalkLoader talkLoader
	{
		get
		{
			return (_talkLoader == null) ? (_talkLoader = new TalkLoader()) : _talkLoader;
		}
	}

	public TutorialLoader tutorialLoader
	{
		get
		{
			return (_tutorialLoader == null) ? (_tutorialLoader = new TutorialLoader()) : _tutorialLoader;
		}
	}

	public WeaponLoader weaponLoader
	{
		get
		{
			return (_weaponLoader == null) ? (_weaponLoader = new WeaponLoader()) : _weaponLoader;
		}
	}

	public static UnityEngine.Object Load(string path)
	{
		return Resources.Load(path);
	}

	public static GameObject InstantiateGameObj(string path, Vector3 position, Quaternion rotation, Transform parent = null)
	{
		return InstantiateGameObj(ResourceMgr.Load(path), position, rotation, parent);
	}

	public static GameObject InstantiateGameObj(UnityEngine.Object obj, Vector3 position, Quaternion rotation, Transform parent = null)
	{
		// Uses the instance returned by Instantiate as a GameObject; if the loaded asset is not a
		// GameObject or the path loads nothing, this is null and the next lines throw.
		GameObject instance = UnityEngine.Object.Instantiate(obj, position, rotation) as GameObject;
		if (parent != null)
		{
			instance.transform.parent = parent;
		}
		instance.transform.position = position;
		// Overwrites the world-space placement above with a parent-relative one, so with a parent
		// the position argument ends up local to it; the rotation lines below do the same.
		instance.transform.localPosition = position;
		instance.transform.rotation = rotation;
		instance.transform.localRotation = rotation;
		return instance;
	}

	public static GameObject InstantiateGameObj(UnityEngine.Object obj)
	{
		return InstantiateGameObj(obj, Vector3.zero, Quaternion.identity);
	}

	public static void DestroyGameObj(GameObject gameObj, float delaySec = 0f)
	{
		UnityEngine.Object.Destroy(gameObj, delaySec);
	}

	public static string GetCapt(string captId)
	{
		return ResourceMgr.Instance.captLoader.GetCaption(captId);
	}

	/// <summary>
	/// Ability ids are routed by their type: weapon and turn-active ids to their tables, every
	/// other type to the support-skill table.
	/// </summary>
	public static Ability GetAbility(int abilityId)
	{
		AbilityType abilityType = CommonUtil.GetAbilityType(abilityId);
		if (abilityType == AbilityType.Weapon)
		{
			return ResourceMgr.Instance.weaponLoader.GetData(abilityId);
		}
		if (abilityType == AbilityType.TunActive)
		{
			return ResourceMgr.Instance.turnSkillLoader.GetData(abilityId);
		}
		return ResourceMgr.Instance.supportSkillLoader.GetData(abilityId);
	}

	/// <summary>
	/// Fixed count matching the 33 LoaderType members and LoadAllData cases; it must be changed
	/// together with them.
	/// </summary>
	public int GetLoaderCount()
	{
		return 33;
	}

	/// <summary>
	/// The getter creates the chosen loader, which reads its table, if it does not exist yet; then
	/// Empty is called on it. Unlisted types do nothing.
	/// </summary>
	public void LoadAllData(LoaderType loaderType)
	{
		switch (loaderType)
		{
		case LoaderType.kCaptionLoader:
			this.captLoader.Empty();
			break;
		case LoaderType.kCharacterLoader:
			this.characterLoader.Empty();
			break;
		case LoaderType.kCommanderLoader:
			this.commanderLoader.Empty();
			break;
		case LoaderType.kCostumeLoader:
			this.costumeLoader.Empty();
			break;
		case LoaderType.kDungeonLoader:
			this.dungeonLoader.Empty();
			break;
		case LoaderType.kDungeonContinueLoader:
			this.dungeonContinueLoader.Empty();
			break;
		case LoaderType.kDungeonGroupLoader:
			this.dungeonGroupLoader.Empty();
			break;
		case LoaderType.kEffectLoader:
			this.effectLoader.Empty();
			break;
		case LoaderType.kElementLoader:
			this.elementLoader.Empty();
			break;
		case LoaderType.kEmblemLoader:
			this.emblemLoader.Empty();
			break;
		case LoaderType.kEnemyLvSlotLoader:
			this.enemyLvSlotLoader.Empty();
			break;
		case LoaderType.kExploreLoader:
			this.exploreLoader.Empty();
			break;
		case LoaderType.kGradeLoader:
			this.gradeLoader.Empty();
			break;
		case LoaderType.kGradeAccLoader:
			this.gradeAccLoader.Empty();
			break;
		case LoaderType.kGradeTreeAbilityLoader:
			this.gradeTreeAbilityLoader.Empty();
			break;
		case LoaderType.kHelpLoader:
			this.helpLoader.Empty();
			break;
		case LoaderType.kItemLoader:
			this.itemLoader.Empty();
			break;
		case LoaderType.kNumberLoader:
			this.numberLoader.Empty();
			break;
		case LoaderType.kNeighborLoader:
			this.neighborLoader.Empty();
			break;
		case LoaderType.kOpeningLoader:
			this.openingLoader.Empty();
			break;
		case LoaderType.kQuestLoader:
			this.questLoader.Empty();
			break;
		case LoaderType.kRelicLoader:
			this.relicLoader.Empty();
			break;
		case LoaderType.kSettingLoader:
			this.settingLoader.Empty();
			break;
		case LoaderType.kShopLoader:
			this.shopLoader.Empty();
			break;
		case LoaderType.kSoundLoader:
			this.soundLoader.Empty();
			break;
		case LoaderType.kSpineSlotLoader:
			this.spineSlotLoader.Empty();
			break;
		case LoaderType.kStageLoader:
			this.stageLoader.Empty();
			break;
		case LoaderType.kStageRewardLoader:
			this.stageRewardLoader.Empty();
			break;
		case LoaderType.kSupportSkillLoader:
			this.supportSkillLoader.Empty();
			break;
		case LoaderType.kTurnSkillLoader:
			this.turnSkillLoader.Empty();
			break;
		case LoaderType.kTalkLoader:
			this.talkLoader.Empty();
			break;
		case LoaderType.kTutorialLoader:
			this.tutorialLoader.Empty();
			break;
		case LoaderType.kWeaponLoader:
			this.weaponLoader.Empty();
			break;
		}
	}
}
public class SoundMgr : DontDestroySingleton<SoundMgr>
{
	private float _lastSoundPlayTime;

	private AudioSource _bgmSource;

	private List<AudioSource> _freeEffectSoundGameObjs = new List<AudioSource>();

	private List<AudioSource> _busyEffectSoundGameObjs = new List<AudioSource>();

	private List<string> _lastPlaySoundDataIdList = new List<string>();

	protected override void SingletonAwaked()
	{
		base.SingletonAwaked();
		_bgmSource = base.gameObject.AddComponent<AudioSource>();
		_bgmSource.loop = true;
		// One looping background source plus five effect sources, all on this object.
		for (int i = 0; i < 5; i++)
		{
			_freeEffectSoundGameObjs.Add(base.gameObject.AddComponent<AudioSource>());
		}
	}

	private void Update()
	{
		// Sources return to the free list only here, once they stop playing, so a finished clip
		// frees its source one frame later at the earliest.
		int count = _busyEffectSoundGameObjs.Count;
		if (count == 0)
		{
			return;
		}
		// Walks backwards so RemoveAt does not shift the entries still to be checked.
		for (int i = count - 1; i >= 0; i--)
		{
			AudioSource audioSource = _busyEffectSoundGameObjs[i];
			if (!audioSource.isPlaying)
			{
				_busyEffectSoundGameObjs.RemoveAt(i);
				_freeEffectSoundGameObjs.Add(audioSource);
			}
		}
	}

	public static void PlayClickSound()
	{
		SoundMgr.Instance.PlaySound("click");
	}

	public void PlaySound(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return;
		}
		// Bgm entries replace the single looping background source; any other type goes to the
		// effect pool.
		Res.Sound data = ResourceMgr.Instance.soundLoader.GetData(key);
		AudioClip audioClip = (AudioClip)ResourceMgr.Load(data._path);
		if (data._type == SoundType.Bgm)
		{
			_bgmSource.volume = data._volume;
			_bgmSource.clip = audioClip;
			_bgmSource.Play();
		}
		else
		{
			// Same-frame de-duplication: Time.time is constant within a frame, so a new time value
			// starts a fresh list, while a repeat key in the same frame is dropped with a log.
			if (_lastSoundPlayTime != Time.time)
			{
				_lastSoundPlayTime = Time.time;
				_lastPlaySoundDataIdList.Clear();
			}
			else if (_lastPlaySoundDataIdList.Contains(key))
			{
				UnityEngine.Debug.Log("The sound was played at the same time. " + key);
				return;
			}
			// The pool holds five sources; when all are busy the effect is skipped rather than
			// cutting one off.
			AudioSource freeAudioSource = GetFreeAudioSource();
			if (freeAudioSource == null)
			{
				return;
			}
			freeAudioSource.volume = data._volume;
			freeAudioSource.ignoreListenerVolume = true;
			freeAudioSource.Stop();
			freeAudioSource.clip = audioClip;
			freeAudioSource.loop = false;
			freeAudioSource.playOnAwake = false;
			// Recorded only once a source was found, so a sound skipped for lack of a free source
			// can still play later in the same frame.
			_lastPlaySoundDataIdList.Add(key);
			freeAudioSource.Play();
		}
	}

	/// <summary>
	/// Takes the oldest free source and moves it to the busy list before it plays, so Update can
	/// return it when playback ends.
	/// </summary>
	private AudioSource GetFreeAudioSource()
	{
		AudioSource result = null;
		if (_freeEffectSoundGameObjs.Count > 0)
		{
			result = _freeEffectSoundGameObjs[0];
			_busyEffectSoundGameObjs.Add(result);
			_freeEffectSoundGameObjs.RemoveAt(0);
		}
		return result;
	}

	public void SetBgmMute(bool mute)
	{
		_bgmSource.mute = mute;
	}

	/// <summary>
	/// Both lists are set because a source may be in either; sources move between them without
	/// touching mute, so the flag stays with each source.
	/// </summary>
	public void SetSeMute(bool mute)
	{
		for (int i = 0; i < _freeEffectSoundGameObjs.Count; i++)
		{
			_freeEffectSoundGameObjs[i].mute = mute;
		}
		for (int i = 0; i < _busyEffectSoundGameObjs.Count; i++)
		{
			_busyEffectSoundGameObjs[i].mute = mute;
		}
	}
}
public class BattleMsgUi : MonoBehaviour
{
	public UILabel _contentLb;

	public TweenLetters _tweenLetters;

	private VoidCallback _finishCb;

	private bool _forward;

	public void Show(string color, string msg, VoidCallback finishCb)
	{
		// Any colour other than "yellow" gives a red outline.
		if (color == "yellow")
		{
			_contentLb.effectColor = Color.yellow;
		}
		else
		{
			_contentLb.effectColor = Color.red;
		}
		_contentLb.text = msg;
		_tweenLetters.Play(true);
		_forward = true;
		_finishCb = finishCb;
	}

	/// <summary>
	/// Called at each tween end: the first plays the letters back in reverse, the second calls the
	/// finish callback, which must not be null.
	/// </summary>
	public void OnFinishedTween()
	{
		if (_forward)
		{
			_tweenLetters.Play(false);
			_forward = false;
		}
		else
		{
			_finishCb();
		}
	}
}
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
		// The same text is passed as both skill name and message, so a non-empty msg always picks
		// layout 2.
		ui.SetUi(ownerTf, msg, msg, isEnemy);
		return ui;
	}

	/// <summary>
	/// Reparents under the UI root's "Camera" child; Find returns null if that child is missing,
	/// and the lines after it then throw.
	/// </summary>
	private void Awake()
	{
		GameUiCtrl gameUiCtrl = DontDestroySingleton<GameMgr>.Instance.gameUi.GetComponent<GameUiCtrl>();
		UIRoot uiRoot = gameUiCtrl._uiRoot;
		Transform cameraTf = uiRoot.transform.Find("Camera");
		_mainCamera = Camera.main;
		_uiCamera = cameraTf.GetComponent<Camera>();
		_transform = base.transform;
		_transform.parent = cameraTf;
		// Assigning localPosition to itself keeps whatever value the transform holds after
		// reparenting.
		_transform.localPosition = _transform.localPosition;
		_transform.localRotation = Quaternion.identity;
		_transform.localScale = Vector3.one;
	}

	private void Update()
	{
		UpdatePos();
	}

	/// <summary>
	/// Maps the owner's world position through main-camera viewport space into the UI camera's
	/// world space; z is zeroed so the point lands on the UI camera's near plane.
	/// </summary>
	private void UpdatePos()
	{
		// A null or destroyed owner leaves the bubble where it last was.
		if (_ownerTf != null)
		{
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
		// Picks the layout index: 2 when skill name and message are both set, 1 for skill name
		// only, 0 otherwise; the arrays below are indexed the same way.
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
					if (!isEnemy)
					{
						// Index 0 colours the player side and index 1 the enemy side.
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

	/// <summary>
	/// Hides the bubble without destroying it; SetUi shows it again.
	/// </summary>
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

	/// <summary>
	/// Unlike the speech bubble, this UI is placed only at Start and in SetUi, not each frame, so
	/// it does not follow a moving owner.
	/// </summary>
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
		// Fill ratio, e.g. 30 of 120 HP gives 0.25; maxHp of zero gives infinity or NaN rather
		// than an exception.
		_hpSl.value = (float)currHp / (float)maxHp;
		_hpLb.text = currHp.ToString();
		UpdateTurnUi(turn);
	}

	/// <summary>
	/// A negative turn hides the turn sprite; zero or more shows the sprite named by prefix plus
	/// number, e.g. turn 3 gives kTurnPrefix + "3".
	/// </summary>
	private void UpdateTurnUi(int turn)
	{
		if (turn >= 0)
		{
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
