using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that provides methods for animating speech bubble UI objects, by playing/reversing appearing and disappearing animations. <br/>
/// It uses a CanvasGroup component, adding one if missing.
/// </summary>
public class SpeechBubbleAnimation : MonoBehaviour {

	#region Private Parameters

	#region Parameters: Animation

	[Header("Parameters")]
	[SerializeField] private float appearingDuration;
	[SerializeField] private float hidingDuration;
	[Space]
	[SerializeField] private bool overshootAppearing;
	[SerializeField] private bool overshootHiding;
	[Space]
	[SerializeField] private float typingTextSpeed;
	[SerializeField] private float untypingTextSpeed;
	[Space]
	[SerializeField] private float yoyoFactor;
	[SerializeField] private float yoyoLoopDuration;

	#endregion

	#region Animation Elements

	[Header("Elements")]
	[SerializeField] private Image[] arrows;
	[SerializeField] private TypingTextAnimation typingTextAnimation;

	#endregion	// Animation Elements

	private bool initialized = false;
	private Vector3 initialLocalScale;

	private bool dataToResetTransformInitialized = false;
	private Vector2 positionBeforeAnimation;
	private Vector2 parentPositionBeforeAnimation;
	private Vector2 pivotBeforeAnimation;

	private CanvasGroup canvasGroup;

	private Tween appearingTween;
	private Tween disappearingTween;
	private Tween yoyoTween;

	#endregion	// Private Parameters

	#region GameObject Events

	private void OnDisable() {
		StopAnimation();
	}

	#endregion	// GameObject Events

	#region Initialization & Reset

	private void Initialize() {
		if (!initialized) {
			initialLocalScale = transform.localScale;

			// Initialize canvas group
			canvasGroup = GetComponent<CanvasGroup>();
			if (canvasGroup == null) {
				canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}

			initialized = true;
		}
	}

	#endregion	// Initialization & Reset

	#region Animation: Public Methods

	private Vector3[] worldCorners = new Vector3[4];

	public void StartAppearingAnimation(Vector3[] worldCorners = null, Action onFinished = null) {
		Initialize();
		canvasGroup.alpha = 0.0f;

		// Start animation on next frame. OnDisable events suddenly stop this animation if performed on this frame
		// http://answers.unity.com/answers/1594752/view.html
		CoroutineUtils.ExecuteAfterFrames(null, 1, () => StartAppearingOrHidingAnimation(true, worldCorners, onFinished));
	}

	public void StartHidingAnimation(Vector3[] worldCorners = null, Action onFinished = null) {
		Initialize();

		// Start animation on next frame. OnDisable events suddenly stop this animation if performed on this frame
		// http://answers.unity.com/answers/1594752/view.html
		CoroutineUtils.ExecuteAfterFrames(null, 1, () => StartAppearingOrHidingAnimation(false, worldCorners, onFinished));
	}

	#endregion 	// Animation: Public Methods

	#region Animation: Private Methods

	/// <summary>
	/// Stops any running tween before capturing transform data, so the pivot and position saved for
	/// the reset are the resting ones, not values mid-animation.
	/// </summary>
	private void StartAppearingOrHidingAnimation(bool appearing, Vector3[] worldCorners, Action onFinished = null) {
		RectTransform rectTransform = (RectTransform)transform;

		// Stop animation
		StopAnimation();

		// Initialize data that allows to reset transform
		InitializeDataToResetTransform();

		// Get nearest arrow
		Vector2 arrowPosition = rectTransform.position;
		// Only the first arrow that is both active and enabled is used; with none, the bubble's
		// own position is kept, so delta is zero and the pivot is unchanged.
		foreach (Image arrow in arrows) {
			if (arrow.gameObject.activeSelf && arrow.enabled) {
				arrowPosition = arrow.transform.position;
                break;
			}
		}

		// Get delta from anchor pivot to arrow pivot, which is the position where we need to set the bubble to
		Vector2 delta = arrowPosition - (Vector2)transform.position;

		// Fix rect size issues if canvas has 'Pixel Perfect' active: https://forum.unity.com/threads/wrong-ui-rect-transform-size-when-pixel-perfect-is-enabled.556891/#post-4484733
		if (worldCorners == null) {
			rectTransform.GetWorldCorners(this.worldCorners);
			worldCorners = this.worldCorners;
		}

		// Corners 0 and 2 are opposite corners of the rect, so their absolute difference gives the
		// world-space width and height.
		Vector2 rectSize = VectorTools.Abs(worldCorners[0] - worldCorners[2]);
		rectSize = new Vector2(rectSize.x / transform.lossyScale.x, rectSize.y / transform.lossyScale.y);
		// Dividing by lossyScale and multiplying by it again returns the world size; the pivot
		// shift below divides by this, so a zero scale or zero-sized rect yields infinite pivot
		// values.
		Vector2 sizeDeltaScaled = Vector2.Scale(rectSize, transform.lossyScale);

		// Change pivot so that the bubble fits the delta
		rectTransform.pivot += new Vector2(delta.x / sizeDeltaScaled.x, delta.y / sizeDeltaScaled.y);

		// Fix bubble position, as it will move when changing pivot
		rectTransform.position = new Vector3(
			rectTransform.position.x + sizeDeltaScaled.x * (rectTransform.pivot.x - pivotBeforeAnimation.x),
			rectTransform.position.y + sizeDeltaScaled.y * (rectTransform.pivot.y - pivotBeforeAnimation.y),
			rectTransform.position.z);

		// Initialize tween
		Vector3 targetScale;
		float duration;
		Ease ease;
		// The bubble starts from zero scale with the text object off, so no text shows before the
		// typing begins after the scale-up.
		if (appearing) {
			gameObject.SetActive(true);
			typingTextAnimation.gameObject.SetActive(false);
			targetScale = initialLocalScale;
			transform.localScale = new Vector3(0f, 0f, 1f);
			duration = appearingDuration;
			ease = overshootAppearing ? Ease.OutBack : Ease.OutQuad;
		} else {
			targetScale = Vector3.zero;
			duration = hidingDuration;
			ease = overshootHiding ? Ease.InBack : Ease.InQuad;
		}
		// On completion the pivot and position go back to their pre-animation values, so the pivot
		// shift only lasts while the bubble scales toward or away from the arrow.
		Tween tween = transform
			.DOScale(targetScale, duration)
			.SetEase(ease)
			.OnComplete(() => {
				// Reset transform
				appearingTween = disappearingTween = null;
				ResetTransform();

				// Handle animation of text and instant appearance of speech bubble/arrows
				if (appearing) {
					// Appearing bubble yoyo
					if (yoyoFactor != 0f) {
						yoyoTween = rectTransform
							.DOLocalMoveY(-rectTransform.rect.height * yoyoFactor, yoyoLoopDuration)
							.SetRelative()
							.SetLoops(-1, LoopType.Yoyo)
							.SetEase(Ease.InOutSine)
							.OnKill(() => yoyoTween = null);
					}

					typingTextAnimation.gameObject.SetActive(true);
					typingTextAnimation.StartAnimation(typingTextSpeed, false, onFinished); // Speech bubble text appearance
				} else {
					gameObject.SetActive(false);	// Speech bubble hidden
					onFinished?.Invoke();
				}
			})
			.OnKill(() => {
				// Reset transform only if animation was not finished, otherwise it was reset at 'OnComplete'
				if (appearingTween != null || disappearingTween != null) {
					appearingTween = disappearingTween = null;
					ResetTransform();
				}
			});
		canvasGroup.DOKill();
		if (appearing) {
			appearingTween = tween;
		} else {
			disappearingTween = tween;

			// Pause animation until text untyping has been completed
			disappearingTween.Pause();
			typingTextAnimation.StartAnimation(untypingTextSpeed, true, () => disappearingTween.Play());
		}

		// Alpha follows scale, e.g. at 0.5 of the initial scale it is 0.5; with an OutBack ease it
		// can briefly go above 1.
		tween.OnUpdate(() => {
			// Update canvas group alpha
			canvasGroup.alpha = transform.localScale.x / ((appearing) ? targetScale.x : initialLocalScale.x);
		});
	}

	private void InitializeDataToResetTransform() {
		RectTransform rectTransform = (RectTransform)transform;

		// Storing the parent's position lets ResetTransform allow for the parent moving while the
		// bubble animated.
		positionBeforeAnimation = rectTransform.GetPosition();
		parentPositionBeforeAnimation = transform.parent == null ? Vector2.zero : ((RectTransform)transform.parent).GetPosition();
		pivotBeforeAnimation = rectTransform.pivot;
		dataToResetTransformInitialized = true;
	}

	private void ResetTransform() {
		if (dataToResetTransformInitialized) {
			RectTransform rectTransform = (RectTransform)transform;

			// Reset transform
			rectTransform.localScale = initialLocalScale;
			rectTransform.pivot = pivotBeforeAnimation;
			Vector2 parentPosition = transform.parent == null ? Vector2.zero : ((RectTransform)transform.parent).GetPosition();
			rectTransform.SetPosition(positionBeforeAnimation + parentPosition - parentPositionBeforeAnimation);
		}
	}

	private void StopAnimation() {
		if (appearingTween != null) {
			appearingTween.Kill();
		}
		if (disappearingTween != null) {
			disappearingTween.Kill();
		}
		if (yoyoTween != null) {
			// The yoyo is rewound before it is killed, so the bubble goes back to its resting
			// local Y instead of keeping a partial offset.
			yoyoTween.Rewind();
			yoyoTween.Kill();
		}
	}

	#endregion	// Animation
}
