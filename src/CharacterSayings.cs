/*
 * Holds a character's spoken lines as an editor-made asset: lists for general wins and losses,
 * plus single lines for throw outcomes, win-count milestones and retrying.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "characterSaying", menuName = "Character Saying")]
public class CharacterSayings : ScriptableObject
{
    public string[] generalWins;
    public string[] generalLoss;
    public string underthrow;
    public string overthrow;
    public string tenWins;
    public string fifteenWins;
    public string twentyWins;
    public string thirtyWins;
    public string thirtyFiveWins;
    public string tryAgain;
}
