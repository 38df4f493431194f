/*
 * Runs the swipe game. It loads attributes, faces and characters, builds a character pool and
 * deals ten profile cards per day. Each swipe reported through AddToQueue is scored against the
 * card's attribute values, which raises the heaven or hell queue and counts correct choices.
 * Update drives the day cycle through bProfilesCreated and bDisplayingEndDayScreen: an empty stack
 * starts the end-of-day coroutine, the end-day panel calls ChangeToNextDay, a full queue slider
 * ends the game, and reaching day 5 wins it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, and duplicates destroy themselves; AddToQueue and ChangeToNextDay
    /// are reached through it.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Queue levels mirrored onto the sliders; when either one reaches its slider's maxValue,
    /// Update ends the game.
    /// </summary>
    private float heavenQueue = 0.0f;
    private float hellQueue = 0.0f;
    /// <summary>
    /// Snapshots taken by DisplayEndDayScreen; Update eases each queue toward its snapshot minus
    /// reductionAmount.
    /// </summary>
    private float oldHeavenQueue;
    private float oldHellQueue;
    private float reductionAmount;

    [SerializeField] private GameObject ProfilePrefab;

    [SerializeField] private Canvas mainCanvas;
    [SerializeField] private GameObject profilesContainer;
    [SerializeField] private GameObject matchPanel;
    [SerializeField] private GameObject endDayPanel;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject endGamePanel;
    [SerializeField] private GameObject wonGamePanel;

    /// <summary>
    /// Cards dealt for the current day; the last element is the top card and carries isOnTop.
    /// </summary>
    [SerializeField] private List<GameObject> createdProfiles;

    private List<GameObject> specialProfiles;
    private List<ProfileStats> allProfiles;

    /// <summary>
    /// Filled from the attributes sheet; GenerateAttributeList draws from all three lists at once.
    /// </summary>
    private List<Attribute> goodAttributes = new List<Attribute>();
    private List<Attribute> badAttributes = new List<Attribute>();
    private List<Attribute> neturalAttributes = new List<Attribute>();

    /// <summary>
    /// Filled by ResourceLoader.LoadFaces according to sprite-name prefix; CreateAllProfiles
    /// searches them by name.
    /// </summary>
    private List<Sprite> nonBinaryFaces = new List<Sprite>();
    private List<Sprite> femaleFaces = new List<Sprite>();
    private List<Sprite> maleFaces = new List<Sprite>();
    private List<Sprite> customizedFaces = new List<Sprite>();

    /// <summary>
    /// Pool of undealt characters, holding the loaded ones plus customizedCharacters once
    /// CreateAllProfiles has run. GetProfileStack removes each character it deals, so none appears
    /// twice in a game.
    /// </summary>
    private List<ProfileStats> characterList = new List<ProfileStats>();
    /// <summary>
    /// Hand-written characters with fixed attributes; CreateAllProfiles only shuffles their order
    /// and looks up a face sprite named after each one.
    /// </summary>
    private List<ProfileStats> customizedCharacters = new List<ProfileStats>()
    {
        new ProfileStats()
        {
            name = "Mitchell", gender = "M", age = 27, causeOfDeath = "Overdid the preworkout", attributes = new List<Attribute>()
            {
                new Attribute("Baked mean pumpkin pie", 2),
                new Attribute("Very polite", 2),
                new Attribute("Listened to old people telling stories over and over", 3),
                new Attribute("Kissed cats goodnight on their lil foreheads", 1),
                new Attribute("Grunted loudly in the gym", -2),
                new Attribute("Wore activewear to go grocery shopping", -1),
            }
        },
        new ProfileStats()
        {
            name = "Edward", gender = "M", age = 25, causeOfDeath = "Choked on a quiche", attributes = new List<Attribute>()
            {
                new Attribute("Took out the trash without being asked", 2),
                new Attribute("Would always pet animals they walked past",2),
                new Attribute("Good lil saver",3),
                new Attribute("Great work ethic",2),
                new Attribute("Takes everything literally",0),
                new Attribute("Eats fast food and never gains weight",-1),
                new Attribute("Shook his protein side to side instead of up and down to avoid looking gay",-2),
            }
        },
         new ProfileStats()
        {
            name = "John", gender = "M", age = 21, causeOfDeath = "Internalised rage", attributes = new List<Attribute>()
            {
                new Attribute("Was the diplomatic friend",3),
                new Attribute("Picked up coffee for their friends",4),
                new Attribute("Calm demeanor",5),
                new Attribute("Eats fast food and never gains weight",-1),
                new Attribute("Never texts back",-2),
                new Attribute("Afraid of triangles",0),
            }
        },
         new ProfileStats()
        {
            name = "Michael", gender = "M", age = 27, causeOfDeath = "Hit his head on a door frame", attributes = new List<Attribute>()
            {
                new Attribute("Always intentionally circled back to people who were interrupted in conversations",4),
                new Attribute("Offered their friends gum",2),
                new Attribute("Always shared snacks",3),
                new Attribute("Wears glasses; already has 20/20 vision",-1),
                new Attribute("Listens to Nickelback",-1),
                new Attribute("Could never actually just cook a little bit of pasta",0),
            }
        },
          new ProfileStats()
        {
            name = "Ruby", gender = "F", age = 23, causeOfDeath = "Vertigo", attributes = new List<Attribute>()
            {
                new Attribute("Messaged first on dating apps",1),
                new Attribute("Did the 'thank you' wave when driving",2),
                new Attribute("Made people feel good about themselves",2),
                new Attribute("Sends a message that could have been one in 20 separate texts ",-2),
                new Attribute("Leaves their phone on loud in movie theatres",-2),
                new Attribute("Afraid of heights",0),
                new Attribute("Attention seeker",-2),
                new Attribute("Oversharing",-2),
            }
        },
        new ProfileStats()
        {
            name = "Jaan", gender = "M", age = 31, causeOfDeath = "Gunshot", attributes = new List<Attribute>()
            {
                 new Attribute("Confronted their problems directly",4),
                 new Attribute("Kissed cats goodnight on their lil foreheads",1),
                 new Attribute("Stood up for others ",4),
                 new Attribute("Started street fights over shoes ",-3),
                 new Attribute("Broke into a school pool and trashed it once", -1),
                 new Attribute("Doesn't believe in the afterlife", 0),
            }
        },
        new ProfileStats()
        {
            name = "Emily", gender = "F", age = 70, causeOfDeath = "Knitting accident", attributes = new List<Attribute>()
            {
                new Attribute("Abolished slavery", 5),
                new Attribute("Clapped at the end of movies in theatres", 0),
                new Attribute("Baked mean cookies", 2),
                new Attribute("Knit booties for hospitalised prem babies", 4),
                new Attribute("Thought being gay was a choice", -5),
                new Attribute("Left voicemail instead of texting", -2),
            }
        },
        new ProfileStats()
        {
            name = "Marcus", gender = "M", age = 80, causeOfDeath = "Mustard", attributes = new List<Attribute>()
            {
                new Attribute("Listened to old people telling stories over and over", 3),
                new Attribute("Foster parent", 5),
                new Attribute("Always shared snacks", 3),
                new Attribute("Never texted back", -2),
                new Attribute("Left lids off pens constantly", -2),
                new Attribute("Sent minion memes to their friends unironically", -2),
            }
        },
        new ProfileStats()
        {
            name = "Laika", gender = "F", age = 3, causeOfDeath = "The Soviets", attributes = new List<Attribute>()
            {
                new Attribute("A good girl", 0),
            }
        },
    };

    /// <summary>
    /// Starts at 1 and rises each time a day's stack empties; Update shows the win panel at 5.
    /// </summary>
    private int currentDay = 1;
    /// <summary>
    /// Correct swipes today; with ten cards per day, each one is worth 10 percent on the end-day
    /// panel.
    /// </summary>
    [SerializeField] private float correctChoicesForDay = 0;
    [SerializeField] private Slider hellSlider;
    [SerializeField] private Slider heavenSlider;
    private System.Random randomGenerator;
    private bool bProfilesCreated = false;
    private bool bDisplayingEndDayScreen = false;
    private bool bDisplayWonGameScreen = false;

    /// <summary>
    /// Every 10 seconds Update rolls for a sigh.
    /// </summary>
    private float sighTimerCountdown = 10.0f;
    private float sighTimer;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }
    void Start()
    {
        // Attributes and faces must be loaded before CreateAllProfiles, because it resolves
        // pictures and draws attributes from these lists.
        ResourceLoader.ReadAttributeSpreadsheet(goodAttributes, badAttributes, neturalAttributes);
        ResourceLoader.LoadFaces(maleFaces, femaleFaces, nonBinaryFaces, customizedFaces);
        ResourceLoader.LoadCharacters(characterList);

        sighTimer = sighTimerCountdown;
        // Its Animator is later read by DisplayEndDayScreen and triggered on correct swipes.
        matchPanel.SetActive(true);
        randomGenerator = new System.Random();
        createdProfiles = new List<GameObject>();
        CreateAllProfiles();
        GetProfileStack(10);

        // Marks the day as in play, so Update starts watching for an empty stack.
        bProfilesCreated = true;
        AudioManager.Instance.PlayIntroSound(1.0f);
    }
    void Update()
    {
        // The full-queue check comes first and runs every frame, so it overrides both the day
        // cycle and the easing branch; when both queues are full, hell is named.
        if (hellQueue >= hellSlider.maxValue || heavenQueue >= heavenSlider.maxValue)
        {
            if (hellQueue >= hellSlider.maxValue)
            {
                endGamePanel.GetComponentInChildren<TextMeshProUGUI>().text = "You've ran out of Space in Hell";
            }
            else
            {
                endGamePanel.GetComponentInChildren<TextMeshProUGUI>().text = "You've ran out of Space in Heaven";
            }
            endGamePanel.SetActive(true);
        }
        else if (bProfilesCreated && !bDisplayingEndDayScreen && !bDisplayWonGameScreen)
        {
            // Trace: day 4's empty stack sets currentDay to 5, and the end-day panel then calls
            // ChangeToNextDay, which deals ten more cards. On the next frame this branch shows the
            // win panel, so four full days are played.
            if (currentDay == 5)
            {
                DisplayWonGameScreen();
            }
            else if (createdProfiles.Count == 0)
            {
                // The flag is set before the coroutine starts so that later frames skip this
                // branch while it waits. bProfilesCreated stays true until the coroutine clears
                // it, which keeps the easing branch off until the snapshot exists.
                bDisplayingEndDayScreen = true;
                currentDay++;
                StartCoroutine(DisplayEndDayScreen());
            }
        }
        else if (bDisplayingEndDayScreen && !bDisplayWonGameScreen && !bProfilesCreated)
        {
            // Once DisplayEndDayScreen has snapshotted the queues, eases each toward its day-end
            // value minus the reduction; at 5 per second it closes most of the gap in under a second.
            heavenQueue = Mathf.Lerp(heavenQueue, oldHeavenQueue - reductionAmount, 5.0f * Time.deltaTime);
            hellQueue = Mathf.Lerp(hellQueue, oldHellQueue - reductionAmount, 5.0f * Time.deltaTime);
            RefreshQueueUI();
        }

        // The sigh timer counts down whichever branch ran above.
        sighTimer -= Time.deltaTime;
        if(sighTimer <= 0)
        {
            sighTimer = sighTimerCountdown;
            // Next(50) returns 0 to 49, so 20 of 50 values (40%) try a sigh at 0.7 volume, and
            // AudioManager still skips it if a clip is already playing.
            bool bPlaySound = randomGenerator.Next(50) < 20;
            if (bPlaySound)
            {
                AudioManager.Instance.PlayRandomSigh(0.7f);
            }
        }
    }

    public void DisplayWonGameScreen()
    {
        wonGamePanel.SetActive(true);
    }

    /// <summary>
    /// Called when the end-day panel is dismissed. Restoring both flags returns Update to normal
    /// play and stops the easing, and then ten new cards come from the remaining pool.
    /// </summary>
    public void ChangeToNextDay()
    {
        bProfilesCreated = true;
        bDisplayingEndDayScreen = false;
        GetProfileStack(10);
        AudioManager.Instance.PlayIntroSound(1.0f);
        RefreshQueueUI();
    }

    IEnumerator DisplayEndDayScreen()
    {
        // Waits 1.5 s when the match panel's layer-0 state is anything other than MatchPanelIdle,
        // as after a correct swipe triggers bMatch, and 0.2 s otherwise.
        AnimatorStateInfo info = matchPanel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if (!info.IsName("MatchPanelIdle"))
        {
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
        }

        // Keeps the highest threshold from 20 to 90 that the day's percentage reaches. With 5
        // correct the percentage is 50, the last passing i is 50, and the grade is (Grade)50; with
        // 0 or 1 correct it stays Grade.C.
        Grade endDayGrade = Grade.C;
        for (int i = 20; i < 100; i += 10)
        {
            if (correctChoicesForDay / 10 * 100 >= i)
            {
                endDayGrade = (Grade)i;
            }
        }
        // Writes to the second TextMeshProUGUI found under the panel.
        endDayPanel.GetComponentsInChildren<TextMeshProUGUI>()[1].text = "Correct Choices: " + correctChoicesForDay * 10 + "%";
        endDayPanel.SetActive(true);
        bDisplayingEndDayScreen = true;
        // The smaller queue becomes the reduction, so Update drains both by the same amount and
        // brings the smaller one to zero: heaven 6 and hell 9 ease to 0 and 3.
        if (heavenQueue < hellQueue)
        {
            reductionAmount = heavenQueue;
        }
        else
        {
            reductionAmount = hellQueue;
        }
        // The snapshot is taken before bProfilesCreated is cleared, because clearing that flag is
        // what lets Update start easing toward it.
        oldHellQueue = hellQueue;
        oldHeavenQueue = heavenQueue;
        correctChoicesForDay = 0;
        bProfilesCreated = false;

    }

    private void CreateAllProfiles()
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            // Resolves the picture by profilePicID, trying female, male, non-binary and then
            // customized faces. The first list with a matching sprite name wins, and profilePic
            // stays null if no list matches.
            characterList[i].profilePic = femaleFaces.Find(pic => pic.name == characterList[i].profilePicID);
            if (characterList[i].profilePic == null)
            {
                characterList[i].profilePic = maleFaces.Find(pic => pic.name == characterList[i].profilePicID);
            }
            if (characterList[i].profilePic == null)
            {
                characterList[i].profilePic = nonBinaryFaces.Find(pic => pic.name == characterList[i].profilePicID);
            }
            if (characterList[i].profilePic == null)
            {
                characterList[i].profilePic = customizedFaces.Find(pic => pic.name == characterList[i].profilePicID);
            }
            GenerateAttributeList(characterList[i]);
        }
        for (int i = 0; i < customizedCharacters.Count; i++)
        {
            // Customized characters use the sprite named after the character and fall back to the
            // Laika sprite.
            customizedCharacters[i].profilePic = customizedFaces.Find(pic => pic.name == customizedCharacters[i].name);
            if (customizedCharacters[i].profilePic == null)
            {
                customizedCharacters[i].profilePic = customizedFaces.Find(pic => pic.name == "Laika");
            }
            customizedCharacters[i].attributes.Shuffle();
        }
        // Appended only after the loaded characters are processed, so they keep their fixed
        // attributes.
        characterList.AddRange(customizedCharacters);
    }

    /// <summary>
    /// Deals num profiles; indices line up with createdProfiles only because the
    /// list is empty when called.
    /// </summary>
    private void GetProfileStack(int num)
    {
        int randomIndex = 0;

        for (int i = 0; i < num; i++)
        {
            // Draws without replacement: the drawn entry is handed to the new card and then
            // removed, so the pool shrinks by one per card.
            randomIndex = randomGenerator.Next(characterList.Count);
            createdProfiles.Add(Instantiate(ProfilePrefab, profilesContainer.transform));
            createdProfiles[i].GetComponent<Profile>().SetupStats(characterList[randomIndex]);
            characterList.RemoveAt(randomIndex);
            // The match is by name, so any character called Laika, loaded or customized, gets the
            // flag.
            if (createdProfiles[i].GetComponent<Profile>().stats.name == "Laika")
            {
                createdProfiles[i].GetComponent<Profile>().stats.bCanBeSentToHell = false;
            }
        }

        // The last card instantiated is the top of the stack; DeleteProfile moves the flag down as
        // cards leave.
        createdProfiles[createdProfiles.Count - 1].GetComponent<SwipeableObject>().isOnTop = true;
    }

    private void GenerateAttributeList(ProfileStats profileStats)
    {
        int randomIndex = 0;
        // Rebuilds the combined pool from all three lists on each call.
        List<Attribute> attributePool = new List<Attribute>();
        attributePool.AddRange(goodAttributes);
        attributePool.AddRange(badAttributes);
        attributePool.AddRange(neturalAttributes);

        // Makes five draws with replacement, so a profile can repeat an attribute. They are
        // appended to any existing attributes and then shuffled.
        for (int i = 0; i < 5; i++)
        {
            randomIndex = randomGenerator.Next(attributePool.Count);
            profileStats.attributes.Add(attributePool[randomIndex]);
        }
        attributePool.Clear();
        profileStats.attributes.Shuffle();
    }

    /// <summary>
    /// Scores first, refreshes the sliders, and deletes last, because scoring reads the card's
    /// Profile component.
    /// </summary>
    public void AddToQueue(SwipeableObject profile, SwipeDirection swipeDirection)
    {
        CalculatePointsForQueue(profile.GetComponent<Profile>().stats, swipeDirection);

        RefreshQueueUI();

        DeleteProfile(profile);
    }

    private void CalculatePointsForQueue(ProfileStats profileStats, SwipeDirection swipeDirection)
    {
        int goodAttributeCount = 0;
        int badAttributeCount = 0;

        // Sums positive values as good and the size of negative values as bad, while zero counts
        // for neither: Emily's 5, 0, 2, 4, -5, -2 give good 11 and bad 7.
        foreach (Attribute attr in profileStats.attributes)
        {
            if (attr.value > 0)
            {
                goodAttributeCount += attr.value;
            }
            else if (attr.value < 0)
            {
                badAttributeCount -= attr.value;
            }
        }
        switch (swipeDirection)
        {
            // Left sends to hell. For a mostly good profile that is the wrong call: hell rises by
            // the difference (Emily: 11 - 7 = 4) and a Lucifer message is sent. Otherwise, ties
            // included, the choice counts as correct and hell rises by 1.
            case SwipeDirection.LEFT:
                {
                    if (goodAttributeCount > badAttributeCount)
                    {
                        hellQueue += goodAttributeCount - badAttributeCount;
                        AudioManager.Instance.PlayMessageRecievedSound(.5f);
                        TextManager.Instance.SendLuciferMessage();
                    }
                    else
                    {
                        // Of the values 0 to 4, 0 and 2 play the match sound (2 in 5), 1 plays the
                        // no sound, and 3 and 4 stay silent.
                        int rndInt = randomGenerator.Next(0,5);
                        correctChoicesForDay++;
                        if (rndInt == 0 || rndInt  == 2)
                        {
                            AudioManager.Instance.PlayMatchSound();
                        }
                        else if(rndInt == 1)
                        {
                            AudioManager.Instance.PlayNoSound();
                        }
                        // Puts the profile's picture into the fourth Image under the match panel
                        // before triggering its animation.
                        matchPanel.GetComponentsInChildren<Image>()[3].sprite = profileStats.profilePic;
                        matchPanel.GetComponent<Animator>().SetTrigger("bMatch");
                        hellQueue += 1;
                    }
                }
                break;
            // Right follows the mirror rule: when bad wins, heaven rises by bad minus good with a
            // God message; otherwise the choice is correct and heaven rises by 1.
            case SwipeDirection.RIGHT:
                {
                    if (badAttributeCount > goodAttributeCount)
                    {
                        heavenQueue += badAttributeCount - goodAttributeCount;
                        AudioManager.Instance.PlayMessageRecievedSound(.5f);
                        TextManager.Instance.SendGodMessage();
                    }
                    else
                    {
                        // Here the range is 0 to 9, so the match sound plays for 2 of 10 values
                        // and the no sound is never played.
                        int rndInt = randomGenerator.Next(0, 10);
                        correctChoicesForDay++;
                        if (rndInt == 0 || rndInt == 2)
                        {
                            AudioManager.Instance.PlayMatchSound();
                        }
                        matchPanel.GetComponentsInChildren<Image>()[3].sprite = profileStats.profilePic;
                        matchPanel.GetComponent<Animator>().SetTrigger("bMatch");
                        heavenQueue += 1;
                    }
                }
                break;
        }
    }

    private void DeleteProfile(SwipeableObject profile)
    {
        // Removing the card before marking the new last element keeps the next card on top; once
        // the list is empty, Update ends the day.
        createdProfiles.Remove(profile.gameObject);
        Destroy(profile.gameObject);
        if (createdProfiles.Count > 0)
        {
            createdProfiles[createdProfiles.Count - 1].GetComponent<SwipeableObject>().isOnTop = true;
        }
    }

    private void RefreshQueueUI()
    {
        // Skips the update when either slider is unassigned or destroyed.
        if (hellSlider && heavenSlider)
        {
            hellSlider.value = hellQueue;
            heavenSlider.value = heavenQueue;
        }
    }

    public void PauseGame()
    {
        pauseMenu.SetActive(true);
    }

    public void UnpauseGame()
    {
        pauseMenu.SetActive(false);
    }

    /// <summary>
    /// Reloads build index 1, the same scene StartScene loads.
    /// </summary>
    public void RestartGame()
    {
        SceneManager.LoadScene(1);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
