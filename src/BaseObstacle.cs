using System.Collections;
using UnityEngine;

/// <summary>
/// Obstacle that wobbles via shader keyword and plays a sound on each hit, and destroys itself once
/// it has been on screen and then left it.
/// </summary>
public class BaseObstacle : MonoBehaviour
{
    [SerializeField] private float wobbleAmount = 0;
    [SerializeField] private Vector2 wobbleSpeed;
    [SerializeField] private float wobbleFadeOutDuration = 0;
    private AudioSource soundSource;
    private SpriteRenderer spriteRenderer;
    // Shader property ids
    private int wobbleAmountId;
    private int wobblePositionXId;
    private int wobblePositionYId;
    // Shader keywords
    private const string WobbleOnKeyword = "WOBBLE_ON";
    private Coroutine wobbleCoroutine;
    private void Awake()
    {
        soundSource = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Cache shader property ids
        wobbleAmountId = Shader.PropertyToID("_WobbleAmount");
        wobblePositionXId = Shader.PropertyToID("_WobblePositionX");
        wobblePositionYId = Shader.PropertyToID("_WobblePositionY");
    }

    protected void Start()
    {
        // Butterface hides this method with its own Start and calls it through base, so this must
        // stay protected for the visibility check to run there.
        StartCoroutine(VisbilityCheck());
    }

    // Reset shader state
    private void OnEnable()
    {
        // Accessing material gives this renderer its own copy, so keyword changes do not leak to
        // other obstacles sharing the asset.
        spriteRenderer.material.DisableKeyword(WobbleOnKeyword);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (GameController.Instance.sfx)
        {
            soundSource.Play();
        }

        // Each hit stops the previous wobble, so an earlier one can't turn the keyword off early.
        if (wobbleCoroutine != null)
        {
            StopCoroutine(wobbleCoroutine);
        }
        wobbleCoroutine = StartCoroutine(AnimateWobbleAmount(1, wobbleFadeOutDuration));
    }

    private IEnumerator VisbilityCheck()
    {
        LevelManager levelManager = LevelManager.Instance;
        // Ends early when the level leaves Play, so the object is destroyed even if it was never
        // seen.
        while (!spriteRenderer.isVisible && levelManager.state == LevelManager.LevelState.Play)
        {
            yield return 0; // Wait on becomes visible
        }
        while (spriteRenderer.isVisible && levelManager.state == LevelManager.LevelState.Play)
        {
            yield return new WaitForSeconds(2f); // If we are on the screen, we will wait until we leave the screen.
        }
        DestroyObject(gameObject); // Leaving the screen after being inside it so we can destroy the object.
    }

    private IEnumerator AnimateWobbleAmount(float initialAmount, float fadeOutTime)
    {
        float startTime = Time.time;
        // Int overload, so the offset is a whole number from -10 to 9, giving each hit a different
        // phase.
        float positionBase = Random.Range(-10, 10);
        spriteRenderer.material.EnableKeyword(WobbleOnKeyword);
        while (true)
        {
            float elapsedTime = Time.time - startTime;
            // Falls linearly from initialAmount to 0 over fadeOutTime, clamped at 0; with 1 and
            // 0.5s, 0.25s in gives 0.5. A zero fadeOutTime yields 0 on the first frame.
            float factor = Mathf.Max(0, Mathf.LerpUnclamped(initialAmount, 0, elapsedTime / fadeOutTime));
            spriteRenderer.material.SetFloat(wobbleAmountId, wobbleAmount * factor);
            spriteRenderer.material.SetFloat(wobblePositionXId, (elapsedTime + positionBase) * wobbleSpeed.x);
            spriteRenderer.material.SetFloat(wobblePositionYId, (elapsedTime + positionBase) * wobbleSpeed.y);

            if (factor == 0)
            {
                spriteRenderer.material.DisableKeyword(WobbleOnKeyword);
                break;
            }
            yield return null;
        }
    }
}
