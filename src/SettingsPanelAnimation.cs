using UnityEngine;

/// <summary>
/// Close animation for the settings panel that waits for the settings bar to close first when it is
/// open.
/// </summary>
public class SettingsPanelAnimation : MonoBehaviour, IDialogCloseAnimation
{
    [SerializeField] private SettingsBarAnimation settingsBarAnimation;

    float IDialogCloseAnimation.Duration {
        get { return ((IDialogCloseAnimation) settingsBarAnimation).Duration; }
    }
    void IDialogCloseAnimation.StartAnimation(System.Action onFinished) {
        // activeSelf tells whether the bar is currently open; its close animation deactivates it.
        if (settingsBarAnimation.gameObject.activeSelf) {
            ((IDialogCloseAnimation) settingsBarAnimation).StartAnimation(() => { // Start close animation for the bar as well
                gameObject.SetActive(false);
                if (onFinished != null) { onFinished(); }
            });
        } else {
            // If settings bar is closed, there is no need for the special animation
            gameObject.SetActive(false);
            if (onFinished != null) { onFinished(); }
        }
    }
}
