using UnityEngine;

/// <summary>
/// Index/value pair handed to ParticleEffect.Init; neither field is checked.
/// </summary>
public class InputEffectData
{
    public int _index;
    public int _value;

    public InputEffectData(int index, int value)
    {
        _index = index;
        _value = value;
    }
}
