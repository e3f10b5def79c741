using UnityEngine;

/// <summary>
/// Holds the score of the endless run, which ScoreBoard shows and ranks.
/// </summary>
public class AddScoreEndless : MonoBehaviour
{
    public int score;
}
