/*
 * Drives the score screen and the reward button through a loaded scene. The score-screen tests
 * check the texts, high-score storage, leaderboard reports, saving and the rating prompt. The
 * reward tests check that coins are granted only for a finished ad. EndRound sets the round's
 * outcome and then activates the score screen, and that activation is what runs the screen's
 * logic. The Advertisement fields nextResult, ready and isSupported steer the ad flow. Social and
 * Application record what the code opened or submitted.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : SceneTest
{
    /// <summary>
    /// Order matters here: state, score and rateChance must be in place before the screen is
    /// activated, because the checks read what activation produced.
    /// </summary>
    private void EndRound(int score, float rateChance)
    {
        scene.level.state = LevelManager.LevelState.Finished;
        scene.level.playerScore = score;
        // In these tests, 1 makes the rating prompt appear when not yet rated, and 0 keeps it
        // closed.
        scene.scoreScreen.rateChance = rateChance;
        scene.scoreScreen.gameObject.SetActive(true);
    }

    [Fact]
    public void ScoreScreenShowsTheRoundStoresANewHighScoreReportsSavesAndAsksForARating()
    {
        // Collecting one coin first makes coinsCollected read 1 and gives the save a coin count to
        // restore.
        Host.Trigger(scene.coins[0].gameObject, scene.player.GetComponent<Collider2D>());
        EndRound(42, 1);
        Assert.Equal("42", scene.scoreScreen.scoreText.text);
        // highscoreText still shows 0, the stored best before this round. The flag and a single
        // sound mark the new record of 42.
        Assert.Equal("0", scene.scoreScreen.highscoreText.text);
        Assert.Equal("1", scene.scoreScreen.coinsCollected.text);
        Assert.True(scene.scoreScreen.highscoreFlag.enabled);
        Assert.Single(scene.scoreScreen.GetComponent<AudioSource>().played);
        Assert.Equal(42, scene.game.highScore);
        Assert.Equal(new long[] { 42 }, Social.Scores(GPGSIds.leaderboard_score));
        Assert.Equal("SAVING", scene.saveNotification.GetComponent<Text>().text);
        Assert.True(scene.scoreScreen.rateModal.activeSelf);
        scene.scoreScreen.gameObject.SetActive(false);
        // Deactivating the screen clears the record flag for the next round.
        Assert.False(scene.scoreScreen.highscoreFlag.enabled);

        // Restart reloads without clearing PlayerPrefs, so the high score and coins come back from
        // the save while the notice reads LOADING.
        Restart();
        Assert.Equal("LOADING", scene.saveNotification.GetComponent<Text>().text);
        Assert.Equal(42, scene.game.highScore);
        Assert.Equal(1, scene.game.coinCount);
        Assert.Equal("1", scene.coinCounter.text);
    }

    [Fact]
    public void ScoreScreenSkipsTheSaveWithoutChangeAndTheRatingWhenRatedOrUnlucky()
    {
        // A score of 10 under the stored 50 is no record: no save, flag or sound, yet the prompt
        // still opens.
        scene.game.highScore = 50;
        EndRound(10, 1);
        Host.RunFor(1);
        Assert.False(scene.saveNotification.gameObject.activeSelf);
        // An empty string means nothing was written under the save key.
        Assert.Equal("", PlayerPrefs.GetString("save"));
        Assert.False(scene.scoreScreen.highscoreFlag.enabled);
        Assert.Empty(scene.scoreScreen.GetComponent<AudioSource>().played);
        Assert.True(scene.scoreScreen.rateModal.activeSelf);

        scene.scoreScreen.rateModal.SetActive(false);
        scene.scoreScreen.gameObject.SetActive(false);
        // Once rated is set, the prompt stays closed even with rateChance still 1.
        scene.game.rated = true;
        scene.scoreScreen.gameObject.SetActive(true);
        Assert.False(scene.scoreScreen.rateModal.activeSelf);

        scene.scoreScreen.gameObject.SetActive(false);
        scene.game.rated = false;
        EndRound(10, 0);
        Assert.False(scene.scoreScreen.rateModal.activeSelf);
    }

    [Fact]
    public void RewardButtonGivesTwentyCoinsForAWatchedAdThenCountsDown()
    {
        Button button = scene.rewardButton.GetComponent<Button>();
        Text label = scene.rewardButton.GetComponentInChildren<Text>();
        Assert.Equal("FREE COINS", label.text);
        Assert.True(button.interactable);

        // A finished ad grants 20 coins, which are saved at once and shown in the rewards modal.
        Host.Click(button);
        Assert.Equal(20, scene.game.coinCount);
        Assert.Equal(20, JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("save"))._coins);
        Assert.True(scene.rewardButton.rewardsModal.activeSelf);
        Host.RunFor(1.05f);
        // About a second later the label adds a countdown beginning 14:5, and the button stays
        // disabled.
        Assert.StartsWith("FREE COINS\n14:5", label.text);
        Assert.False(button.interactable);
        Host.RunFor(5);
        Assert.False(scene.rewardButton.rewardsModal.activeSelf);
        // lastCoinReward holds the reward time as a string that DateTime.Parse reads back as just
        // now.
        Assert.True((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("lastCoinReward"))).TotalSeconds < 60);
    }

    [Fact]
    public void RewardButtonGivesNothingForASkippedOrFailedAdAndHidesWithoutAds()
    {
        // Skipped and Failed each show an ad, but neither grants coins, saves or leaves the modal
        // open.
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.nextResult = result;
            Host.Click(scene.rewardButton.GetComponent<Button>());
            Host.RunFor(1);
        }
        Assert.Equal(2, Advertisement.shownCount);
        Assert.Equal(0, scene.game.coinCount);
        Assert.Equal("", PlayerPrefs.GetString("save"));
        Assert.False(scene.rewardButton.rewardsModal.activeSelf);

        // While ads are not ready, the click waits instead of showing. The pending ad is shown on
        // the first frame after ready turns true.
        Advertisement.ready = false;
        Host.Click(scene.rewardButton.GetComponent<Button>());
        Host.RunFor(0.5f);
        Assert.Equal(2, Advertisement.shownCount);
        Advertisement.ready = true;
        Host.Frame();
        Assert.Equal(3, Advertisement.shownCount);

        // Reloading with ads unsupported hides the reward button altogether.
        Host.Reset();
        Advertisement.isSupported = false;
        scene = Scene.Load();
        Assert.False(scene.rewardButton.gameObject.activeSelf);
    }

    [Fact]
    public void ButtonsOpenAchievementsTheLeaderboardAndAShareNamingTheHighScore()
    {
        scene.game.highScore = 77;
        // Both scores are kept, and the leaderboard view lists them in submit order, 77 then 12.
        scene.services.SubmitScore(77);
        scene.services.SubmitScore(12);
        Host.Click(scene.achievementsButton);
        Host.Click(scene.leaderboardsButton);
        Host.Click(scene.shareButton);
        Assert.Equal(new[] { "achievements", "leaderboards: " + GPGSIds.leaderboard_score + " 77, 12" }, Social.shown);
        // The share opens a URL whose escaped text contains the high score 77.
        Assert.Contains("77", Uri.UnescapeDataString(Application.openedURL));
    }
}
