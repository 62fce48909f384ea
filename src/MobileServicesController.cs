using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's door to the platform services: rewarded ads, the save, the leaderboard, achievements
/// and sharing.
/// </summary>
public class MobileServicesController : MonoBehaviour
{
    private const string SaveKey = "save";

    public static MobileServicesController Instance { get; private set; }

    [SerializeField] private SaveNotification saveNotification;

    private void Awake()
    {
        if (Instance != null)
            Destroy(this);
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    private void Start()
    {
        saveNotification.StartLoading();
        string json = PlayerPrefs.GetString(SaveKey);
        if (json != "")
        {
            SaveData data = JsonUtility.FromJson<SaveData>(json);
            GameController game = GameController.Instance;
            game.highScore = data._highscore;
            // Through the setter, so the coin counter shows the loaded total.
            game.coinCount = data._coins;
        }
        saveNotification.Finish();
    }

    public bool AdsAvailable()
    {
        return Advertisement.isSupported;
    }

    /// <summary>
    /// Waits until the ad is ready, then shows it; callback gets true only when it was watched to
    /// the end.
    /// </summary>
    public IEnumerator ShowAd(string placementId, Action<bool> callback)
    {
        while (!Advertisement.IsReady(placementId))
            yield return null;

        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (callback != null)
                callback(result == ShowResult.Finished);
        };
        Advertisement.Show(placementId, options);
    }

    public void Save(SaveData data)
    {
        saveNotification.StartSaving();
        PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(data));
        saveNotification.Finish();
    }

    public void SubmitScore(int score)
    {
        Social.ReportScore(score, GPGSIds.leaderboard_score, null);
    }

    public void OpenAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void OpenLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void Share()
    {
        string message = "My high score is " + GameController.Instance.highScore + ". Can you beat it?";
        Application.OpenURL("mailto:?body=" + Uri.EscapeDataString(message));
    }
}
