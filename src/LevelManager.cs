using UnityEngine;

/// <summary>
/// State of the current round, read by the coins, the obstacles, the camera and the score screen.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public enum LevelState
    {
        Play,
        Finished
    }

    public static LevelManager Instance { get; private set; }

    public LevelState state = LevelState.Play;
    public AudioSource defaultSource;
    public int coinsGained;
    public int playerScore;

    public int startCoins { get; private set; }

    private void Awake()
    {
        if (Instance != null)
            Destroy(this);
        else
            Instance = this;
    }

    private void Start()
    {
        // The coin total as the round starts, so the score screen can tell whether it changed.
        startCoins = GameController.Instance.coinCount;
    }
}
