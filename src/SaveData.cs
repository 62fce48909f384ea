/// <summary>
/// What the game keeps between sessions; MobileServicesController stores it as JSON.
/// </summary>
[System.Serializable]
public class SaveData
{
    public int _highscore;
    public int _coins;
}
