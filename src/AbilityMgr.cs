/*
 * Tracks the support skills and the turn skill that affect one character, and turns them into stat
 * bonuses, heals, extra attacks and added or reduced damage during battle. Refresh walks the
 * owner's ability list for an apply-point mask, resolves each ability to a support skill or a turn
 * skill, hands support skills to the chosen target characters, and records the turn skill id and
 * countdown here. Support skill ids come in through AddSkill and go into two lists: stat buffs,
 * summed by GetStatusValue, and action skills, used by ProcSupportActionSkill, IsMultiAtk and
 * ExistActionSkill. Init must run first because most paths read _owner, and Clear drops skills
 * whose apply point fits a mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityMgr {
	private Character _owner;
	/// <summary>
	/// Set by Refresh and read by ActivateTurnSkill to find the level of the ability in the turn
	/// skill's category.
	/// </summary>
	private List<AbilityData> _ownerAbilitys;
	/// <summary>
	/// Ids of support skills with a non-empty _action; AddSkill keeps this list free of duplicates.
	/// </summary>
	private List<string> _supportActionSkills = new List<string>();
	/// <summary>
	/// Ids of support skills with at least one stat type; AddSkill does not check for duplicates,
	/// so the same id can appear more than once and then counts once per entry in GetStatusValue.
	/// </summary>
	private List<string> _applyPointStatBuffSkills = new List<string>();
	/// <summary>
	/// Configured turn count of the current turn skill; _currTurn is the countdown that
	/// ReduceCurrTurn lowers and ActivateTurnSkill resets.
	/// </summary>
	private int _turn;
	private int _currTurn;
	private string _turnSkillId;

	public AbilityMgr() {
		
	}

	public void Init(Character owner) {
		_owner = owner;
		// Both counters stay at kInvalidValue until Refresh finds a turn skill whose apply point
		// fits the mask.
		_currTurn = _turn = ConstHelper.kInvalidValue;
	}

	#region property
	public int currTurn {
		get {
			return _currTurn;
		}
	}

	public string turnSkillId {
		get {
			return _turnSkillId;
		}
	}
	#endregion

	#region support skill
	public bool ExistActionSkill(string action) {
		bool result = _supportActionSkills.Exists((string skillId)=> {
			Res.SupportSkill skill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(skillId);
			return skill._action == action;
		});

		return result;
	}

	/// <summary>
	/// Sums the bonus for one stat over every stat-buff entry, scaling each entry by its ratio. For
	/// example, a skill giving 5 Attack with ratio type "aliveAllyCount" and 3 living characters on
	/// the owner's side adds 15.
	/// </summary>
	public float GetStatusValue(StatusIndex index) {
		float value = 0.0f;

		for (int i = 0; i < _applyPointStatBuffSkills.Count; ++i) {
			// Any ratio type other than "aliveAllyCount", and an empty one, keeps the plain 1.0
			// multiplier.
			float ratio = 1.0f;
			Res.SupportSkill resSKill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(_applyPointStatBuffSkills[i]);
			if (!string.IsNullOrEmpty(resSKill._statRatioType)) {
				if (resSKill._statRatioType == "aliveAllyCount") {
					ratio = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetAliveCount(_owner.isEnemy);
				}
			}

			value += GetSkillValue(index, resSKill, ratio);
		}

		return value;
	}

	private float GetSkillValue(StatusIndex index, Res.SupportSkill resSKill, float ratio) {
		float value = 0.0f;
		// _statTypes and _statValues are parallel lists, so _statValues needs an entry at every
		// index of _statTypes; a stat listed twice adds both values.
		for (int i = 0; i < resSKill._statTypes.Count; ++i) {
			if (resSKill._statTypes[i] == index) {
				value += resSKill._statValues[i] * ratio;
			}
		}

		return value;
	}

	public void AddSkill(Res.SupportSkill resSkill) {
		if (resSkill._statTypes.Count > 0) {
			_applyPointStatBuffSkills.Add(resSkill._id);
		}

		// A skill can go into both lists when it has stat types and an action.
		if (!string.IsNullOrEmpty(resSkill._action) && !_supportActionSkills.Contains(resSkill._id)) {
			_supportActionSkills.Add(resSkill._id);
		}

		LogUtil.ShowSkill(false, true, _owner.charId, _applyPointStatBuffSkills, _supportActionSkills);
	}

	/// <summary>
	/// List.Remove drops only the first matching entry, so a buff id that was added twice is still
	/// counted once after one RemoveSkill.
	/// </summary>
	public void RemoveSkill(Res.SupportSkill resSkill) {
		if (_applyPointStatBuffSkills.Contains(resSkill._id)) {
			_applyPointStatBuffSkills.Remove(resSkill._id);
		}

		if (_supportActionSkills.Contains(resSkill._id)) {
			_supportActionSkills.Remove(resSkill._id);
		}

		LogUtil.ShowSkill(false, false, _owner.charId, _applyPointStatBuffSkills, _supportActionSkills);
	}

	public void Clear(SkillApplyPoint pointMask) {
		// kAll empties the list outright; any other mask removes only the skills whose whole apply
		// point lies inside the mask.
		if (pointMask == SkillApplyPoint.kAll) {
			_supportActionSkills.Clear();
		} else {
			// Ids are collected first and removed afterwards so the list is not changed while the
			// loop indexes through it.
			List<string> removeList = new List<string>();
			for (int i = 0; i < _supportActionSkills.Count; ++i) {
				Res.SupportSkill skill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(_supportActionSkills[i]);
				// Subset test: with skill bits 0110 and mask 0111 the AND gives 0110 and the skill
				// matches; with mask 0100 the AND gives 0100 and it does not. A skill with no
				// apply-point bits matches every mask.
				if (skill._applyPoint == (pointMask & skill._applyPoint)) {
					removeList.Add(skill._id);
				}
			}

			for (int i = 0; i < removeList.Count; ++i) {
				_supportActionSkills.Remove(removeList[i]);
			}
		}
		
		if (pointMask == SkillApplyPoint.kAll) {
			_applyPointStatBuffSkills.Clear();
		} else {
			// A buff id stored twice is found twice here, so both of its entries are removed.
			List<string> removeList = new List<string>();
			for (int i = 0; i < _applyPointStatBuffSkills.Count; ++i) {
				Res.SupportSkill skill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(_applyPointStatBuffSkills[i]);
				if (skill._applyPoint == (pointMask & skill._applyPoint)) {
					removeList.Add(skill._id);
				}
			}

			for (int i = 0; i < removeList.Count; ++i) {
				_applyPointStatBuffSkills.Remove(removeList[i]);
			}
		}

		LogUtil.ShowSkill(false, false, _owner.charId, _applyPointStatBuffSkills, _supportActionSkills);
	}

	/// <summary>
	/// Also replaces the ability list that ActivateTurnSkill later searches, so Refresh must run
	/// before a turn skill can fire.
	/// </summary>
	public void Refresh(SkillApplyPoint pointMask, List<AbilityData> abilitys) {
		_ownerAbilitys = abilitys;

		for (int i = 0; i < abilitys.Count; ++i) {
			AbilityData abilityData = abilitys[i];
			Res.Ability resAbility = ResourceMgr.GetAbility(abilityData.GetRealAbilityId());

			// A weapon ability only adds the support skill referenced by its _skill id; a weapon
			// without one is skipped.
			if (resAbility.loaderType == Res.LoaderType.kWeaponLoader) {
				Res.Weapon weaponSkill = resAbility as Res.Weapon;
				if (weaponSkill._skill == ConstHelper.kInvalidValue) {
					continue;
				}
				
				var resSupportSkill = ResourceMgr.GetAbility(weaponSkill._skill) as Res.SupportSkill;
				if (CheckSupportSkill(pointMask, resSupportSkill) == false) {
					continue;
				}
				UpdateSupportSkill(resSupportSkill);
			} else if (resAbility.loaderType == Res.LoaderType.kTurnSkillLoader) {
				Res.TurnSkill turnSkill = resAbility as Res.TurnSkill;
				if (turnSkill._applyPoint != (pointMask & turnSkill._applyPoint)) {
					continue;
				}
				// When several turn skills pass the mask, the one that comes last in the list
				// wins.
				_turnSkillId = turnSkill._id;
				_currTurn = _turn = turnSkill._turn;
			} else {
				var resSupportSkill = resAbility as Res.SupportSkill;
				if (CheckSupportSkill(pointMask, resSupportSkill) == false) {
					continue;
				}
				UpdateSupportSkill(resSupportSkill);
			}
		}
	}

	/// <summary>
	/// A skill inside the mask whose HP condition fails is removed from this manager's own lists
	/// before it is skipped.
	/// </summary>
	private bool CheckSupportSkill(SkillApplyPoint pointMask, Res.SupportSkill resSkill) {
		if (resSkill._applyPoint != (pointMask & resSkill._applyPoint)) {
			return false;
		}

		if (IsSatisfyCondition(resSkill) == false) {
			RemoveSkill(resSkill);
			return false;
		}

		return true;
	}

	private void UpdateSupportSkill(Res.SupportSkill resSkill) {
		List<Character> targetList = new List<Character>();
		// An unlisted target kind leaves targetList empty, so nothing is applied.
		switch (resSkill._target) {
			case SkillTarget.MySelf:
				targetList.Add(_owner);
				break;
			case SkillTarget.Ally:
				targetList = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetAllyList(_owner.isEnemy);
				break;
			case SkillTarget.Opponent:
				targetList = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(_owner.isEnemy);
				break;
		}

		switch (resSkill._targetPeople) {
			case SkillTargetPeople.One:
				UpdateSkillToOne(resSkill, targetList, _owner.isDead);
				break;
			case SkillTargetPeople.Around:
				UpdateSkillToAround(resSkill, targetList, _owner.isDead);
				break;
			case SkillTargetPeople.All:
				UpdateSkillToAll(resSkill, targetList, _owner.isDead);
				break;
		}
	}

	/// <summary>
	/// Applies to every living entry in targetList, the same way UpdateSkillToAll does.
	/// </summary>
	private void UpdateSkillToOne(Res.SupportSkill resSkill, List<Character> targetList, bool isDead)  {
		for (int i = 0; i < targetList.Count; ++i) {
			Character target = targetList[i];
			if (target == null || target.isDead) {
				continue;
			}

			// A skill with _turn 0 is taken back from the targets once the owner is dead; in every
			// other case it is added again.
			if (isDead && resSkill._turn == 0) {
				target.RemoveSkill(resSkill);
			} else {
				target.AddSkill(resSkill);
			}
		}
	}

	private void UpdateSkillToAround(Res.SupportSkill resSkill, List<Character> targetList, bool isDead) {
		// The neighbor table is keyed by the owner's slot index, and the index it returns is used
		// directly as a position in targetList, so that list must be ordered by formation slot.
		Res.Neighbor resNeighbor = DontDestroySingleton<ResourceMgr>.Instance.neighborLoader.GetData(_owner.slotIdx.ToString());
		for (int i = 0; i < resSkill._buffArea.Count; ++i) {
			int index = resNeighbor.GetIndex(resSkill._buffArea[i]);
			if (index != ConstHelper.kInvalidValue) {
				Character target = targetList[index];
				if (target == null || target.isDead) {
					continue;
				}

				if (isDead && resSkill._turn == 0) {
					target.RemoveSkill(resSkill);
				} else {
					target.AddSkill(resSkill);
				}
			}
		}
	}

	private void UpdateSkillToAll(Res.SupportSkill resSkill, List<Character> targetList, bool isDead)  {
		for (int i = 0; i < targetList.Count; ++i) {
			Character target = targetList[i];
			if (target == null || target.isDead) {
				continue;
			}

			if (isDead && resSkill._turn == 0) {
				target.RemoveSkill(resSkill);
			} else {
				target.AddSkill(resSkill);
			}
		}
	}

	/// <summary>
	/// Returns true when the skill has no HP condition; otherwise it compares the owner's HP
	/// percentage using inclusive "below" and "above" bounds or an exact "equal". Any other
	/// operator string gives false.
	/// </summary>
	private bool IsSatisfyCondition(Res.SupportSkill resSkill) {
		if (resSkill._hpCondition == ConstHelper.kInvalidValue) {
			return true;
		}

		int currHpPercent = MathFunc.GetPercent(_owner.currHp, _owner.maxHp);
		if (currHpPercent <= resSkill._hpCondition	&& resSkill._conditionOptr == "below") {
			return true;
		}

		if (currHpPercent >= resSkill._hpCondition && resSkill._conditionOptr == "above") {
			return true;
		}

		if (currHpPercent == resSkill._hpCondition && resSkill._conditionOptr == "equal") {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only the heal action has an effect here; other action skills inside the mask are passed
	/// over.
	/// </summary>
	public void ProcSupportActionSkill(SkillApplyPoint pointMask) {
		for (int i = 0; i < _supportActionSkills.Count; ++i) {
			Res.SupportSkill skill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(_supportActionSkills[i]);
			if (skill._applyPoint != (pointMask & skill._applyPoint)) {
				continue;
			}

			if (skill._action == ConstHelper.kSkillActionHeal) {
				_owner.Heal(skill._actionValue);
			}
		}
	}

	/// <summary>
	/// Heals from initial-attack skills are applied before those skills are cleared, so this order
	/// matters.
	/// </summary>
	public void ProcInitAttackEnd() {
		ProcSupportActionSkill(SkillApplyPoint.kinitAttack);
		Clear(SkillApplyPoint.kinitAttack);
	}

	#endregion

	#region turn skill

	/// <summary>
	/// Counts down by one per call and stops at 0; it never goes negative.
	/// </summary>
	public void ReduceCurrTurn() {
		--_currTurn;
		if (currTurn < 0) {
			_currTurn = 0;
		}
	}

	/// <summary>
	/// Returns extra damage derived from the turn skill, or 0 when its apply point is outside the
	/// mask, when it heals, or when no branch matches.
	/// </summary>
	public int ActivateTurnSkill(SkillApplyPoint pointMask, int damage, AttackType attackType, Character targetChar, bool mainDmg) {
		Res.TurnSkill resTurnSkill = DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(_turnSkillId);
		if (resTurnSkill._applyPoint != (pointMask & resTurnSkill._applyPoint)) {
			return 0;
		}

		int category = CommonUtil.GetAbilityCategory(resTurnSkill._resIdx);
		// FindIndex returns -1 when the owner has no ability in the turn skill's category, and the
		// index below then throws, so such an ability must exist.
		int idx = _ownerAbilitys.FindIndex((AbilityData ability)=> {
			int abilityCategory = CommonUtil.GetAbilityCategory(ability._abilityId);
			return abilityCategory == category;
		});

		int level = _ownerAbilitys[idx]._level;
		int propertyDamage = 0;
		// Percentage that grows with level: base 20, level 3 and 5 per level give (20 + 15) / 100
		// = 0.35, so 200 damage turns into 70.
		float ratio = (resTurnSkill._statValue + level * resTurnSkill._lvUpStatRatio) / 100.0f;
		bool activateSkill = false;

		if (resTurnSkill._action == ConstHelper.kSkillActionHeal) {
			int healHp = (int)(damage * ratio);
			_owner.Heal(healHp);

			if (resTurnSkill._areaHeal) {
				List<Character> allyList = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetAllyList(_owner.isEnemy);
				Res.Neighbor resNeighbor = DontDestroySingleton<ResourceMgr>.Instance.neighborLoader.GetData(_owner.slotIdx.ToString());
				// Area heal reaches only the North and South neighbors of the owner's slot, each
				// receiving the same amount as the owner.
				int index = resNeighbor.GetIndex(FormationDirectionType.North);

				if (index != ConstHelper.kInvalidValue) {
					Character up = allyList[index];
					if (up != null && up.isDead == false) {
						up.Heal(healHp);
					}
				}

				index = resNeighbor.GetIndex(FormationDirectionType.South);
				if (index != ConstHelper.kInvalidValue) {
					Character down = allyList[index];
					if (down != null && down.isDead == false) {
						down.Heal(healHp);
					}
				}
			}
			activateSkill = true;
		} else if (resTurnSkill._action == "addDamage") {
			if (resTurnSkill._statType == "dmg") {
				propertyDamage = (int)(damage * ratio);
			} else if (resTurnSkill._statType == "hpDiff") {
				propertyDamage = (int)((_owner.maxHp - _owner.currHp) * ratio);
			} else if (resTurnSkill._statType == "mdef") {
				propertyDamage = (int)(_owner.GetStatusValue(StatusIndex.MagicDefense, SkillApplyPoint.kAll) * ratio);
			} else if (resTurnSkill._statType == "def") {
				propertyDamage = (int)(_owner.GetStatusValue(StatusIndex.Defense, SkillApplyPoint.kAll) * ratio);
			} else if (resTurnSkill._statType == "spd") {
				propertyDamage = (int)(_owner.GetStatusValue(StatusIndex.Speed, SkillApplyPoint.kAll) * ratio);
			} else if (resTurnSkill._statType == "atk") {
				propertyDamage = (int)(_owner.GetStatusValue(StatusIndex.Attack, SkillApplyPoint.kAll) * ratio);
			}

			activateSkill = true;
		} else if (resTurnSkill._action == "decreaseStat") {
			if (resTurnSkill._statType == "def") {
				propertyDamage = (int)(targetChar.GetStatusValue(StatusIndex.Defense, SkillApplyPoint.kAll) * ratio);
			} else if (resTurnSkill._statType == "mdef") {
				propertyDamage = (int)(targetChar.GetStatusValue(StatusIndex.MagicDefense, SkillApplyPoint.kAll) * ratio);
			}

			activateSkill = true;
		} else if ((attackType == AttackType.Atk && resTurnSkill._action == "reduceDamage") || (attackType == AttackType.Matk && resTurnSkill._action == "reduceMagicDamage")
					|| ((resTurnSkill._action == "reduceAllDamage"))) {
			if (resTurnSkill._statType == "dmg") {
				propertyDamage = (int)(damage * ratio);
			}
			string skillName = ResourceMgr.GetCapt(DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(resTurnSkill._id)._nameCaptId);
			_owner.ShowSpeechBubble(skillName, string.Empty);
			activateSkill = true;
		}

		// Only the main damage hit restarts the countdown, setting it to one above the configured
		// turn count; for example, _turn 3 sets _currTurn to 4.
		if (activateSkill && mainDmg) {
			_currTurn = _turn + 1;
		}

		return propertyDamage;
	}

	#endregion

	/// <summary>
	/// Uses the first multi-attack action skill: with an action value of 3, attack counts 0, 1 and
	/// 2 return true and 3 returns false. When no such skill exists, Find returns null and the
	/// result is false.
	/// </summary>
	public bool IsMultiAtk(int atkCount) {
		string skillId = _supportActionSkills.Find((string id)=> {
			var skill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(id);
			return skill._action == ConstHelper.kSkillActionMultiAtk;
		});

		if (!string.IsNullOrEmpty(skillId)) {
			var skill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(skillId);
			if (atkCount < skill._actionValue) {
				return true;
			}
		}

		return false;
	}

	public bool ExistActionSkill(ArmyType armyType) {
		bool result = _supportActionSkills.Exists((string skillId)=> {
			Res.SupportSkill skill = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(skillId);
			return CommonUtil.ConvertArmyType(skill._action) == armyType;
		});

		return result;
	}
}
