// The player: does the engine's part for the scripts in src/, on the engine stand-in in stubs/. It builds the two
// scenes (0: the start screen, 1: the game), runs the frames at a fixed step, turns typed commands into mouse and
// touch input, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Each frame advances the stub's clock by this step, so "wait S" runs Math.Round(S / Step)
    /// frames; for example, wait 1.5 gives 90 frames, plus the one frame every command adds.
    /// </summary>
    public const float Step = 1f / 60;
    /// <summary>
    /// Given as maxValue to both sliders by Queue, so Show prints each queue as "value/50".
    /// </summary>
    public const float QueueMaximum = 50;
    /// <summary>
    /// Every stub clip lasts this many seconds, so AudioSource.isPlaying stays true for one second
    /// of game clock after Play.
    /// </summary>
    public const float ClipLength = 1;
    /// <summary>
    /// Returned for an unknown command, an empty line or a command whose guard fails; no frame runs
    /// in that case.
    /// </summary>
    private const string Commands = "Commands: login, drag X, touch X, next, pause, resume, restart, quit, wait S\n";

    // What the scenes hold, for the commands and the screen.
    public static StartScene startScene;
    /// <summary>
    /// The two Build methods fill these. Loading the other scene destroys every live object, so a
    /// field left from the old scene tests false rather than null, and Show and the guards in Run
    /// rely on that.
    /// </summary>
    public static GameObject profilesContainer, matchPanel, endDayPanel, pauseMenu, endGamePanel, wonPanel, messages;
    public static Slider hellSlider, heavenSlider;

    public static void Main()
    {
        // The first screen is printed before any input is read.
        Console.Write(Begin());
        string line;
        // The quit flag is checked before each read, so "quit" still prints its screen and then
        // ends the loop; end of input also ends it.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    public static string Begin()
    {
        // Clears a quit left from an earlier run in the same process, which would otherwise stop
        // Main's loop at once.
        Application.quitRequested = false;
        Engine.RegisterScene(0, BuildStartScene);
        Engine.RegisterScene(1, BuildGameScene);
        // LoadScene only marks the scene as pending; the Frames(1) call builds it, awakes it and
        // runs its first Start and Update.
        SceneManager.LoadScene(0);
        Frames(1);
        return Show();
    }

    public static string Run(string command)
    {
        // Empty entries are dropped, so an empty line leaves no words, FirstOrDefault gives null
        // and the switch falls to default.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float number = 0;
        // A number counts only with exactly two words and invariant culture, so "wait 2.5" parses
        // on any locale and "drag 100 5" does not.
        bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        GameManager game = GameManager.Instance;
        // Each case carries a guard; when it fails, for example "pause" while GameManager.Instance
        // is null or destroyed, control reaches default and no frame runs.
        switch (words.FirstOrDefault())
        {
            case "login" when startScene:
                startScene.OnLoginClicked();
                break;
            case "drag" when hasNumber:
                Drag(number, false);
                break;
            case "touch" when hasNumber:
                Drag(number, true);
                break;
            // "next" needs the end-of-day panel to exist and be active itself.
            case "next" when endDayPanel && endDayPanel.activeSelf:
                endDayPanel.GetComponent<EndDayPanel>().SetEndDayDisabled();
                break;
            case "pause" when game:
                game.PauseGame();
                break;
            case "resume" when game:
                game.UnpauseGame();
                break;
            case "restart" when game:
                game.RestartGame();
                break;
            case "quit" when game:
                game.QuitGame();
                break;
            case "wait" when hasNumber:
                // A negative or very small number rounds to zero or less frames, so only the extra
                // frame below runs.
                Frames((int)Math.Round(number / Step));
                break;
            default:
                return Commands;
        }
        // One more frame, so that the screen shows what the command led to.
        Frames(1);
        return Show();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(Step);
        }
    }

    /// <summary>
    /// Presses on the top card, moves the pointer to x, releases it there, then lets the card finish: off the screen
    /// and queued, or back where it started.
    /// </summary>
    private static void Drag(float x, bool finger)
    {
        // With no card, the press lands at the screen centre and hits nothing.
        GameObject card = TopCard();
        // Screen.width / 2 is integer division, so an odd width rounds down.
        Vector2 from = card ? card.transform.position : new Vector2(Screen.width / 2, Screen.height / 2);
        // Only x changes, so the drag is purely horizontal.
        Vector2 to = new Vector2(x, from.y);
        // Point takes effect at the next frame's BeginFrame: the first frame sees a press, the
        // second a move, the third a release. A finger produces the Began, Moved and Ended touch
        // phases in the same order.
        Input.Point(from, true, finger);
        Frames(1);
        Input.Point(to, true, finger);
        Frames(1);
        Input.Point(to, false, finger);
        Frames(1);
        // Stops after 600 frames (10 s of game time), once the card is destroyed, or once it is
        // exactly back home. Exact equality is reachable because MoveTowards returns the target
        // once it is within one step.
        for (int i = 0; i < 600 && card && Vector3.Distance(card.transform.position, card.GetComponent<SwipeableObject>().originalPosition) > 0; i++)
        {
            Frames(1);
        }
    }

    /// <summary>
    /// The last card dealt lies on top.
    /// </summary>
    public static GameObject TopCard()
    {
        Transform cards = profilesContainer ? profilesContainer.transform : null;
        // The last child is the top card; the result is null when the container is missing,
        // destroyed or empty.
        return cards && cards.childCount > 0 ? cards.GetChild(cards.childCount - 1).gameObject : null;
    }

    public static string Show()
    {
        // True only while the start scene lives; once scene 1 loads, this object is destroyed and
        // the game screen is printed instead.
        if (startScene)
        {
            return "[Start screen] Login\n";
        }
        var screen = new StringBuilder();
        // Panels are listed in this fixed order, and only those active themselves.
        foreach (GameObject panel in new[] { endDayPanel, pauseMenu, endGamePanel, wonPanel }.Where(p => p && p.activeSelf))
        {
            // Texts appear in hierarchy order; an empty text still leaves its " | " separator, as
            // on the end-of-day panel.
            screen.AppendLine("[" + panel.name + "] " + string.Join(" | ", panel.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text)));
        }
        if (hellSlider)
        {
            // The "0.#" format drops a zero fraction, so 12 prints as "12" and 7.5 as "7.5".
            screen.AppendLine($"Hell {hellSlider.value:0.#}/{hellSlider.maxValue}  Heaven {heavenSlider.value:0.#}/{heavenSlider.maxValue}");
        }
        GameObject card = TopCard();
        if (card)
        {
            Profile profile = card.GetComponent<Profile>();
            // The count includes the top card itself.
            screen.AppendLine($"Top card of {profilesContainer.transform.childCount}: {profile.nameAge.text}");
            screen.AppendLine("  " + profile.causeOfDeath.text);
            // Turns blank-line-separated traits into indented lines; for example, "A\n\nB" becomes
            // "A\n  B".
            screen.AppendLine("  " + profile.attributeList.text.Replace("\n\n", "\n  "));
            // With no sprite, the null name prints nothing after "face: ".
            screen.AppendLine("  face: " + profile.profilePicture.sprite?.name);
        }
        // Each message must hold the Sender text before the Body text, the order in which the
        // prefab below is built.
        for (int i = 0; messages && i < messages.transform.childCount; i++)
        {
            TextMeshProUGUI[] texts = messages.transform.GetChild(i).gameObject.GetComponentsInChildren<TextMeshProUGUI>();
            screen.AppendLine("Message from " + texts[0].text + ": " + texts[1].text);
        }
        return screen.ToString();
    }

    private static void BuildStartScene()
    {
        // The start screen's private fields are filled by reflection, as the scene loader would.
        startScene = new GameObject("StartScene").AddComponent<StartScene>();
        Set(startScene, "fadeImage", Animated(new GameObject("FadeImage"), "Idle").AddComponent<Image>());
        Set(startScene, "icon", Animated(new GameObject("Icon"), "Idle").AddComponent<Image>());
    }

    /// <summary>
    /// In the engine's scene order: AudioManager's Start comes before GameManager's, which plays the intro sound.
    /// </summary>
    private static void BuildGameScene()
    {
        var audioManager = new GameObject("AudioManager");
        audioManager.AddComponent<AudioSource>();
        AudioManager audio = audioManager.AddComponent<AudioManager>();
        // Each clip is a one-second stub clip; the Clips fields get two each.
        Set(audio, "ohGoodie", new AudioClip("ohGoodie", ClipLength));
        Set(audio, "intros", Clips("intro"));
        Set(audio, "no", new AudioClip("no", ClipLength));
        Set(audio, "sighs", Clips("sigh"));
        Set(audio, "messageReplies", Clips("messageReply"));
        Set(audio, "hmmSounds", Clips("hmm"));

        TextManager textManager = new GameObject("TextManager").AddComponent<TextManager>();
        messages = new GameObject("Messages");
        var textMessage = new GameObject("TextMessage");
        Text("Sender", textMessage);
        Text("Body", textMessage);
        // The template leaves the running objects, so only its clones run.
        Engine.Prefab(textMessage);
        Set(textManager, "textMessageContainer", messages);
        Set(textManager, "textMessagePrefab", textMessage);

        var centre = new Vector2(Screen.width / 2, Screen.height / 2);
        // The swipe manager and the profile container both sit at the screen centre.
        new GameObject("SwipeManager").AddComponent<SwipeManager>().transform.position = centre;

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        var card = new GameObject("ProfileCard");
        Profile profile = card.AddComponent<Profile>();
        profile.profilePicture = Child("Picture", card).AddComponent<Image>();
        profile.nameAge = Text("NameAge", card);
        profile.causeOfDeath = Text("CauseOfDeath", card);
        profile.attributeList = Text("Traits", card);
        profile.flameContainer = Child("Flames", card);
        // The flame overlay starts at zero scale in x and y, the heaven light at zero in x only.
        profile.flameContainer.transform.localScale = new Vector3(0, 0, 1);
        profile.heavenContainer = Child("HeavenLight", card);
        profile.heavenContainer.transform.localScale = new Vector3(0, 1, 1);
        SwipeableObject swipeable = card.AddComponent<SwipeableObject>();
        Set(swipeable, "moveSpeed", 3000f);
        Set(swipeable, "rotateBackSpeed", 10f);
        // With this 400 by 600 box, a press counts on the card within 200 px of its centre
        // sideways and 300 px up or down.
        card.AddComponent<BoxCollider2D>().size = new Vector2(400, 600);
        // GameManager gets this template and makes each card as a clone of it.
        Engine.Prefab(card);
        Set(game, "ProfilePrefab", card);

        Set(game, "mainCanvas", new GameObject("Canvas").AddComponent<Canvas>());
        profilesContainer = new GameObject("Profiles");
        profilesContainer.transform.position = centre;
        Set(game, "profilesContainer", profilesContainer);
        // The idle state name is what the stub Animator reports to IsName checks.
        matchPanel = Animated(new GameObject("Match"), "MatchPanelIdle");
        foreach (string part in new[] { "Background", "Heart", "Judge", "Portrait" })
        {
            Child(part, matchPanel).AddComponent<Image>();
        }
        Set(game, "matchPanel", matchPanel);
        // The end-of-day panel holds a title text and a second text that starts empty.
        endDayPanel = Panel("End of day", "End of Day", "");
        endDayPanel.AddComponent<EndDayPanel>();
        Set(game, "endDayPanel", endDayPanel);
        // The assignment inside the call keeps the static field and the game's field on the same
        // object.
        Set(game, "pauseMenu", pauseMenu = Panel("Paused", "Paused"));
        Set(game, "endGamePanel", endGamePanel = Panel("Game over", ""));
        Set(game, "wonGamePanel", wonPanel = Panel("Won", "Four days judged: you won!"));
        Set(game, "hellSlider", hellSlider = Queue("Hell"));
        Set(game, "heavenSlider", heavenSlider = Queue("Heaven"));
    }

    /// <summary>
    /// Each text becomes a child named "Text". The panel starts inactive, so its behaviours don't
    /// run and Show skips it.
    /// </summary>
    private static GameObject Panel(string name, params string[] texts)
    {
        var panel = new GameObject(name);
        foreach (string text in texts)
        {
            Text("Text", panel, text);
        }
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// The slider's value starts at 0 of QueueMaximum.
    /// </summary>
    private static Slider Queue(string name)
    {
        Slider queue = new GameObject(name).AddComponent<Slider>();
        queue.maxValue = QueueMaximum;
        return queue;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        // With worldPositionStays false, the child keeps local position zero and so sits on its
        // parent.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI label = Child(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static GameObject Animated(GameObject g, string state)
    {
        g.AddComponent<Animator>().state = state;
        return g;
    }

    /// <summary>
    /// Two one-second clips, named name + "1" and name + "2".
    /// </summary>
    private static AudioClip[] Clips(string name) => new[] { new AudioClip(name + "1", ClipLength), new AudioClip(name + "2", ClipLength) };

    /// <summary>
    /// Sets a serialized field, private ones included, as the engine's scene loader does.
    /// </summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
