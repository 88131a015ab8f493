/*
 * One leaderboard entry; the empty constructor lets XmlSerializer rebuild it.
 */
using System;

[Serializable]
public class LeaderBoardScore 
{
	public int Points;
	public DateTime Date;

	public LeaderBoardScore()
	{}

	public LeaderBoardScore(int points, DateTime date)
	{
		this.Points = points;
		this.Date = date;
	}
}
