/*
 * Drives the game's menu panels: it wires every button's click handler in Start, swaps which panel
 * is visible, and shows the results after a run ends. Nearly every screen change calls HideMenu
 * first and then activates one panel, so only the panels a handler turns back on stay visible.
 * Sound, control scheme, high score and tutorial state are read and written through
 * GameManager.instance.settingsManager, which persists each change. Game start, revive, restart
 * and screen logging are passed on to GameManager.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuHandler : SocialLinker {

    public Button soundButton;

    public Button normalModeButton;
    public Button darknessModeButton;
    public Button backToMainMenuButton;
    public Button reviveWithGobletsButton;
    public Button reviveWithAdButton;
    public Button creditsButton;
    public Button musicCreditsCloseButton;
    public Button closeCreditsButton;
    public Button twitterButton;
    public Button facebookButton;
    public Button controlsButton;
    public Button closeControlsScreenButton;
    public Button tutorialStartGameButton;
    public Button settingsScreenCloseButton;
    public Button controlSchemaToggleButton;
    public Button settingsScreenButton;
    public Button rateGameOKButton;
    public Button rateGameNoButton;
    public Button resetUserPreferencesButton;

    [HideInInspector]
    private Text soundButtonText;
    public Text versionText;
    public Text highScoreText;
    public Text gameOverScreenHighScoreText;
    public Text controlScreenControlSchemeDescription;
    public GameObject TitleScreen;
    public GameObject LeaderboardScreen;
    public GameObject GameOverScreen;
    public GameObject CreditsScreen;
    public GameObject ControlsScreen;
    public GameObject MusicsCreditsScreen;
    public GameObject RateGamePopup;
    public GameObject TutorialScreen;
    public GameObject SettingsScreen;

    void Awake()
    {
        // The rate popup appears only if it has not been answered before, more than 180 seconds
        // have passed since the app started, and the stored startup count is at least 3. The key
        // read here is the one the settings RateGameShown property writes as "True".
        if (PlayerPrefs.GetString("RateGameShown") != "True" && Time.realtimeSinceStartup > 180 && PlayerPrefs.GetInt("GameStartupCount") >= 3)
        {
            ShowRateGamePopup();
        }
    }

    void Start()
    {
        // The label must be fetched before SetSfxButtonText runs a few lines below, because that
        // method writes to it.
        soundButtonText = soundButton.GetComponentInChildren<Text>();
        versionText.text = "Version: " + CurrentBundleVersion.version;
        UpdateHighScoreText();
        UpdateControlSchemaText();

        SetSfxButtonText();
        soundButton.onClick.AddListener(() =>
        ToggleSfx());

        normalModeButton.onClick.AddListener(() =>
        {
            // Players who have not yet seen the tutorial get the tutorial screen first. Its own
            // start button then starts the game and marks the tutorial as shown.
            if (GameManager.instance.settingsManager.TutorialShown == true)
            {
                StartGame();
            }
            else
            {
                HideMenu();
                GameManager.instance.GALogScreen("TutorialScreen");
                TutorialScreen.SetActive(true);
            }
        });

        darknessModeButton.onClick.AddListener(() => DarknessModeButtonClick());

        backToMainMenuButton.onClick.AddListener(() =>
        {
            GameManager.instance.GALogEvent("GameState", "GameOver", string.Empty, 0);
            GameManager.instance.GALogScreen("GameOver");
            GameManager.instance.Restart();
        });

        reviveWithGobletsButton.onClick.AddListener(() =>
        {
            // Revive(true) returns the number of goblets spent, and that number is logged as the
            // event value.
            int gobletsSpent = GameManager.instance.Revive(true);
            GameManager.instance.GALogEvent("GameState", "ReviveWithGoblets", string.Empty, gobletsSpent);
        });

        reviveWithAdButton.onClick.AddListener(() =>
        {
            GameManager.instance.Revive(false);
            GameManager.instance.GALogEvent("GameState", "ReviveWithAd", string.Empty, 0);
        });

        creditsButton.onClick.AddListener(() => CreditsButtonClick());
        closeCreditsButton.onClick.AddListener(() => CloseCreditsButtonClick());
        musicCreditsCloseButton.onClick.AddListener(() => CloseMusicCreditsButtonClick());
        twitterButton.onClick.AddListener(() => {
            GameManager.instance.GALogEvent("SocialClick", "Twitter", string.Empty, 0);
            OpenTwitter();
        });
        facebookButton.onClick.AddListener(() => {
            GameManager.instance.GALogEvent("SocialClick", "Fackebook", string.Empty, 0);
            OpenFacebook();
        });

        controlsButton.onClick.AddListener(() => { UpdateControlSchemeDescription(); ControlsButtonClick(); });
        closeControlsScreenButton.onClick.AddListener(() => ShowTitleScreen());
        tutorialStartGameButton.onClick.AddListener(() =>
        {
            StartGame();
            // The tutorial flag is set after StartGame, so the normal mode button skips the
            // tutorial from then on.
            GameManager.instance.settingsManager.TutorialShown = true;
        });

        rateGameOKButton.onClick.AddListener(() =>
        {
            // Both popup answers mark the popup as shown, so the check in Awake never offers it
            // again.
            GameManager.instance.settingsManager.RateGameShown = true;
            GameManager.instance.GALogEvent("UIEvent", "Rate", "RateOK", 1);
            RateGamePopup.SetActive(false);
            Application.OpenURL("market://details?id=pl.pribeto.boulders");
        });
        rateGameNoButton.onClick.AddListener(() =>
        {
            GameManager.instance.settingsManager.RateGameShown = true;
            GameManager.instance.GALogEvent("UIEvent", "Rate", "RateNO", 0);
            RateGamePopup.SetActive(false);
        });

        settingsScreenCloseButton.onClick.AddListener(() => ShowTitleScreen());

        controlSchemaToggleButton.onClick.AddListener(() => ToggleControlSchema());

        settingsScreenButton.onClick.AddListener(() => { UpdateControlSchemeDescription(); ShowSettingsScreen(); });

        // This button is optional; when it is not assigned, no listener is added.
        if(resetUserPreferencesButton != null)
            resetUserPreferencesButton.onClick.AddListener(() => PlayerPrefs.DeleteAll());
    }

    private void UpdateControlSchemeDescription()
    {
        controlScreenControlSchemeDescription.text = SettingsManager.GetControlSchemeDescription();
    }

    private void ToggleControlSchema()
    {
        // Each press moves one step through the cycle Touch, DPadR, DPadL, then back to Touch. The
        // setter persists the new value. Any value outside the three cases throws.
        switch (GameManager.instance.settingsManager.ControlSchema)
        {
            case SettingsManager.ControlSchemas.DPadL:
                GameManager.instance.settingsManager.ControlSchema = SettingsManager.ControlSchemas.Touch;
                break;
            case SettingsManager.ControlSchemas.DPadR:
                GameManager.instance.settingsManager.ControlSchema = SettingsManager.ControlSchemas.DPadL;
                break;
            case SettingsManager.ControlSchemas.Touch:
                GameManager.instance.settingsManager.ControlSchema = SettingsManager.ControlSchemas.DPadR;
                break;
            default:
                throw new ApplicationException("Unknown control schema");
        }

        UpdateControlSchemaText();
    }


    private void UpdateControlSchemaText()
    {
        // Rewrites the toggle button's label from the current scheme. Start calls it once, and
        // ToggleControlSchema calls it after each change.
        controlSchemaToggleButton.GetComponentInChildren<Text>().text = GetControlSchemaButtonText();
    }

    private string GetControlSchemaButtonText()
    {
        // The label is two lines: a fixed "Controls:" heading and then the scheme name. For
        // example, DPadL gives "Controls:" followed by "D-pad left".
        string msg = "Controls:" + Environment.NewLine;
        switch (GameManager.instance.settingsManager.ControlSchema)
        {
            case SettingsManager.ControlSchemas.DPadL:
                msg = msg + "D-pad left";
                break;
            case SettingsManager.ControlSchemas.DPadR:
                msg = msg + "D-pad right";
                break;
            case SettingsManager.ControlSchemas.Touch:
                msg = msg + "Swipe";
                break;
            default:
                throw new ApplicationException("Unknown control schema");
        }

        return msg;
    }

    private void UpdateHighScoreText()
    {
        highScoreText.text = "High Score: " + GameManager.instance.settingsManager.HighScore.ToString();
    }

    private void SetSfxButtonText()
    {
        // Only the three states that ToggleSfx cycles through have a label: both on, effects only,
        // and both off.
        if (GameManager.instance.settingsManager.SfxOn == true && GameManager.instance.settingsManager.MusicOn == true)
        {
            soundButtonText.text = "Sound: All";
        }
        else if (GameManager.instance.settingsManager.SfxOn == true && GameManager.instance.settingsManager.MusicOn == false)
        {
            soundButtonText.text = "Sound: SFX";
        }
        else if (GameManager.instance.settingsManager.SfxOn == false && GameManager.instance.settingsManager.MusicOn == false)
        {
            soundButtonText.text = "Sound: Off";
        }
    }

    public void ShowTitleScreen()
    {
        HideMenu();
        TitleScreen.SetActive(true);
        // The high score text is refreshed each time the title screen opens, so a score saved on
        // the game over screen shows up here.
        UpdateHighScoreText();
        GameManager.instance.GALogScreen("TitleScreen");
    }

    public void SoundTextClicked()
    {
        HideMenu();
        MusicsCreditsScreen.SetActive(true);
        GameManager.instance.GALogScreen("MusicCredits");
    }

    /// <summary>
    /// Fills the game over panel with the run's results and decides which revive buttons can be
    /// pressed. The panel is activated before the GameObject.Find calls, because Find only returns
    /// active objects.
    /// </summary>
    public void ShowGameOverScreen(int levelNumber, int points, int gemsCollected, int dirtCollected, string reason, int reviveCost)
    {
        TitleScreen.SetActive(false);
        LeaderboardScreen.SetActive(false);
        GameOverScreen.SetActive(true);
        // The "new high score" label is shown only when the points beat the stored value. This
        // check must run before that value is overwritten below.
        gameOverScreenHighScoreText.enabled = GameManager.instance.settingsManager.HighScore < points;
        // levelNumber is zero-based for display, so 0 shows "Level: 1".
        GameObject.Find("GameOverLevelText").GetComponent<Text>().text = "Level: " + (levelNumber + 1);
        GameObject.Find("GameOverScoreText").GetComponent<Text>().text = "Points: " + points;
        GameObject.Find("GameOverGemsText").GetComponent<Text>().text = "Gems: " + gemsCollected;
        GameObject.Find("GameOverDirtText").GetComponent<Text>().text = "Dirt: " + dirtCollected;
        GameObject.Find("GameOverDeathMessageText").GetComponent<Text>().text = reason;

        if (GameManager.instance.settingsManager.HighScore < points)
        {
            GameManager.instance.settingsManager.HighScore = points;
        }

        // Reviving with an ad is allowed only before any revive in this run, and only when ads are
        // supported and the "rewardedVideo" placement is ready.
        if (GameManager.instance.ReviveCount < 1 && 
            UnityEngine.Advertisements.Advertisement.isSupported && 
            UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            reviveWithAdButton.interactable = true;
        }
        else
        {
            reviveWithAdButton.interactable = false;
        }

        // Reviving with goblets is blocked after 3 revives. The goblet count must also be strictly
        // greater than the cost: with 5 goblets and a cost of 5, the button is disabled.
        if(GameManager.instance.ReviveCount >= 3 ||
            GameManager.instance.settingsManager.GobletCount <= reviveCost)
        {
            reviveWithGobletsButton.interactable = false;
        }
        else
        {
            reviveWithGobletsButton.interactable = true;
        }
        
        reviveWithGobletsButton.GetComponentInChildren<Text>().text = "Pay " + reviveCost.ToString();
    }

    /// <summary>
    /// Deactivates all nine menu panels. The show methods call this first so that only the panel
    /// they enable stays visible.
    /// </summary>
    public void HideMenu()
    {
        TitleScreen.SetActive(false);
        LeaderboardScreen.SetActive(false);
        GameOverScreen.SetActive(false);
        CreditsScreen.SetActive(false);
        ControlsScreen.SetActive(false);
        MusicsCreditsScreen.SetActive(false);
        RateGamePopup.SetActive(false);
        TutorialScreen.SetActive(false);
        SettingsScreen.SetActive(false);
    }

    public void ShowRateGamePopup()
    {
        HideMenu();
        // The title screen is turned back on underneath, so the popup appears over it.
        TitleScreen.SetActive(true);
        RateGamePopup.SetActive(true);
    }

    private void StartGame()
    {
        HideMenu();
        // The string argument selects the game mode. The darkness button passes "darkness"
        // instead.
        GameManager.instance.StartGame(true, "normal");
    }

    private void ShowSettingsScreen()
    {
        HideMenu();
        GameManager.instance.GALogScreen("SettingsScreen");
        SettingsScreen.SetActive(true);
    }

    private void ControlsButtonClick()
    {
        GameManager.instance.GALogScreen("ControlsScreen");
        HideMenu();
        ControlsScreen.SetActive(true);
    }
    private void DarknessModeButtonClick()
    {
        HideMenu();
        GameManager.instance.StartGame(true, "darkness");
        
    }

    /// <summary>
    /// Steps the sound setting through all on, then effects only, then all off, then all on again.
    /// Music is stopped or started to match. The button label is refreshed at the end.
    /// </summary>
    private void ToggleSfx()
    {
        if (GameManager.instance.settingsManager.SfxOn == true &&
            GameManager.instance.settingsManager.MusicOn == true)
        {
            GameManager.instance.settingsManager.SfxOn = true;
            GameManager.instance.settingsManager.MusicOn = false;
            SoundManager.instance.StopMusic();
        }
        else if (GameManager.instance.settingsManager.SfxOn == true &&
            GameManager.instance.settingsManager.MusicOn == false)
        {
            GameManager.instance.settingsManager.SfxOn = false;
            GameManager.instance.settingsManager.MusicOn = false;
            SoundManager.instance.StopMusic();
        }
        else if (GameManager.instance.settingsManager.SfxOn == false &&
            GameManager.instance.settingsManager.MusicOn == false)
        {
            GameManager.instance.settingsManager.SfxOn = true;
            GameManager.instance.settingsManager.MusicOn = true;
            SoundManager.instance.PlayMusic();
        }
        SetSfxButtonText();
    }

    private void CreditsButtonClick()
    {
        GameManager.instance.GALogScreen("Credits");
        HideMenu();
        CreditsScreen.SetActive(true);
    }

    private void CloseCreditsButtonClick()
    {
        ShowTitleScreen();
    }

    /// <summary>
    /// Closing the music credits returns to the main credits screen, not to the title screen.
    /// </summary>
    private void CloseMusicCreditsButtonClick()
    {
        HideMenu();
        GameManager.instance.GALogScreen("Credits");
        CreditsScreen.SetActive(true);
    }
}
