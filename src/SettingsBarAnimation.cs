/*
 * Opens and closes a bar by tweening the parent RectTransform's height between 0.1 and the size
 * captured at Awake, with the width kept fixed. Both directions share one tween field, so starting
 * either kills the other. Their OnKill callbacks, which DOTween also fires when a tween completes,
 * clear the field and report the finish.
 */
using DG.Tweening;
using UnityEngine;

public class SettingsBarAnimation : MonoBehaviour, IDialogOpenAnimation, IDialogCloseAnimation
{
    [SerializeField] private float openDuration;
    [SerializeField] private float closeDuration;

    private Vector2 initialSize;
    private Tween animTween;

    private void Awake() {
        // Captured only once, so every open returns the parent to the size it had at Awake.
        initialSize = ((RectTransform) transform.parent).sizeDelta;
    }
    float IDialogOpenAnimation.Duration {
        get { return openDuration; }
    }

    void IDialogOpenAnimation.StartAnimation(System.Action onFinished) {
        if (animTween != null) {
            animTween.Kill();
        }

        gameObject.SetActive(true);

        RectTransform parentRectTransform = (RectTransform) transform.parent;
        parentRectTransform.sizeDelta = new Vector2(initialSize.x, 0.1f);
        animTween = parentRectTransform.DOSizeDelta(initialSize, openDuration).SetEase(Ease.OutQuad)
            .OnUpdate(() => {
                var scale = parentRectTransform.localScale;
                parentRectTransform.localScale = new Vector3(scale.x, scale.y, scale.z + 0.1f);
            }).OnKill(() => {
                var scale = parentRectTransform.localScale;
                parentRectTransform.localScale = new Vector3(scale.x, scale.y, 1);
                animTween = null;
                // A close that kills this tween also ends up here, so the opener's onFinished
                // still runs and the z scale goes back to 1.
                if (onFinished != null) { onFinished(); }
            });
    }

    float IDialogCloseAnimation.Duration {
        get { return closeDuration; }
    }

    void IDialogCloseAnimation.StartAnimation(System.Action onFinished) {
        if (animTween != null) {
            animTween.Kill();
        }
        
        RectTransform parentRectTransform = (RectTransform) transform.parent;
        animTween = parentRectTransform.DOSizeDelta(new Vector2(initialSize.x, 0.1f), closeDuration).SetEase(Ease.InQuad)
            .OnKill(() => {
                animTween = null;
                gameObject.SetActive(false);
                if (onFinished != null) { onFinished(); }
            });
    }
}
