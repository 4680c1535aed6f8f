/// <summary>
/// Skill target spread values: None zero, then One, Around, All.
/// </summary>
public enum SkillTargetPeople
{
    None,
    One,
    Around,
    All
}
