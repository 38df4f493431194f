/*
 * Drives the game end to end through the Player console: each test logs in, issues text commands
 * such as drag, touch, wait, restart and next, and checks the printed screens, the sliders and the
 * card container. All console output for a test goes into one writer, so Said can cut out what a
 * single command printed. Because the deal is random, helpers work out each card's margin from its
 * attributes and choose right or wrong judgements from it, and loops redeal or skip cards until
 * the needed case comes up. The last tests call the resource loader, the audio manager and the
 * shuffle extension directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its scene in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the player's own scenes and commands. The deal is random, so each expectation is worked out
/// from the dealt cards' own attributes.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything printed during one test; xUnit builds a new instance per test, so each
    /// test starts with an empty buffer.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Redirecting here means even the output of Player.Begin lands in the buffer, which the
    /// resolution check in the first test reads.
    /// </summary>
    public GameTests() => Console.SetOut(output);

    /// <summary>
    /// The login delay is over at 1.3 seconds: the first test still sees the start screen at 1.2.
    /// </summary>
    private static void Login()
    {
        Player.Begin();
        Player.Run("login");
        Player.Run("wait 1.3");
    }

    /// <summary>
    /// Null once the day's cards are used up, which the while loops read as false to stop.
    /// </summary>
    private static Profile Top => Player.TopCard()?.GetComponent<Profile>();
    private static int Cards => Player.profilesContainer.transform.childCount;
    private static Slider Queue(bool heaven) => heaven ? Player.heavenSlider : Player.hellSlider;

    // Good values less the size of bad ones: heaven is right from zero up, hell from zero down.
    private static int Margin(Profile card) => card.stats.attributes.Sum(a => a.value);

    /// <summary>
    /// 500 lies past the heaven bound of 480 and 100 past the hell bound of 144, as the drag test
    /// finds.
    /// </summary>
    private static void Judge(bool toHeaven) => Player.Run(toHeaven ? "drag 500" : "drag 100");
    /// <summary>
    /// A zero margin counts as right for heaven.
    /// </summary>
    private static void JudgeRightly() => Judge(Margin(Top) >= 0);

    // Every other card is judged wrongly where it can be, while the queue it fills stays clear of the maximum.
    private static bool JudgeWronglyNow(int card, int margin) =>
        card % 2 == 1 && margin != 0 && Queue(margin < 0).value + Math.Abs(margin) + 10 < Player.QueueMaximum;

    /// <summary>
    /// What the scripts and the stand-in print while the command runs.
    /// </summary>
    private string Said(Action action)
    {
        // Marks where the buffer ends before the action, so only its own text comes back; a buffer
        // growing from 120 to 150 characters yields the last 30.
        int start = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(start);
    }

    [Fact]
    public void LoginLoadsTheGameAfterTheDelayWithTenCardsDealt()
    {
        Assert.Contains("[Start screen]", Player.Begin());
        Assert.Contains("576 x 1024", output.ToString());
        Assert.Contains("animation: bLoading on Icon", Said(() => Player.Run("login")));
        // Still the start screen 1.2 seconds in; the next 0.1 seconds crosses the delay, plays the
        // intro and deals.
        Assert.Contains("[Start screen]", Player.Run("wait 1.2"));
        string screen = "";
        Assert.Contains("sound: intro", Said(() => screen = Player.Run("wait 0.1")));
        Assert.Equal(10, Cards);
        ProfileStats stats = Top.stats;
        // The screen shows the top card's fields and only its first attribute's flavour text.
        Assert.Contains($"Top card of 10: {stats.name} || {stats.gender} || {stats.age}\n  {stats.causeOfDeath}\n  -{stats.attributes[0].flavourText}\n", screen);
        Assert.Contains("face: " + stats.profilePic.name + "\n", screen);
    }

    [Fact]
    public void DragsPastABoundQueueTheCardAndOthersBringItBack()
    {
        Login();
        GameObject first = Player.TopCard();
        // 480 is the lowest drag that sends a card to heaven; the card object is destroyed and
        // nine remain.
        Player.Run("drag 480");
        Assert.False(first);
        Assert.Equal(9, Cards);
        GameObject second = Player.TopCard();
        // Drags just inside either bound, and a touch in the middle, leave the same card on top,
        // back at its starting position.
        foreach (string drag in new[] { "drag 479", "drag 145", "touch 300" })
        {
            Player.Run(drag);
            Assert.True(second == Player.TopCard());
            Assert.Equal(second.GetComponent<SwipeableObject>().originalPosition, second.transform.position);
        }
        // Laika bounces back from a hell swipe, so she is moved off the top before the hell bound
        // at 144 is tried.
        while (Top.stats.name == "Laika")
        {
            Player.Run("drag 480");
        }
        int cards = Cards;
        Player.Run("drag 144");
        Assert.Equal(cards - 1, Cards);
        // A touch at 480 also counts as a heaven swipe.
        Player.Run("touch 480");
        Assert.Equal(cards - 2, Cards);
    }

    [Fact]
    public void RightChoicesMatchAndWrongOnesAddTheMarginAndSendTheNextMessage()
    {
        Login();
        // Header row skipped; column 0 holds God's messages and column 1 Lucifer's, each sent in
        // row order and counted separately.
        List<string[]> messages = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "messages.csv")).Skip(1).Select(l => l.Split(',')).ToList();
        int god = 0, lucifer = 0;
        for (int i = 0; Top; i++)
        {
            Profile card = Top;
            int margin = Margin(card);
            bool wrong = JudgeWronglyNow(i, margin);
            // A wrong choice sends the card to the side its margin argues against.
            bool toHeaven = wrong ? margin < 0 : margin >= 0;
            float before = Queue(toHeaven).value;
            string said = Said(() => Judge(toHeaven));
            if (wrong)
            {
                // A wrong choice raises the queue by the margin's size, so a margin of -3 sent to
                // heaven adds 3; a right one adds 1.
                Assert.Equal(before + Math.Abs(margin), Queue(toHeaven).value);
                // The newest message bubble holds the sender's name and then the text.
                string[] bubble = Player.messages.transform.GetChild(Player.messages.transform.childCount - 1).gameObject
                    .GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray();
                Assert.Equal(toHeaven ? new[] { "God", messages[god++][0] } : new[] { "Lucifer", messages[lucifer++][1] }, bubble);
            }
            else
            {
                Assert.Equal(before + 1, Queue(toHeaven).value);
                Assert.Contains("animation: bMatch", said);
                // The fourth Image in the match panel shows the matched card's face.
                Assert.Equal(card.stats.profilePic, Player.matchPanel.GetComponentsInChildren<Image>()[3].sprite);
            }
            // Only after the first wrong choice: its notice is still shown at 4.3 seconds and gone
            // by 4.5.
            if (god + lucifer == 1 && wrong)
            {
                Assert.Contains("Message from", Player.Run("wait 4.3"));
                Assert.DoesNotContain("Message from", Player.Run("wait 0.2"));
            }
        }
        // Fails a run in which no wrong choice was made, since the message checks would then never
        // have run.
        Assert.True(god + lucifer > 0);
    }

    [Fact]
    public void LaikaComesBackFromASwipeToHell()
    {
        Login();
        // Redeals until Laika is among the cards, failing after 200 tries.
        for (int tries = 0; !Player.profilesContainer.GetComponentsInChildren<Profile>().Any(p => p.stats.name == "Laika"); tries++)
        {
            Assert.True(tries < 200);
            Player.Run("restart");
        }
        while (Top.stats.name != "Laika")
        {
            JudgeRightly();
        }
        int cards = Cards;
        float hell = Player.hellSlider.value;
        // The hell swipe neither removes her nor adds to the hell queue.
        Player.Run("drag 100");
        Assert.Equal("Laika", Top.stats.name);
        Assert.Equal(cards, Cards);
        Assert.Equal(hell, Player.hellSlider.value);
    }

    [Fact]
    public void TenCardsEndTheDayWithTheShareOfRightChoicesAndNextDealsTenMore()
    {
        Login();
        int right = 0;
        for (int i = 0; i < 10; i++)
        {
            int margin = Margin(Top);
            bool wrong = JudgeWronglyNow(i, margin);
            // Each right choice of the ten is worth 10 percent, so 7 right reads 70%.
            right += wrong ? 0 : 1;
            Judge(wrong ? margin < 0 : margin >= 0);
        }
        // The end-of-day panel needs a short wait after the last card.
        Assert.DoesNotContain("[End of day]", Player.Show());
        Assert.Contains($"[End of day] End of Day | Correct Choices: {right * 10}%\n", Player.Run("wait 0.2"));
        Player.Run("next");
        Assert.False(Player.endDayPanel.activeSelf);
        Assert.Equal(10, Cards);
    }

    [Theory]
    [InlineData(false, "You've ran out of Space in Hell")]
    [InlineData(true, "You've ran out of Space in Heaven")]
    public void AFullQueueEndsTheGame(bool toHeaven, string text)
    {
        Login();
        // Everything one way: each card adds at least one, a wrong one its margin, and the day's end keeps the
        // difference; a game won first starts over.
        for (int tries = 0; !Player.endGamePanel.activeSelf; tries++)
        {
            // Bounds the loop so a queue that never fills fails the test instead of hanging it.
            Assert.True(tries < 2000);
            if (Player.wonPanel.activeSelf)
            {
                Player.Run("restart");
            }
            else if (Top)
            {
                // Laika always goes to heaven, since a hell swipe would bounce her back and stall
                // the loop.
                Judge(toHeaven || Top.stats.name == "Laika");
            }
            else
            {
                // With no cards left, a wait brings up the day's end panel, then next deals the
                // following day.
                Player.Run(Player.endDayPanel.activeSelf ? "next" : "wait 0.2");
            }
        }
        Assert.Contains("[Game over] " + text + "\n", Player.Show());
    }

    [Fact]
    public void FourDaysOfRightChoicesWinTheGame()
    {
        Login();
        for (int day = 1; day <= 4; day++)
        {
            Assert.False(Player.wonPanel.activeSelf);
            while (Top)
            {
                JudgeRightly();
            }
            // The day's end settles the queues: the smaller one comes off both.
            float hell = Player.hellSlider.value, heaven = Player.heavenSlider.value, settled = Math.Min(hell, heaven);
            // Two seconds let the settling finish, and values compare to one decimal place; hell 6
            // and heaven 9 end as 0 and 3.
            Player.Run("wait 2");
            Assert.Equal(hell - settled, Player.hellSlider.value, 1);
            Assert.Equal(heaven - settled, Player.heavenSlider.value, 1);
            Player.Run("next");
        }
        // After four days the win screen shows and no queue has overflowed.
        Assert.Contains("[Won]", Player.Show());
        Assert.False(Player.endGamePanel.activeSelf);
    }

    [Fact]
    public void PauseResumeRestartAndQuit()
    {
        Login();
        Assert.Contains("[Paused]", Player.Run("pause"));
        Assert.DoesNotContain("[Paused]", Player.Run("resume"));
        GameObject first = Player.TopCard();
        JudgeRightly();
        // One right choice adds 1 to exactly one queue.
        Assert.Equal(1, Player.hellSlider.value + Player.heavenSlider.value);
        Player.Run("restart");
        Assert.False(first);
        Assert.Equal(10, Cards);
        Assert.Equal(0, Player.hellSlider.value + Player.heavenSlider.value);

        // Main reads commands from standard input; quit ends it before help runs, and no earlier
        // command printed the command list either.
        Console.SetIn(new StringReader("login\nwait 1.3\nquit\nhelp\n"));
        Player.Main();
        Assert.DoesNotContain("Commands:", output.ToString());
    }

    [Fact]
    public void ResourceLoaderReadsTheColumnsAndSortsFacesByName()
    {
        List<Attribute> good = new List<Attribute>(), bad = new List<Attribute>(), neutral = new List<Attribute>();
        ResourceLoader.ReadAttributeSpreadsheet(good, bad, neutral);
        // Each list keeps the spreadsheet's row order, so index 0 is the first entry; bad values
        // are negative.
        Assert.Equal(("Returned the shopping trolley to the bay", 2), (good[0].flavourText, good[0].value));
        Assert.Equal(("Reclined their seat on long flights", -2), (bad[0].flavourText, bad[0].value));
        Assert.Equal(("Owned a lot of scarves", 0), (neutral[0].flavourText, neutral[0].value));
        // Rows with an empty neutral column add none.
        Assert.Equal((13, 10), (good.Count, neutral.Count));

        var characters = new List<ProfileStats>();
        ResourceLoader.LoadCharacters(characters);
        ProfileStats agnes = characters[0];
        // Agnes's picture ID F1 is also the name of a female face below.
        Assert.Equal(("Agnes", "F", 88, "Fell asleep in the bath", "F1"), (agnes.name, agnes.gender, agnes.age, agnes.causeOfDeath, agnes.profilePicID));

        List<string> god = new List<string>(), lucifer = new List<string>();
        ResourceLoader.LoadTextMessages(god, lucifer);
        Assert.Equal(("Did you even read that profile?", "You sent me a saint. They keep tidying the lava."), (god[0], lucifer[0]));

        List<Sprite> male = new List<Sprite>(), female = new List<Sprite>(), nonBinary = new List<Sprite>(), custom = new List<Sprite>();
        // Each list comes back ordered by name; M, F and NB faces go to their lists and the named
        // ones to custom.
        ResourceLoader.LoadFaces(male, female, nonBinary, custom);
        Assert.Equal(new[] { "M1", "M2" }, male.Select(s => s.name));
        Assert.Equal(new[] { "F1", "F2" }, female.Select(s => s.name));
        Assert.Equal(new[] { "NB1" }, nonBinary.Select(s => s.name));
        Assert.Equal(new[] { "Laika", "Mitchell" }, custom.Select(s => s.name));
    }

    [Fact]
    public void AudioManagerDropsASoundAskedForWhileAClipPlays()
    {
        Login();
        // Right after login the intro clip is still playing, so the request prints nothing; a
        // second later it plays.
        Assert.Equal("", Said(() => AudioManager.Instance.PlayNoSound()));
        Player.Run("wait 1");
        Assert.Contains("sound: no", Said(() => AudioManager.Instance.PlayNoSound()));
    }

    [Fact]
    public void ShuffleKeepsEveryElement()
    {
        List<int> list = Enumerable.Range(0, 50).ToList();
        list.Shuffle();
        // Sorting the shuffled list must give back 0 to 49 with none lost or doubled.
        Assert.Equal(Enumerable.Range(0, 50), list.OrderBy(i => i));
    }
}
