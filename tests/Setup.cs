using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that example/ builds, with its own preferences file, a fixed seed and
/// the console's output kept.
/// </summary>
public abstract class Play : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter log = new StringWriter();

	protected Play()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("RANDOM_SEED", "1");
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}

	protected static GameManager Manager
	{
		get { return GameManager.instance; }
	}

	protected static BoardManager Board
	{
		get { return GameManager.instance.boardManager; }
	}

	protected static string Screen
	{
		get { return Game.Screen(); }
	}

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Game.Command(command);
	}

	/// <summary>
	/// Starts the game and a level from the title, past the tutorial, and waits for the player.
	/// </summary>
	protected static void Level(string modeButton = "normalModeButton")
	{
		PlayerPrefs.SetString("TutorialShown", "True");
		Game.Start();
		Do(modeButton, "wait 3");
	}

	/// <summary>
	/// Clears the board but for the player and the exit.
	/// </summary>
	protected static void Empty()
	{
		for (int x = 0; x < Board.columns; x++)
			for (int y = 0; y < Board.rows; y++)
				if (Board.map[x, y] != null && Board.map[x, y].tag == "Untagged")
					Put(null, x, y);
	}

	protected static GameObject Put(GameObject prefab, int x, int y)
	{
		Object.Destroy(Board.map[x, y]);
		return Board.map[x, y] = prefab == null ? null : Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
	}

	protected static void Column(GameObject prefab, int x, params int[] ys)
	{
		foreach (int y in ys)
			Put(prefab, x, y);
	}

	protected static Vector3 PlayerCell
	{
		get { return Board.GetPlayerPosition(); }
	}

	protected static GameObject Bomb
	{
		get { return Board.player.GetComponent<Player>().bombPrefab; }
	}

	/// <summary>
	/// From the start cell, a step down under a boulder, then the game over screen.
	/// </summary>
	protected static void Die()
	{
		Put(null, 0, 18);
		Do("down");
		Put(Board.boulderTile, 0, 19);
		Do("wait 2");
	}

	protected static int Count<T>()
	{
		return Board.map.Cast<GameObject>().Count(tile => tile != null && tile.GetComponent<T>() != null);
	}
}
