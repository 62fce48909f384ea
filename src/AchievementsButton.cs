/*
 * Opens the achievements view through MobileServicesController when the Button on this object is
 * clicked, adding the listener on enable and removing it on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsButton : MonoBehaviour {
	private Button button;

	private void OnEnable() {
		button = GetComponent<Button>();
		button.onClick.AddListener(OpenAchievements);
	}

	private void OnDisable() {
		button.onClick.RemoveListener(OpenAchievements);
	}

	private void OpenAchievements() {
		MobileServicesController.Instance.OpenAchievements();
	}
}
