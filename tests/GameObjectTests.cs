using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameObjectTests : SceneTest
{
    [Fact]
    public void GameControllerKeepsOneInstanceReadsPrefsShowsCoinsAndRunsLateActionsOnce()
    {
        // The second object adds its own GameController. Object.Destroy only queues into
        // Host.toDestroy, so a frame must run before the duplicate's component can be gone.
        GameObject duplicate = new GameObject("Second", typeof(GameController));
        Host.Frame();
        Assert.Null(duplicate.GetComponent<GameController>());
        Assert.Same(scene.game, GameController.Instance);
        Assert.True(scene.game.sfx);
        Assert.False(scene.game.rated);

        // Setting coinCount also writes the save data and the counter text: 7 becomes _coins 7 and
        // the text "7".
        scene.game.coinCount = 7;
        Assert.Equal(7, scene.game.save._coins);
        Assert.Equal("7", scene.coinCounter.text);

        // Two frames but one run: an action added for LateUpdate runs once and is not repeated on
        // the next frame.
        int runs = 0;
        scene.game.AddActionToLateUpdate(() => runs++);
        Host.Frame();
        Host.Frame();
        Assert.Equal(1, runs);

        // The prefs are set before Restart, so the rebuilt controller reads them: SFX 0 gives sfx
        // false, Rated 1 gives rated true.
        PlayerPrefs.SetInt("SFX", 0);
        PlayerPrefs.SetInt("Rated", 1);
        Restart();
        Assert.False(scene.game.sfx);
        Assert.True(scene.game.rated);
    }

    [Fact]
    public void CoinCountsOncePlaysOnlyWithSfxAndGoesWhenUnseenOrOutOfPlay()
    {
        Collider2D body = scene.player.GetComponent<Collider2D>();
        // worldPositionStays is true, so the clone starts where coin 2 is and stays there when
        // coin 2 is moved later.
        GameObject extra = Object.Instantiate(scene.coins[2].gameObject, null, true);
        // A trigger from the obstacle's collider rather than the player's collects nothing.
        Host.Trigger(scene.coins[0].gameObject, scene.obstacle.GetComponent<Collider2D>());
        Assert.Equal(0, scene.game.coinCount);

        scene.game.sfx = false;
        // Two triggers on the same coin add one coin, with no sound while sfx is off and a single
        // Collected animator trigger.
        Host.Trigger(scene.coins[0].gameObject, body);
        Host.Trigger(scene.coins[0].gameObject, body);
        Assert.Equal(1, scene.game.coinCount);
        Assert.Equal(1, scene.level.coinsGained);
        Assert.Empty(scene.coins[0].GetComponent<AudioSource>().played);
        Assert.Equal(new[] { "Collected" }, scene.coins[0].GetComponent<Animator>().triggers);
        scene.game.sfx = true;
        Host.Trigger(scene.coins[1].gameObject, body);
        Assert.Single(scene.coins[1].GetComponent<AudioSource>().played);

        // Only coin 2 is moved up to y 20. After 2.1 s it is gone, while the clone left at its old
        // spot and the collected coin 0 remain.
        scene.coins[2].transform.position = new Vector3(0, 20, 0);
        Host.RunFor(2.1f);
        Assert.True(scene.coins[2] == null);
        Assert.False(extra == null);
        Assert.False(scene.coins[0] == null);
        // Once the level is Finished, the clone goes within 2.1 s too, although it never moved.
        scene.level.state = LevelManager.LevelState.Finished;
        Host.RunFor(2.1f);
        Assert.True(extra == null);
    }

    [Fact]
    public void ObstacleWobblesOnItsOwnMaterialUntilTheAmountReachesZero()
    {
        Material material = scene.obstacle.GetComponent<SpriteRenderer>().material;
        Host.Collide(scene.obstacle.gameObject, scene.player);
        Host.Frame();
        Assert.True(material.IsKeywordEnabled("WOBBLE_ON"));
        // After one frame the wobble has started and is partly decayed: the amount is strictly
        // between 0 and 0.3.
        Assert.InRange(Property(material, "_WobbleAmount"), 0.01f, 0.29f);
        // Another sprite's material keeps the keyword off, so the obstacle wobbles on a material
        // of its own.
        Assert.False(scene.butterface.GetComponent<SpriteRenderer>().material.IsKeywordEnabled("WOBBLE_ON"));
        Assert.Single(scene.obstacle.GetComponent<AudioSource>().played);
        Host.RunFor(0.5f);
        Assert.False(material.IsKeywordEnabled("WOBBLE_ON"));
        Assert.Equal(0, Property(material, "_WobbleAmount"));

        scene.game.sfx = false;
        // With sfx off, a second hit adds no sound, so the count stays at one.
        Host.Collide(scene.obstacle.gameObject, scene.player);
        Assert.Single(scene.obstacle.GetComponent<AudioSource>().played);
        scene.level.state = LevelManager.LevelState.Finished;
        Host.RunFor(2.1f);
        Assert.True(scene.obstacle == null);
    }

    [Fact]
    public void ButterfaceTurnsBackAtTheViewportEdges()
    {
        // The world x at 80% of the viewport width. By symmetry the turn on the left is at its
        // negative.
        float edge = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0, 0)).x;
        float min = 0, max = 0;
        for (int frame = 0; frame < 400; frame++)
        {
            Host.Frame();
            min = Mathf.Min(min, scene.butterface.transform.position.x);
            max = Mathf.Max(max, scene.butterface.transform.position.x);
        }
        // Across 400 frames the extremes may pass the edge by at most 0.05 before the direction
        // turns.
        Assert.InRange(max, edge, edge + 0.05f);
        Assert.InRange(min, -edge - 0.05f, -edge);
    }

    [Fact]
    public void SlideCameraClimbsOneViewHeightWithTheLinePinnedAndItsCloneAbove()
    {
        Transform camera = scene.cameraController.transform;
        scene.cameraController.StartCoroutine(scene.cameraController.SlideCamera());
        Host.RunFor(1);
        // Single needs exactly one camera child besides the black line; that child is the clone.
        GameObject clone = camera.Cast<Transform>().Select(t => t.gameObject).Single(g => g != scene.blackLine);
        Assert.True(clone.activeSelf);
        // Halfway through, the camera is between 1 and 9 while the line stays at world y -5 and
        // the clone sits at 5, one sound played.
        Assert.InRange(camera.position.y, 1, 9);
        Assert.Equal(-5, scene.blackLine.transform.position.y, 3);
        Assert.Equal(5, clone.transform.position.y, 3);
        Assert.Single(scene.level.defaultSource.played);

        Host.RunFor(1.1f);
        // At the end the camera is at 10 and the line at 5, five below it again, and the clone is
        // hidden.
        Assert.Equal(10, camera.position.y, 3);
        Assert.Equal(5, scene.blackLine.transform.position.y, 3);
        Assert.False(clone.activeSelf);
    }

    [Fact]
    public void TableWearsAPickedMaterialFillsTheViewAndGlowsThenFades()
    {
        Material material = scene.table.GetComponent<MeshRenderer>().sharedMaterial;
        // The renderer holds an instance of one of the table's listed materials, named after it
        // with " (Instance)".
        Assert.Contains(scene.table.materials, m => material.name == m.name + " (Instance)");
        Assert.Equal(new Vector3(6.75f, 10, 0.1f), scene.table.transform.localScale);

        scene.table.SetGlowState(true);
        Host.RunFor(2.5f);
        Assert.True(material.IsKeywordEnabled("GLOW_ON"));
        // After 2.5 s of glow the texture offset is near 0.25, within 0.24 to 0.26.
        Assert.InRange(Property(material, "_GlowTexOffset"), 0.24f, 0.26f);

        scene.table.SetGlowState(false);
        Host.Frame();
        // Turning glow off starts a fade: one frame later the factor is between 0.5 and 0.99.
        // After 0.2 s more, all glow keywords are off and the factor is 0.
        Assert.True(material.IsKeywordEnabled("GLOW_FACTOR_ON"));
        Assert.InRange(Property(material, "_GlowFactor"), 0.5f, 0.99f);
        Host.RunFor(0.2f);
        Assert.False(material.IsKeywordEnabled("GLOW_ON"));
        Assert.False(material.IsKeywordEnabled("GLOW_FACTOR_ON"));
        Assert.Equal(0, Property(material, "_GlowFactor"));
    }

    [Fact]
    public void StartLineScrollsItsOffsetWrappedIntoOne()
    {
        Host.RunFor(3);
        Material material = scene.startLine.GetComponent<SpriteRenderer>().sharedMaterial;
        // The expected x is 0.4 times the elapsed time, wrapped into [0, 1). At 3 s that is 1.2,
        // giving 0.2, compared to three decimals.
        Assert.Equal(0.4f * Time.time % 1, material.GetVector(Shader.PropertyToID("_Offset")).x, 3);
    }

    [Fact]
    public void CoinRewardParticlesPlayASpacedSoundAsTheCountDrops()
    {
        // The modal is shown first. Over 1.1 s the 12 particles give between 5 and 10 sounds, not
        // one per particle.
        scene.rewardButton.rewardsModal.SetActive(true);
        scene.rewardParticles.GetComponent<ParticleSystem>().Emit(12);
        Host.RunFor(1.1f);
        Assert.InRange(scene.rewardParticles.GetComponent<AudioSource>().played.Count, 5, 10);
    }

    [Fact]
    public void CreditsPanelHidesRestorePurchasesAndShrinksWithoutThePurchasingModule()
    {
        Transform panel = scene.creditsPanel.transform;
        // In this setup the restore-purchases child is hidden, the panel is 800 tall and its
        // Layout child 750.
        Assert.False(panel.Cast<Transform>().First(t => t.gameObject.name == "RestorePurchases").gameObject.activeSelf);
        Assert.Equal(800, ((RectTransform)panel).sizeDelta.y);
        Assert.Equal(750, ((RectTransform)panel.Cast<Transform>().First(t => t.gameObject.name == "Layout")).sizeDelta.y);
    }

    [Fact]
    public void PanelSwipeClearsSwipeOnTheAnimationEventAndOnDisable()
    {
        Animator animator = scene.swipePanel.GetComponent<Animator>();
        animator.SetBool("Swipe", true);
        // SendMessage stands in for the animation event that resets Swipe. Deactivating the object
        // resets it again through OnDisable.
        scene.swipePanel.gameObject.SendMessage("AnimationFinished");
        Assert.False(animator.GetBool("Swipe"));
        animator.SetBool("Swipe", true);
        scene.swipePanel.gameObject.SetActive(false);
        Assert.False(animator.GetBool("Swipe"));
    }

    [Fact]
    public void VisualDeviceDebugKeepsOneInstanceAndShowsTextWithTheTime()
    {
        // The duplicate is built with a RectTransform and a Text like the scene's debug object.
        // After a frame, Instance is still the scene's and the duplicate has no VisualDeviceDebug.
        GameObject second = new GameObject("SecondDebug", typeof(RectTransform), typeof(Text), typeof(VisualDeviceDebug));
        Host.Frame();
        Assert.Same(scene.deviceDebug, VisualDeviceDebug.Instance);
        Assert.Null(second.GetComponent<VisualDeviceDebug>());
        VisualDeviceDebug.Instance.DisplayDebug("hello");
        // The shown text is the message, a newline, then the current Time.time.
        Assert.Equal("hello\n" + Time.time, scene.deviceDebug.GetComponent<Text>().text);
    }
}
