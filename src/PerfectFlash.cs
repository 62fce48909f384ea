/*
 * Each time this object is enabled, it shows its Image at full opacity and sets the CanvasRenderer
 * alpha to 1 minus the loop's normalized time over fadeOutDuration. It then disables the Image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(Graphic))]
public class PerfectFlash : MonoBehaviour
{
    [SerializeField] private float fadeOutDuration;
    
    private void OnEnable() {
        Image image = GetComponent<Image>();
        CanvasRenderer canvasRenderer = GetComponent<CanvasRenderer>();
        image.enabled = true;
        canvasRenderer.SetAlpha(1);
        CoroutineUtils.StartLoop(this, fadeOutDuration, (normTime) => {
            canvasRenderer.SetAlpha(1 - normTime);
        }, () => {
            image.enabled = false;
        });
    }
}
