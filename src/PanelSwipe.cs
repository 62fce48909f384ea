/*
 * Clears the Animator's "Swipe" bool when AnimationFinished is called and when the object is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSwipe : MonoBehaviour {
	public GameObject titleMenu;

	public void AnimationFinished() {
		GetComponent<Animator>().SetBool("Swipe", false);
	}

	void OnDisable() {
		GetComponent<Animator>().SetBool("Swipe", false);
	}
}
