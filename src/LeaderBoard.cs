/*
 * Keeps two top-ten score lists, one for normal and one for darkness mode, saved as XML under the
 * "LeaderBoard" PlayerPrefs key after every added score.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LeaderBoard {
	public List<LeaderBoardScore> normaLeaderBoard = new List<LeaderBoardScore>();
	public List<LeaderBoardScore> darkModeLeaderBoard = new List<LeaderBoardScore>();
		
	
	public void Serialize()
	{
		PlayerPrefs.SetString("LeaderBoard", Helpers.Serialize(this));
	}
	
	/// <summary>
	/// Returns the board stored under "LeaderBoard", or a new, empty one when nothing is stored.
	/// </summary>
	public static LeaderBoard Deserialize()
	{
		if(PlayerPrefs.GetString("LeaderBoard") == string.Empty)
		{
			return new LeaderBoard();
		}
		
		// Text that fails to parse gives null here.
		return Helpers.Deserialize<LeaderBoard>(PlayerPrefs.GetString("LeaderBoard"));
	}

	/// <summary>
	/// Any mode other than "normal" goes to the dark list. Scores are sorted highest first and cut
	/// to ten, and the result is the new score's rank from 0, or -1 when it fell off the list.
	/// </summary>
	public int AddScore(int points, string mode)
	{
		List<LeaderBoardScore> board;
		if (mode == "normal") {
			board = normaLeaderBoard;
		} else {
			board = darkModeLeaderBoard;
		}

		var s = new LeaderBoardScore (points, System.DateTime.Now);
		board.Add (s);

		board.Sort (delegate(LeaderBoardScore x, LeaderBoardScore y) {
			return - 1 * x.Points.CompareTo (y.Points);
		});

		if (board.Count > 10) {			
			board.RemoveRange (10, board.Count - 10);
		}

		Serialize ();

		return board.IndexOf (s);
	}
}
