/*
 * Opens the leaderboard through MobileServicesController when this object's Button is clicked,
 * adding the listener on enable and removing it on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsButton : MonoBehaviour {
    private Button button;

    private void OnEnable() {
        button = GetComponent<Button>();
        button.onClick.AddListener(OpenLeaderboards);
    }

    private void OnDisable() {
        button.onClick.RemoveListener(OpenLeaderboards);
    }

    private void OpenLeaderboards() {
        MobileServicesController.Instance.OpenLeaderboard();
    }
}
