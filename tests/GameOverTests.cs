/*
 * Checks the end of a run: the game-over summary and stored high score, paid and ad-based revives,
 * the way back to the title, and the leaderboard ranking. Most tests kill the player with
 * Play.Die, which drops a boulder onto the player standing one cell below the start.
 * Advertisement.result and Advertisement.ready are set by the tests to pick the outcome of an ad.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameOverTests : Play
{
	[Fact]
	public void GameOverShowsTheRunStoresTheHighScoreAndTheLeaderboard()
	{
		Level();
		Empty();
		// Digging the dirt at (0,18) earns the single point, and the boulder dropped on the start
		// cell then falls onto the player.
		Put(Board.dirtTile, 0, 18);
		Do("down");
		Put(Board.boulderTile, 0, 19);
		Do("wait 1");
		// The summary is not shown 1 s after the crush, but it is shown by 1.7 s.
		Assert.DoesNotContain("Level: 1", Screen);
		Do("wait 0.7");
		Assert.Contains("Level: 1\nPoints: 1\nGems: 0\nDirt: 1\nCrushed by a boulder\nNew high score!\n", Screen);

		Game.Start();
		Assert.Contains("High Score: 1", Screen);
		// The leaderBoard field is not public, so reflection reads it off the manager instance.
		LeaderBoard board = (LeaderBoard)typeof(GameManager).GetField("leaderBoard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Manager);
		Assert.Equal(1, board.normaLeaderBoard[0].Points);
	}

	[Fact]
	public void GobletsPayForARevive()
	{
		// 41 goblets cover the 40-goblet revive and leave 1.
		PlayerPrefs.SetInt("GobletCount", 41);
		Level();
		Die();
		Assert.Contains("[reviveWithGobletsButton] Pay 40\n", Screen);
		Do("reviveWithGobletsButton");
		Assert.Equal(1, PlayerPrefs.GetInt("GobletCount"));
		// A revive puts the player back on the start cell with the game running again.
		Assert.Equal(new Vector3(0, 19), PlayerCell);
		Assert.Contains("You rise up to try again", Screen);
		Assert.True(Manager.gameRunning);
	}

	[Fact]
	public void AdRevivesOnceARunUnlessSkipped()
	{
		Level();
		// A skipped ad brings no revive and leaves the back button. A failed ad still revives.
		// After one ad revive, the ad button is disabled for the rest of that run.
		Advertisement.result = ShowResult.Skipped;
		Die();
		Do("reviveWithAdButton");
		Assert.Null(GameObject.FindWithTag("Player"));
		Assert.Contains("[backToMainMenuButton]", Screen);
		Advertisement.result = ShowResult.Failed;
		Do("reviveWithAdButton");
		Assert.NotNull(GameObject.FindWithTag("Player"));
		Die();
		Assert.Contains("[reviveWithAdButton] Watch an ad to revive (can't press)", Screen);

		// A new level allows another ad revive.
		Level();
		Die();
		Do("reviveWithAdButton");
		Assert.NotNull(GameObject.FindWithTag("Player"));

		Level();
		// With no ad ready, the ad button is disabled from the first death.
		Advertisement.ready = false;
		Die();
		Assert.Contains("[reviveWithAdButton] Watch an ad to revive (can't press)", Screen);
	}

	[Fact]
	public void BackGoesToTheTitle()
	{
		Level();
		Die();
		Do("backToMainMenuButton");
		Assert.Contains("[normalModeButton]", Screen);
		Assert.DoesNotContain("[backToMainMenuButton]", Screen);
		Assert.Null(GameObject.FindWithTag("Player"));
	}

	[Fact]
	public void ReviveCostDoublesNeedsMoreGobletsThanItAndStopsAfterThree()
	{
		// Exactly 40 goblets cannot pay a 40-goblet revive; the count must be above the cost.
		PlayerPrefs.SetInt("GobletCount", 40);
		Level();
		Die();
		Assert.Contains("[reviveWithGobletsButton] Pay 40 (can't press)", Screen);

		PlayerPrefs.SetInt("GobletCount", 1000);
		Level();
		// Each revive doubles the cost: 40 + 80 + 160 = 280 spent. The fourth death offers 320,
		// disabled even though 720 goblets remain.
		foreach (int cost in new[] { 40, 80, 160 })
		{
			Die();
			Assert.Contains("[reviveWithGobletsButton] Pay " + cost + "\n", Screen);
			Do("reviveWithGobletsButton");
		}
		Die();
		Assert.Contains("[reviveWithGobletsButton] Pay 320 (can't press)", Screen);
		Assert.Equal(1000 - 280, PlayerPrefs.GetInt("GobletCount"));
	}

	[Fact]
	public void LeaderboardKeepsTheTopTenByPointsForEachMode()
	{
		LeaderBoard board = new LeaderBoard();
		// Ten scores fill the normal list. 105 is ranked at index 0 and pushes 10 out; 5 is ranked
		// -1 and not kept. The darkness list is separate, so its first score goes to index 0.
		// Deserialize reads back what AddScore stored.
		for (int points = 10; points <= 100; points += 10)
			board.AddScore(points, "normal");
		Assert.Equal(0, board.AddScore(105, "normal"));
		Assert.Equal(-1, board.AddScore(5, "normal"));
		Assert.Equal(0, board.AddScore(1, "darkness"));
		LeaderBoard stored = LeaderBoard.Deserialize();
		Assert.Equal(new[] { 105, 100, 90, 80, 70, 60, 50, 40, 30, 20 }, stored.normaLeaderBoard.ConvertAll(s => s.Points));
		Assert.Equal(1, stored.darkModeLeaderBoard[0].Points);
	}
}
