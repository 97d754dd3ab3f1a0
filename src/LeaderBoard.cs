/*
 * Sends scores to the platform leaderboard through Unity's Social API and opens its built-in UI.
 * Awake publishes the instance as Ins, and each report's result is only logged.
 */
using UnityEngine;

public class LeaderBoard : MonoBehaviour
{
    public static LeaderBoard Ins;

    private void Awake()
    {
        Ins = this;
    }

    public void OnAddScoreToLeaderBoard(string idLeaderBoard, long score)
    {
        Social.ReportScore(score, idLeaderBoard, success =>
        {
            Debug.Log("ReportScore " + idLeaderBoard + " " + score + " " + success);
        });
    }

    public void OnShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
