/*
 * Builds and runs the grid level. SetupScene resets gravity, fills the list of free cells and
 * scatters boulders, gems, goblets, crates and dirt at random free cells, each animated down from
 * above. Two seconds later it spawns the player and the exit. Act runs one board pass, calling Act
 * on each Actor in map in an order set by gravity, and then relights the area around the player.
 * map is the shared grid that Actor, FallingObject and Bomb read and write; a null cell is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class BoardManager : MonoBehaviour
{
	public class Count
	{
		public int maximum;
		public int minimum;
		
		public Count(int min, int max)
		{
			minimum = min;
			maximum = max;
		}
	}
	
	[HideInInspector]
	public bool levelIsDark = false;
	
	
    public GameObject[] backgroundTiles;
	public GameObject boulderTile;
	public GameObject dirtTile;
	public GameObject gemTile;
	public GameObject door;
	public GameObject player;
	public GameObject crateTile;	
	public GameObject gobletTile;
	
	private Transform boardHolder;
	
	private int gemMaxCount;
	/// <summary>
	/// Indexed [x, y] by truncated world position; null means empty.
	/// </summary>
	public GameObject[,] map;
	
	
	/// <summary>
	/// Gravity is a unit step (GravityX, GravityY); InitializeBoard sets (0, -1), and the layout,
	/// spawn and scan-order branches key off which component is nonzero.
	/// </summary>
	[HideInInspector]
	public int GravityX = 0;
	
	[HideInInspector]
	public int GravityY;
	
	[HideInInspector]
	public int columns = 20;
	
	[HideInInspector]
	public int rows = 20;
	
	public Count boulderCount = new Count(35, 70);							
	public Count dirtCount = new Count(200, 300);							
	public Count gemCount = new Count(30, 50);	
	public Count gobletCount = new Count(3, 8);	
	
	
	/// <summary>
	/// RandomPosition removes each cell it hands out, so no two laid tiles share a cell.
	/// </summary>
	private List<Vector3>gridPositions = new List<Vector3>();
	private List<Actor> currentBrightSpots = new List<Actor>();
	private List<Actor> currentDarkerSpots = new List<Actor>();
	private List<Actor> currentDarkestSpots = new List<Actor>();
	
	
	/// <summary>
	/// Lists every cell except the edge row or column that gravity points away from. With gravity
	/// down that is the top row, which stays free for the player at (0, rows-1) and the exit at
	/// (columns-1, rows-1). If both gravity values are zero, no cells are added and nothing is laid
	/// out.
	/// </summary>
	void InitialiseLists ()
    {
        gridPositions.Clear();
		map = new GameObject[columns, rows];
		
		if( GravityY == -1){
	        for(int x = 0; x < columns; x++)
	        {
	            for(int y = 0; y < rows-1; y++)
	            {
	                gridPositions.Add (new Vector3(x, y, 0f));
	            }
	        }
		}else if( GravityY == 1){
			for(int x = 0; x < columns; x++)
	        {
	            for(int y = 1; y < rows; y++)
	            {
	                gridPositions.Add (new Vector3(x, y, 0f));
	            }
	        }
		}else if( GravityX == -1){
	        for(int x = 0; x < columns-1; x++)
	        {
	            for(int y = 0; y < rows; y++)
	            {
	                gridPositions.Add (new Vector3(x, y, 0f));
	            }
	        }
		}else if( GravityX == 1){
			for(int x = 1; x < columns; x++)
	        {
	            for(int y = 0; y < rows; y++)
	            {
	                gridPositions.Add (new Vector3(x, y, 0f));
	            }
	        }
		}
    }
	
	public Vector3 GetPlayerPosition(){
		
		for(int x = 0; x < columns; x++)
        {
            for(int y = 0; y < rows; y++)
            {
				if( map[x,y] != null){
					if( map[x,y].tag == "Player"){
	                	return new Vector3(x,y);
					}
				}
            }
        }
		
		Debug.Log("PLAYER NOT FOUND");
		
		return Vector3.zero;
	}
	
	void InitializeBoard(){
		GravityX = 0;
		GravityY = -1;

		boardHolder = new GameObject("Board").transform;
	}
	
	/// <summary>
	/// Callers must check that gridPositions is not empty: Random.Range(0, 0) returns 0, and
	/// indexing an empty list throws.
	/// </summary>
	Vector3 RandomPosition (){
		int randomIndex = Random.Range (0, gridPositions.Count);
		Vector3 randomPosition = gridPositions[randomIndex];
		gridPositions.RemoveAt (randomIndex);
		return randomPosition;
	}
	
	/// <summary>
	/// On a 20x20 board the longest drop-in tween is 18/16 + 19/40 + 0.1 = 1.7 s, so the two-second
	/// wait ends after every tile has landed. Only then are the player and exit spawned.
	/// </summary>
	IEnumerator DelayedGameStart ()
    {
		yield return new WaitForSeconds (2f);
		
		Debug.Log("Level starting");
		
		GameManager.instance.gameRunning = true;
		
		SpawnPlayer();
		SpawnExit();
		
		UpdateLight(0,rows-1);
    }
	
	void LayoutTile (GameObject tile, int count)
    {
		// The requested count is stored for gems even if the free cells run out before all of them
		// are placed.
		if(tile == gemTile){
			gemMaxCount = count;
		} 
		
		for(int i = 0; i < count; i++)
        {
			// Placement stops once free cells run out. There are 20x19 = 380 cells against up to
			// 69+49+7+3+299 = 427 tiles, so dirt, which is laid last, can be cut short.
			if(gridPositions.Count > 0){ //IMPORTANT FIX FOR NEGATIVE GRAVITY
				
	            Vector3 randomPosition = RandomPosition();
				
				//Used for animation
				Vector3 currentPosition = new Vector3(randomPosition.x, 22, randomPosition.z);
				
				GameObject tileInstance = Instantiate (tile, currentPosition, Quaternion.identity) as GameObject;
				
				Actor a = tileInstance.GetComponent<Actor>();
				
				// Drop time grows with row and column: a tile bound for (10, 8) takes 8/16 + 10/40
				// + 0.1 = 0.85 s.
				StartCoroutine(a.QuadEaseInTile(randomPosition, (( randomPosition.y / 16 ) + (randomPosition.x/40) + 0.1f) ) );
				
				tileInstance.transform.SetParent (boardHolder);
				
				map[(int)randomPosition.x, (int)randomPosition.y] = tileInstance;
				
				if( levelIsDark && a != null){
					a.SetBrightness(0);
				}
			}
        }
    }
	
	void LayoutTile (GameObject tile, int minimum, int maximum)
    {
		// The upper bound is exclusive for ints, except that Unity returns min when min equals
		// max, so LayoutTile(crateTile, 3, 3) lays exactly three crates.
		int objectCount = Random.Range (minimum, maximum);
		
		LayoutTile(tile, objectCount);
    }
	
	/// <summary>
	/// Objects without an Actor, such as the Door placed by SpawnExit, are skipped.
	/// </summary>
	void TileAct(int x, int y){
		
		Actor a = map[x,y].GetComponent<Actor>();
		
		if( a != null){
			a.Act();
		}
		
	}
	
	/// <summary>
	/// With gravity down, the x-outer, y-ascending scan lets the lower boulder in a column act
	/// before the one above it checks its cell. An object that moves into a cell not yet scanned is
	/// kept from acting twice by FallingObject's lastMoveTick check.
	/// </summary>
	public void Act(){
		
		if( GravityY == -1 || GravityX == -1){
			for( int x = 0; x < columns; x++ ){
	            for(int y = 0; y < rows; y++)
	            {
					
					if(map[x,y] != null){
						TileAct(x,y);
					}
					
										
	            }
	        }
		}else if( GravityY == 1 || GravityX == 1){
			for( int x = columns-1; x >= 0; x-- ){
	            for(int y = rows-1; y >= 0; y--)
	            {				
					if(map[x,y] != null){
						TileAct(x,y);
					}
					
	            }
	        }
		}


		
		GameObject player = GameObject.FindGameObjectWithTag("Player");
			
		if( player != null){
			for( int i = columns-1; i >= 0; i-- ){
	            for(int j = rows-1; j >= 0; j--)
	            {				
					if(map[i,j] == player){
						UpdateLight(i,j);
						return;
					}
					
	            }
	        }
		}
		
	}

	/// <summary>
	/// Shared by the static setters below, which ForEach takes as delegates; UpdateLight
	/// re-randomises them on each call.
	/// </summary>
	static float darkestBrightness = 0.3f;
	static float darkerBrightness = 0.6f;
	static float lighterBrightness = 0.8f;
	
	
	static void SetBlackSprite( Actor actor){		
		if(actor == null){
			return;
		}
		
		actor.SetBrightness(0);
	}
	
	static void SetDarkestSprite( Actor actor){
		
		if(actor == null){
			return;
		}
		
		actor.SetBrightness(darkestBrightness);
	}
	
	static void SetBrightSprite( Actor actor){
		
		if(actor == null){
			return;
		}
		
		actor.SetBrightness(lighterBrightness);
	}
	
	static void SetDarkerSprite( Actor actor){
		
		if(actor == null){
			return;
		}
		
		actor.SetBrightness(darkerBrightness);
	}
	
	/// <summary>
	/// The eight neighbours are lit bright, sixteen cells two or three steps out are lit darker,
	/// and the four axis cells three steps out are lit darkest. Out-of-bounds and empty cells come
	/// back from GetActor as null, and the setters skip them.
	/// </summary>
	public void UpdateLight(float x, float y){
		
		if(!levelIsDark){
			currentBrightSpots.Clear();
			currentDarkerSpots.Clear();
			currentDarkestSpots.Clear();
			return;
		}
		
		// The jitter keeps darkest within 0.27 to 0.40, darker within 0.57 to 0.70 and bright
		// within 0.77 to 0.90, all inside SetBrightness's 0 to 1 range.
		darkestBrightness = 0.3f + Random.Range(-0.03f, 0.10f);
		darkerBrightness = 0.6f + Random.Range(-0.03f, 0.10f);
		lighterBrightness = 0.8f + Random.Range(-0.03f, 0.10f);

		int player_x = (int)x;
		int player_y = (int)y;
		
		//Clear old bright ones
		
		currentBrightSpots.ForEach(SetBlackSprite);
		// The previous darkest cells are a subset of the darker ring, so blacking the two older
		// lists resets them too.
		currentDarkerSpots.ForEach(SetBlackSprite);
		
		List<Actor> newSpots = new List<Actor>();
		
		newSpots.Add(GetActor(player_x - 1, player_y ));
		newSpots.Add(GetActor(player_x + 1, player_y ));
		
		newSpots.Add(GetActor(player_x, player_y - 1 ));
		newSpots.Add(GetActor(player_x, player_y + 1 ));	
		
		newSpots.Add(GetActor(player_x - 1, player_y - 1 ));
		newSpots.Add(GetActor(player_x + 1, player_y + 1 ));
		newSpots.Add(GetActor(player_x - 1, player_y + 1 ));
		newSpots.Add(GetActor(player_x + 1, player_y - 1 ));

		
		currentBrightSpots.Clear();
		currentBrightSpots = newSpots;

		currentBrightSpots.ForEach(SetBrightSprite);
		
		List<Actor> darkerList = new List<Actor>();
		
		// The four axis cells at distance 3 also appear in the darkest list; they end up darkest
		// because that list is applied last.
		darkerList.Add(GetActor(player_x, player_y + 3));
		darkerList.Add(GetActor(player_x, player_y + 2));
		darkerList.Add(GetActor(player_x -1, player_y + 2));
		darkerList.Add(GetActor(player_x + 1, player_y + 2));
		
		darkerList.Add(GetActor(player_x -3, player_y));
		darkerList.Add(GetActor(player_x -2, player_y));
		darkerList.Add(GetActor(player_x -2, player_y +1));
		darkerList.Add(GetActor(player_x -2, player_y -1));
		
		darkerList.Add(GetActor(player_x +3, player_y));
		darkerList.Add(GetActor(player_x +2, player_y));
		darkerList.Add(GetActor(player_x +2, player_y +1));
		darkerList.Add(GetActor(player_x +2, player_y -1));
		
		darkerList.Add(GetActor(player_x, player_y - 3));
		darkerList.Add(GetActor(player_x, player_y - 2));
		darkerList.Add(GetActor(player_x -1, player_y - 2));
		darkerList.Add(GetActor(player_x +1, player_y - 2));
		
		currentDarkerSpots.Clear();
		currentDarkerSpots = darkerList;

		currentDarkerSpots.ForEach(SetDarkerSprite);
		
		List<Actor> darkestList = new List<Actor>();
		
		darkestList.Add(GetActor(player_x, player_y + 3));
		darkestList.Add(GetActor(player_x -3, player_y));
		darkestList.Add(GetActor(player_x +3, player_y));
		darkestList.Add(GetActor(player_x, player_y - 3));
		
		currentDarkestSpots.Clear();
		currentDarkestSpots = darkestList;
		
		currentDarkestSpots.ForEach(SetDarkestSprite);

	}
	
	public Actor GetActor(int x, int y){
		GameObject go = GetTile(x,y);
		
		if( go != null){
			return go.GetComponent<Actor>();
		}
		
		return null;
	}
	
	public GameObject GetTile(int x, int y){
		
		if(x < 0 || x > columns-1 || y < 0 || y > rows - 1){
			return null;
		}
		
		return map[x,y];
	}
	
	/// <summary>
	/// Each branch uses a corner inside the row or column that InitialiseLists kept free, so the
	/// player never lands on a laid tile. The light is centred on (0, rows-1) regardless of
	/// gravity.
	/// </summary>
	public void SpawnPlayer(){
		Vector3 placePlayerPos;
		
		//With this the player will appear in the correct corner right away.
		
		if( GravityY == -1 ){
			placePlayerPos = new Vector3(0, rows-1, 0);
		}else if( GravityY == 1 ){
			placePlayerPos = new Vector3(columns-1, 0, 0);
		}else if( GravityX == -1 ){
			placePlayerPos = new Vector3(columns-1, rows-1, 0);
		}else{
			placePlayerPos = new Vector3(0, 0, 0);
		}
		
		GameObject playerInstance = Instantiate (player, placePlayerPos, Quaternion.identity) as GameObject;
		
		map[(int)placePlayerPos.x, (int)placePlayerPos.y] = playerInstance;
		
		UpdateLight(0,rows-1);
	}
	
	void SpawnExit(){
		Vector3 exitOpenPosition;
		
		if( GravityY == -1 ){
			exitOpenPosition = new Vector3(columns-1, rows-1, 0);
		}else if( GravityY == 1 ){
			exitOpenPosition = new Vector3(0, 0, 0);
		}else if( GravityX == -1 ){
			exitOpenPosition = new Vector3(columns-1, 0, 0);
		}else{
			exitOpenPosition = new Vector3(0, rows-1, 0);
		}
		
		GameObject doorInstance = Instantiate (door, exitOpenPosition, Quaternion.identity) as GameObject;
		
		map[(int)exitOpenPosition.x, (int)exitOpenPosition.y] = doorInstance;
	}
	
	/// <summary>
	/// InitializeBoard must run first, because InitialiseLists reads the gravity it sets. Each
	/// LayoutTile call draws from the cells that earlier calls left free.
	/// </summary>
	public void SetupScene ()
    {
        InitializeBoard();
        InitialiseLists ();
		
		GameManager.instance.gameRunning = false;
		
		LayoutTile (boulderTile, boulderCount.minimum, boulderCount.maximum);

		LayoutTile (gemTile, gemCount.minimum, gemCount.maximum);
		LayoutTile (gobletTile, gobletCount.minimum, gobletCount.maximum);	
		
		// Random.Range(0, 100) gives 0 to 99: three crates on 97–99 (3%), two on 85–96 (12%), one
		// on 50–84 (35%), and none otherwise.
		int crateRandom = Random.Range(0, 100);
		
		if(crateRandom >= 97){
			LayoutTile (crateTile, 3, 3);
		}else if(crateRandom >= 85)	{
			LayoutTile (crateTile, 2, 2);
		}else if( crateRandom >= 50){
			LayoutTile (crateTile, 1, 1);
		}
		
		LayoutTile (dirtTile, dirtCount.minimum, dirtCount.maximum);
		
		GameManager.instance.gemMaxCount = gemMaxCount;
		
		StartCoroutine (DelayedGameStart ());
		
		UpdateLight(0,rows-1);
    }
}
