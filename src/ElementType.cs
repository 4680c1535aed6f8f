/// <summary>
/// Element kinds, with None as zero and Fire, Water, Wind following.
/// </summary>
public enum ElementType
{
    None,
    Fire,
    Water,
    Wind
}
