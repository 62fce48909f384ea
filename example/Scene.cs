/*
 * Builds the whole game scene from code and keeps references to the parts the run and the tests
 * inspect. Load creates an empty Scene and hands its Build method to Host.LoadScene. Build creates
 * objects through Make, Element, Sprite and Dialog, fills private serialized fields by name with
 * Host.Set, and stores each part in a public field. UI elements are placed in pixels under one
 * canvas centred on the screen, and sprites in world units at the root. The order of creation
 * matters, because later scripts read singletons and references that earlier lines set up.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the scene file would build it: objects, components and the
/// values of their serialized fields. The tests load it too.
/// </summary>
public class Scene
{
    /// <summary>
    /// Filled in by Build, which Load passes to Host.LoadScene; Program and the tests read the
    /// scene only through these fields.
    /// </summary>
    public GameController game;
    public MobileServicesController services;
    public SaveNotification saveNotification;
    public SlidingText coinCounter;
    public LevelManager level;
    public CameraController cameraController;
    public GameObject blackLine;
    public TableController table;
    public StartLineAnimation startLine;
    public GameObject player;
    public Coin[] coins;
    public BaseObstacle obstacle;
    public Butterface butterface;
    public ScoreScreenController scoreScreen;
    public CoinRewardButton rewardButton;
    public CoinRewardParticles rewardParticles;
    public Button achievementsButton, leaderboardsButton, shareButton;
    public SettingsPanelAnimation settingsPanel;
    public SettingsBarAnimation settingsBar;
    public HeartAnimation heart;
    public PerfectFlash perfectFlash;
    public SpeechBubbleAnimation speechBubble;
    public TypingTextAnimation speechText;
    public CreditsPanelSizer creditsPanel;
    public PanelSwipe swipePanel;
    public VisualDeviceDebug deviceDebug;

    public static Scene Load()
    {
        Scene scene = new Scene();
        Host.LoadScene(scene.Build);
        return scene;
    }

    private static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // worldPositionStays is false, so the local position and scale set afterwards count from
        // the parent; a null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        return go;
    }

    // A UI element at a local position in pixels, on the screen-space canvas.
    private static T Element<T>(string name, Transform parent, float x, float y, float width, float height, params Type[] components) where T : Component
    {
        // The component list is RectTransform, then the extra components, then T last;
        // Element<SlidingText> with no extras gives RectTransform and SlidingText.
        GameObject go = Make(name, parent, components.Prepend(typeof(RectTransform)).Append(typeof(T)).ToArray());
        RectTransform rect = (RectTransform)go.transform;
        // The position is local, in pixels from the parent's centre; sizeDelta carries the width
        // and height.
        rect.localPosition = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return go.GetComponent<T>();
    }

    private static Text Label(string name, Transform parent, float x, float y, string text)
    {
        // Every label is 400 by 60 pixels.
        Text label = Element<Text>(name, parent, x, y, 400, 60);
        label.text = text;
        return label;
    }

    private static GameObject Dialog(string name, Transform canvas)
    {
        // Every dialog is an 800 by 600 image that opens over 0.5 s along a linear curve from half
        // scale and closes over 0.4 s back to half scale.
        GameObject dialog = Element<Image>(name, canvas, 0, 0, 800, 600, typeof(SlideInDialogOpenAnimation), typeof(SlideOutDialogCloseAnimation)).gameObject;
        SlideInDialogOpenAnimation open = dialog.GetComponent<SlideInDialogOpenAnimation>();
        SlideOutDialogCloseAnimation close = dialog.GetComponent<SlideOutDialogCloseAnimation>();
        Host.Set(open, "duration", 0.5f);
        Host.Set(open, "curve", AnimationCurve.Linear(0, 0, 1, 1));
        Host.Set(open, "initialScale", new Vector3(0.5f, 0.5f, 1));
        Host.Set(close, "duration", 0.4f);
        Host.Set(close, "finalScale", new Vector3(0.5f, 0.5f, 1));
        // Dialogs start inactive, so Program's Place prints "hidden" until one is opened.
        dialog.SetActive(false);
        return dialog;
    }

    private static T Sprite<T>(string name, float x, float y, float size, params Type[] components) where T : Component
    {
        GameObject go = Make(name, null, components.Prepend(typeof(SpriteRenderer)).Append(typeof(T)).ToArray());
        go.transform.position = new Vector3(x, y, 0);
        // The scale is uniform in x and y, and z stays 1.
        go.transform.localScale = new Vector3(size, size, 1);
        return go.GetComponent<T>();
    }

    private void Build()
    {
        // One clip is shared by the three coins and by the reward particles.
        AudioClip coinClip = new AudioClip("coin", 0.8f);

        // The singletons wake first, as their script execution order would have it, and the services
        // start before the level, so the save is loaded when the round starts.
        game = Make("GameController", null, typeof(GameController)).GetComponent<GameController>();
        // MobileServicesController.Start calls StartLoading on its saveNotification field, so that
        // field must be set by the Host.Set below before Start runs, or the call hits a null.
        services = Make("MobileServices", null, typeof(MobileServicesController)).GetComponent<MobileServicesController>();
        // The canvas sits at the screen centre with the screen's full size, so a child at local y
        // -900 lies 900 pixels below the centre; on a 1920-pixel-tall screen that is world y 60.
        Transform canvas = Element<RectTransform>("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        saveNotification = Element<SaveNotification>("SaveNotification", canvas, 0, -900, 400, 60, typeof(Text));
        Host.Set(services, "saveNotification", saveNotification);

        // As wide as its text, as a content size fitter would leave it.
        coinCounter = Element<SlidingText>("CoinCounter", canvas, 400, 880, TextGenerator.CharWidth, 60);
        // The counter starts at "0"; the loaded save may change it once
        // MobileServicesController.Start runs.
        coinCounter.text = "0";
        Host.Set(coinCounter, "charactersAddedToBeginning", true);
        Host.Set(coinCounter, "animationDuration", 0.3f);
        Host.Set(coinCounter, "animationCurve", AnimationCurve.Linear(0, 0, 1, 1));
        // The UIManager is created and wired inline, with no field kept, since only its link to
        // the coin counter is needed.
        Host.Set(Make("UIManager", null, typeof(UIManager)).GetComponent<UIManager>(), "coinText", coinCounter);

        // LevelManager.Start copies GameController.Instance.coinCount into startCoins, so the
        // GameController made above must already exist.
        level = Make("LevelManager", null, typeof(AudioSource), typeof(LevelManager)).GetComponent<LevelManager>();
        // This source is the one Program counts as transition sounds during the camera slide.
        level.defaultSource = level.GetComponent<AudioSource>();

        GameObject cameraObject = Make("Main Camera", null, typeof(Camera), typeof(CameraController));
        // The tag is what lets Camera.main find this camera, which the butterface bounds and
        // camera readings in Program use.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        blackLine = Make("BlackLine", cameraObject.transform, typeof(SpriteRenderer));
        // As a child of a camera at z -10, the local z of 10 puts the line at world (0, -5, 0).
        blackLine.transform.localPosition = new Vector3(0, -5, 10);
        blackLine.transform.localScale = new Vector3(6.75f, 0.1f, 1);
        cameraController = cameraObject.GetComponent<CameraController>();
        Host.Set(cameraController, "transitionSound", new AudioClip("transition", 1));
        // The curve covers 80% of the way by halfway through, so the slide eases out over its
        // second half.
        Host.Set(cameraController, "transitionCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 1)));
        Host.Set(cameraController, "blackLine", blackLine);
        Host.Set(cameraController, "shakeDuration", 0.3f);
        Host.Set(cameraController, "shakeAmount", 0.2f);
        Host.Set(cameraController, "shakeVibration", 10);

        table = Make("Table", null, typeof(MeshRenderer), typeof(TableController)).GetComponent<TableController>();
        // Three materials the table can use; Program prints which one its renderer holds.
        table.materials = new[] { new Material("Wood"), new Material("Marble"), new Material("Felt") };
        startLine = Sprite<StartLineAnimation>("StartLine", 0, -3, 1);
        Host.Set(startLine, "offsetSpeed", 0.4f);

        player = Make("Player", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        // Tagged Player, the tag this object gets alongside its collider.
        player.tag = "Player";
        player.transform.position = new Vector3(0, -4, 0);
        coins = new Coin[3];
        for (int i = 0; i < coins.Length; i++)
        {
            // Coin i sits at x = -1 + i and y = 1 + i, so the three coins lie at (-1, 1), (0, 2)
            // and (1, 3), each at half size.
            coins[i] = Sprite<Coin>("Coin" + i, -1 + i, 1 + i, 0.5f, typeof(BoxCollider2D), typeof(AudioSource), typeof(Animator));
            coins[i].GetComponent<AudioSource>().clip = coinClip;
        }

        obstacle = Sprite<BaseObstacle>("Obstacle", 1.5f, 2, 1, typeof(BoxCollider2D), typeof(AudioSource));
        butterface = Sprite<Butterface>("Butterface", 0, 3, 1, typeof(BoxCollider2D), typeof(AudioSource), typeof(Rigidbody2D));
        // The array's type is BaseObstacle, since Butterface converts to it; each obstacle gets
        // its own bump clip and the same wobble settings.
        foreach (BaseObstacle o in new[] { obstacle, butterface })
        {
            o.GetComponent<AudioSource>().clip = new AudioClip("bump", 0.3f);
            Host.Set(o, "wobbleAmount", 0.3f);
            Host.Set(o, "wobbleSpeed", new Vector2(2, 3));
            Host.Set(o, "wobbleFadeOutDuration", 0.5f);
        }
        // Only the butterface gets a speed.
        Host.Set(butterface, "speed", 1.5f);

        scoreScreen = Element<ScoreScreenController>("ScoreScreen", canvas, 0, 0, 1080, 1920, typeof(AudioSource));
        scoreScreen.GetComponent<AudioSource>().clip = new AudioClip("highscore", 2);
        scoreScreen.scoreText = Label("Score", scoreScreen.transform, 0, 300, "0");
        scoreScreen.highscoreText = Label("HighScore", scoreScreen.transform, 0, 200, "0");
        scoreScreen.highscoreFlag = Label("HighScoreFlag", scoreScreen.transform, 0, 400, "NEW HIGH SCORE!");
        // The flag starts disabled, so "flag shown" reports whether the score screen turned it on.
        scoreScreen.highscoreFlag.enabled = false;
        scoreScreen.coinsCollected = Label("Coins", scoreScreen.transform, 0, 100, "0");
        // The rate dialog hangs from the canvas rather than from the score screen, so deactivating
        // the score screen does not hide it.
        scoreScreen.rateModal = Dialog("RateDialog", canvas);
        // Inactive until Program sets the round's result and turns it on.
        scoreScreen.gameObject.SetActive(false);

        rewardButton = Element<CoinRewardButton>("CoinRewardButton", canvas, 0, -600, 300, 120, typeof(Image), typeof(Button));
        Label("Text", rewardButton.transform, 0, 0, "FREE COINS");
        rewardButton.rewardsModal = Dialog("RewardDialog", canvas);
        // Clicking the button calls ShowAd on the reward button.
        rewardButton.GetComponent<Button>().onClick.AddListener(rewardButton.ShowAd);
        // The particles sit inside the reward dialog, so they are inactive in the hierarchy
        // whenever that dialog is hidden.
        rewardParticles = Element<CoinRewardParticles>("CoinRewardParticles", rewardButton.rewardsModal.transform, 0, 0, 100, 100, typeof(ParticleSystem), typeof(AudioSource));
        rewardParticles.GetComponent<AudioSource>().clip = coinClip;

        achievementsButton = Element<Button>("AchievementsButton", canvas, -300, -800, 150, 150, typeof(Image), typeof(AchievementsButton));
        leaderboardsButton = Element<Button>("LeaderboardsButton", canvas, 0, -800, 150, 150, typeof(Image), typeof(LeaderboardsButton));
        shareButton = Element<Button>("ShareButton", canvas, 300, -800, 150, 150, typeof(Image), typeof(ShareButton));

        settingsPanel = Element<SettingsPanelAnimation>("SettingsPanel", canvas, 0, 0, 900, 1200, typeof(Image));
        RectTransform barHolder = Element<RectTransform>("SettingsBarHolder", settingsPanel.transform, 0, 400, 800, 200);
        // The bar sits inside a holder inside the panel; Program measures the holder's height.
        settingsBar = Element<SettingsBarAnimation>("SettingsBar", barHolder, 0, 0, 800, 200, typeof(Image));
        Host.Set(settingsBar, "openDuration", 0.3f);
        Host.Set(settingsBar, "closeDuration", 0.3f);
        // The bar starts inactive, and the panel gets a reference to it next.
        settingsBar.gameObject.SetActive(false);
        Host.Set(settingsPanel, "settingsBarAnimation", settingsBar);

        heart = Element<HeartAnimation>("Heart", canvas, -400, 850, 80, 80, typeof(Image));
        // The heart's own image, the empty heart, starts hidden; the FullHeart child set below is
        // drawn over it.
        heart.GetComponent<Image>().enabled = false;
        Host.Set(heart, "fullHeartImage", Element<Image>("FullHeart", heart.transform, 0, 0, 80, 80));
        foreach (string part in new[] { "lose", "gain" })
        {
            // Field names are built from the part, giving loseAnimationDuration,
            // loseAnimationCurve, gainAnimationDuration and gainAnimationCurve.
            Host.Set(heart, part + "AnimationDuration", 0.3f);
            Host.Set(heart, part + "AnimationCurve", AnimationCurve.Linear(0, 0, 1, 1));
        }

        perfectFlash = Element<PerfectFlash>("PerfectFlash", canvas, 0, 0, 1080, 1920, typeof(Image));
        Host.Set(perfectFlash, "fadeOutDuration", 0.5f);
        // The flash starts inactive; Program turns it on to begin the fade.
        perfectFlash.gameObject.SetActive(false);

        speechBubble = Element<SpeechBubbleAnimation>("SpeechBubble", canvas, 200, 300, 400, 200, typeof(Image));
        speechText = Element<TypingTextAnimation>("BubbleText", speechBubble.transform, 0, 0, 360, 160, typeof(Text));
        // The eleven-character text Program's Shown reads while the bubble types and untypes it.
        speechText.GetComponent<Text>().text = "Nice throw!";
        Host.Set(speechBubble, "arrows", new[] { Element<Image>("Arrow", speechBubble.transform, -150, -120, 40, 40) });
        Host.Set(speechBubble, "typingTextAnimation", speechText);
        Host.Set(speechBubble, "appearingDuration", 0.3f);
        Host.Set(speechBubble, "hidingDuration", 0.2f);
        Host.Set(speechBubble, "overshootAppearing", true);
        // Untyping speed is set to twice the typing speed.
        Host.Set(speechBubble, "typingTextSpeed", 20f);
        Host.Set(speechBubble, "untypingTextSpeed", 40f);
        Host.Set(speechBubble, "yoyoFactor", 0.05f);
        Host.Set(speechBubble, "yoyoLoopDuration", 1f);
        // The bubble starts inactive until its appearing animation is started.
        speechBubble.gameObject.SetActive(false);

        creditsPanel = Element<CreditsPanelSizer>("CreditsPanel", canvas, 0, 0, 900, 1000);
        // The restore-purchases button is a direct child, as Program's Find expects it to be.
        Host.Set(creditsPanel, "restorePurchases", Element<Button>("RestorePurchases", creditsPanel.transform, 0, -400, 300, 100).gameObject);
        Host.Set(creditsPanel, "verticalLayout", Element<RectTransform>("Layout", creditsPanel.transform, 0, 0, 850, 950));

        swipePanel = Element<PanelSwipe>("SwipePanel", canvas, 0, 0, 1080, 1920, typeof(Animator));
        // The title menu fills the same full-screen rectangle as the swipe panel.
        swipePanel.titleMenu = Element<RectTransform>("TitleMenu", swipePanel.transform, 0, 0, 1080, 1920).gameObject;

        // VisualDeviceDebug.Instance is what Program writes to, and this Text is what it reads
        // back.
        deviceDebug = Element<VisualDeviceDebug>("DeviceDebug", canvas, 0, -850, 1000, 60, typeof(Text));
    }
}
