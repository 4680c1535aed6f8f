/// <summary>
/// The ten-thousands digit of an ability id (CommonUtil.GetAbilityType); CharacterData keeps
/// one equip slot per type at index value - 1.
/// </summary>
public enum AbilityType
{
    None = 0,
    Weapon = 1,
    TunActive = 2,
    Support = 3
}
