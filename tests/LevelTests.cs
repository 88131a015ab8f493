/*
 * Plays normal and darkness levels from board generation through digging, pickups, falling
 * objects, bombs and the exit. Cells are map[x,y] on a 20 by 20 grid. Row 19 is the top, so "down"
 * lowers y. The player starts at (0,19) and the exit sits at (19,19). Most tests clear the board
 * with Empty and place tiles by hand through Put and Column, so each scene is exact.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : Play
{
	[Fact]
	public void NormalGameGoesThroughTheTutorialOnceAndLaysTheBoard()
	{
		Game.Start();
		// The first normal game shows the tutorial. The second one, near the end of this test,
		// goes straight to the level.
		Do("normalModeButton");
		Assert.Contains("[tutorialStartGameButton]", Screen);
		Do("tutorialStartGameButton");
		Assert.Contains("Level 1", Screen);
		Assert.InRange(Count<BoulderAct>(), 35, 69);
		Assert.InRange(Count<GemAct>(), 30, 49);
		Assert.Equal(Manager.gemMaxCount, Count<GemAct>());
		Assert.InRange(Count<GobletAct>(), 3, 7);
		Assert.True(Count<Dirt>() > 0);
		// The whole top row is left free for the player and the exit.
		Assert.True(Enumerable.Range(0, 20).All(x => Board.map[x, 19] == null));
		// The player appears between 1.4 s and 2 s after the level starts.
		Do("wait 1.4");
		Assert.Null(GameObject.FindWithTag("Player"));

		Do("wait 0.6");
		Assert.NotNull(Board.map[0, 19].GetComponent<Player>());
		Assert.NotNull(Board.map[19, 19].GetComponent<Door>());
		// The HUD shows points, then the gems collected over the ceiling of 80% of gemMaxCount; 40
		// gems would give "00/32".
		Assert.Contains("Points: 0\n00/" + Math.Ceiling(Manager.gemMaxCount * 0.8) + "\n1\n0\n", Screen);

		Game.Start();
		Do("normalModeButton");
		Assert.Contains("Level 1", Screen);
	}

	[Fact]
	public void ArrowsMoveOneCellDigDirtAndStopAtBouldersAndTheEdge()
	{
		Level();
		Empty();
		Put(Board.boulderTile, 1, 19);
		Column(Board.dirtTile, 1, 18);
		Column(Board.dirtTile, 0, 18);
		// Right is blocked by the boulder, left and up are off the grid, and the move to x = -1 is
		// logged.
		Do("right", "left", "up");
		Assert.Equal(new Vector3(0, 19), PlayerCell);
		Assert.Contains("Out of level x:-1", log.ToString());
		Do("down");
		Assert.Equal(new Vector3(0, 18), PlayerCell);
		Assert.Contains("Points: 1", Screen);
		Assert.Equal(1, Manager.dirtCollectedGlobal);
		// Digging dirt scores 1 point. Stepping into the empty cell (0,17) scores nothing.
		Do("down");
		Assert.Equal(new Vector3(0, 17), PlayerCell);
		Assert.Contains("Points: 1", Screen);
	}

	[Fact]
	public void GemsGobletsAndCratesAreCollected()
	{
		Level();
		Empty();
		Column(Board.dirtTile, 1, 18);
		Column(Board.dirtTile, 2, 18);
		Column(Board.dirtTile, 3, 18);
		Put(Board.gemTile, 1, 19);
		Put(Board.gobletTile, 2, 19);
		Put(Board.crateTile, 3, 19);
		// A gem scores 10. A goblet scores 30 and adds one stored goblet. A crate is walked into
		// and raises the bomb count to 2 or 3.
		Do("right");
		Assert.Contains("Points: 10", Screen);
		Do("right");
		Assert.Contains("Points: 40", Screen);
		Assert.Equal(1, PlayerPrefs.GetInt("GobletCount"));
		Do("right");
		Assert.Equal(new Vector3(3, 19), PlayerCell);
		Assert.InRange(Manager.BombsCount, 2, 3);
	}

	[Fact]
	public void BouldersAndGemsFallAndRoll()
	{
		Level();
		Empty();
		// The lone boulder falls to row 0. The gem resting on a boulder rolls off to (7,0). The
		// boulder on dirt stays put.
		Put(Board.boulderTile, 5, 10);
		Put(Board.boulderTile, 8, 0);
		Put(Board.gemTile, 8, 1);
		Put(Board.dirtTile, 12, 0);
		Put(Board.boulderTile, 12, 1);
		Do("wait 2");
		Assert.NotNull(Board.map[5, 0]);
		Assert.NotNull(Board.map[7, 0].GetComponent<GemAct>());
		Assert.NotNull(Board.map[12, 1].GetComponent<BoulderAct>());

		// Once the player is at (0,18), a falling gem is collected for 10 points and a falling
		// boulder kills.
		Do("down");
		Put(Board.gemTile, 0, 19);
		Do("wait 0.2");
		Assert.Contains("Points: 10", Screen);
		Assert.True(Manager.gameRunning);
		Put(Board.boulderTile, 0, 19);
		Do("wait 0.2");
		Assert.Contains("Crushed by a boulder", Screen);
		Assert.Null(GameObject.FindWithTag("Player"));
	}

	[Fact]
	public void BombsClearTheCellsAroundButTheExit()
	{
		Level();
		Empty();
		Put(Board.dirtTile, 1, 19);
		Put(Board.dirtTile, 1, 18);
		Put(Board.dirtTile, 18, 18);
		Do("space", "down");
		Assert.Equal(0, Manager.BombsCount);
		Assert.Contains("\n|b.", Screen);
		Do("down");
		// A second bomb is placed beside the exit to show that the blast leaves the door standing.
		Object.Instantiate(Bomb, new Vector3(18, 18), Quaternion.identity);
		Do("wait 1.6");
		// Both blasts clear the dirt around them, and the player at (0,17) is out of their reach.
		Assert.Null(Board.map[1, 19]);
		Assert.Null(Board.map[1, 18]);
		Assert.Null(Board.map[18, 18]);
		Assert.NotNull(Board.map[19, 19].GetComponent<Door>());
		Assert.True(Manager.gameRunning);
		// With no bombs left, space places nothing.
		Do("space");
		Assert.Null(GameObject.Find("bomb(Clone)"));

		Level();
		// A bomb placed on the player's own cell kills it.
		Do("space", "wait 1");
		Assert.Contains("Explosions are BAD!", Screen);
	}

	[Fact]
	public void TheExitOpensAt80PercentOfTheGemsAndLeadsToTheNextLevel()
	{
		Level();
		Empty();
		// The exit is moved next to the start. With gemMaxCount 5 it opens at ceil(4) = 4 gems.
		Put(null, 19, 19);
		Put(Board.door, 1, 19);
		Manager.gemMaxCount = 5;
		Column(Board.gemTile, 0, 18, 17, 16, 15, 14);
		Column(Board.dirtTile, 0, 13);
		Column(Board.dirtTile, 1, 18, 17, 16, 15, 14);
		// Right is refused by the closed door, and three gems leave it shut.
		Do("right", "down", "down", "down");
		Assert.Equal(new Vector3(0, 19 - 3), PlayerCell);
		Assert.False(Board.map[1, 19].GetComponent<Door>().IsOpen());
		Do("down");
		Assert.True(Board.map[1, 19].GetComponent<Door>().IsOpen());
		Assert.Contains("Passage has opened", Screen);
		// The fifth gem gives the full bonus: 5 gems at 10 make 50, so the bonus adds 100 to reach
		// 150.
		Do("down");
		Assert.Contains("100% gems bonus", Screen);
		Assert.Contains("Points: 150", Screen);
		// Five steps up lead back to the start cell, and right enters the open door. Points carry
		// over, and levelNumber reads 1 on the second level.
		Do("up", "up", "up", "up", "up", "right");
		Assert.Contains("Level 2", Screen);
		Assert.Contains("Points: 150", Screen);
		Assert.Equal(1, Manager.levelNumber);
	}

	[Fact]
	public void DarknessLightsOnlyTheCellsNearThePlayer()
	{
		Game.Start();
		Do("darknessModeButton");
		Assert.Contains("Level 1\n\nUnnatural darkness", Screen);
		Do("wait 3");
		Assert.Equal(Color.black, GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor);
		Column(Board.dirtTile, 0, 18, 17, 16);
		Put(Board.gemTile, 0, 15);
		Do("down", "down", "down");
		Assert.Equal(new Vector3(0, 16), PlayerCell);
		// Only tiles within Manhattan distance 3 of the player at (0,16) keep a non-zero red
		// channel; all others are darkened.
		for (int x = 0; x < 20; x++)
			for (int y = 0; y < 20; y++)
				if (Board.GetActor(x, y) != null && !(Board.GetActor(x, y) is Player))
					Assert.Equal(Math.Abs(x) + Math.Abs(y - 16) <= 3, Board.GetActor(x, y).GetComponent<SpriteRenderer>().color.r > 0);
		Assert.Contains("Points: 3", Screen);
		// Here the gem adds 12 points, against 10 in a normal level.
		Do("down");
		Assert.Contains("Points: 15", Screen);
	}
}
