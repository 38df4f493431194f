/*
 * ScriptableObject asset that pairs a gender string with a face sprite.
 */
using UnityEngine;

public class FaceGender : ScriptableObject
{
    public string gender;
    public Sprite face;
}
