/*
 * Shows a "LOADING" or "SAVING" label that fades in, cycles trailing dots and fades out after
 * Finish. It then deactivates its object. Each Start call resets the text, activates the object
 * and restarts TextUpdate. TextUpdate runs until Finish clears the active flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class SaveNotification : MonoBehaviour {
	private bool active = false;
	
	private Text notificationText;
	
	private void OnEnable() {
		notificationText = GetComponent<Text>();
	}

	public void StartLoading() {
		notificationText.text = "LOADING";
		active = true;
		// The object must be active before StartCoroutine, since coroutines cannot start on an
		// inactive object.
		gameObject.SetActive(true);
		
		// Stops the running TextUpdate and its fades, so a repeated call restarts the dots from
		// the base text.
		StopAllCoroutines();
        StartCoroutine(TextUpdate());
	}

	public void StartSaving() {
		notificationText.text = "SAVING";
		active = true;
		gameObject.SetActive(true);
		
		StopAllCoroutines();
        StartCoroutine(TextUpdate());
	}

	public void Finish() {
		active = false;
	}

	/// <summary>
	/// A positive direction fades in and any other value fades out, and both cases wait 0.5 s.
	/// </summary>
	IEnumerator Fade(int direction) {
		if (direction > 0) {
			notificationText.canvasRenderer.SetAlpha(0.0f);
			notificationText.CrossFadeAlpha(255, 2.5f, true);
			
			yield return new WaitForSeconds(0.5f);
		} else {
			notificationText.canvasRenderer.SetAlpha(1.0f);
			notificationText.CrossFadeAlpha(0, 0.5f, true);
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
    IEnumerator TextUpdate() {
		StartCoroutine(Fade(1));
		
        string text = notificationText.text;
		int iteration = 0;
		
        while (active) {
            yield return new WaitForSeconds(.33333334f);
			iteration++;

			// The label goes base, one dot, two dots, three dots, then back to base, one step
			// every third of a second.
			if (iteration % 4 == 0) {
				notificationText.text = text;
			} else {
            	notificationText.text += ".";
			}
        }
		
		// The object is only deactivated after the fade-out; calling Start again before then
		// stops this TextUpdate and starts a new one.
		yield return StartCoroutine(Fade(-1));
		gameObject.SetActive(false);
    }
}
