/*
 * Controls the player on the board grid. Each frame, Update turns touch swipes, keyboard axes or
 * the on-screen d-pad into at most one step, with horizontal and vertical each set to -1, 0 or 1.
 * It also places bombs when asked. Moves are checked against the board bounds and spaced out by
 * GameManager.instance.tick. MakeMove then applies the target tile's effects based on its
 * TileProperties tags. The d-pad is set up in Awake and hidden again when the player is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Player : Actor
{
    public GameObject bombPrefab;

    /// <summary>
    /// Stores the tick of the last bomb placement and spaces bombs at least 4 ticks apart. Because
    /// it starts at 0, the first bomb needs tick 4 or later.
    /// </summary>
    private int lastBombPlacementTick;

    //Sounds
    public AudioClip footstepClip;
    public AudioClip digDirtClip;
    public AudioClip cratePickipClip;

    public GameObject dirtFallingParticleSystem;

    public GameObject dPad;
    private Vector2 fingerStartPos = Vector2.zero;
    private float fingerStartTime = 0.0f;
    private bool isSwipe = false;

    /// <summary>
    /// A swipe must cover more than 50 units of touch position within 0.5 seconds of the touch
    /// starting.
    /// </summary>
    private float minSwipeDist = 50.0f;
    private float maxSwipeTime = 0.5f;

    PointerListener dPadUp;
    PointerListener dPadDown;
    PointerListener dPadLeft;
    PointerListener dPadRight;
    PointerListener dPadJump;
    
    Transform dPadHolder;

    /// <summary>
    /// Used only for the two d-pad schemes. If the "dPad" object or its "dPadHolder" child is
    /// missing, the button fields stay null, and the null checks in Update then ignore d-pad input.
    /// </summary>
    private void SetUpDPad()
    {
        if (GameManager.instance.settingsManager.ControlSchema != SettingsManager.ControlSchemas.Touch)
        {
            GameObject dPad = GameObject.Find("dPad");
            if (dPad != null)
            {
                dPadHolder = dPad.transform.FindChild("dPadHolder");

                if (dPadHolder != null)
                {
                    Image dPadImage = dPadHolder.GetComponent<Image>();
                    // DPadL anchors the pad at 13% of the width and DPadR at 87%. Both sit at 20%
                    // of the height.
                    if (GameManager.instance.settingsManager.ControlSchema == SettingsManager.ControlSchemas.DPadL)
                        dPadImage.rectTransform.anchorMin = dPadImage.rectTransform.anchorMax = new Vector2(0.13f, 0.2f);
                    else
                        dPadImage.rectTransform.anchorMin = dPadImage.rectTransform.anchorMax = new Vector2(0.87f, 0.2f);

                    dPadUp = dPadHolder.FindChild("dPadUp").GetComponent<PointerListener>();
                    dPadDown = dPadHolder.FindChild("dPadDown").GetComponent<PointerListener>();
                    dPadLeft = dPadHolder.FindChild("dPadLeft").GetComponent<PointerListener>();
                    dPadRight = dPadHolder.FindChild("dPadRight").GetComponent<PointerListener>();

                    Transform dPadJumpBtn = dPadHolder.FindChild("dPadJump");
                    dPadJump = dPadJumpBtn.GetComponent<PointerListener>();
                    RectTransform dPadJumpRectTransform = dPadJumpBtn.GetComponent<RectTransform>();
                    // The jump button's anchor lies outside the holder: above it, and on the outer
                    // side of the pad, at x -0.2 for left or 1.2 for right.
                    if (GameManager.instance.settingsManager.ControlSchema == SettingsManager.ControlSchemas.DPadL)
                        dPadJumpRectTransform.anchorMin = dPadJumpRectTransform.anchorMax = new Vector2(-0.2f, 1.2f);
                    else
                        dPadJumpRectTransform.anchorMin = dPadJumpRectTransform.anchorMax = new Vector2(1.2f, 1.2f);

                    dPadHolder.gameObject.SetActive(true);
                }
            }
        } 
    }

    private void HideDPad()
    {
        if (dPadHolder != null)
        {
            dPadHolder.gameObject.SetActive(false);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        SetUpDPad();
    }

    void OnDestroy()
    {
        print("Fred was destroyed");
        // Hides the shared on-screen d-pad so it does not stay visible after the player is gone.
        HideDPad();
    }

    public override void Act()
    {
        
    }

    public override void MoveTo(Vector3 newPosition)
    {
        base.MoveTo(newPosition);
        // After each move, the board's lighting is recalculated around the new cell.
        GameManager.instance.boardManager.UpdateLight(newPosition.x, newPosition.y);
    }

    void Update()
    {
        int horizontal = 0;
        int vertical = 0;

        if (GameManager.instance.settingsManager.ControlSchema == SettingsManager.ControlSchemas.Touch)
        {
            // Swipes are read only while exactly one finger is down. Two fingers are treated as a
            // bomb request further below.
            if (Input.touchCount == 1) // user is touching the screen with a single touch
            {
                foreach (Touch touch in Input.touches)
                {
                    switch(touch.phase)
                    {
                        case TouchPhase.Began:
                            isSwipe = true;
                            fingerStartTime = Time.time;
                            fingerStartPos = touch.position;
                            break;
                        case TouchPhase.Canceled:
                            isSwipe = false;
                            break;
                        case TouchPhase.Ended:
                            float gestureTime = Time.time - fingerStartTime;
                            float gestureDist = (touch.position - fingerStartPos).magnitude;

                            // A gesture counts as a move only if it was not cancelled, lasted
                            // under maxSwipeTime, and travelled more than minSwipeDist.
                            if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
                            {
                                Vector2 direction = touch.position - fingerStartPos;
                                Vector2 swipeType = Vector2.zero;

                                // The larger component decides the axis, and a tie counts as
                                // vertical. For example, a swipe of (80, -30) gives horizontal =
                                // 1.
                                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                                {
                                    // the swipe is horizontal:
                                    swipeType = Vector2.right * Mathf.Sign(direction.x);
                                }
                                else
                                {
                                    // the swipe is vertical:
                                    swipeType = Vector2.up * Mathf.Sign(direction.y);
                                }

                                if (swipeType.x != 0.0f)
                                {
                                    if (swipeType.x > 0.0f)
                                        horizontal = 1;
                                    else
                                        horizontal = -1;
                                }

                                if (swipeType.y != 0.0f)
                                {
                                    if (swipeType.y > 0.0f)
                                        vertical = 1;
                                    else
                                        vertical = -1;
                                }
                            }
                            break;
                    }
                  
                }

            }
        }

        // A bomb can be requested by the Jump button, by a two-finger touch in Touch mode, or by
        // the d-pad jump button in the d-pad modes.
        if (Input.GetButtonDown("Jump") || 
            (GameManager.instance.settingsManager.ControlSchema == SettingsManager.ControlSchemas.Touch && Input.touchCount == 2) ||
            (GameManager.instance.settingsManager.ControlSchema != SettingsManager.ControlSchemas.Touch && dPadJump != null && dPadJump.IsPressed()))
        {
            // Example: a bomb placed at tick 10 allows the next bomb from tick 14, as long as the
            // bomb count is above zero.
            if (GameManager.instance.BombsCount > 0 && GameManager.instance.tick >= lastBombPlacementTick + 4)
            {
                lastBombPlacementTick = GameManager.instance.tick;
                Instantiate(bombPrefab, gameObject.transform.position, Quaternion.identity);
                GameManager.instance.BombsCountChange(-1);
            }
        }

        // Keyboard input takes a horizontal press over a vertical one in the same frame. Either
        // one overwrites the swipe result for its own axis.
        if (Input.GetButtonDown("Horizontal"))
        {
            if (Input.GetAxis("Horizontal") > 0)
                horizontal = 1;
            else
                horizontal = -1;
        }
        else if (Input.GetButtonDown("Vertical"))
        {
            if (Input.GetAxis("Vertical") > 0)
                vertical = 1;
            else
                vertical = -1;
        }

        if (GameManager.instance.settingsManager.ControlSchema != SettingsManager.ControlSchemas.Touch)
        {
            // Only one d-pad direction counts per frame, checked in the order up, down, left,
            // right. IsPressed is true only during the tick in which the button was pressed.
            if (dPadUp != null && dPadUp.IsPressed())
            {
                vertical = 1;
            }

            else if (dPadDown != null && dPadDown.IsPressed())
            {
                vertical = -1;
            }

            else if (dPadLeft != null && dPadLeft.IsPressed())
            {
                horizontal = -1;
            }

            else if (dPadRight != null && dPadRight.IsPressed())
            {
                horizontal = 1;
            }
        }
        
        // A target outside the board's columns and rows stops the frame here, so no move happens.
        if (gameObject.transform.position.x + horizontal < 0 ||
            gameObject.transform.position.x + horizontal >= GameManager.instance.boardManager.columns ||
            gameObject.transform.position.y + vertical < 0 ||
            gameObject.transform.position.y + vertical >= GameManager.instance.boardManager.rows)
        {
            Debug.Log("Out of level x:" + (gameObject.transform.position.x + horizontal) + " y:" + (gameObject.transform.position.y + vertical));
            return;
        }

        // A move happens only when the tick exceeds lastMoveTick by more than 2. For example, with
        // lastMoveTick at 5, the first tick that allows a move is 8.
        if (lastMoveTick + 2 < GameManager.instance.tick)
        {
            if (horizontal != 0 || vertical != 0)
            {
                // The position is snapped to the board's record of the player before the step is
                // added, so the target is taken from that cell.
                gameObject.transform.position = GameManager.instance.boardManager.GetPlayerPosition();
                MakeMove(gameObject.transform.position + new Vector3(horizontal, vertical, 0));
            }
        }
    }

    /// <summary>
    /// An empty cell means a plain move with a footstep sound. A tile without TileProperties is
    /// also walked onto, but with no sound. For tagged tiles, each tag is checked on its own, so
    /// one tile can trigger several effects. Only the "diggable" tag moves the player onto the tile
    /// and destroys it.
    /// </summary>
    private void MakeMove(Vector3 newPosition)
    {
        GameObject newTile = GameManager.instance.boardManager.map[(int)newPosition.x, (int)newPosition.y];
        if (newTile != null)
        {
            TileProperties tp = newTile.GetComponent<TileProperties>();
            if (tp != null)
            {
                if (tp.properties.Contains("gem"))
                {
                    GameManager.instance.GemCollected(newTile);
                }
                if (tp.properties.Contains("goblet"))
                {
                    GameManager.instance.GobletCollected(newTile);
                }

                if (tp.properties.Contains("diggable"))
                {
                    MoveTo(newPosition);
                    Destroy(newTile);
                }
                if (tp.properties.Contains("crate"))
                {
                    SoundManager.instance.PlaySingle(cratePickipClip);
                    // With integer arguments the upper bound is excluded, so a crate gives 1 or 2
                    // bombs.
                    GameManager.instance.BombsCountChange(UnityEngine.Random.Range(1, 3));
                }
                if (tp.properties.Contains("dirt"))
                {
                    SoundManager.instance.RandomizeSfx(digDirtClip);
                }
                // A door tile must carry a Door component. The next map loads only while that door
                // is open.
                if (tp.properties.Contains("door") && newTile.GetComponent<Door>().IsOpen())
                {
                    GameManager.instance.NextMap();
                }

                // This block still works after a diggable tile was destroyed above, because Unity
                // delays Destroy until the end of the frame. The particle effect is removed after
                // 2 seconds.
                if (tp.properties.Contains("dirt"))
                {
                    GameManager.instance.DirtCollected(newTile);
                    GameObject t =
                        Instantiate(dirtFallingParticleSystem, newTile.transform.position, Quaternion.identity) as GameObject;
                    Destroy(t, 2);
                }
                
            }
            else
            {
                MoveTo(newPosition);
            }
        }
        else
        {
            MoveTo(newPosition);
            SoundManager.instance.RandomizeSfx(footstepClip);
        }


    }

}
