/// <summary>
/// Skill target sides, None zero, then MySelf, Ally, Opponent.
/// </summary>
public enum SkillTarget
{
    None,
    MySelf,
    Ally,
    Opponent
}
