/*
 * Fills the scoreboard from the server's scores at start and returns to level 0 on request.
 */
using UnityEngine;

public class GameOver : MonoBehaviour 
{
	public ScoreBoard scoreBoard;

	void Start () 
	{
		foreach(var score in NetworkServer.Scores)
		{
			scoreBoard.AddRow(score.Name, score.Kills, score.Deaths, score.Color);
		}		
	}
	
	public void ExitToLobby()
	{
		NetworkManager.LoadLevel(0);
	}

    void Update() 
    {
    }
}
