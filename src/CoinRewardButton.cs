/*
 * Runs a rewarded-ad button that grants 20 coins and then locks itself for a cooldown, showing the
 * time left. The last reward time is kept in PlayerPrefs and reloaded on enable. A per-second
 * CountDown compares it with the current time. ShowAd passes the static adFinishedEvent to the ad
 * call, and AdFinished applies the reward when the result is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinRewardButton : MonoBehaviour {
	private Button coinButton;
	private Text coinText;

	public GameObject rewardsModal;

	[Tooltip("Cooldown time in minutes between rewards.")]
	public int cooldownTime = 15;

	private static event Action<bool> adFinishedEvent;

	private DateTime _lastReward;
	/// <summary>
	/// The setter writes the time to PlayerPrefs on every assignment, so the cooldown survives
	/// restarts.
	/// </summary>
	private DateTime lastReward {
		get {
			return _lastReward;
		}
		set {
			_lastReward = value;
			PlayerPrefs.SetString("lastCoinReward", value.ToString());
		}
	}

	private void OnEnable() {
		// Disable the button if ads are not available
		if (!MobileServicesController.Instance.AdsAvailable()) {
			gameObject.SetActive(false);
			return;
		}

		// Attempt to get time of last reward, set default if none found
		try {
			// if the key 'lastCoinReward' does not exist, then it will throw an exception
			lastReward = DateTime.Parse(PlayerPrefs.GetString("lastCoinReward"));
		} catch {
			// MinValue makes the elapsed time very large, so the button is offered at once.
			lastReward = DateTime.MinValue;
		}

		// When ad is finished, invoke callback to apply reward
		adFinishedEvent += AdFinished;
	}

	private void OnDisable() {
		// Unsubscribe from events
		adFinishedEvent -= AdFinished;

		rewardsModal.SetActive(false);
	}

	private void Start() {
		coinButton = GetComponent<Button>();
		coinText = GetComponentInChildren<Text>();

		// Runs CountDown immediately and then once per second, so the timer label ticks in whole
		// seconds.
		InvokeRepeating("CountDown", 0, 1);
	}

	private void CountDown() {
		TimeSpan timeSinceReward = DateTime.Now - lastReward;

		if (timeSinceReward.TotalMinutes > cooldownTime) {
			coinText.text = "FREE COINS";
			coinButton.interactable = true;
		} else {
			coinButton.interactable = false;
			// The label counts down from the cooldown using the minute and second parts of the
			// elapsed time, e.g. 15 minutes with 3:20 elapsed gives 15-1-3=11 and 59-20=39, shown
			// as "11:39".
			int minutes = cooldownTime - 1 - timeSinceReward.Minutes;
			int seconds = 59 - timeSinceReward.Seconds;

			string minutesStr;
			string secondsStr;

			if (minutes < 10) {
				minutesStr = "0" + minutes;
			} else {
				minutesStr = minutes.ToString();
			}

			if (seconds < 10) {
				secondsStr = "0" + seconds;
			} else {
				secondsStr = seconds.ToString();
			}

			coinText.text = "FREE COINS\n" + minutesStr + ":" + secondsStr;
		}
	}

	private IEnumerator RewardModal(float duration) {
		rewardsModal.GetComponent<IDialogOpenAnimation>().StartAnimation();

		yield return new WaitForSeconds(duration);

		rewardsModal.GetComponent<IDialogCloseAnimation>().StartAnimation();
	}

	public void ShowAd() {
		// Passes the event's delegate as it stands at this call, which holds AdFinished while this
		// component is enabled.
		StartCoroutine(MobileServicesController.Instance.ShowAd("rewardedVideo", adFinishedEvent));
	}

	private void AdFinished(bool result) {
		if (result) {
			GameController game = GameController.Instance;

			game.coinCount += 20;
			// Setting this restarts the cooldown and saves the time before the game save is
			// written.
			lastReward = DateTime.Now;

			MobileServicesController.Instance.Save(game.save);

			StartCoroutine(RewardModal(5f));
		}
	}
}
