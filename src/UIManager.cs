using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    [SerializeField] private Text coinText;

    private void Awake()
    {
        // A second UIManager destroys only its component, so Instance keeps the first.
        if (Instance != null)
            Destroy(this);
        else
            Instance = this;
    }

    public void UpdateCoins(int coins)
    {
        coinText.text = coins.ToString();
    }
}
