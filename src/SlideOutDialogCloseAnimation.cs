/*
 * Closes a dialog by sliding it in scene y from where it is to minus its own scene height, scaling
 * it from 1 toward finalScale with a quadratic ease-in. It then deactivates this object and calls
 * onFinished. An object that is already inactive skips the animation and reports completion at
 * once.
 */
using UnityEngine;

public class SlideOutDialogCloseAnimation : MonoBehaviour, IDialogCloseAnimation
{
    [SerializeField] private float duration;

    [SerializeField] private Vector3 finalScale;
    
    [Header("Element references")]
    [Tooltip("Non-null if the actual dialog to animate is not this object")]
    [SerializeField] private RectTransform objectToAnimateIfNotCurrent;
    
    private bool initializationPerformed;
    private Transform transformToAnimate;

    float IDialogCloseAnimation.Duration {
        get { return duration; }
    }

    void IDialogCloseAnimation.StartAnimation(System.Action onFinished) {
        if (!gameObject.activeSelf) {
            if (onFinished != null) {
                onFinished();
            }
            return;
        }
        
        StopAllCoroutines();

        Initialize();
        // The start and end are measured on every close, so the slide begins from wherever the
        // dialog currently sits.
        var initialPositionY = ((RectTransform) transformToAnimate).GetPosition(CoordinateSystem.Scene).y;
        var targetPositionY = -((RectTransform) transformToAnimate).GetSize(CoordinateSystem.Scene).y;
        
        CoroutineUtils.StartLoop(this, duration, (normTime) => {
            // Squaring normTime makes the motion speed up: at half time, t is 0.25, so a quarter
            // of the distance is covered.
            float t = normTime * normTime;
            ((RectTransform)transformToAnimate).SetPositionY(Mathf.LerpUnclamped(initialPositionY, targetPositionY, t), CoordinateSystem.Scene);
            transformToAnimate.localScale = new Vector3(Mathf.LerpUnclamped(1, finalScale.x, t), Mathf.LerpUnclamped(1, finalScale.y, t), 1);
        }, () => {
            gameObject.SetActive(false);
            if (onFinished != null) {
                onFinished();
            }
        });
    }
    
    private void Initialize() {
        if (!initializationPerformed) {
            transformToAnimate = (objectToAnimateIfNotCurrent == null ? transform : objectToAnimateIfNotCurrent);

            initializationPerformed = true;
        }
    }
}
