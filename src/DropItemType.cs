/// <summary>
/// Drop triggers: Death is zero, Touch is one.
/// </summary>
public enum DropItemType
{
    Death,
    Touch
}
