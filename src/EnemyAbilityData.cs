/// <summary>
/// Enemy ability data: only Dungeon3Battle uses the base class to resolve the real id; every other
/// battle type returns _abilityId unchanged.
/// </summary>
public class EnemyAbilityData : AbilityData {
	public	BattleType	_battleType;

	public EnemyAbilityData(BattleType battleType) {
		_battleType		= battleType;
	}

	public override int GetRealAbilityId() {
		switch (_battleType) {
		case BattleType.Dungeon3Battle:	return base.GetRealAbilityId();
		default:return _abilityId;
		}
	}


}
