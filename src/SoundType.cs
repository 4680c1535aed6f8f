/// <summary>
/// Sound kinds; SoundMgr plays Bgm on its looping source, others as effects.
/// </summary>
public enum SoundType
{
    None,
    Bgm,
    Effect,
    Ui
}
