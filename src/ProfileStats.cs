/*
 * Data for one character card; bCanBeSentToHell defaults to true and GameManager clears it only
 * for Laika.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProfileStats
{
    public string name;
    public string gender;
    public int age;
    public string causeOfDeath;
    public string profilePicID;
    public Sprite profilePic;
    public List<Attribute> attributes;
    public bool bCanBeSentToHell = true;
}
