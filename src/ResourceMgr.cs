/*
 * Gathers the game's table loaders behind one persistent singleton and adds static helpers for
 * loading, instantiating and destroying Unity objects. Each loader field starts null and is filled
 * by its property on first read, so callers never construct loaders themselves. LoadAllData lets a
 * caller bring one loader into existence by LoaderType and call Empty on it, one type per call,
 * and GetLoaderCount gives how many types it handles. GetCapt and GetAbility reach the caption,
 * weapon, turn-skill and support-skill loaders through ResourceMgr.Instance. All
 * InstantiateGameObj overloads end in the one that places, parents and orients the new object.
 */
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
	/// <summary>
	/// Every loader field below stays null until its matching property is first read, then holds
	/// that same instance for as long as the singleton lives; nothing here ever sets a field back
	/// to null.
	/// </summary>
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

	/// <summary>
	/// The only backing field whose property name differs from it (imgLoader), and the only loader
	/// with no case in LoadAllData, so it is created solely by reading imgLoader.
	/// </summary>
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
			// The conditional both assigns and returns the new instance on the first read; later
			// reads skip construction and return the stored one. Every property below repeats this
			// pattern.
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

	/// <summary>
	/// Static, so it needs no singleton instance. Unity's Resources.Load takes a path relative to a
	/// Resources folder, without extension, and returns null when nothing is found there.
	/// </summary>
	public static UnityEngine.Object Load(string path)
	{
		return Resources.Load(path);
	}

	public static GameObject InstantiateGameObj(string path, Vector3 position, Quaternion rotation, Transform parent = null)
	{
		// Loads the asset and hands it on unchanged, so a path that loads nothing reaches
		// Instantiate as null.
		return InstantiateGameObj(ResourceMgr.Load(path), position, rotation, parent);
	}

	public static GameObject InstantiateGameObj(UnityEngine.Object obj, Vector3 position, Quaternion rotation, Transform parent = null)
	{
		// Uses the instance returned by Instantiate as a GameObject; if the loaded asset is not a
		// GameObject or the path loads nothing, this is null and the next lines throw.
		GameObject instance = UnityEngine.Object.Instantiate(obj, position, rotation) as GameObject;
		if (parent != null)
		{
			// Assigning transform.parent keeps the object's current world placement, which is why
			// the local assignments below are needed to make the arguments parent-relative.
			instance.transform.parent = parent;
		}
		// Example: a parent at world (10,0,0) and position (1,0,0) leave the object at world
		// (1,0,0) after this line and at world (11,0,0) after the next. With no parent, local
		// equals world and both lines agree.
		instance.transform.position = position;
		// Overwrites the world-space placement above with a parent-relative one, so with a parent
		// the position argument ends up local to it; the rotation lines below do the same.
		instance.transform.localPosition = position;
		instance.transform.rotation = rotation;
		// With a parent, the final world rotation is the parent's rotation combined with the given
		// rotation, not the given rotation itself.
		instance.transform.localRotation = rotation;
		return instance;
	}

	public static GameObject InstantiateGameObj(UnityEngine.Object obj)
	{
		// No placement and no parent: the copy sits at the origin with identity rotation, at the
		// scene root.
		return InstantiateGameObj(obj, Vector3.zero, Quaternion.identity);
	}

	public static void DestroyGameObj(GameObject gameObj, float delaySec = 0f)
	{
		// Unity's Destroy never removes the object immediately; with the default delay of 0 it is
		// destroyed after the current update loop, so it is still usable for the rest of this
		// frame.
		UnityEngine.Object.Destroy(gameObj, delaySec);
	}

	public static string GetCapt(string captId)
	{
		// Reaching the loader through Instance creates the caption loader on the first call; the
		// result is whatever GetCaption returns for the id.
		return ResourceMgr.Instance.captLoader.GetCaption(captId);
	}

	/// <summary>
	/// Ability ids are routed by their type: weapon and turn-active ids to their tables, every
	/// other type to the support-skill table.
	/// </summary>
	public static Ability GetAbility(int abilityId)
	{
		// The type comes from CommonUtil, and the id itself is passed unchanged to whichever table
		// is chosen.
		AbilityType abilityType = CommonUtil.GetAbilityType(abilityId);
		if (abilityType == AbilityType.Weapon)
		{
			return ResourceMgr.Instance.weaponLoader.GetData(abilityId);
		}
		if (abilityType == AbilityType.TunActive)
		{
			return ResourceMgr.Instance.turnSkillLoader.GetData(abilityId);
		}
		// Any type not matched above, including one CommonUtil cannot place, falls through to this
		// support-skill lookup.
		return ResourceMgr.Instance.supportSkillLoader.GetData(abilityId);
	}

	/// <summary>
	/// Fixed count matching the 33 LoaderType members and LoadAllData cases; it must be changed
	/// together with them.
	/// </summary>
	public int GetLoaderCount()
	{
		// Matches the 33 cases in LoadAllData, while the class holds 34 loaders; the image loader
		// is the one with no case and is not counted.
		return 33;
	}

	/// <summary>
	/// The getter creates the chosen loader, which reads its table, if it does not exist yet; then
	/// Empty is called on it. Unlisted types do nothing.
	/// </summary>
	public void LoadAllData(LoaderType loaderType)
	{
		// Each case reads the property rather than the field, so the loader always exists before
		// Empty runs; calling again with the same type reuses the existing instance instead of
		// making a new one.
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
		// Number and neighbor appear here in the reverse of their field order; case order in a
		// switch has no effect on behaviour.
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
