using UnityEngine;

/// <summary>
/// Plain holder pairing a name with a face sprite.
/// </summary>
public class NameAndFace
{
    public string name;
    public Sprite face;
}
