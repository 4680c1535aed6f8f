/// <summary>
/// Language kinds, Kr first at zero and Tw last at four.
/// </summary>
public enum LangType
{
    Kr,
    En,
    Jp,
    Cn,
    Tw
}
