/*
 * A singleton kept across scene loads that holds settings and save data. Coin and high score
 * properties read and write through SaveData, and scripts can queue actions that run once in the
 * next LateUpdate.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    [HideInInspector] public bool rated = false;
    public bool sfx;

    public static GameController Instance { get; private set; }
    public SaveData save = new SaveData();

    System.Action lateUpdateActions;

    public int highScore
    {
        get { return save._highscore; }
        set { save._highscore = value; }
    }

    public int coinsGained { get; private set; }

    public int coinCount
    {
        get { return save._coins; } 
        set 
        { 
            save._coins = value;
            if(UIManager.Instance != null)
                UIManager.Instance.UpdateCoins(value);
        }
    }

    private void Awake()
    {
        // A second instance removes only this component, leaving the first as Instance.
        if (Instance != null)
            Destroy(this);
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        // Sound effects default to on and the rated flag to off when nothing is stored.
        sfx = PlayerPrefs.GetInt("SFX", 1) == 1;
        rated = PlayerPrefs.GetInt("Rated", 0) == 1;
    }

    public void AddActionToLateUpdate(System.Action action)
    {
        lateUpdateActions += action;
    }
         
    private void LateUpdate()
    {
        if(lateUpdateActions != null)
        {
            lateUpdateActions();
            // Clearing after the call makes each queued action run only once.
            lateUpdateActions = null;
        }
    }
}
