/*
 * Drives two camera effects. SlideCamera is a coroutine that moves the camera up one screen along
 * a curve, holding a black line still in the world and then moving it to the matching spot on the
 * new screen. Shake shakes the camera with a DOTween tween while keeping its direct children
 * still. Start must have cached LevelManager before a slide plays its sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
    LevelManager levelManager;

    public float transitionTime = 2;
    [SerializeField] AudioClip transitionSound;
    [SerializeField] AnimationCurve transitionCurve;

    List<Transform> childrenTransforms = new List<Transform>();
    List<Vector3> childrenPositionsBeforeShake = new List<Vector3>();

    [SerializeField] GameObject blackLine;
    GameObject blackLineClone;

    [Space]
    [SerializeField] float shakeDuration;
    [SerializeField] float shakeAmount;
    [SerializeField] int shakeVibration;
    Tween shakeTween;

    private void Awake()
    {
        // The copy shares the original's parent and stays hidden until a slide needs it.
        blackLineClone = Instantiate(blackLine, blackLine.transform.parent, false);
        blackLineClone.SetActive(false);
    }

    private void Start()
    {
        levelManager = LevelManager.Instance;
    }

    public IEnumerator SlideCamera()
    {
        Vector3 origin = transform.position;
        // Viewport y 1.5 is one full viewport height above the current centre, so the camera rises
        // by exactly one screen.
        Vector3 destination = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 1.5f, 0));

        Vector3 blackLineInitialPosition = blackLine.transform.position;
        blackLineClone.SetActive(true);

        if (GameController.Instance.sfx)
            levelManager.defaultSource.PlayOneShot(transitionSound);

        float progress = 0;
        while(true)
        {
            progress += Time.deltaTime;
            // Dividing progress by transitionTime maps elapsed time onto the curve's 0 to 1 input.
            transform.position = Vector3.Lerp(origin, destination, transitionCurve.Evaluate(progress / transitionTime));
            blackLine.transform.position = blackLineInitialPosition;
            // The clone sits twice orthographicSize above the line, one screen height; with
            // orthographicSize 5 that is 10 units.
            blackLineClone.transform.position = blackLineInitialPosition + new Vector3(0, GetComponent<Camera>().orthographicSize * 2, 0);
            if (progress >= transitionTime)
                break;
            yield return null;
        }
        // The last frame can overshoot transitionTime, so the camera snaps exactly to the
        // destination.
        transform.position = destination;

        // Moving the original line onto the clone's spot lets the clone be hidden without a
        // visible jump.
        blackLine.transform.position = blackLineClone.transform.position;
        blackLineClone.SetActive(false);
    }

    public void Shake()
    {
        // Killing with completion fires OnComplete, which clears both lists before they are
        // refilled below.
        if (shakeTween != null)
            shakeTween.Kill(true);

        childrenTransforms.Clear();
        childrenPositionsBeforeShake.Clear();
        foreach (Transform t in transform)
        {
            childrenTransforms.Add(t);
            childrenPositionsBeforeShake.Add(t.position);
        }

        shakeTween = transform.DOShakePosition(shakeDuration, shakeAmount, shakeVibration).OnUpdate(() =>
        {
            for (int t = 0; t < childrenTransforms.Count; t++)
                childrenTransforms[t].position = childrenPositionsBeforeShake[t];
        }).OnComplete(() =>
        {
            childrenTransforms.Clear();
            childrenPositionsBeforeShake.Clear();
            shakeTween = null;
        });
    }
}
