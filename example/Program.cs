// The engine's part of the game, on the stand-ins in stubs/: the prefabs and the scene that the
// editor would hold, built in code, and a console that feeds input, runs frames and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	static GameObject gameManager, soundManager;
	static readonly Dictionary<string, char> tileCharacters = new Dictionary<string, char> { { "player", 'P' }, { "boulder", 'O' }, { "gem", '*' }, { "goblet", 'U' }, { "crate", 'C' }, { "dirt", '.' }, { "explosion", '#' } };

	public static void Main()
	{
		Start();
		Console.WriteLine(Screen());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Command(line);
			if (!Engine.quit)
				Console.WriteLine(Screen());
		}
	}

	/// <summary>
	/// Begins anew with the scene built and its first frame run.
	/// </summary>
	public static void Start()
	{
		Engine.Begin(MakePrefabs, BuildScene);
		Engine.Frame();
	}

	/// <summary>
	/// Feeds one console command to the next frame, then runs 0.4 s of game time.
	/// </summary>
	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case null:
				break;
			case "left":
			case "right":
				Input.buttonDown = "Horizontal";
				Input.axis = words[0] == "left" ? -1 : 1;
				break;
			case "up":
			case "down":
				Input.buttonDown = "Vertical";
				Input.axis = words[0] == "down" ? -1 : 1;
				break;
			case "space":
				Input.buttonDown = "Jump";
				break;
			case "escape":
				Input.keyDown = "escape";
				break;
			case "touch2":
				Input.touches = new[] { Finger(TouchPhase.Began, 0, 0), Finger(TouchPhase.Began, 100, 0) };
				break;
			case "swipe":
				Vector2 to = new Dictionary<string, Vector2> { { "left", new Vector2(-100, 0) }, { "right", new Vector2(100, 0) }, { "up", new Vector2(0, 100) }, { "down", new Vector2(0, -100) } }[words[1]];
				Input.touches = new[] { Finger(TouchPhase.Began, 0, 0) };
				Engine.Frame();
				Input.touches = new[] { Finger(TouchPhase.Ended, to.x, to.y) };
				break;
			case "dpad":
				Input.pointerDown = GameObject.Find("dPad" + char.ToUpper(words[1][0]) + words[1].Substring(1))?.GetComponent<PointerListener>();
				break;
			case "wait":
				Engine.Run(float.Parse(words[1]));
				return;
			default:
				Button button = GameObject.Find(words[0])?.GetComponent<Button>();
				if (button != null && button.interactable)
					button.onClick.Invoke();
				else
					Console.WriteLine("No button " + words[0] + " to press");
				break;
		}
		Engine.Run(0.4f);
	}

	public static Touch Finger(TouchPhase phase, float x, float y)
	{
		return new Touch { phase = phase, position = new Vector2(x, y) };
	}

	/// <summary>
	/// The shown texts and buttons, the music, the d-pad and the board, rows top first.
	/// </summary>
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy))
		{
			Text text = go.GetComponent<Text>();
			Button button = go.GetComponent<Button>();
			if (button != null)
				screen.AppendLine("[" + go.name + "] " + go.GetComponentInChildren<Text>().text.Replace("\n", " ") + (button.interactable ? "" : " (can't press)"));
			else if (text != null && text.enabled && text.text != "" && go.transform.parent?.GetComponent<Button>() == null)
				screen.AppendLine(text.text);
		}
		screen.AppendLine("Music: " + (SoundManager.instance != null && SoundManager.instance.musicSource.isPlaying ? "on" : "off"));
		GameObject dPad = GameObject.Find("dPadHolder");
		if (dPad != null)
			screen.AppendLine("D-pad: " + (dPad.GetComponent<Image>().rectTransform.anchorMin.x < 0.5f ? "left" : "right"));
		BoardManager board = GameManager.instance != null ? GameManager.instance.boardManager : null;
		for (int y = board != null && board.map != null && board.map.Cast<GameObject>().Any(tile => tile != null) ? board.rows - 1 : -1; y >= 0; y--)
		{
			screen.Append('|');
			for (int x = 0; x < board.columns; x++)
				screen.Append(Cell(board.map[x, y], x, y));
			screen.AppendLine("|");
		}
		return screen.ToString();
	}

	static char Cell(GameObject tile, int x, int y)
	{
		if (tile == null)
			return Engine.Objects.Any(go => go.GetComponent<Bomb>() != null && go.transform.position.x == x && go.transform.position.y == y) ? 'b' : ' ';
		Color color = tile.GetComponent<SpriteRenderer>() != null ? tile.GetComponent<SpriteRenderer>().color : new Color(1, 1, 1);
		if (color.r == 0 && color.g == 0 && color.b == 0)
			return ' ';
		if (tile.GetComponent<Door>() != null)
			return tile.GetComponent<Door>().IsOpen() ? 'E' : 'D';
		return tileCharacters[tile.name.Replace("(Clone)", "")];
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.SetParent(parent != null ? parent.transform : null);
		return go;
	}

	static Text Label(GameObject parent, string name, string text = "")
	{
		Text label = Child(parent, name, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	static Button AddButton(GameObject parent, string name, string label)
	{
		GameObject go = Child(parent, name, typeof(Button));
		Label(go, "Text", label);
		return go.GetComponent<Button>();
	}

	static GameObject Panel(GameObject menu, string name)
	{
		GameObject panel = Child(menu, name);
		panel.SetActive(false);
		return panel;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip(name);
	}

	static T Tile<T>(string name, params string[] properties) where T : Component
	{
		GameObject go = new GameObject(name, typeof(SpriteRenderer), typeof(T));
		if (properties != null)
			go.AddComponent<TileProperties>().properties = properties.ToList();
		return go.GetComponent<T>();
	}

	static void MakePrefabs()
	{
		BoulderAct boulder = Tile<BoulderAct>("boulder");
		boulder.fallClip = Clip("boulderFall");
		boulder.isShakingCamera = true;
		GobletAct goblet = Tile<GobletAct>("goblet", "goblet", "diggable");
		goblet.gameObject.AddComponent<Animator>();
		Door door = Tile<Door>("door", "door", "stable");
		door.gameObject.tag = "Exit";
		door.gameObject.AddComponent<Animator>();
		door.doorOpeningEffect = new GameObject("doorOpeningEffect", typeof(AutoDestroyable));
		Bomb bomb = new GameObject("bomb", typeof(SpriteRenderer), typeof(Bomb)).GetComponent<Bomb>();
		bomb.explosionTile = Tile<Explosion>("explosion", null).gameObject;
		bomb.explosionClip = Clip("explosion");
		Player player = Tile<Player>("player", null);
		player.gameObject.tag = "Player";
		player.bombPrefab = bomb.gameObject;
		player.dirtFallingParticleSystem = new GameObject("dirtFalling");
		player.footstepClip = Clip("footstep");
		player.digDirtClip = Clip("digDirt");
		player.cratePickipClip = Clip("cratePickup");

		gameManager = new GameObject("GameManager", typeof(GameManager), typeof(BoardManager), typeof(SettingsManager));
		BoardManager board = gameManager.GetComponent<BoardManager>();
		board.boulderTile = boulder.gameObject;
		board.gemTile = Tile<GemAct>("gem", "gem", "diggable").gameObject;
		board.gobletTile = goblet.gameObject;
		board.crateTile = Tile<Crate>("crate", "crate", "diggable", "stable").gameObject;
		board.dirtTile = Tile<Dirt>("dirt", "dirt", "diggable", "stable").gameObject;
		board.door = door.gameObject;
		board.player = player.gameObject;
		GameManager manager = gameManager.GetComponent<GameManager>();
		manager.msgDisplayPrefab = new GameObject("message");
		Label(manager.msgDisplayPrefab, "Text");
		manager.gemCollectedPrefab = new GameObject("gemCollected", typeof(SpriteRenderer));
		manager.gemCollectedClip = Clip("gemCollected");
		manager.gobletCollectedClip = Clip("gobletCollected");

		soundManager = new GameObject("SoundManager");
		SoundManager sound = soundManager.AddComponent<SoundManager>();
		sound.efxSource = soundManager.AddComponent<AudioSource>();
		sound.musicSource = soundManager.AddComponent<AudioSource>();
		sound.musicClip = Clip("music");
	}

	static void BuildScene()
	{
		Child(null, "Main Camera", typeof(Camera)).tag = "MainCamera";
		Child(null, "GAv3", typeof(GoogleAnalyticsV3)).tag = "GoogleAnalytics";
		Loader loader = Child(null, "Loader", typeof(Loader)).GetComponent<Loader>();
		loader.gameManager = gameManager;
		loader.soundManager = soundManager;

		GameObject go = Child(null, "Menu", typeof(MenuHandler));
		MenuHandler menu = go.GetComponent<MenuHandler>();
		menu.TitleScreen = Child(go, "TitleScreen");
		menu.versionText = Label(menu.TitleScreen, "versionText");
		menu.highScoreText = Label(menu.TitleScreen, "highScoreText");
		menu.normalModeButton = AddButton(menu.TitleScreen, "normalModeButton", "Normal mode");
		menu.darknessModeButton = AddButton(menu.TitleScreen, "darknessModeButton", "Darkness mode");
		menu.soundButton = AddButton(menu.TitleScreen, "soundButton", "Sound");
		menu.settingsScreenButton = AddButton(menu.TitleScreen, "settingsScreenButton", "Settings");
		menu.controlsButton = AddButton(menu.TitleScreen, "controlsButton", "Controls");
		menu.creditsButton = AddButton(menu.TitleScreen, "creditsButton", "Credits");
		menu.twitterButton = AddButton(menu.TitleScreen, "twitterButton", "Twitter");
		menu.facebookButton = AddButton(menu.TitleScreen, "facebookButton", "Facebook");

		menu.GameOverScreen = Panel(go, "GameOverScreen");
		foreach (string name in new[] { "GameOverLevelText", "GameOverScoreText", "GameOverGemsText", "GameOverDirtText", "GameOverDeathMessageText" })
			Label(menu.GameOverScreen, name);
		menu.gameOverScreenHighScoreText = Label(menu.GameOverScreen, "gameOverScreenHighScoreText", "New high score!");
		menu.reviveWithGobletsButton = AddButton(menu.GameOverScreen, "reviveWithGobletsButton", "Pay");
		menu.reviveWithAdButton = AddButton(menu.GameOverScreen, "reviveWithAdButton", "Watch an ad to revive");
		menu.backToMainMenuButton = AddButton(menu.GameOverScreen, "backToMainMenuButton", "Back to menu");

		menu.TutorialScreen = Panel(go, "TutorialScreen");
		Label(menu.TutorialScreen, "tutorialText", "Dig through the dirt, collect gems and reach the exit");
		menu.tutorialStartGameButton = AddButton(menu.TutorialScreen, "tutorialStartGameButton", "Start");
		menu.ControlsScreen = Panel(go, "ControlsScreen");
		menu.controlScreenControlSchemeDescription = Label(menu.ControlsScreen, "controlScreenControlSchemeDescription");
		menu.closeControlsScreenButton = AddButton(menu.ControlsScreen, "closeControlsScreenButton", "Close");
		menu.SettingsScreen = Panel(go, "SettingsScreen");
		menu.controlSchemaToggleButton = AddButton(menu.SettingsScreen, "controlSchemaToggleButton", "Controls");
		menu.resetUserPreferencesButton = AddButton(menu.SettingsScreen, "resetUserPreferencesButton", "Reset preferences");
		menu.settingsScreenCloseButton = AddButton(menu.SettingsScreen, "settingsScreenCloseButton", "Close");
		menu.CreditsScreen = Panel(go, "CreditsScreen");
		AddButton(menu.CreditsScreen, "musicCreditsButton", "Music credits").onClick.AddListener(menu.SoundTextClicked);
		menu.closeCreditsButton = AddButton(menu.CreditsScreen, "closeCreditsButton", "Close");
		menu.MusicsCreditsScreen = Panel(go, "MusicsCreditsScreen");
		menu.musicCreditsCloseButton = AddButton(menu.MusicsCreditsScreen, "musicCreditsCloseButton", "Close");
		menu.RateGamePopup = Panel(go, "RateGamePopup");
		Label(menu.RateGamePopup, "rateText", "Do you like the game? Rate it");
		menu.rateGameOKButton = AddButton(menu.RateGamePopup, "rateGameOKButton", "OK");
		menu.rateGameNoButton = AddButton(menu.RateGamePopup, "rateGameNoButton", "No");
		menu.LeaderboardScreen = Panel(go, "LeaderboardScreen");

		foreach (string name in new[] { "PointsText", "RequiredGemsText", "BombCountText", "GobletCountText" })
			Label(null, name);
		GameObject.Find("RequiredGemsText").AddComponent<Animator>();

		GameObject holder = Child(Child(null, "dPad"), "dPadHolder", typeof(RectTransform), typeof(Image));
		holder.SetActive(false);
		foreach (string name in new[] { "dPadUp", "dPadDown", "dPadLeft", "dPadRight", "dPadJump" })
			Child(holder, name, typeof(RectTransform), typeof(PointerListener));
	}
}
