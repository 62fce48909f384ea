using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes a Text to appear as if being typed from left to right.
/// </summary>
[RequireComponent(typeof(Text))]
public class TypingTextAnimation : BaseMeshEffect {

	//-----------------------------------
	//  Private variables
	//-----------------------------------

	#region Private Parameters

	#region Parameters: Animation

	[Header("Parameters")]
	[SerializeField] private bool playOnEnable;
	[SerializeField] private float playOnEnableSpeed;
	[Space]
	// Char scale
	[SerializeField] private bool animateCharsScale;
	[SerializeField] private float charsScaleAnimationSpeed;
	[SerializeField] private AnimationCurve charsScaleCurve;

	#endregion

	#endregion	// Private Parameters

	#region Private

	private UnityEngine.UI.Text textComponent;
	private bool animationPlaying = false;
	private bool animationReversed = false;
	private Coroutine animationCoroutine;

	/// <summary>
	/// Every vertex of a hidden character is collapsed onto this zero-position vertex, so its quad
	/// has no area.
	/// </summary>
	private UIVertex hiddenVertex = new UIVertex() { position = Vector3.zero };
	/// <summary>
	/// int.MaxValue means all characters are shown, so ModifyMesh does nothing unless an animation
	/// is playing.
	/// </summary>
	private int numberOfCharactersToReveal = int.MaxValue;

	// Char scale
	private List<float> normalizedScaleTimes = new List<float>();	// List to animate each char
	private UIVertex[] charVerticesArray = new UIVertex[4];

	#endregion // Private

	//-----------------------------------
	// MonoBehaviour Methods
	//-----------------------------------

	protected override void Awake() {
		textComponent = GetComponent<UnityEngine.UI.Text>();
	}

	protected override void OnEnable() {
		if (playOnEnable) {
			StartAnimation(playOnEnableSpeed);
		}
	}

	/// <summary>
	/// If the object is disabled mid-animation the coroutine stops without calling onFinished; a
	/// forward run shows every character, as its end would, and the vertices are marked dirty so
	/// the mesh is rebuilt.
	/// </summary>
	protected override void OnDisable() {
		if (animationPlaying && !animationReversed) {
			ShowAllCharacters();
		}
		animationPlaying = false;
		animationCoroutine = null;

		graphic.SetVerticesDirty();
	}

	#region MeshEffect Methods

	public override void ModifyMesh(VertexHelper vh) {
		// Each character is taken to own four consecutive vertices in the text mesh.
		if (numberOfCharactersToReveal < textComponent.text.Length || animationPlaying) {
			// Show / Hide chars
			for (int i = numberOfCharactersToReveal; i < textComponent.text.Length; i++) {
				int vertexStartIndex = i * 4;
				vh.SetUIVertex(hiddenVertex, vertexStartIndex);
				vh.SetUIVertex(hiddenVertex, vertexStartIndex + 1);
				vh.SetUIVertex(hiddenVertex, vertexStartIndex + 2);
				vh.SetUIVertex(hiddenVertex, vertexStartIndex + 3);
			}

			// Scale chars
			if (animateCharsScale) {
				int numCharsToAnimate = Mathf.Min(numberOfCharactersToReveal, normalizedScaleTimes.Count);
				for (int charIndex = 0; charIndex < numCharsToAnimate; charIndex++) {
					float scale = charsScaleCurve.Evaluate(normalizedScaleTimes[charIndex]);

					Vector2 centerPosition = Vector2.zero;
					int vertexStartIndex = charIndex * 4;
					for (int i = 0; i < 4; i++) {
						vh.PopulateUIVertex(ref charVerticesArray[i], vertexStartIndex + i);
						centerPosition += (Vector2)charVerticesArray[i].position;
					}
					centerPosition /= 4f;

					for (int i = 0; i < 4; i++) {
						// Scales each quad about its centre; LerpUnclamped allows a curve value
						// above 1 to overshoot.
						Vector2 newPosition = Vector2.LerpUnclamped(centerPosition, charVerticesArray[i].position, scale);
						charVerticesArray[i].position = new Vector3(newPosition.x, newPosition.y, charVerticesArray[i].position.z);
						vh.SetUIVertex(charVerticesArray[i], vertexStartIndex + i);
					}
				}
			}
		}
	}

	#endregion

	//-----------------------------------
	// Public Methods
	//-----------------------------------

	public void StartAnimation(float speed, bool reversed = false, Action onFinished = null) {
		// On an inactive object a coroutine cannot start, so the callback runs at once and any
		// caller waiting on it still continues.
		if (gameObject.activeInHierarchy) {
			if (animationCoroutine != null) {
				StopCoroutine(animationCoroutine);
			}

			animationPlaying = true;
			animationReversed = reversed;

			// Initialize chars scale normalized times
			if (animateCharsScale) {
				normalizedScaleTimes.Clear();
				for (int i = 0; i < textComponent.text.Length; i++) {
					normalizedScaleTimes.Add(0.0f);
				}
			}

			animationCoroutine = StartCoroutine(Animation(speed, reversed, onFinished));
		} else {
			onFinished?.Invoke();
		}
	}

	private IEnumerator Animation(float speed, bool reversed, Action onFinished) {
		int prevNumberOfCharactersToReveal = -1;
		float startingTime = Time.time;

		while (true) {
			// Update chars to show (text)
			int numCharsToChange = 1 + Mathf.FloorToInt((Time.time - startingTime) * speed);
			// When reversed, characters are removed from the end; the clamp keeps the count
			// between 0 and the text length.
			numberOfCharactersToReveal = Mathf.Clamp(reversed ? textComponent.text.Length - numCharsToChange : numCharsToChange, 0, textComponent.text.Length);

			if (numberOfCharactersToReveal != prevNumberOfCharactersToReveal) {
				graphic.SetVerticesDirty();
				prevNumberOfCharactersToReveal = numberOfCharactersToReveal;
			}

			// Update chars scale
			if (animateCharsScale) {
				// With scaling on, the loop only ends once the count reaches its end (every character
				// revealed, or none when reversed) and the revealed characters are fully scaled.
				bool allCharsScaleFinished = (numberOfCharactersToReveal == (reversed ? 0 : textComponent.text.Length));
				for (int i = 0; i < Mathf.Min(numberOfCharactersToReveal, normalizedScaleTimes.Count); i++) {
					normalizedScaleTimes[i] = Mathf.Min(1f, normalizedScaleTimes[i] + charsScaleAnimationSpeed * Time.deltaTime);
					if (normalizedScaleTimes[i] < 1f) {
						allCharsScaleFinished = false;
					}
				}

				graphic.SetVerticesDirty();

				if (allCharsScaleFinished) {
					break;
				}
			} else if (numberOfCharactersToReveal == 0 || numberOfCharactersToReveal == textComponent.text.Length) {
				break;
			}

			yield return null;
		}

		animationPlaying = false;

		// A forward run ends by showing everything; a reversed run leaves the count at 0 so the
		// text stays hidden.
		if (!reversed) {
			ShowAllCharacters();
		}

		onFinished?.Invoke();
	}

	public void ShowAllCharacters() {
		numberOfCharactersToReveal = int.MaxValue;
	}

}
