/// <summary>
/// Holds flavour text with a signed score that GameManager sums per profile.
/// </summary>
[System.Serializable]
public class Attribute
{
    public string flavourText;
    public int value;

    public Attribute(string flavourText, int value)
    {
        this.flavourText = flavourText;
        this.value = value;
    }
}
