using System;

/// <summary>
/// When a skill applies. A skill carries one point; a mask passes a skill when it holds every
/// bit of the skill's point. kAll holds every bit.
/// </summary>
[Flags]
public enum SkillApplyPoint
{
    kAlways = 1 << 0,
    kinitAttack = 1 << 1,
    kBattle = 1 << 2,
    kTurnStart = 1 << 3,
    kHpChange = 1 << 4,
    kAttack = 1 << 5,
    kAttacked = 1 << 6,
    kAll = kAlways | kinitAttack | kBattle | kTurnStart | kHpChange | kAttack | kAttacked
}
