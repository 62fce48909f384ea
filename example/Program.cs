/*
 * Plays one scripted round of the game and prints what each step leaves on screen. Main loads the
 * Scene and then alternates calls into Host (time, frames, triggers, collisions, clicks) with
 * direct calls on the scene's components. After each step it calls Show, which prints the game
 * time and a description built by the small formatting helpers below. Every step shares the static
 * scene field, so each one starts from the state the earlier steps left. At the end a Host.Reset
 * and a second Scene.Load start the game over, showing what carries across.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start. It does the engine's part for the game's scripts: loads the scene, runs the frames and
/// plays one short round as a player would, printing what the screen shows after each step.
/// </summary>
public static class Program
{
    /// <summary>
    /// Holds the scene the steps act on; Main reassigns it after the reset, so steps before and
    /// after the restart read different objects.
    /// </summary>
    private static Scene scene;

    public static void Main()
    {
        // Fixes number formatting, so F2 values and vectors print with a dot as the decimal mark
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Seeds Unity's random generator, so random choices made by the game repeat and the
        // printout is the same on every run.
        UnityEngine.Random.InitState(7);
        scene = Scene.Load();
        Host.RunFor(0.1f);
        Show("Game starts", "coins " + scene.coinCounter.text + ", sfx " + scene.game.sfx + ", rated " + scene.game.rated + ", notice " + Notice(scene.saveNotification));
        // Made after the first GameController has started, so two exist at once; the check after
        // the next second reads whether the new component is gone and Instance still points at the
        // scene's controller.
        GameObject duplicate = new GameObject("SecondGameController", typeof(GameController));
        scene.game.AddActionToLateUpdate(() => Show("Late update", "queued action ran"));
        Host.RunFor(1);
        // A destroyed component compares equal to null under Unity's overloaded ==, which is what
        // the first half of this line relies on.
        Show("Second GameController", "removed itself: " + (duplicate.GetComponent<GameController>() == null) + ", instance kept: " + (GameController.Instance == scene.game));
        Show("Save notification", Notice(scene.saveNotification));

        // The player's collider is the one handed to the coin's trigger, as the physics engine
        // would pass it.
        Collider2D body = scene.player.GetComponent<Collider2D>();
        Host.Trigger(scene.coins[0].gameObject, body);
        // The same trigger is fired a second time with the same collider, so the printed round
        // coins and sound count show how a repeated overlap is handled.
        Host.Trigger(scene.coins[0].gameObject, body);
        Host.RunFor(0.15f);
        Show("Coin picked up (trigger fired twice)", "counter " + scene.coinCounter.text + " mid-slide, width " + scene.coinCounter.preferredWidth + ", round coins " + scene.level.coinsGained
            + ", sounds " + scene.coins[0].GetComponent<AudioSource>().played.Count + ", animator " + string.Join(",", scene.coins[0].GetComponent<Animator>().triggers));
        Host.RunFor(0.3f);
        scene.coins[0].gameObject.SendMessage("Destroy"); // the Collected animation's last event
        // One more frame passes before the coin is checked, so removal that happens at the end of
        // a frame is seen.
        Host.Frame();
        Show("Coin counter", scene.coinCounter.text + ", width " + scene.coinCounter.preferredWidth + "; collected coin removed " + (scene.coins[0] == null));

        // The material is fetched before the hit, so the later readings query this same instance.
        Material wobble = scene.obstacle.GetComponent<SpriteRenderer>().material;
        // Stored so the check after the hit can tell whether the shake left the camera exactly
        // where it began.
        Vector3 cameraStart = scene.cameraController.transform.position;
        Host.Collide(scene.obstacle.gameObject, scene.player);
        scene.cameraController.Shake();
        Host.RunFor(0.1f);
        Show("Obstacle hit", "WOBBLE_ON " + wobble.IsKeywordEnabled("WOBBLE_ON") + ", _WobbleAmount " + Fixed(wobble.GetFloat(Shader.PropertyToID("_WobbleAmount")))
            + ", bump sounds " + scene.obstacle.GetComponent<AudioSource>().played.Count + ", camera shaking at " + scene.cameraController.transform.position + ", black line at " + scene.blackLine.transform.position);
        Host.RunFor(0.5f);
        Show("After the hit", "WOBBLE_ON " + wobble.IsKeywordEnabled("WOBBLE_ON") + ", camera back at start " + (scene.cameraController.transform.position == cameraStart) + ", black line at " + scene.blackLine.transform.position);

        // Both bounds start at 0, so the printed range always includes 0 even if the sprite never
        // crosses it.
        float minX = 0, maxX = 0;
        // 300 frames are reported as 5 s in the label below.
        for (int frame = 0; frame < 300; frame++)
        {
            Host.Frame();
            minX = Mathf.Min(minX, scene.butterface.transform.position.x);
            maxX = Mathf.Max(maxX, scene.butterface.transform.position.x);
        }
        // The turning point is worked out here from the viewport, at 80% of the camera's width.
        Show("Butterface for 5 s", "x stayed within " + Fixed(minX) + " .. " + Fixed(maxX) + " (turns at +-" + Fixed(Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0, 0)).x) + ")");

        MeshRenderer tableRenderer = scene.table.GetComponent<MeshRenderer>();
        Show("Table", "material " + tableRenderer.sharedMaterial.name + ", scale " + scene.table.transform.localScale);
        scene.table.SetGlowState(true);
        Host.RunFor(0.5f);
        Show("Table glow on", Keywords(tableRenderer.sharedMaterial, "GLOW_ON", "GLOW_FACTOR_ON") + ", _GlowTexOffset " + Fixed(tableRenderer.sharedMaterial.GetFloat(Shader.PropertyToID("_GlowTexOffset"))));
        scene.table.SetGlowState(false);
        Host.RunFor(0.1f);
        Show("Table glow fading", Keywords(tableRenderer.sharedMaterial, "GLOW_ON", "GLOW_FACTOR_ON") + ", _GlowFactor " + Fixed(tableRenderer.sharedMaterial.GetFloat(Shader.PropertyToID("_GlowFactor"))));
        Host.RunFor(0.2f);
        Show("Table glow off", Keywords(tableRenderer.sharedMaterial, "GLOW_ON", "GLOW_FACTOR_ON"));
        Show("Start line", "_Offset " + scene.startLine.GetComponent<SpriteRenderer>().sharedMaterial.GetVector(Shader.PropertyToID("_Offset")));

        // The heart's first child; in the built scene that is its only child, FullHeart.
        Image fullHeart = scene.heart.transform.Cast<Transform>().First().GetComponent<Image>();
        scene.heart.StartLoseAnimation();
        Host.RunFor(0.4f);
        Show("Heart lost", "full heart active " + fullHeart.gameObject.activeSelf + ", scale " + fullHeart.transform.localScale + ", empty heart shown " + scene.heart.GetComponent<Image>().enabled);
        scene.heart.StartGainAnimation();
        Host.RunFor(0.4f);
        Show("Heart gained", "full heart active " + fullHeart.gameObject.activeSelf + ", scale " + fullHeart.transform.localScale + ", empty heart shown " + scene.heart.GetComponent<Image>().enabled);

        scene.perfectFlash.gameObject.SetActive(true);
        Host.RunFor(0.25f);
        Show("Perfect flash", "alpha " + Fixed(scene.perfectFlash.GetComponent<CanvasRenderer>().GetAlpha()));
        Host.RunFor(0.3f);
        Show("Perfect flash ends", "alpha " + Fixed(scene.perfectFlash.GetComponent<CanvasRenderer>().GetAlpha()) + ", image enabled " + scene.perfectFlash.GetComponent<Image>().enabled);

        // Stored to check that the bubble ends back at the same position after its animations.
        Vector3 bubbleRest = scene.speechBubble.transform.position;
        scene.speechBubble.StartAppearingAnimation(null, () => Show("Speech bubble", "typing finished"));
        Host.RunFor(0.2f);
        Show("Speech bubble appearing", "scale " + scene.speechBubble.transform.localScale + ", text shown \"" + Shown(scene.speechText.GetComponent<Text>()) + "\"");
        Host.RunFor(0.4f);
        Show("Speech bubble typing", "text shown \"" + Shown(scene.speechText.GetComponent<Text>()) + "\"");
        Host.RunFor(0.5f);
        scene.speechBubble.StartHidingAnimation(null, () => Show("Speech bubble", "hidden"));
        Host.RunFor(0.2f);
        Show("Speech bubble untyping", "text shown \"" + Shown(scene.speechText.GetComponent<Text>()) + "\"");
        Host.RunFor(0.5f);
        Show("Speech bubble gone", "active " + scene.speechBubble.gameObject.activeSelf + ", back at rest " + (scene.speechBubble.transform.position == bubbleRest) + ", scale " + scene.speechBubble.transform.localScale);

        scene.cameraController.StartCoroutine(scene.cameraController.SlideCamera());
        Host.RunFor(1);
        // The camera's children other than the black line; First throws InvalidOperationException
        // if the slide has added none.
        GameObject lineClone = scene.cameraController.transform.Cast<Transform>().Select(t => t.gameObject).First(g => g != scene.blackLine);
        Show("Camera sliding", "camera y " + Fixed(Camera.main.transform.position.y) + ", black line y " + Fixed(scene.blackLine.transform.position.y) + ", clone y " + Fixed(lineClone.transform.position.y)
            + ", transition sounds " + scene.level.defaultSource.played.Count);
        Host.RunFor(1.1f);
        Show("Camera slid", "camera y " + Fixed(Camera.main.transform.position.y) + ", black line y " + Fixed(scene.blackLine.transform.position.y) + ", clone active " + lineClone.activeSelf);
        Host.RunFor(2.5f);
        Show("Left behind", "coins still there " + scene.coins.Count(c => c != null) + ", obstacle " + (scene.obstacle != null) + ", butterface " + (scene.butterface != null));

        // Round state and score are set before the score screen is activated, so whatever the
        // screen reads when it turns on sees the finished round.
        scene.level.state = LevelManager.LevelState.Finished;
        scene.level.playerScore = 42;
        scene.scoreScreen.rateChance = 1; // so this run shows the rate dialog
        scene.scoreScreen.gameObject.SetActive(true);
        Host.RunFor(0.6f);
        Show("Score screen", "score " + scene.scoreScreen.scoreText.text + ", high score " + scene.scoreScreen.highscoreText.text + ", coins " + scene.scoreScreen.coinsCollected.text
            + ", flag shown " + scene.scoreScreen.highscoreFlag.enabled + ", fanfare " + scene.scoreScreen.GetComponent<AudioSource>().played.Count + ", stored high score " + scene.game.highScore);
        Show("Leaderboard", string.Join(", ", Social.Scores(GPGSIds.leaderboard_score)) + "; notice " + Notice(scene.saveNotification) + "; rate dialog " + Place(scene.scoreScreen.rateModal));
        scene.scoreScreen.rateModal.GetComponent<IDialogCloseAnimation>().StartAnimation(() => Show("Rate dialog", "closed"));
        Host.RunFor(0.5f);
        Show("Rate dialog", Place(scene.scoreScreen.rateModal));

        Button rewardButton = scene.rewardButton.GetComponent<Button>();
        Show("Reward button", "\"" + Flat(scene.rewardButton.GetComponentInChildren<Text>().text) + "\", interactable " + rewardButton.interactable);
        Host.Click(rewardButton);
        Host.RunFor(0.15f);
        Show("Reward given", "counter " + scene.coinCounter.text + " mid-slide, width " + Fixed(scene.coinCounter.preferredWidth));
        Host.RunFor(1);
        Show("Rewarded ad watched", "coins " + scene.game.coinCount + ", button \"" + Flat(scene.rewardButton.GetComponentInChildren<Text>().text) + "\", interactable " + rewardButton.interactable
            + ", reward dialog " + Place(scene.rewardButton.rewardsModal) + ", notice " + Notice(scene.saveNotification));
        Host.Click(rewardButton);
        // Twelve particles are emitted here, so the sound count printed later can be compared with
        // 12.
        scene.rewardParticles.GetComponent<ParticleSystem>().Emit(12);
        Host.RunFor(1.5f);
        Show("Coins fly in", "second click ignored: coins " + scene.game.coinCount + ", coin sounds " + scene.rewardParticles.GetComponent<AudioSource>().played.Count + " for 12 particles");
        Host.RunFor(3);
        Show("Reward dialog", Place(scene.rewardButton.rewardsModal));

        Host.Click(scene.achievementsButton);
        Host.Click(scene.leaderboardsButton);
        Host.Click(scene.shareButton);
        // UnescapeDataString undoes the EscapeDataString that MobileServicesController.Share
        // applies to its message, so the shared text prints readably.
        Show("Buttons", string.Join(" | ", Social.shown) + " | share " + Uri.UnescapeDataString(Application.openedURL));

        // The bar's animation is measured through its parent holder's height, sizeDelta.y, rather
        // than the bar itself.
        RectTransform barHolder = (RectTransform)scene.settingsBar.transform.parent;
        ((IDialogOpenAnimation)scene.settingsBar).StartAnimation(() => Show("Settings bar", "opened"));
        Host.RunFor(0.1f);
        Show("Settings bar opening", "height " + Fixed(barHolder.sizeDelta.y));
        Host.RunFor(0.3f);
        ((IDialogCloseAnimation)scene.settingsPanel).StartAnimation(() => Show("Settings panel", "closed"));
        Host.RunFor(0.4f);
        Show("Settings closed", "bar height " + Fixed(barHolder.sizeDelta.y) + ", bar active " + scene.settingsBar.gameObject.activeSelf + ", panel active " + scene.settingsPanel.gameObject.activeSelf);

        Show("Credits panel", "restore purchases shown " + Find(scene.creditsPanel, "RestorePurchases").activeSelf + ", panel height " + ((RectTransform)scene.creditsPanel.transform).sizeDelta.y
            + ", layout height " + ((RectTransform)Find(scene.creditsPanel, "Layout").transform).sizeDelta.y);
        Animator swipe = scene.swipePanel.GetComponent<Animator>();
        swipe.SetBool("Swipe", true);
        // Sent by hand as the animation event at the end of the swipe clip would send it.
        scene.swipePanel.gameObject.SendMessage("AnimationFinished");
        Show("Swipe panel", "animation event clears Swipe: " + !swipe.GetBool("Swipe"));
        VisualDeviceDebug.Instance.DisplayDebug("fps 60");
        Show("Device debug", Flat(scene.deviceDebug.GetComponent<Text>().text));

        // After the restart, MobileServicesController.Start reads the "save" entry from
        // PlayerPrefs and applies the high score and coin total, so the values printed here show
        // what the saves earlier in the run stored.
        Host.Reset();
        scene = Scene.Load();
        Host.RunFor(0.1f);
        Show("Game restarted", "coins " + scene.coinCounter.text + ", high score " + scene.game.highScore + ", notice " + Notice(scene.saveNotification));
    }

    public static void Show(string step, string screen)
    {
        // The time is formatted with two decimals and padded to five characters, so 1.5 s prints
        // as "[ 1.50 s] step: screen" and the columns line up up to 99.99 s.
        Console.WriteLine("[" + Time.time.ToString("F2").PadLeft(5) + " s] " + step + ": " + screen);
    }

    /// <summary>
    /// The characters of a text whose quads are not collapsed in its built mesh.
    /// </summary>
    public static string Shown(Text text)
    {
        // Each character owns four vertices starting at index i * 4; vertex 0 and vertex 2 are
        // opposite corners of its quad.
        UIVertex[] mesh = text.canvasRenderer.mesh;
        // A character counts as shown when those corners differ; characters past the end of the
        // mesh are dropped. With "Nice" and an 8-vertex mesh, at most "Ni" can come back.
        return new string(text.text.Where((c, i) => i * 4 + 2 < mesh.Length && mesh[i * 4].position != mesh[i * 4 + 2].position).ToArray());
    }

    public static string Notice(SaveNotification notice)
    {
        // An inactive notice prints as "hidden"; an active one gives its quoted text and canvas
        // alpha, for example "Saving" alpha 0.50.
        return notice.gameObject.activeSelf ? "\"" + notice.GetComponent<Text>().text + "\" alpha " + Fixed(notice.GetComponent<CanvasRenderer>().GetAlpha()) : "hidden";
    }

    public static string Place(GameObject dialog)
    {
        RectTransform rect = (RectTransform)dialog.transform;
        // The scene y is world y divided by Screen.height, so a dialog centred at 960 on a
        // 1920-pixel screen prints 0.50; only the x scale is printed.
        return dialog.activeSelf ? "at scene y " + Fixed(rect.GetPosition(CoordinateSystem.Scene).y) + " scale " + Fixed(rect.localScale.x) : "hidden";
    }

    private static string Keywords(Material material, params string[] keywords)
    {
        // Gives each keyword with its state, for example "GLOW_ON True, GLOW_FACTOR_ON False".
        return string.Join(", ", keywords.Select(k => k + " " + material.IsKeywordEnabled(k)));
    }

    private static GameObject Find(Component parent, string name)
    {
        // Searches direct children only and throws InvalidOperationException when none has the
        // name.
        return parent.transform.Cast<Transform>().First(t => t.gameObject.name == name).gameObject;
    }

    private static string Fixed(float value)
    {
        return value.ToString("F2");
    }

    private static string Flat(string text)
    {
        // Replaces line breaks so that each Show call stays on one output line.
        return text.Replace("\n", " / ");
    }
}
