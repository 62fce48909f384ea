/*
 * Scrolls the sprite material's "_Offset" horizontally every frame by offsetSpeed per second,
 * wrapping the offset between 0 and 1.
 */
using UnityEngine;

public class StartLineAnimation : MonoBehaviour {
	[SerializeField] private float offsetSpeed;

	private Material material;
	private float offset;

	private int offsetId;

	private void Awake() {
		// Reading Renderer.material gives this renderer its own material instance, so the offset
		// affects no other sprites.
		material = GetComponent<SpriteRenderer>().material;

		offsetId = Shader.PropertyToID("_Offset");
	}

	private void Update() {
		offset = MathUtils.GetWrappedValue(offset + offsetSpeed * Time.deltaTime, 0f, 1f);
		material.SetVector(offsetId, new Vector2(offset, 0.0f));
	}

}
