/*
 * Empty abstract base that declares nothing beyond a protected constructor.
 */
using UnityEngine;

public abstract class EffectData
{
    protected EffectData ()
    {
    }
}
