/*
 * Runs one battle unit. Init loads ally data from the team, or enemy abilities from resource
 * tables, and works out stats, max HP, the status and speech-bubble UI and the Spine setup. Update
 * runs a state manager and a shaker each frame unless paused. AttackEvent is given to the
 * animation as its callback: it picks a target from the current state, spawns an effect, rolls
 * damage and crit, and pushes a kAttackToTargetEvt through GameMgr. Every Character registered in
 * Init receives that event, but only the one whose side and slot match calls SetDamage. Uninit
 * removes the listener and UI, and ResetStatus restores a unit for a new round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    // refer.   : 레퍼
    public SpriteRenderer _shadow;

    // member variables.
    private CharacterStateMgr _stateMgr;
    /// <summary>
    /// Fetched from the same GameObject in Awake; InitAni, SetAnimation, SetPause and IsPlaying all
    /// depend on it.
    /// </summary>
    private SpineAni _ani;
    private Transform _myTf;
    /// <summary>
    /// Created in Init by BattleStatusUi.AddUi, hidden by ProcDead, shown again by ResetStatus and
    /// destroyed in Uninit.
    /// </summary>
    private BattleStatusUi _battleStatUi;
    private BattleSpeechBubbleUi _speechBubbleUi;

    private int _charId;
    private int _slotIdx;
    private int _currHp;
    private int _maxHp;
    private int _lv;
    private int _grade;
    /// <summary>
    /// Only ResetDataFromCharacterData assigns the two crit fields, and only for allies with
    /// character data; otherwise they keep their earlier value, 0 on a new component, which skips
    /// the crit roll in AttackEvent.
    /// </summary>
    private int _criticalDmg;
    private int _criticalHit;
    /// <summary>
    /// Counts hits within one attack: incremented per AttackEvent in the Attack state, reset by
    /// ProcInitAttackEnd, and passed to IsMultiAtk.
    /// </summary>
    private int _atkCount;
    /// <summary>
    /// Costume and emblem ids are kInvalidValue unless ally character data supplies them; both are
    /// handed to _status.Init.
    /// </summary>
    private int _costumeId;
    private int _emblemId;

    private bool _isEnemy;
    /// <summary>
    /// Set in SetDamage when HP reaches 0 and cleared only by ResetStatus; while true SetDamage
    /// ignores every hit.
    /// </summary>
    private bool _dead;
    private bool _moved;
    /// <summary>
    /// True only for Stage enemies whose level passes the boss modulo test in Init; decides whether
    /// a Stage enemy gets abilities.
    /// </summary>
    private bool _isBoss;
    /// <summary>
    /// While true, Update skips both the state manager and the shaker; SetPause also pauses the
    /// animation.
    /// </summary>
    private bool _pause;

    /// <summary>
    /// Set on both the attacker and its target by CalcChase, and reset to None at the start of each
    /// initial attack.
    /// </summary>
    private ChaseType _chaseType;

    private Status _status = new Status();
    private AbilityMgr _abilityMgr = new AbilityMgr();
    private ObjectShaking _shaking = new ObjectShaking();
    /// <summary>
    /// Allies get the list returned by GetEquipAbilitys; enemies get EnemyAbilityData built from
    /// resource tables. InitAni searches it for a weapon, and RefreshAbility passes it to the
    /// ability manager.
    /// </summary>
    private List<AbilityData> _abilitys = new List<AbilityData>();
    private ElementType _elementType;
    /// <summary>
    /// Set by InitAni from the first weapon ability; when non-empty, its weapon effect replaces the
    /// character's attack effect. It is not cleared when no weapon is found.
    /// </summary>
    private string _resWeaponId;

    /// <summary>
    /// Written from bMainDmg on every attack event this unit receives, including events aimed at
    /// other units, and set true by SetCommanderDamage.
    /// </summary>
    public bool subDamaged { get; set; }
    #region -------------------------------- Behavior function

    // Use this for initialization
    void Awake()
    {
        _pause = false;
        // The state manager exists only from Awake on; before that, SetState does nothing and
        // IsCurrState and IsPrevState return false.
        _stateMgr = new CharacterStateMgr();
        _stateMgr.Init(this);
        _shaking.Init(gameObject);
        _myTf = transform;

        _ani = GetComponent<SpineAni>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // A paused unit freezes its state machine and shaking but still receives attack events
        // through HandleEventType.
        if (_pause)
        {
            return;
        }

        if (_stateMgr != null)
        {
            _stateMgr.Update();
        }
        if (_shaking != null)
        {
            _shaking.Update();
        }
    }
    #endregion


    #region -------------------------------- Init/Uninit & etc.
    /// <summary> 초기화 </summary>
    public void Init(int charId, int slotIdx, bool isEnemy, int level)
    {
        // Every registered Character receives every attack event, and HandleEventType filters by
        // side and slot. Uninit must run to remove this listener.
        DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kAttackToTargetEvt, HandleEventType);
        _moved = false;
        // Stays invalid until SetDamage records who hit this unit; counterattacks and chases read
        // it.
        attackerSlotIdx = ConstHelper.kInvalidValue;
        _charId = charId;
        _slotIdx = slotIdx;
        _isEnemy = isEnemy;
        _lv = level;
        _isBoss = false;
        // A Stage enemy becomes a boss when its level is a multiple of kBossAppearStage, and level
        // 0 also passes. Its level is then raised, so later status lookups use the boosted level.
        if (_isEnemy == true && DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType == BattleType.Stage && level % ConstHelper.kBossAppearStage == 0)
        {
            _isBoss = true;
            _lv += ConstHelper.kEnemyBossAddLv;
        }

        // Must run after _isBoss is decided, because Stage enemies load abilities only as bosses.
        // It must also run before _status.Init, which takes the costume and emblem ids it sets.
        ResetDataFromCharacterData();
        _status.Init(charId, this, _costumeId, _emblemId);
        _abilityMgr.Init(this);

        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
        Res.Element resElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(resChar._elementId);
        _elementType = resElement._elementType;

        // Max HP comes from the status with the kAlways mask and depends on the element, grade and
        // level set above.
        _maxHp = GetStatusValue(StatusIndex.Hp, SkillApplyPoint.kAlways);
        // The UI is built with whatever _currHp holds before SetCurrHp below, and SetCurrHp does
        // not refresh the UI itself.
        _battleStatUi = BattleStatusUi.AddUi(_currHp, _abilityMgr.currTurn, _myTf, resElement._elementSpName, _isEnemy);
        SetCurrHp(_maxHp);

        // The bubble is created empty and hidden at once; ShowSpeechBubble fills and shows it
        // later.
        _speechBubbleUi = BattleSpeechBubbleUi.AddUi(string.Empty, _myTf, _isEnemy);
        _speechBubbleUi.DeactivateUi();

        if (DontDestroySingleton<ResourceMgr>.Instance.settingLoader._showConsoleStat == true)
        {
            ShowDebugStat();
        }

        // Called last because it needs _abilitys and _grade from ResetDataFromCharacterData.
        InitAni(resChar, resElement);
    }

    private void InitAni(Res.Character resChar, Res.Element resElement)
    {
        // The element's default weapon animation is the fallback when no equipped weapon provides
        // a Spine path.
        string aniName = resElement._defaultWeaponSpPath;
        Res.Weapon weapon = null;
        // The first ability whose resource comes from the weapon loader wins, and the loop stops
        // there.
        for (int i = 0; i < _abilitys.Count; i++)
        {
            AbilityData ability = _abilitys[i];
            Res.Ability resAbility = ResourceMgr.GetAbility(ability.GetRealAbilityId());
            if (resAbility.loaderType == Res.LoaderType.kWeaponLoader)
            {
                weapon = resAbility as Res.Weapon;
                _resWeaponId = weapon._id;
                break;
            }
        }
        if (weapon != null && !string.IsNullOrEmpty(weapon._spPath))
        {
            aniName = weapon._spPath;
        }

        int spineSlotIdx = ConstHelper.kInvalidValue;
        // A valid slot index in the character resource is used directly. If it is invalid, enemies
        // take a slot by level bucket and allies take one by grade.
        if (resChar._spineSlotIdx == ConstHelper.kInvalidValue)
        {
            if (_isEnemy == true)
            {
                // Worked example: level 250 gives bucket 2. With 5 entries, entry 2 is used; with
                // 2 entries, count <= 2 holds, so the last entry is used.
                int idxByLv = _lv / 100;
                Res.EnemyLvSlot resEnemyLvAccSlot = DontDestroySingleton<ResourceMgr>.Instance.enemyLvSlotLoader.GetData(_charId);
                int count = resEnemyLvAccSlot._spineSlotIdxByLv.Count;
                if (count <= idxByLv)
                {
                    spineSlotIdx = resEnemyLvAccSlot._spineSlotIdxByLv[count - 1];
                }
                else
                {
                    spineSlotIdx = resEnemyLvAccSlot._spineSlotIdxByLv[idxByLv];
                }
            }
            else
            {
                Res.GradeAcc resGradeAcc = DontDestroySingleton<ResourceMgr>.Instance.gradeAccLoader.GetData(_charId);
                // Grade is 1-based, so grade 1 reads entry 0.
                spineSlotIdx = resGradeAcc._spineSlotIdxByGrade[_grade - 1];
            }
        }
        else
        {
            spineSlotIdx = resChar._spineSlotIdx;
        }

        // AttackEvent is handed to the animation as its attack callback.
        _ani.Init(AttackEvent, aniName, spineSlotIdx);
    }

    /// <summary> 최종화(Destroy) </summary>
    public void Uninit()
    {
        // Destroys both UI objects and removes the listener added in Init; ResetStatus cannot be
        // used after this.
        _battleStatUi.DestroyUi();
        _speechBubbleUi.DestroyUi();

        DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kAttackToTargetEvt, HandleEventType);
    }

    /// <summary> 캐릭터와 몬스터 데이터 리셋 </summary>
    private void ResetDataFromCharacterData()
    {
        // Defaults are restored on every call: enemies, and allies without data, end with invalid
        // costume and emblem ids and grade 1.
        _costumeId = ConstHelper.kInvalidValue;
        _emblemId = ConstHelper.kInvalidValue;
        _grade = 1;
        _abilitys.Clear();
        if (_isEnemy == false)
        {
            CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
            if (charData != null)
            {
                _grade = charData._grade;
                // Replaces the list reference with the one returned for the ally, instead of
                // filling the cleared list.
                _abilitys = charData.GetEquipAbilitys();
                _criticalDmg = charData._criticalDmg;
                _criticalHit = charData._criticalHit;

                _costumeId = charData._equipCostumeId;
                _emblemId = charData._equipEmblemId;
            }
        }
        else if (_isEnemy == true)
        {
            BattleType battleType = DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType;
            // Ordinary Stage enemies get no abilities. Only Stage bosses and enemies in other
            // battle types get them.
            if (battleType == BattleType.Stage && _isBoss == false)
            {
                return;
            }

            Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
            // The loop counts _abilityTypes but reads _abilityValues, so both lists are expected
            // to line up index by index.
            for (int i = 0; i < resChar._abilityTypes.Count; i++)
            {
                EnemyAbilityData ability = new EnemyAbilityData(battleType);
                ability._abilityId = resChar._abilityValues[i];

                if (battleType == BattleType.Dungeon3Battle)
                {
                    // In Dungeon3Battle every enemy ability uses the dungeon's highAbilityLv;
                    // other battle types leave level and tree at their constructor values.
                    ability._level = DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.highAbilityLv;

                    Res.Ability resAbility = ResourceMgr.GetAbility(ability._abilityId);
                    // Worked example: at level 45 a turn skill gets tree 45/21 = 2, and any other
                    // ability gets 45/11 = 4.
                    if (resAbility.loaderType == Res.LoaderType.kTurnSkillLoader)
                    {
                        // 궁은 21 Lv 마다 Tree 확장
                        ability._treeIdx = ability._level / 21;
                    }
                    else
                    {
                        // 어빌리티는 11 Lv 마다 Tree 확장
                        ability._treeIdx = ability._level / 11;
                    }
                }

                _abilitys.Add(ability);
            }


            if (battleType == BattleType.Dungeon3Battle)
            {
                // Only Dungeon3Battle enemies get a grade other than 1. It feeds status
                // calculations, but not the enemy's Spine slot, which depends on level.
                _grade = DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.highGrade;
            }
        }
    }

    /// <summary> 상태 변경 </summary>
    public void SetState(UnitStateIndex state, object subData = null)
    {
        // Guards calls made before Awake has created the state manager.
        if (_stateMgr == null)
        {
            return;
        }

        _stateMgr.SetState(state, subData);
    }


    /// <summary> 지정한 상태인가? </summary>
    public bool IsCurrState(UnitStateIndex state)
    {
        if (_stateMgr == null)
        {
            return false;
        }
        return _stateMgr.IsCurrState(state);
    }


    /// <summary> 이전 상태인가? </summary>
    public bool IsPrevState(UnitStateIndex state)
    {
        if (_stateMgr == null)
        {
            return false;
        }
        return _stateMgr.IsPrevState(state);
    }
    #endregion


    #region -------------------------------- Getter/Setter functions
    /// <summary>
    /// Reads and writes the transform cached in Awake.
    /// </summary>
    public Vector3 pos { get { return _myTf.position; } set { _myTf.position = value; } }
    public AbilityMgr abilityMgr { get { return _abilityMgr; } }
    public Transform myTransform { get { return _myTf; } }

    /// <summary>
    /// Returns the live list, so callers that change it change this unit's abilities.
    /// </summary>
    public List<AbilityData> abilitys { get { return _abilitys; } }

    /// <summary> 죽은 상태인가? </summary>
    public bool isDead { get { return _dead; } }

    /// <summary> 적 캐릭터인가? </summary>
    public bool isEnemy { get { return _isEnemy; } }

    /// <summary> 캐릭터 아이디 </summary>
    public int charId { get { return _charId; } }

    /// <summary> 캐릭터 위치 인덱스 </summary>
    public int slotIdx { get { return _slotIdx; } }

    /// <summary> 레벨 </summary>
    public int level { get { return _lv; } }

    /// <summary> 그레이드 </summary>
    public int grade { get { return _grade; } }

    /// <summary> 체력 </summary>
    public int currHp { get { return _currHp; } }

    /// <summary> 맥스 체력 </summary>
    public int maxHp { get { return _maxHp; } }

    /// <summary> 필꽉이 가지는 현재 턴 (궁 발동까지 턴 수) </summary>
    public int currTurn { get { return abilityMgr.currTurn; } }

    /// <summary> 궁 아이디 </summary>
    public string turnSkillId { get { return abilityMgr.turnSkillId; } }

    /// <summary> 한 턴 내 공격 횟수 </summary>
    public int atkCount { get { return _atkCount; } }

    /// <summary> 근접마법사 공격 범위가 1일때 이 필드의 값과 _slotIdx를 비교한다. </summary>
    public int attackerSlotIdx { get; set; }

    /// <summary> 이동했는가? </summary>
    public bool moved { get { return _moved; } set { _moved = value; } }

    /// <summary> 추격/추격 당함 ?? </summary>
    public ChaseType chaseType { get { return _chaseType; } set { _chaseType = value; } }
    #endregion


    #region -------------------------------- Status functions

    /// <summary> 현재 애니메이션이 플레이 되고 있는가? </summary>
    public bool IsPlaying(AniType aniType)
    {
        // aniType is ignored, so this reports whether any animation is playing.
        return _ani.IsPlaying;
    }

    /// <summary> 애니메이션 플레이 </summary>
    public void SetAnimation(AniType aniType, bool loop)
    {
        string aniName = GetAniName(aniType);
        // Enum-based calls always play at the constant kAniSpeed; use the string overload for
        // another speed.
        SetAnimation(aniName, loop, ConstHelper.kAniSpeed);
    }

    public void SetAnimation(string aniName, bool loop, float speed)
    {
        _ani.SetAnimation(aniName, loop, speed);
    }

    /// <summary> 일시정지 </summary>
    public void SetPause(bool pause)
    {
        _pause = pause;
        _ani.SetPause(pause);
    }

    /// <summary>
    /// Maps the enum to configured animation names, and unlisted values give an empty string.
    /// </summary>
    private string GetAniName(AniType aniType)
    {
        string aniName = string.Empty;
        switch (aniType)
        {
            case AniType.Idle:
                aniName = ConstHelper.kIdleAniName;
                break;
            case AniType.Attack:
                aniName = ConstHelper.kAttackAniName;
                break;
            // Run has no animation of its own and plays idle.
            case AniType.Run:
                aniName = ConstHelper.kIdleAniName;
                break;
            case AniType.Dead:
                aniName = ConstHelper.kDeathAniName;
                break;
            case AniType.Damage:
                aniName = ConstHelper.kHitAniName;
                break;
        }
        return aniName;
    }


    private void HandleEventType(EventMsg evtMsg)
    {
        switch (evtMsg._evtType)
        {
            case GameEventType.kAttackToTargetEvt:
                {
                    // 서브 데미지는 적중 표시를 하지 않는다.
                    subDamaged = !((bool)evtMsg._params["bMainDmg"]);

                    // The message's isEnemy is the victim's side: AttackEvent sends the opposite
                    // of the attacker's side. A unit acts only when both side and slot match its
                    // own.
                    bool isEnemy = (bool)evtMsg._params["isEnemy"];
                    int slotIdx = (int)evtMsg._params["slotIdx"];
                    if (isEnemy != _isEnemy || slotIdx != _slotIdx)
                    {
                        break;
                    }

                    // The event parameters are unboxed with exact casts, so senders must store int
                    // and bool values under these keys or the cast throws.
                    int damage = (int)evtMsg._params["damage"];
                    int initAttacker = (int)evtMsg._params["initAttacker"];
                    bool critical = (bool)evtMsg._params["critical"];
                    SetDamage(initAttacker, damage, critical);
                }
                break;
        }
    }

    /// <summary> 스테이터스 값 </summary>
    public int GetStatusValue(StatusIndex index, SkillApplyPoint mask)
    {
        // Status values are cast to int, dropping any fraction, and use the current grade and
        // level.
        return (int)_status.GetStatusValue(index, _elementType, grade, level, mask);
    }


    /// <summary> 스킬 리프레쉬용 </summary>
    public void ClearAbilityMgr(SkillApplyPoint pointMask)
    {
        _abilityMgr.Clear(pointMask);
    }

    /// <summary> 스킬 리프레쉬용 </summary>
    public void RefreshAbility(SkillApplyPoint pointMask)
    {
        // Recomputes abilities for the given apply points from the current equipped or enemy
        // ability list.
        _abilityMgr.Refresh(pointMask, _abilitys);
    }


    /// <summary> 캐릭터 정보 리셋 </summary>
    public void ResetStatus()
    {
        // Revives the unit and clears its movement and status changes before stats are recomputed.
        _dead = false;
        _moved = false;
        _status.Reset();

        // Only allies take their level from team data; enemies keep the level (and boss bonus)
        // given in Init.
        if (_isEnemy == false)
            _lv = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData.GetCharacterLv(_charId);
        // Max HP is taken here from the current _grade and level, and ResetDataFromCharacterData
        // only runs after it.
        _maxHp = GetStatusValue(StatusIndex.Hp, SkillApplyPoint.kAlways);
        SetCurrHp(_maxHp);

        ResetDataFromCharacterData();

        // Undoes ProcDead: shows the status UI again and syncs it with the restored HP and turn
        // count.
        NGUITools.SetActiveSelf(_battleStatUi.gameObject, true);
        RefreshBattleStatusUi();
        SetState(UnitStateIndex.AttackWait);

        Transform origPos = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOrigPos(_isEnemy, _slotIdx);
        // Puts the unit back at its formation position for its side and slot, as given by the
        // character manager.
        pos = origPos.position;

        Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
        Res.Element resElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(resChar._elementId);
        // Rebuilds the animation so a changed weapon or grade picks its Spine path and slot again.
        InitAni(resChar, resElement);

        _shadow.gameObject.SetActive(true);
    }


    /// <summary> 전투UI 갱신 </summary>
    public void RefreshBattleStatusUi()
    {
        _battleStatUi.UpdateUi(_currHp, _maxHp, _abilityMgr.currTurn);
    }


    /// <summary> 적용 시점의 서포트 스킬 발동 </summary>
    public void ProcSupportActionSkill(SkillApplyPoint pointMask)
    {
        abilityMgr.ProcSupportActionSkill(pointMask);
    }


    /// <summary> 최초공격 끝 **턴** 스킬 </summary>
    public void ProcInitAttackEnd()
    {
        // Ends the initial attack: the hit counter restarts at 0 before the ability manager runs
        // its end-of-turn logic.
        _atkCount = 0;
        abilityMgr.ProcInitAttackEnd();
    }


    /// <summary> 공격 이벤트 .. 애니 프레임 마다 호출된다 </summary>
    public void AttackEvent()
    {
        // 타겟의 상태를 체크하지 않는다 .. 체크 할거면 타겟 지정할때 하자
        List<Character> targetList = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(_isEnemy);
        const SkillApplyPoint Myself = SkillApplyPoint.kAlways | SkillApplyPoint.kAttack;
        // Both masks start equal; only myMask gains kinitAttack, and only on an initial attack.
        const SkillApplyPoint InitAtkVictim = SkillApplyPoint.kAlways | SkillApplyPoint.kAttack;

        int initAttacker = ConstHelper.kInvalidValue;
        int targetIdx = ConstHelper.kInvalidValue;
        Character targetChar = null;
        SkillApplyPoint myMask = Myself;
        SkillApplyPoint victimMask = InitAtkVictim;

        // The target depends on the state: Attack uses the battle's chosen victim, CounterAttack
        // uses the last attacker, and Chase chooses below. In any other state targetIdx stays
        // invalid and targetChar stays null.
        if (IsCurrState(UnitStateIndex.Attack))
        {
            _atkCount++;

            myMask = myMask | SkillApplyPoint.kinitAttack;
            // Abilities applied at the initial attack are refreshed before damage so they count in
            // this hit.
            RefreshAbility(SkillApplyPoint.kinitAttack);

            targetIdx = DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimSlotIdx;
            targetChar = targetList[targetIdx];

            bool isAliveFrontLine = DontDestroySingleton<GameMgr>.Instance.characterMgr.IsAliveFrontLine(targetChar.isEnemy);
            Res.Character resChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(targetChar.charId);
            Res.Element resElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(resChar._elementId);
            // initAttacker stays invalid only when the target has range 1 and this attacker stands
            // behind its own living front line, out of the target's reach (the rule SearchVictim
            // applies); that blocks counterattacks and attacker-only chase rules.
            if (resElement._atkRng != 1 || !isAliveFrontLine || this._slotIdx < ConstHelper.kFrontLineCount)
            {
                initAttacker = _slotIdx;
            }

            // 추격 초기화
            chaseType = ChaseType.None;
            // Both sides drop old chase roles so CalcChase decides anew for this attack.
            targetChar.chaseType = ChaseType.None;

            // Chase is only worked out for hits that IsMultiAtk does not flag; a flagged hit sends
            // initAttacker as invalid.
            if (!abilityMgr.IsMultiAtk(_atkCount))
            {
                CalcChase(targetChar, initAttacker, myMask, victimMask);
            }
            else
            {
                initAttacker = ConstHelper.kInvalidValue;
            }
        }
        else if (IsCurrState(UnitStateIndex.CounterAttack))
        {
            // Hits back at the slot recorded by the SetDamage call that hit this unit.
            targetIdx = this.attackerSlotIdx;
            targetChar = targetList[targetIdx];
        }
        else if (IsCurrState(UnitStateIndex.Chase))
        {
            // If the battle's victim is on this unit's side, this unit was hit and chases back its
            // attacker; otherwise it joins in on the victim.
            if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimIsEnemy == this.isEnemy)
            {
                targetIdx = this.attackerSlotIdx;
            }
            else
            {
                targetIdx = DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimSlotIdx;
            }
            targetChar = targetList[targetIdx];
        }

        Res.Character resMyChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(this.charId);
        Res.Element resMyElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(resMyChar._elementId);

        // 이펙트 생성
        string effectId = resMyChar._attackEffect;
        // A non-empty weapon effect replaces the character's attack effect.
        if (!string.IsNullOrEmpty(_resWeaponId))
        {
            Res.Weapon resWeapon = DontDestroySingleton<ResourceMgr>.Instance.weaponLoader.GetData(_resWeaponId);
            if (!string.IsNullOrEmpty(resWeapon._effectId))
            {
                effectId = resWeapon._effectId;
            }
        }
        Res.Effect resEffect = DontDestroySingleton<ResourceMgr>.Instance.effectLoader.GetData(effectId);
        GameObject effect = null;
        // Atk-type elements spawn the effect at the attacker, and every other attack type spawns
        // it at the target.
        if (resMyElement._attackType == AttackType.Atk)
        {
            effect = ResourceMgr.InstantiateGameObj(resEffect._pfPath, pos, transform.rotation);
        }
        else
        {
            effect = ResourceMgr.InstantiateGameObj(resEffect._pfPath, targetChar.pos, transform.rotation);
        }
        if (resEffect._name != null)
        {
            EffectSpine aniEff = effect.GetComponent<EffectSpine>();
            aniEff.aniName = resEffect._name;
        }

        // 궁의 본탭 효과
        if (IsNowTurnSkill(SkillApplyPoint.kAttack) == true)
        {
            // Area sub-hits are sent before the main damage event, only while the turn skill is
            // ready and its apply point is exactly kAttack.
            SearchAndSubAttack(targetIdx, targetList);
        }

        // 대미지 계산
        bool bCritical = false;
        // Main hits pass true as the last argument, and sub-hits in SubAttackEvent pass false.
        int damage = CommonUtil.CalcDamage(this, targetChar, myMask, victimMask, false, true);

        // Example: criticalHit 50 with kCriticalHitPercent 1 gives 50, so a roll of 0 to 100 below
        // 50 crits.
        int criticalHit = _criticalHit * ConstHelper.kCriticalHitPercent;
        if (criticalHit > 0)
        {
            // The integer Random.Range excludes its upper bound, so rolls run from 0 to 100
            // inclusive, and any criticalHit above 100 always crits.
            int randCriticalHit = Random.Range(0, 101);
            if (randCriticalHit < criticalHit)
            {
                bCritical = true;
                // The crit bonus is a percentage of the base damage and is added on top of it.
                int criticalDmg = MathFunc.GetValuePercent(damage, _criticalDmg * ConstHelper.kCriticalDmgPercent);
                damage += criticalDmg;
            }
        }

        // 궁 남은 턴 소비
        if (string.IsNullOrEmpty(_abilityMgr.turnSkillId) == false)
        {
            // The turn-skill countdown goes down once per attack here and once per hit taken in
            // SetDamage.
            _abilityMgr.ReduceCurrTurn();
            RefreshBattleStatusUi();
        }

        // This local attackerSlotIdx hides the property of the same name within this method.
        int attackerSlotIdx = this._slotIdx;
        Hashtable evtMsg = new Hashtable();
        evtMsg["bMainDmg"] = true;
        evtMsg["isEnemy"] = this._isEnemy == false;
        evtMsg["slotIdx"] = targetIdx;
        evtMsg["attacker"] = attackerSlotIdx;
        evtMsg["initAttacker"] = initAttacker;
        evtMsg["damage"] = damage;
        evtMsg["critical"] = bCritical;
        // Every registered Character receives this event, and only the victim applies the damage.
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kAttackToTargetEvt, evtMsg));

        if (!this.isEnemy)
        {
            // Only ally attacks are reported to the battle info, keyed by element.
            DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.ProcAllyAttack(resMyChar._elementId);
        }
    }

    /// <summary> 궁의 활성조건이 공격인 경우 범위 대미지를 준다 </summary>
    private void SearchAndSubAttack(int mainTargetIdx, List<Character> targetList)
    {
        Res.TurnSkill resTurnSkill = DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(turnSkillId);
        // 범위 대미지 사용여부 체크
        if (resTurnSkill._areaDmg == false)
        {
            // Only turn skills flagged for area damage hit neighbors.
            return;
        }

        // Neighbors come from a table keyed by the main target's slot as a string; the north and
        // south neighbors each take a sub-hit if present and alive.
        Res.Neighbor resNeighbor = DontDestroySingleton<ResourceMgr>.Instance.neighborLoader.GetData(mainTargetIdx.ToString());
        int subTargetIdx = resNeighbor.GetIndex(FormationDirectionType.North);
        if (subTargetIdx != ConstHelper.kInvalidValue)
        {
            Character subTargetChar = targetList[subTargetIdx];
            if (subTargetChar != null && subTargetChar.isDead == false)
            {
                SubAttackEvent(subTargetIdx);
            }
        }

        subTargetIdx = resNeighbor.GetIndex(FormationDirectionType.South);
        if (subTargetIdx != ConstHelper.kInvalidValue)
        {
            Character subTargetChar = targetList[subTargetIdx];
            if (subTargetChar != null && subTargetChar.isDead == false)
            {
                SubAttackEvent(subTargetIdx);
            }
        }
    }


    /// <summary>
    /// Sub-hits never crit, reduce no turn count and start no chase. They send invalid attacker ids
    /// and bMainDmg false, so receivers mark them as sub damage.
    /// </summary>
    private void SubAttackEvent(int targetIdx)
    {
        List<Character> targetList = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(_isEnemy);
        Character targetChar = targetList[targetIdx];

        SkillApplyPoint myMask = SkillApplyPoint.kAlways | SkillApplyPoint.kAttack;
        SkillApplyPoint victimMask = SkillApplyPoint.kAlways | SkillApplyPoint.kAttack;

        // 이펙트 생성
        Res.Character resMyChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(this.charId);
        Res.Element resMyElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(resMyChar._elementId);

        string effectId = resMyChar._attackEffect;
        if (!string.IsNullOrEmpty(_resWeaponId))
        {
            Res.Weapon resWeapon = DontDestroySingleton<ResourceMgr>.Instance.weaponLoader.GetData(_resWeaponId);
            if (!string.IsNullOrEmpty(resWeapon._effectId))
            {
                effectId = resWeapon._effectId;
            }
        }
        Res.Effect resEffect = DontDestroySingleton<ResourceMgr>.Instance.effectLoader.GetData(effectId);
        GameObject effect = null;
        if (resMyElement._attackType == AttackType.Atk)
        {
            effect = ResourceMgr.InstantiateGameObj(resEffect._pfPath, pos, transform.rotation);
        }
        else
        {
            effect = ResourceMgr.InstantiateGameObj(resEffect._pfPath, targetChar.pos, transform.rotation);
        }
        if (resEffect._name != null)
        {
            EffectSpine aniEff = effect.GetComponent<EffectSpine>();
            aniEff.aniName = resEffect._name;
        }

        // 대미지 계산
        bool bCritical = false;
        int damage = CommonUtil.CalcDamage(this, targetChar, myMask, victimMask, false, false);

        Hashtable evtMsg = new Hashtable();
        evtMsg["bMainDmg"] = false;
        evtMsg["isEnemy"] = this._isEnemy == false;
        evtMsg["slotIdx"] = targetIdx;
        evtMsg["attacker"] = ConstHelper.kInvalidValue;
        evtMsg["initAttacker"] = ConstHelper.kInvalidValue;
        evtMsg["damage"] = damage;
        evtMsg["critical"] = bCritical;
        DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kAttackToTargetEvt, evtMsg));
    }

    /// <summary>
    /// Order of rules: a chase-stop skill on either side cancels everything, then this unit's
    /// initial-attack chase skill, then the target's attacked-chase skill, then the speed gap.
    /// </summary>
    private void CalcChase(Character targetChar, int attacker, SkillApplyPoint attackMask, SkillApplyPoint victimMask)
    {
        // 체이서와 체이즈 타겟 둘 중 하나가 추격억제 스킬을 보유중이면 추격 자체가 발동하지 않는다 
        if (this.abilityMgr.ExistActionSkill(ConstHelper.kSkillActionChaseStop)
            || targetChar.ExistActionSkill(ConstHelper.kSkillActionChaseStop))
        {
            return;
        }

        // Speeds are read with the same masks used for damage, so abilities active at this point
        // count.
        int mySpeed = GetStatusValue(StatusIndex.Speed, attackMask);
        int targetSpeed = targetChar.GetStatusValue(StatusIndex.Speed, victimMask);
        int speedGap = mySpeed - targetSpeed;

        // Skill-based chases need a valid initial attacker, meaning a hit the target could reach.
        if (this.ExistActionSkill(ConstHelper.kSkillActionInitAtkChase) == true
            && attacker != ConstHelper.kInvalidValue)
        {
            this.chaseType = ChaseType.Chaser;
            targetChar.chaseType = ChaseType.ChaseTarget;
            return;
        }
        else if (targetChar.ExistActionSkill(ConstHelper.kSkillActionAtkedChase) == true
            && attacker != ConstHelper.kInvalidValue)
        {
            this.chaseType = ChaseType.ChaseTarget;
            targetChar.chaseType = ChaseType.Chaser;
            return;
        }

        // Worked example with integer division: speeds 100 and 40 give a gap of 60 ≥ 50, so this
        // unit chases, while 100 and 60 (gap 40) give no chase. With 40 and 100, |−60| ≥ 50, so
        // the target chases, but only with a valid attacker.
        if (speedGap > 0
            && speedGap >= mySpeed / 2)
        {
            this.chaseType = ChaseType.Chaser;
            targetChar.chaseType = ChaseType.ChaseTarget;
        }
        else if (speedGap < 0
            && Mathf.Abs(speedGap) >= targetSpeed / 2
            && attacker != ConstHelper.kInvalidValue)
        {
            this.chaseType = ChaseType.ChaseTarget;
            targetChar.chaseType = ChaseType.Chaser;
        }
    }


    /// <summary> 대미지 설정 </summary>
    public void SetDamage(int initAttacker, int damage, bool critical)
    {
        // Dead units get no hit effect, sound, turn change or label.
        if (_dead)
        {
            return;
        }

        Res.Effect resEffect = DontDestroySingleton<ResourceMgr>.Instance.effectLoader.GetData("hit");
        GameObject effect = ResourceMgr.InstantiateGameObj(resEffect._pfPath, pos, transform.rotation);
        if (resEffect._name != null)
        {
            EffectSpine aniEff = effect.GetComponent<EffectSpine>();
            aniEff.aniName = resEffect._name;
        }

        DontDestroySingleton<SoundMgr>.Instance.PlaySound("effect_hit");

        // Resuscitation turns a lethal hit into one that leaves 1 HP. Example: HP 30 and damage 50
        // become damage 29 and HP 1. At HP 1 the protection no longer applies.
        if (abilityMgr.ExistActionSkill(ConstHelper.kSkillActionResuscitation) == true
            && currHp > 1
            && damage >= currHp)
        {
            damage = currHp - 1;
        }

        // Every hit overwrites the recorded attacker, even with an invalid id.
        this.attackerSlotIdx = initAttacker;
        // Negative damage is clamped so a hit never raises HP.
        if (damage < 0)
        {
            damage = 0;
        }
        SetCurrHp(_currHp - damage);

        // SetCurrHp clamps at 0, so a lethal hit always lands exactly here.
        if (_currHp == 0)
        {
            _dead = true;

            if (isEnemy == true)
            {
                // 드롭
                DontDestroySingleton<GameMgr>.Instance.dropItemMgr.DropGold(this, DropItemType.Death);

                // 킬
                DontDestroySingleton<GameMgr>.Instance.gameInfo.questInfo.ProcQuest(QuestClearType.EnemyKill);
            }
        }

        // The turn countdown also drops on being hit, including a killing hit.
        if (string.IsNullOrEmpty(_abilityMgr.turnSkillId) == false)
        {
            _abilityMgr.ReduceCurrTurn();
        }
        if (_battleStatUi != null)
        {
            RefreshBattleStatusUi();
        }
        // Even a lethal hit enters the Damage state; ProcDead handles the dead state separately.
        SetState(UnitStateIndex.Damage);

        string msg = string.Empty;
        if (critical == true)
        {
            msg = "Critical\n" + MathFunc.CalcNumber(damage);
        }
        else
        {
            msg = MathFunc.CalcNumber(damage);
        }
        CommonUtil.AddDamageLabelEffect(ConstHelper.kDamageUiPfName, msg, _myTf);
    }

    /// <summary> 지휘관 스킬에 의한 대미지 설정 </summary>
    public void SetCommanderDamage(int attack, string elementId)
    {
        // Commander damage counts as sub damage and records no attacker, so nothing
        // counterattacks.
        subDamaged = true;
        int damage = CommonUtil.CalcCommanderDamage(attack, elementId, this, SkillApplyPoint.kAlways | SkillApplyPoint.kAttack);
        SetDamage(ConstHelper.kInvalidValue, damage, false);
    }

    /// <summary> 힐(회복) </summary>
    public void Heal(int healAmount)
    {
        DontDestroySingleton<SoundMgr>.Instance.PlaySound("effect_heal");

        // HP is capped at max HP, and _dead is not checked or changed here.
        _currHp += healAmount;
        if (_currHp > _maxHp)
        {
            _currHp = _maxHp;
        }
        RefreshAbility(SkillApplyPoint.kHpChange);

        RefreshBattleStatusUi();
        CommonUtil.AddDamageLabelEffect(ConstHelper.kHealUiPfName, MathFunc.CalcNumber(healAmount), _myTf);
    }

    /// <summary> 체력 설정 </summary>
    public void SetCurrHp(int currHp)
    {
        // Clamps only at 0, not at max HP, and refreshes HP-based abilities but not the UI.
        _currHp = currHp;

        if (this._currHp <= 0)
        {
            _currHp = 0;
        }

        RefreshAbility(SkillApplyPoint.kHpChange);
    }

    /// <summary> 죽은 상태 처리 </summary>
    public void ProcDead()
    {
        // Hides the status UI and shadow; ResetStatus brings both back.
        SetState(UnitStateIndex.Dead);
        NGUITools.SetActiveSelf(_battleStatUi.gameObject, false);
        _shadow.gameObject.SetActive(false);
    }

    /// <summary> 레벨업 </summary>
    public void LevelUp()
    {
        // Only the status object is updated; _lv and _maxHp stay as they were.
        _status.LevelUp();
    }

    /// <summary> 말풍선 UI 표시? </summary>
    public void ShowSpeechBubble(string skillName, string msg)
    {
        _speechBubbleUi.SetUi(_myTf, skillName, msg, _isEnemy);
    }

    public void HideSpeechBubble()
    {
        _speechBubbleUi.DeactivateUi();
    }

    public void AddSkill(Res.SupportSkill resSkill)
    {
        abilityMgr.AddSkill(resSkill);
    }

    public void RemoveSkill(Res.SupportSkill resSkill)
    {
        abilityMgr.RemoveSkill(resSkill);
    }

    public bool ExistActionSkill(string action)
    {
        return abilityMgr.ExistActionSkill(action);
    }

    public bool IsNowTurnSkill(SkillApplyPoint applyPoint)
    {
        // True only when a turn skill exists, its countdown is 0, and its apply point equals the
        // given value exactly (not a mask test).
        if (string.IsNullOrEmpty(turnSkillId) == false && this.currTurn == 0)
        {
            Res.TurnSkill resTurnSkill = DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(turnSkillId);
            if (resTurnSkill._applyPoint == applyPoint)
            {
                return true;
            }
        }
        return false;
    }

    public int ActivateTurnSkill(SkillApplyPoint pointMask, int dmg, AttackType attackType, Character targetChar, bool mainDmg)
    {
        return abilityMgr.ActivateTurnSkill(pointMask, dmg, attackType, targetChar, mainDmg);
    }

    public bool IsMultiAtk()
    {
        return abilityMgr.IsMultiAtk(_atkCount);
    }

    public bool ExistActionSkill(ArmyType armyType)
    {
        return abilityMgr.ExistActionSkill(armyType);
    }

    /// <summary> 마우스 터치 이벤트 핸들러 </summary>
    public void OnClick(Vector3 mousePos)
    {
        // 몬스터 눌렀을때(만) 골드 드랍
        if (isEnemy == false)
        {
            // Only enemies react to taps.
            return;
        }

        // 드롭
        DontDestroySingleton<GameMgr>.Instance.dropItemMgr.DropGold(this, DropItemType.Touch);

        // 터치 없이 진행중이면 숨김
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.autoTouch == true)
        {
            return;
        }

        // The tap is placed 50 units in front of the main camera.
        Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 50f));
        Res.Effect resEffect = DontDestroySingleton<ResourceMgr>.Instance.effectLoader.GetData("touch");
        ResourceMgr.InstantiateGameObj(resEffect._pfPath, touchPos, Quaternion.identity);
    }

    /// <summary> 디버그 정보 보기 </summary>
    private void ShowDebugStat()
    {
        // Logs base stats with only the kAlways mask; the first value is true for allies.
        Debug.Log(string.Format("Ally:{0}, Idx:{1}, Hp:{2}, Atk:{3}, Spd:{4}, Def:{5}, Mdef:{6}",
            (!isEnemy).ToString(), slotIdx,
            GetStatusValue(StatusIndex.Hp, SkillApplyPoint.kAlways),
            GetStatusValue(StatusIndex.Attack, SkillApplyPoint.kAlways),
            GetStatusValue(StatusIndex.Speed, SkillApplyPoint.kAlways),
            GetStatusValue(StatusIndex.Defense, SkillApplyPoint.kAlways),
            GetStatusValue(StatusIndex.MagicDefense, SkillApplyPoint.kAlways)));
    }
    #endregion
}
