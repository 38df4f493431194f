/*
 * Fills a profile card's UI from a ProfileStats and keeps that ProfileStats so GameManager can
 * score the card when it is swiped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Profile : MonoBehaviour
{
    public Image profilePicture;
    public TextMeshProUGUI nameAge;
    public TextMeshProUGUI causeOfDeath;
    public TextMeshProUGUI attributeList;
    public ProfileStats stats;
    public GameObject flameContainer;
    public GameObject heavenContainer;
    public void SetupStats(ProfileStats stats)
    {
        this.stats = stats;
        nameAge.text = stats.name + " || " + stats.gender + " || " + stats.age;

        bool bEmptyFlavourText = true;

        foreach(Attribute a in stats.attributes)
        {
            // The first attribute replaces whatever text the card held, and later ones append
            // after a blank line, so two attributes show as "-A", an empty line, then "-B".
            if (bEmptyFlavourText)
            {
                bEmptyFlavourText = false;
                attributeList.text = "-" + a.flavourText;
            }
            else
            {
                attributeList.text += "\n\n-" + a.flavourText;
            }
        }

        causeOfDeath.text = stats.causeOfDeath;
        
        profilePicture.sprite = stats.profilePic;
    }
}
