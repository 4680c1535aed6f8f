/*
 * Owns both sides' character slots and their spawn-point transforms. Init creates one empty slot
 * and one position per child of the scene's team and enemy anchors, then places team characters;
 * CreateEnemy fills enemy slots from stage, dungeon or game-info data. AddCharacter is the only
 * caller of CreateCharacter, and it destroys any previous occupant of the slot. State classes
 * query the lists through GetOpponentList, GetAllyList and GetOrigPos, which expect slot indices
 * within the lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterMgr {
	#region Fields
	private	Transform			_parentPosTf;
	/// <summary>
	/// Slot lists indexed by slot number; null marks an empty slot, and Init sets their length.
	/// </summary>
	private	List<Character>		_teamList		= new List<Character>();
	private	List<Character>		_enemyList		= new List<Character>();
	private	List<Transform>		_teamPosList	= new List<Transform>();
	private	List<Transform>		_enemyPosList	= new List<Transform>();
	#endregion

	#region Properties
	public	List<Character>	teamList	{ get { return _teamList; } }
	public	List<Character>	enemyList	{ get { return _enemyList; } }
	#endregion
	
	#region Public Methods
	public void Init(GameScene gameScene) {
		// 自分配下に生成する
		_parentPosTf = gameScene.transform;

		for (int i = 0; i < gameScene._teamPosTf.childCount; i++) {
			_teamList.Add(null);
			_teamPosList.Add(gameScene._teamPosTf.GetChild(i).transform);
		}
		for (int i = 0; i < gameScene._enemyPosTf.childCount; i++) {
			_enemyList.Add(null);
			_enemyPosList.Add(gameScene._enemyPosTf.GetChild(i).transform);
		}

		// Only team anchors bound placement: with 5 anchors and 7 placement ids, ids 0–4 are
		// placed and the rest are dropped.
		int posSize = _teamPosList.Count;

		List<int> charIdList = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharactersByBattleType();
		for (int i = 0; i < charIdList.Count; i++) {
			if (posSize <= i) break;

			int charId = charIdList[i];
			int level = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData.GetCharacterLv(charId);
			// The slot index equals the id's position in the placement list.
			AddCharacter(false, charId, i, level);
		}
	}

	public void UnInit() {
		// Loops to kTeamSlotCount rather than the list length, so each list needs at least that
		// many entries.
		for (int i = 0; i < ConstHelper.kTeamSlotCount; i++) {
			DestroyCharacter(i);
		}
		DestroyEnemy();
	}

	/// <summary>
	/// Puts a character into a slot on the chosen side. A slotIdx of kInvalidValue picks the first
	/// empty slot and returns unchanged if there is none. A charId of kInvalidValue leaves chara
	/// null, which clears the slot. Enemies are turned 180 degrees around Y.
	/// </summary>
	public void AddCharacter(bool isEnemy, int charId, int slotIdx, int level) {
		var		posList		= default(List<Transform>);
		var		targetList	= default(List<Character>);
		var		rotation	= Quaternion.identity;
		if (!isEnemy) {
			targetList	= _teamList;
			posList		= _teamPosList;
		}
		else {
			rotation	= Quaternion.Euler(new Vector3(0f, 180f, 0f));
			targetList	= _enemyList;
			posList 	= _enemyPosList;
		}

		if (slotIdx == ConstHelper.kInvalidValue) {
			int emptyIdx = GetEmptyIndex(targetList);
			if (emptyIdx == -1) return;
			slotIdx = emptyIdx;
		}

		var		chara	= default(Character);
		if (charId != ConstHelper.kInvalidValue) {
			chara			= CreateCharacter(charId, slotIdx, isEnemy, level);
			chara.pos		= posList[slotIdx].position;
			chara.transform.rotation = rotation;
		}

		var		currChara	= targetList[slotIdx];
		// The previous occupant is uninitialised and destroyed before its slot entry is replaced.
		if (currChara != null) {
			currChara.Uninit();
			ResourceMgr.DestroyGameObj(currChara.gameObject, 0f);
		}
		targetList[slotIdx] = chara;

		return;
	}


	/// <summary>
	/// Returns the lowest null index, or -1 when every slot is filled; for example, [A, null, B,
	/// null] gives 1.
	/// </summary>
	private int GetEmptyIndex(List<Character> targetList) {
		int emptyIdx = -1;
		int count = targetList.Count;
		for (int i = 0; i < count; i++) {
			if (targetList[i] != null) continue;

			emptyIdx = i;
			break;
		}
		return emptyIdx;
	}

	/// <summary>
	/// Checks team slots only; it also returns true when the list has no entries.
	/// </summary>
	public bool IsEmpty() {
		bool empty = true;
		for (int i = 0; i < _teamList.Count; i++) {
			if (_teamList[i] != null) {
				empty = false;
				break;
			}
		}
		return empty;
	}
	
	/// <summary>
	/// Uses the character data's prefab unless a team character whose data lists costumes has one
	/// equipped, in which case the costume prefab is used. The instance is parented under the
	/// scene, its scale is reset, and it is initialised and started in AttackWait.
	/// </summary>
	private Character CreateCharacter(int charId, int slotIdx, bool isEnemy, int level) {
		Res.Character	charData		= DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
		string			prefabPath		= charData._prefabPath;
		
		if (!isEnemy && charData._costumeIds.Count > 0) {
			CharacterData	tdata		= DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
			int				costumeId	= tdata._equipCostumeId;
			
			if (costumeId != ConstHelper.kInvalidValue) {
				Res.Costume cData = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(costumeId);
				prefabPath		= cData._pfPath;
			}
		}

		var		go			= ResourceMgr.InstantiateGameObj(prefabPath, Vector3.zero, Quaternion.identity, _parentPosTf);
				go.transform.localScale	= Vector3.one;

		Character character = go.GetComponent<Character>();
		character.Init(charId, slotIdx, isEnemy, level);
		character.SetState(UnitStateIndex.AttackWait, null);
		return character;
	}


	/// <summary>
	/// Team side only; enemies are cleared by DestroyEnemy. Uninit runs before the slot is nulled
	/// and the object destroyed.
	/// </summary>
	public void DestroyCharacter(int slotIdx) {
		var		character	= teamList[slotIdx];
		if (character != null) {
			character.Uninit();
			_teamList[slotIdx]	= null;
			ResourceMgr.DestroyGameObj(character.gameObject, 0f);
		}
	}

	/// <summary>
	/// Stage battles use the stage id as the enemy level. Ids past the last configured stage reuse
	/// its data unless they are multiples of kBossAppearStage: with a last stage of 50 and a boss
	/// interval of 10, id 53 loads stage 50 and id 60 keeps 60.
	/// </summary>
	public void CreateEnemy(BattleType battleType, int id) {
		int			level		= 1;
		var			enemies		= default(List<int>);
		int			idxOffset	= 0;

		if(battleType == BattleType.Stage) {
			// 最終ステージを超える場合で且つボス出現ステージ以外の場合、現在のステージ番号を最終ステージに置き換える
			int		stageId		= id;
					level		= id;
			int 	lastStageSettingId  = DontDestroySingleton<ResourceMgr>.Instance.settingLoader._lastStageSettingId;
			if (id > lastStageSettingId && id % ConstHelper.kBossAppearStage != 0) {
				stageId = lastStageSettingId;
			}

			Res.Stage	stageData	= DontDestroySingleton<ResourceMgr>.Instance.stageLoader.GetData(stageId);
			enemies = stageData._enemies;
			// Rotating stages shift every enemy id by an element index derived from the level, so
			// the same stage data yields different characters.
			if(stageData._rotation)
			{
				int		elementIdx	= CommonUtil.CalcElementIdxByStage(level);
						idxOffset	= elementIdx;
			}

		} else if (battleType == BattleType.Dungeon) {
			Res.Dungeon	data	= DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(id);
			enemies				= data._enemies;
			level				= data._battleLv;

		} else {
			// Any other battle type takes enemies and level from the game info.
			enemies				= DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.enemies;
			level				= DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.highCharLv;
		}

		for (int i = 0; i < enemies.Count; i++) {
			// Entries equal to kInvalidValue leave that slot untouched; the slot index is the
			// entry's position.
			if (enemies[i] == ConstHelper.kInvalidValue) continue;
			AddCharacter(true, enemies[i] + idxOffset, i, level);
		}
	}


	public void DestroyEnemy() {
		for (int slotIdx = 0; slotIdx < ConstHelper.kTeamSlotCount; slotIdx++) {
			var		character	= enemyList[slotIdx];
			if (character != null) {
				character.Uninit();
				_enemyList[slotIdx]	= null;
				ResourceMgr.DestroyGameObj(character.gameObject, 0f);
			}
		}
	}

	/// <summary>
	/// Restores the status of living team characters; dead ones and empty slots are skipped.
	/// </summary>
	public void ResetAlly() {
		for (int slotIdx = 0; slotIdx < ConstHelper.kTeamSlotCount; slotIdx++) {
			var		character	= teamList[slotIdx];
			if (character != null) {
				if (!character.isDead) {
					character.ResetStatus();
				}
			}
		}
	}

	/// <summary>
	/// Returns the other side's list: a team character (isEnemy false) gets enemyList. GetAllyList
	/// does the reverse.
	/// </summary>
	public List<Character> GetOpponentList(bool isEnemy) {
		var		targetList	= default(List<Character>);
		if (!isEnemy) {
			targetList		= enemyList;
		} else {
			targetList		= teamList;
		}

		return targetList;
	}

	public List<Character> GetAllyList(bool isEnemy) {
		var		targetList	= default(List<Character>);
		if (isEnemy) {
			targetList	= enemyList;
		} else {
			targetList	= teamList;
		}

		return targetList;
	}


	public Transform GetOrigPos(bool isEnemy, int slotIdx) {
		var		origPos		= default(Transform);
		if (isEnemy) {
			origPos			= _enemyPosList[slotIdx];
		}
		else {
			origPos			= _teamPosList[slotIdx];
		}

		return origPos;
	}
	

	/// <summary>
	/// Resolves the list through the game manager's characterMgr rather than this instance.
	/// </summary>
	public bool IsAliveFrontLine(bool isEnemy)
	{
		List<Character> targetList = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(isEnemy);

		return IsAliveFrontLine(targetList);
	}

	/// <summary>
	/// True if any of the first kFrontLineCount slots holds a living character; later slots never
	/// count.
	/// </summary>
	public bool IsAliveFrontLine(List<Character> targetList) {
		bool alive = false;
		for (int slotIdx = 0; slotIdx < ConstHelper.kTeamSlotCount; slotIdx++) {
			var character = targetList[slotIdx];
			if (character != null) {
				if (!character.isDead && slotIdx < ConstHelper.kFrontLineCount) {
					alive = true;
					break;
				}
			}
		}
		return alive;
	}

	/// <summary>
	/// Counts living characters on the caller's own side; empty slots are excluded.
	/// </summary>
	public int GetAliveCount(bool isEnemy)
	{
		int aliveCount = 0;
		List<Character> targetList = GetAllyList(isEnemy);

		for (int slotIdx = 0; slotIdx < ConstHelper.kTeamSlotCount; slotIdx++)
		{
			var character = targetList[slotIdx];
			if (character != null)
			{
				if (!character.isDead)
				{
					aliveCount++;
				}
			}
		}

		return aliveCount;
	}

	// キャラポーズ
	public void SetPause(bool pause)
	{
		for(int i = 0; i < ConstHelper.kTeamSlotCount; i++)
		{
			if (_teamList [i] != null) {
				_teamList [i].SetPause (pause);
			}
			
			if (_enemyList [i] != null) {
				_enemyList [i].SetPause (pause);
			}
		}
	}

	#endregion
}
