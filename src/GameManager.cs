/*
 * Runs one play session as a singleton that survives scene loads. Awake keeps the first instance,
 * StartGame builds a level through BoardManager, and FixedUpdate then steps the board in fixed
 * ticks while gameRunning is true. Falling gems, goblets and dirt report back through the
 * Collected methods, which add points, refresh the UI texts and open or close the exit. NextMap
 * and Restart reload the scene, after which OnLevelWasLoaded re-finds scene objects and, for
 * NextMap only, starts the next level. GameOver stops the ticks and records the score, and Revive
 * brings the player back by spending goblets or after a rewarded advertisement.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
	GoogleAnalyticsV3 googleAnalytics;
	public BoardManager boardManager;
	public SettingsManager settingsManager;
	public GameObject msgDisplayPrefab;
	public AudioClip gemCollectedClip;
	public GameObject gemCollectedPrefab;
	public AudioClip gobletCollectedClip;

	/// <summary>
	/// Seconds between board steps; FixedUpdate calls BoardManager.Act once each time this much
	/// time has built up.
	/// </summary>
	float tickTime = 0.1f;
	/// <summary>
	/// Board steps since the last reset; StartGame(true) sets it back to 0.
	/// </summary>
	public int tick;
	int reviveCount;
	
	Text pointsText;
	Text requiredGemsText;
	Text bombCountText;
	Text gobletCountText;
	Animator requiredGemsTextAnimator;
	float tickTimeElapsed = 0f; //how long since last tick	
	
	public Camera mainCamera;
	Vector3 mainCameraOriginalPosition;
	/// <summary>
	/// Seconds of shaking left; Update counts it down and offsets the camera while it is positive.
	/// </summary>
	float shake;
	float shakeAmount = 0.15f;
	float decreaseFactor = 1.0f;

	public static GameManager instance = null;
	[HideInInspector]
	public bool gameRunning = false;
	int points;
	LeaderBoard leaderBoard;

	[HideInInspector]
	public int gemMaxCount;
	[HideInInspector]
	public int gemsCollectedCount;
	[HideInInspector]
	public int gemsCollectedGlobal;
	[HideInInspector]
	public int dirtCollectedGlobal;
	[HideInInspector]
	public int levelNumber;

	public int ReviveCount {
		get {
			return reviveCount;
		}
	}

	public int BombsCount{
		get;
		private set;
	}

	string currentMode;
	bool createNewLevel;
	MenuHandler menu;

	/// <summary>
	/// Called from Awake and again after each scene load, because the UI texts, camera and menu
	/// belong to the scene while this object survives; the analytics component is only searched for
	/// while the field is null.
	/// </summary>
	void GetDependencies()
	{
		if (googleAnalytics == null) {
			googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
		}

		Debug.Log("Current version " + CurrentBundleVersion.version);
		if (googleAnalytics != null) {
			googleAnalytics.bundleVersion = CurrentBundleVersion.version; //version from separate file to include when compiling from a shell script
		}

		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		mainCameraOriginalPosition = mainCamera.transform.localPosition;

		menu = GameObject.Find("Menu").GetComponent<MenuHandler>();
		pointsText = GameObject.Find ("PointsText").GetComponent<Text> ();
		GameObject reqGemsTextObject = GameObject.Find("RequiredGemsText");
		requiredGemsText = reqGemsTextObject.GetComponent<Text> ();
		requiredGemsTextAnimator = reqGemsTextObject.GetComponent<Animator>();
		bombCountText = GameObject.Find ("BombCountText").GetComponent<Text> ();
		gobletCountText = GameObject.Find ("GobletCountText").GetComponent<Text> ();
		
	}

	//GA herlpers
	public void GALogScreen(string screenName){
		googleAnalytics.LogScreen(screenName);
	}
	public void GALogEvent(string eventCategory, string eventAction, string eventLabel, long value){
		googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, value);
	}
	
	//Awake is always called before any Start functions
	void Awake ()
	{
		//Check if instance already exists
		if (instance == null)
			
			//if not, set instance to this
			instance = this;
		
		//If instance already exists:
		else {
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
			Destroy (gameObject);    
			return;
		}

		// Only the surviving instance gets here, since a duplicate returned above without touching
		// any state.
		GetDependencies ();

		//Sets this to not be destroyed when reloading scene
		DontDestroyOnLoad (gameObject);

		GALogScreen ("Game start");

		boardManager = GetComponent<BoardManager> ();
		settingsManager = GetComponent<SettingsManager> ();	

		leaderBoard = LeaderBoard.Deserialize ();
		// Counts each creation of the singleton, not each scene reload.
		settingsManager.GameStartupCount += 1;
	}

	/// <summary>
	/// createNewLevel is not set, so OnLevelWasLoaded only re-fetches references and no level is
	/// started.
	/// </summary>
	public void Restart()
	{
		//Loads current level again
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Each call spawns its own message object, so overlapping messages don't replace each other.
	/// </summary>
	public void ShowMessage(string msg, float destroyTime = 3)
	{
		var go =  Instantiate (msgDisplayPrefab);
		var text = go.GetComponentInChildren<Text> ();
		text.text = msg;

		Destroy (go, destroyTime);
	}

	/// <summary>
	/// A gem is worth 10 points (12 in darkness mode) and counts toward both the level and session
	/// totals before the exit is checked again.
	/// </summary>
	public void GemCollected(GameObject gem)
	{
		AddPoints (10);
		gemsCollectedCount++;
		gemsCollectedGlobal += 1;
		SoundManager.instance.PlaySingle(gemCollectedClip);

		if(gemCollectedPrefab) {
			var go = Instantiate(gemCollectedPrefab, gem.transform.position, Quaternion.identity) as GameObject;
			Destroy(go, 0.5f);
		}
		
		CheckOpenDoor ();
	}

	/// <summary>
	/// A goblet is worth 30 points (36 in darkness mode) and shows a red-tinted copy of the gem
	/// effect; its count is kept in SettingsManager, which Revive also spends from.
	/// </summary>
	public void GobletCollected(GameObject gem)
	{
		AddPoints (30);

		if(gobletCollectedClip != null) {
			SoundManager.instance.PlaySingle(gobletCollectedClip);
		}

		if(gemCollectedPrefab) {
			var go = Instantiate(gemCollectedPrefab, gem.transform.position, Quaternion.identity) as GameObject;
			go.GetComponent<SpriteRenderer>().color = new Color(188/255f, 52/255f, 52/255f, 1);
			Destroy(go, 0.5f);
		}

		settingsManager.GobletCount += 1;

		DisplayGoblets ();
	}

	public void DirtCollected(GameObject dirt)
	{
		AddPoints (1);
		dirtCollectedGlobal += 1;
	}

	public void BombsCountChange(int change)
	{
		BombsCount += change;
		DisplayBombs ();
	}

	/// <summary>
	/// Opens the exit once at least 80% of the gems are in and closes it otherwise, then shows
	/// collected/required. Example: gemMaxCount 12 needs Ceiling(9.6) = 10, so three gems read
	/// "03/10"; 10/12 ≈ 0.83 opens the door and 9/12 = 0.75 keeps it shut.
	/// </summary>
	void CheckOpenDoor()
	{
		float minGemsPercentageToOpenDoor = 0.8f;

		var door = GameObject.FindWithTag ("Exit");
		if (door != null) {
			var doorInfo = door.GetComponent<Door>();
			if(((float)gemsCollectedCount / (float)gemMaxCount) >= minGemsPercentageToOpenDoor) {
				doorInfo.OpenDoor();
			} else {
				doorInfo.CloseDoor();		
			}
		}
		requiredGemsText.text = gemsCollectedCount.ToString ("D2") + "/" + System.Math.Ceiling(gemMaxCount * minGemsPercentageToOpenDoor).ToString();
		requiredGemsTextAnimator.SetTrigger ("bump");

		// Gems are only counted upward within a level, so this equality is reached on the gem that
		// completes the set.
		if (gemsCollectedCount == gemMaxCount) {
			ShowMessage("100% gems bonus", 3f);
			AddPoints(100);
		}
	}

	/// <summary>
	/// The reload is marked as a level advance, so OnLevelWasLoaded starts the next level in the
	/// current mode and keeps points, bombs and revives.
	/// </summary>
	public void NextMap()
	{
		createNewLevel = true;
		gameRunning = false;
		Application.LoadLevel (Application.loadedLevel);
	}

	/// <summary>
	/// In darkness mode each award is raised by 20% and rounded: 10 becomes 12 and 30 becomes 36,
	/// but dirt's 1 rounds back to 1.
	/// </summary>
	void AddPoints(int change)
	{
		if (currentMode == "darkness") {
			//bonus 20% points for higher score and challenge
			change = (int)Math.Round((change + change * 0.20f));
		}
		points += change;
		DisplayPoints ();
	}

	void DisplayPoints()
	{
		pointsText.text = "Points: " + points;
	}

	void DisplayBombs()
	{
		bombCountText.text = BombsCount.ToString ();
	}

	void DisplayGoblets()
	{
		gobletCountText.text = settingsManager.GobletCount.ToString ();
	}

	/// <summary>
	/// Keeps only the tagged object whose component is the one held here and destroys every other
	/// one, so reloads don't stack analytics objects.
	/// </summary>
	void OnLevelWasLoaded(int index)
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag ("GoogleAnalytics");
		bool kept = false;

		for (int i=0;i<objects.Length;i++) {
			if(kept || objects[i].GetComponent<GoogleAnalyticsV3>() != googleAnalytics) {
				Destroy(objects[i]);
			} else {
				kept = true;
			}
		}

		// References into the previous scene are stale after the reload, so they are fetched again
		// before a level can use them.
		GetDependencies ();

		//On new level - gen a new map and stop here
		if (createNewLevel) {
			// Cleared first, so that a later Restart reload isn't taken for a level advance.
			createNewLevel = false;

			menu.HideMenu();
			StartGame(false, currentMode);
			return;
		}
	}

	//Initializes the game for each level.
	public void StartGame(bool reset, string mode)
	{
		currentMode = mode;
		string message = string.Empty;

		boardManager = GetComponent<BoardManager> ();
		settingsManager = GetComponent<SettingsManager> ();	

		if(!reset){
			levelNumber += 1;
		} else {
			levelNumber = 0;
		}
		GALogScreen("Level " + levelNumber);
		if (levelNumber == 0) {			
			GALogEvent("GameState", "GameStart", string.Empty, 0);
		}

		if (reset) {
			tickTimeElapsed = 0;
			tick = 0;
			points = 0;
			reviveCount = 0;
			BombsCount = 1;
			gemsCollectedGlobal = 0;
			dirtCollectedGlobal = 0;
		}

		InitGame (mode);
		DisplayPoints ();
		DisplayBombs ();
		DisplayGoblets ();

		// This is zeroed after InitGame builds the board, so CheckOpenDoor shows 00 of the
		// required count and sets the door for the fresh level.
		gemsCollectedCount = 0;
		CheckOpenDoor();

		message += "Level " + (levelNumber + 1);
		if (boardManager.levelIsDark) {
			message += Environment.NewLine + Environment.NewLine + "Unnatural darkness";
		}
		if (message.Length > 0) {
			ShowMessage(message);
		}
	}

	/// <summary>
	/// Darkness is chosen before SetupScene builds the board. Darkness mode is always dark and
	/// levelNumber 2 (shown as Level 3) is always dark. Levels 0 and 1 never are, and later ones
	/// are dark when Random.Range(0, 100) exceeds 70, which is 29 of its 100 values.
	/// </summary>
	void InitGame(string mode)
	{
		if (mode == "darkness") {
			boardManager.levelIsDark = true;
		}
		else if (levelNumber == 2) {
			boardManager.levelIsDark = true;
		} else {
			boardManager.levelIsDark = (levelNumber < 2 ? false : UnityEngine.Random.Range (0, 100) > 70);
		}

		Camera mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		if (boardManager.levelIsDark) {
			mainCamera.backgroundColor = Color.black;
		} else {
			mainCamera.backgroundColor = new Color32(41, 32, 32, 255);
		}

		//Creates game objects
		boardManager.SetupScene ();
	}

	/// <summary>
	/// The revive cost is read when the screen opens, so it reflects reviveCount at that moment.
	/// </summary>
	IEnumerator DelayGameOverScreen(float duration, string reason){
		yield return new WaitForSeconds(duration);

		menu.ShowGameOverScreen (levelNumber, points, gemsCollectedGlobal, dirtCollectedGlobal, reason, GetReviveCost ());
	}

	/// <summary>
	/// Board ticks stop at once, and the score goes into the "normal" leaderboard list, which saves
	/// itself.
	/// </summary>
	public void GameOver(string reason)
	{
		gameRunning = false;

		GALogScreen("ReviveScreen");

		leaderBoard.AddScore (points, "normal");

		ShowMessage (reason, 1.5f);

		StartCoroutine(DelayGameOverScreen(1.5f, reason));
	}

	/// <summary>
	/// With goblets this charges GetReviveCost, revives at once and returns that amount. Otherwise
	/// it returns 0 and shows a rewarded advertisement only if one is supported and ready; the
	/// revive then depends on HandleShowResult, and with no ad ready nothing happens.
	/// </summary>
	public int Revive(bool useGoblets)
	{
		int coinsSpent = 0;
		if (useGoblets) {
			coinsSpent = GetReviveCost ();

			settingsManager.GobletCount -= coinsSpent;
			DisplayGoblets();

			RevivePlayer();
		} else {
			if (Advertisement.isSupported && Advertisement.IsReady ("rewardedVideo")) {
				SoundManager.instance.StopMusic(); //Stop the music and play it on callback to prevent conflicts with the ads
				ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideo", options);
				GALogEvent("Advertisement", "AdvertisementShown", string.Empty, 0);
			}
		}
		return coinsSpent;
	}

	/// <summary>
	/// Music resumes for every outcome. A finished or a failed video revives the player, while a
	/// skipped one leaves the game-over state in place.
	/// </summary>
	void HandleShowResult (ShowResult result)
	{		
		SoundManager.instance.PlayMusic();
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("Video completed. User rewarded.");
			GALogEvent("Advertisement", "AdComplete", string.Empty, 1);
			RevivePlayer();
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped.");
			GALogEvent("Advertisement", "AdSkipped", string.Empty, 0);
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			GALogEvent("Advertisement", "AdFailed", string.Empty, 0);
			RevivePlayer();			
			break;
		}
	}

	/// <summary>
	/// Restarts ticking and counts the revive, which doubles the next goblet cost.
	/// </summary>
	void RevivePlayer()
	{
		gameRunning = true;		
		reviveCount ++;

		boardManager.SpawnPlayer ();

		ShowMessage ("You rise up to try again");
		menu.HideMenu ();
	}

	/// <summary>
	/// The cost doubles per revive: 40, then 80, 160 and 320 as reviveCount grows, back to 40 only
	/// when a new run resets reviveCount.
	/// </summary>
	int GetReviveCost()
	{
		int ReviveBaseCost = 40;

		return ReviveBaseCost * (int)Math.Pow(2, this.reviveCount);
	}

	/// <summary>
	/// Replaces any shake still running rather than adding to it.
	/// </summary>
	public void ShakeCamera(float time)
	{
		shake = time;
	}

	/// <summary>
	/// Escape restarts the scene while a level is running and quits the application otherwise.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown ("escape")) {
			if (gameRunning) {
				gameRunning = false;
				GameManager.instance.Restart();
			} else {
				Application.Quit();
			}			
		}

		// While shake lasts, each frame moves the camera to a random point within 0.15 units of
		// its stored position; once it runs out the camera snaps back.
		if (shake > 0)
		{
			Vector3 randomPoint = UnityEngine.Random.insideUnitSphere * shakeAmount;
			
			mainCamera.transform.localPosition = mainCameraOriginalPosition + randomPoint;
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0f;
			mainCamera.transform.localPosition = mainCameraOriginalPosition;
		}
	}

	/// <summary>
	/// Elapsed time is reset to 0 rather than reduced by tickTime, so any overshoot is dropped and
	/// board steps fall on whole physics steps.
	/// </summary>
	void FixedUpdate() {
		if (gameRunning) {			
			tickTimeElapsed += Time.deltaTime;
			if (tickTimeElapsed >= tickTime) {
				tick ++;
				tickTimeElapsed = 0;
				if (boardManager != null) {
					boardManager.Act ();
				}
			}
		}
	}
}
