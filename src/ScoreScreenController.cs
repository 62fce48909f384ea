/*
 * Fills the score screen when it is enabled. It shows the run's score, the stored high score and
 * the coins gained. A higher score becomes the new high score and plays a sound if sfx is on. It
 * then submits the score, saves when coins or the high score changed, and sometimes opens the rate
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreScreenController : MonoBehaviour {
	public Text highscoreFlag;

	public Text highscoreText;
	public Text scoreText;

	public Text coinsCollected;

	public GameObject rateModal;
	public float rateChance = 0.1f;

	private void OnEnable() {
		GameController game = GameController.Instance;
		MobileServicesController mobileServicesControllerInstance = MobileServicesController.Instance;

		int currentScore = LevelManager.Instance.playerScore;
		int highScore = game.highScore;

		scoreText.text = currentScore.ToString();
		highscoreText.text = highScore.ToString();
		coinsCollected.text = LevelManager.Instance.coinsGained.ToString();

		if (currentScore > highScore) {
			highscoreFlag.enabled = true;
			game.highScore = currentScore;

			if (game.sfx) {
				GetComponent<AudioSource>().Play();
			}
		}

		mobileServicesControllerInstance.SubmitScore(currentScore);
		
		// highScore still holds the old value here, so the comparison stays true for a new record
		// after game.highScore was updated.
		if (game.coinCount - LevelManager.Instance.startCoins != 0 || currentScore > highScore) {
			mobileServicesControllerInstance.Save(game.save);
		}

		// The rate dialog opens with probability rateChance on each visit, 10% by default, until
		// game.rated is set.
		if (!game.rated && Random.Range(0f, 1f) < rateChance) {
			rateModal.GetComponent<IDialogOpenAnimation>().StartAnimation();
		}
	}

	private void OnDisable() {
		highscoreFlag.enabled = false;
	}
}
