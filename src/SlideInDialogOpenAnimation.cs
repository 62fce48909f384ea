/*
 * Opens a dialog by moving its RectTransform in scene y from 1 to its resting y, and by scaling it
 * from initialScale to 1, both driven by the curve over duration. The resting y is read only at
 * the first open, so the dialog must be in place then.
 */
using UnityEngine;

public class SlideInDialogOpenAnimation : MonoBehaviour, IDialogOpenAnimation
{
    [SerializeField] private float duration;
    [SerializeField] private AnimationCurve curve;
    
    [Space]
    [SerializeField] private Vector3 initialScale;
    
    [Header("Element references")]
    [Tooltip("Non-null if the actual dialog to animate is not this object")]
    [SerializeField] private RectTransform objectToAnimateIfNotCurrent;
    
    private bool initializationPerformed;
    private Transform transformToAnimate;
    private float targetPositionY;
    
    float IDialogOpenAnimation.Duration {
        get { return duration; }
    }
    
    void IDialogOpenAnimation.StartAnimation(System.Action onFinished) {
        StopAllCoroutines();
        gameObject.SetActive(true);

        Initialize();
        CoroutineUtils.StartLoop(this, duration, (normTime) => {
            // The interpolation is unclamped, so a curve that overshoots past 1 carries position
            // and scale past their targets. For example, t = 1.1 goes a tenth of the travel beyond
            // the resting y.
            float t = curve.Evaluate(normTime);
            ((RectTransform)transformToAnimate).SetPositionY(Mathf.LerpUnclamped(1, targetPositionY, t), CoordinateSystem.Scene);
            transformToAnimate.localScale = new Vector3(Mathf.LerpUnclamped(initialScale.x, 1, t), Mathf.LerpUnclamped(initialScale.y, 1, t), 1);
        }, onFinished);
    }

    private void Initialize() {
        if (!initializationPerformed) {
            transformToAnimate = (objectToAnimateIfNotCurrent == null ? transform : objectToAnimateIfNotCurrent);
            targetPositionY = ((RectTransform) transformToAnimate).GetPosition(CoordinateSystem.Scene).y;

            initializationPerformed = true;
        }
    }
}
