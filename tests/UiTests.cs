/*
 * Steps the scene's UI animations with Host.RunFor and checks each one partway and at its end.
 * Midpoints are checked with ranges because only the direction of travel is fixed, while end
 * states and restored positions are exact. Program.Shown gives the characters a Text currently
 * shows. Text meshes hold four vertices per character, and the typing and sliding checks index
 * them that way. Several checks also confirm that an animation leaves its object ready for the
 * next run, such as scale reset or position restored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : SceneTest
{
    /// <summary>
    /// A dialog's y in scene coordinates. The dialog checks read 1 as the opening start and 0.5 as
    /// the resting place.
    /// </summary>
    private static float SceneY(Component dialog)
    {
        return ((RectTransform)dialog.transform).GetPosition(CoordinateSystem.Scene).y;
    }

    [Fact]
    public void ShakeEndsWhereItStartedKeepsChildrenInPlaceAndCompletesAnEarlierShake()
    {
        Transform camera = scene.cameraController.transform;
        Vector3 start = camera.position, line = scene.blackLine.transform.position;
        // The camera moves during the shake while the black line keeps its world position.
        scene.cameraController.Shake();
        Host.RunFor(0.1f);
        Assert.NotEqual(start, camera.position);
        Assert.Equal(line, scene.blackLine.transform.position);
        // A new Shake snaps the camera back to its start before starting again.
        scene.cameraController.Shake();
        Assert.Equal(start, camera.position);
        // After a further 0.4 s the shake has ended exactly where it began.
        Host.RunFor(0.4f);
        Assert.Equal(start, camera.position);
        Assert.Equal(line, scene.blackLine.transform.position);
    }

    [Fact]
    public void SaveNotificationCyclesDotsWhileActiveThenFadesOutAndHides()
    {
        // Lets the LOADING notice shown at startup finish before saving is tested.
        Host.RunFor(1);
        SaveNotification notice = scene.saveNotification;
        Text text = notice.GetComponent<Text>();
        // StartSaving resets the text to SAVING and fades in from alpha 0.
        notice.StartSaving();
        Assert.Equal("SAVING", text.text);
        Assert.Equal(0, text.canvasRenderer.GetAlpha());
        // One dot at 0.35 s, three at 1.1 s and none at 1.44 s fit one step about every 0.35 s,
        // cycling through four states.
        Host.RunFor(0.35f);
        Assert.Equal("SAVING.", text.text);
        Assert.Equal(1, text.canvasRenderer.GetAlpha());
        Host.RunFor(0.75f);
        Assert.Equal("SAVING...", text.text);
        Host.RunFor(0.34f);
        Assert.Equal("SAVING", text.text);

        // After Finish the notice fades. At 0.5 s it is still active and partly transparent, and
        // by 0.9 s it is hidden.
        notice.Finish();
        Host.RunFor(0.5f);
        Assert.True(notice.gameObject.activeSelf);
        Assert.InRange(text.canvasRenderer.GetAlpha(), 0, 0.99f);
        Host.RunFor(0.4f);
        Assert.False(notice.gameObject.activeSelf);
    }

    [Fact]
    public void DialogSlidesInToItsPlaceAndOutBelowTheScreen()
    {
        GameObject dialog = scene.scoreScreen.rateModal;
        Transform rect = dialog.transform;
        bool opened = false, closed = false;
        // Opening starts at scene y 1 and half scale, then eases to y 0.5 and full scale within
        // 0.55 s before calling back.
        dialog.GetComponent<IDialogOpenAnimation>().StartAnimation(() => opened = true);
        Assert.True(dialog.activeSelf);
        Assert.Equal(1, SceneY(rect), 3);
        Assert.Equal(0.5f, rect.localScale.x, 3);
        Host.RunFor(0.25f);
        Assert.InRange(SceneY(rect), 0.51f, 0.99f);
        Host.RunFor(0.3f);
        Assert.True(opened);
        Assert.Equal(0.5f, SceneY(rect), 3);
        Assert.Equal(1, rect.localScale.x, 3);

        // Closing slides down past the centre to 600 pixels below the screen, read as -600 /
        // Screen.height. It then deactivates the dialog and resets to half scale for the next
        // open.
        dialog.GetComponent<IDialogCloseAnimation>().StartAnimation(() => closed = true);
        Host.RunFor(0.2f);
        Assert.InRange(SceneY(rect), 0.2f, 0.49f);
        Host.RunFor(0.25f);
        Assert.True(closed);
        Assert.False(dialog.activeSelf);
        Assert.Equal(-600f / Screen.height, SceneY(rect), 3);
        Assert.Equal(0.5f, rect.localScale.x, 3);
    }

    [Fact]
    public void SettingsBarGrowsItsParentAndThePanelClosesTheOpenBarFirst()
    {
        // The bar animates its parent's size, not its own.
        RectTransform holder = (RectTransform)scene.settingsBar.transform.parent;
        bool barOpened = false, panelClosed = false;
        ((IDialogOpenAnimation)scene.settingsBar).StartAnimation(() => barOpened = true);
        Assert.True(scene.settingsBar.gameObject.activeSelf);
        Host.RunFor(0.1f);
        Assert.InRange(holder.sizeDelta.y, 1, 199);
        Host.RunFor(0.25f);
        Assert.True(barOpened);
        // Fully open, the holder measures 800 by 200 with its z scale unchanged at 1.
        Assert.Equal(new Vector2(800, 200), holder.sizeDelta);
        Assert.Equal(1, holder.localScale.z);

        ((IDialogCloseAnimation)scene.settingsPanel).StartAnimation(() => panelClosed = true);
        // With the bar open, the panel closes the bar first, so the panel stays active while the
        // holder shrinks.
        Host.RunFor(0.2f);
        Assert.True(scene.settingsPanel.gameObject.activeSelf);
        Assert.InRange(holder.sizeDelta.y, 1, 199);
        Host.RunFor(0.15f);
        Assert.True(panelClosed);
        Assert.False(scene.settingsBar.gameObject.activeSelf);
        Assert.False(scene.settingsPanel.gameObject.activeSelf);
        // Once closed, the holder keeps a height of 0.1 rather than 0.
        Assert.Equal(0.1f, holder.sizeDelta.y, 3);

        panelClosed = false;
        // With no bar open, closing the panel completes at once and calls back before
        // StartAnimation returns.
        scene.settingsPanel.gameObject.SetActive(true);
        ((IDialogCloseAnimation)scene.settingsPanel).StartAnimation(() => panelClosed = true);
        Assert.True(panelClosed);
        Assert.False(scene.settingsPanel.gameObject.activeSelf);
    }

    [Fact]
    public void HeartShrinksAwayOnLossAndRegrowsBeforeHidingTheEmptyHeart()
    {
        Image empty = scene.heart.GetComponent<Image>();
        // The heart has a single child, the full heart. The parent's own Image is the empty heart.
        Transform full = scene.heart.transform.Cast<Transform>().Single();
        // Loss shows the empty heart, scales the full heart to zero and then deactivates it.
        scene.heart.StartLoseAnimation();
        Assert.True(empty.enabled);
        Host.RunFor(0.35f);
        Assert.False(full.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, full.localScale);

        // Gain reactivates the full heart and regrows it. The empty heart is hidden only once the
        // full heart reaches scale 1.
        scene.heart.StartGainAnimation();
        Host.RunFor(0.15f);
        Assert.True(full.gameObject.activeSelf);
        Assert.InRange(full.localScale.x, 0.1f, 0.9f);
        Assert.True(empty.enabled);
        Host.RunFor(0.2f);
        Assert.Equal(Vector3.one, full.localScale);
        Assert.False(empty.enabled);
    }

    [Fact]
    public void PerfectFlashFadesFromOpaqueAndDisablesItsImage()
    {
        CanvasRenderer canvasRenderer = scene.perfectFlash.GetComponent<CanvasRenderer>();
        // Activation starts the flash at alpha 1. It is near 0.5 after 0.25 s and reaches 0 by
        // 0.55 s, when its Image is disabled.
        scene.perfectFlash.gameObject.SetActive(true);
        Assert.Equal(1, canvasRenderer.GetAlpha());
        Host.RunFor(0.25f);
        Assert.InRange(canvasRenderer.GetAlpha(), 0.4f, 0.6f);
        Host.RunFor(0.3f);
        Assert.Equal(0, canvasRenderer.GetAlpha());
        Assert.False(scene.perfectFlash.GetComponent<Image>().enabled);
    }

    [Fact]
    public void SpeechBubbleGrowsFromItsArrowTypesThenUntypesAndHidesRestored()
    {
        RectTransform bubble = (RectTransform)scene.speechBubble.transform;
        Text text = scene.speechText.GetComponent<Text>();
        Vector3 rest = bubble.position;
        int typed = 0, hidden = 0;
        // The first argument may be null. The second callback fires when typing ends.
        scene.speechBubble.StartAppearingAnimation(null, () => typed++);
        // One frame in, the bubble is active with its pivot moved off centre, so it grows from its
        // arrow.
        Host.Frame();
        Assert.True(bubble.gameObject.activeSelf);
        Assert.NotEqual(new Vector2(0.5f, 0.5f), bubble.pivot);
        Host.RunFor(0.35f);
        // By 0.35 s the pivot is centred, the scale is full and typing has begun.
        Assert.Equal(new Vector2(0.5f, 0.5f), bubble.pivot);
        Assert.Equal(Vector3.one, bubble.localScale);
        Assert.InRange(Program.Shown(text).Length, 1, 10);
        Host.RunFor(0.5f);
        // The typed callback has fired once and all 11 characters of the text are shown.
        Assert.Equal(1, typed);
        Assert.Equal("Nice throw!", Program.Shown(text));

        // Hiding removes the characters first, then hides the bubble and restores its position and
        // scale.
        scene.speechBubble.StartHidingAnimation(null, () => hidden++);
        Host.RunFor(0.15f);
        Assert.InRange(Program.Shown(text).Length, 1, 10);
        Host.RunFor(0.5f);
        Assert.Equal(1, hidden);
        Assert.False(bubble.gameObject.activeSelf);
        Assert.Equal(rest, bubble.position);
        Assert.Equal(Vector3.one, bubble.localScale);
    }

    [Fact]
    public void TypingTextRevealsOrRemovesCharactersOneByOneAndCanScaleThem()
    {
        scene.speechBubble.gameObject.SetActive(true);
        Text text = scene.speechText.GetComponent<Text>();
        bool finished = false;
        scene.speechText.StartAnimation(20, false, () => finished = true);
        Host.RunFor(0.2f);
        // Characters not yet shown stay in the mesh with every vertex at zero, starting from the
        // sixth quad.
        Assert.Equal("Nice ", Program.Shown(text));
        Assert.All(text.canvasRenderer.mesh.Skip(5 * 4), v => Assert.Equal(Vector3.zero, v.position));
        Host.RunFor(0.4f);
        Assert.True(finished);
        Assert.Equal("Nice throw!", Program.Shown(text));

        // Reversed, the text loses characters from the end: 20 per second over 0.2 s takes four,
        // leaving 'Nice th'.
        scene.speechText.StartAnimation(20, true);
        Host.RunFor(0.2f);
        Assert.Equal("Nice th", Program.Shown(text));

        // Host.Set writes private fields to switch on per-character scaling along a linear curve.
        Host.Set(scene.speechText, "animateCharsScale", true);
        Host.Set(scene.speechText, "charsScaleAnimationSpeed", 2f);
        Host.Set(scene.speechText, "charsScaleCurve", AnimationCurve.Linear(0, 0, 1, 1));
        scene.speechText.StartAnimation(100);
        Host.RunFor(0.2f);
        UIVertex[] mesh = text.canvasRenderer.mesh;
        // Mid-scale, the first character's quad is narrower than a full CharWidth but not
        // collapsed.
        Assert.InRange(mesh[2].position.x - mesh[0].position.x, 1, TextGenerator.CharWidth - 1);

        // A reversed run with scaling on ends once every character is gone.
        finished = false;
        scene.speechText.StartAnimation(100, true, () => finished = true);
        Host.RunFor(0.3f);
        Assert.True(finished);
        Assert.Equal("", Program.Shown(text));
    }

    [Fact]
    public void SlidingTextSlidesChangedCharactersAndEasesToTheNewWidth()
    {
        // A one-digit count is set and allowed to settle first.
        scene.game.coinCount = 9;
        Host.RunFor(0.4f);
        scene.game.coinCount = 19;
        Host.RunFor(0.15f);
        UIVertex[] mesh = scene.coinCounter.canvasRenderer.mesh;
        // The 9 stays and slides from the first place to the second; the 1 rises in from below.
        Assert.InRange(mesh[0].position.x, -9, 9);
        Assert.InRange(mesh[4].position.y, -100, -31);
        // The width eases from one digit's 20 towards two digits' 40, and for now lies strictly
        // between them.
        Assert.InRange(scene.coinCounter.preferredWidth, 21, 39);
        Host.RunFor(0.3f);
        Assert.Equal(40, scene.coinCounter.preferredWidth);
        Assert.Equal("19", Program.Shown(scene.coinCounter));
        // Two characters leave exactly 8 vertices, so no extra quads remain from the slide.
        Assert.Equal(8, scene.coinCounter.canvasRenderer.mesh.Length);
        // Hidden mid-change, the counter still ends at the new width once shown again.
        scene.game.coinCount = 119;
        Host.RunFor(0.15f);
        scene.coinCounter.gameObject.SetActive(false);
        scene.coinCounter.gameObject.SetActive(true);
        Host.RunFor(0.3f);
        // Three digits settle at 60, at 20 per character.
        Assert.Equal(60, scene.coinCounter.preferredWidth);
        Assert.Equal("119", Program.Shown(scene.coinCounter));
    }
}
