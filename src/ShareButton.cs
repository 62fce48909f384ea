/*
 * Opens the share dialog through MobileServicesController when this object's Button is clicked,
 * adding the listener on enable and removing it on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour {
    private Button button;

    private void OnEnable() {
        button = GetComponent<Button>();
        button.onClick.AddListener(OpenShareDialogue);
    }

    private void OnDisable() {
        button.onClick.RemoveListener(OpenShareDialogue);
    }

    private void OpenShareDialogue() {
        MobileServicesController.Instance.Share();
    }
}
