/*
 * Empty abstract base that declares nothing beyond a protected constructor.
 */
using System.Xml.Serialization;
using UnityEngine;

public abstract class DrawableDictionary
{
    protected DrawableDictionary ()
    {
    }
}
