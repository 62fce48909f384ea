/*
 * Animates a heart icon with DOTween. A loss shrinks the full-heart image to zero scale and then
 * deactivates it, while a gain reactivates it at zero scale and grows it to 1. The Image on this
 * object is enabled when a loss starts and disabled when a gain ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class HeartAnimation : MonoBehaviour
{
    [Header("Animation parameters")]
    [SerializeField] private float loseAnimationDuration;
    [SerializeField] private AnimationCurve loseAnimationCurve;

    [Space]
    [SerializeField] private float gainAnimationDuration;
    [SerializeField] private AnimationCurve gainAnimationCurve;

    [Header("References")]
    [SerializeField] private Image fullHeartImage;

    public void StartLoseAnimation() {
        // Completing the running tween instead of dropping it runs its OnComplete now, so a late
        // callback cannot undo the state set next.
        fullHeartImage.transform.DOKill(true);
        GetComponent<Image>().enabled = true;
        fullHeartImage.transform.DOScale(0f, loseAnimationDuration).SetEase(loseAnimationCurve)
            .OnComplete(() => { fullHeartImage.gameObject.SetActive(false); });
    }

    public void StartGainAnimation() {
        fullHeartImage.transform.DOKill(true);
        fullHeartImage.gameObject.SetActive(true);
        fullHeartImage.transform.localScale = Vector3.zero;
        fullHeartImage.transform.DOScale(1f, gainAnimationDuration).SetEase(gainAnimationCurve).OnComplete(() => { GetComponent<Image>().enabled = false; });
    }

}
