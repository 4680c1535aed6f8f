using UnityEngine;

/// <summary>
/// Shake helper owned by a Character: Init with the character's object, then Update every frame.
/// Nothing in the game starts a shake, so there is nothing to move and Update does nothing.
/// </summary>
public class ObjectShaking
{
    private GameObject _target;

    public void Init(GameObject target)
    {
        _target = target;
    }

    public void Update()
    {
    }
}
