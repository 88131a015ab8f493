/*
 * Checks the title screen and the screens reached from it: counting of game starts, the sound and
 * control settings and how they persist in PlayerPrefs, the controls and credits screens, social
 * links, the rate popup and the Escape key. Results are read from Screen text and from the console
 * output that Play captures in log.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void StartShowsTheTitleAndCountsTheStart()
	{
		// Each Game.Start shows the stored high score, logs an analytics screen and increments
		// GameStartupCount.
		PlayerPrefs.SetInt("HighScore", 120);
		Game.Start();
		Assert.Contains("Version: 1.0.3\nHigh Score: 120\n[normalModeButton]", Screen);
		Assert.Contains("Music: on", Screen);
		Assert.Contains("Analytics screen: Game start", log.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("GameStartupCount"));

		// The music flag is stored as the string "False"; the title reads it back on the next
		// start.
		PlayerPrefs.SetString("MusicOn", "False");
		Game.Start();
		Assert.Contains("Music: off", Screen);
		Assert.Equal(2, PlayerPrefs.GetInt("GameStartupCount"));
	}

	[Fact]
	public void SoundStepsAllSfxOffAndLasts()
	{
		Game.Start();
		// The sound button steps All, then SFX (music off), then Off, then All again. The choice
		// survives a restart and a level, and Off keeps the dig effect silent.
		Do("soundButton");
		Assert.Contains("[soundButton] Sound: SFX", Screen);
		Assert.Contains("Music: off", Screen);
		Do("soundButton");
		Assert.Contains("[soundButton] Sound: Off", Screen);

		Level();
		Assert.Contains("Music: off", Screen);
		Put(Board.dirtTile, 0, 18);
		Do("down");
		Assert.False(SoundManager.instance.efxSource.isPlaying);

		Game.Start();
		Do("soundButton");
		Assert.Contains("[soundButton] Sound: All", Screen);
		Assert.Contains("Music: on", Screen);
		Level();
		Put(Board.dirtTile, 0, 18);
		Do("down");
		Assert.True(SoundManager.instance.efxSource.isPlaying);
	}

	[Fact]
	public void SettingsStepTheControlsAndResetClearsAll()
	{
		Game.Start();
		Do("settingsScreenButton");
		// The controls step D-pad right, then D-pad left, then Swipe, then back; the choice
		// survives a restart.
		Assert.Contains("[controlSchemaToggleButton] Controls: D-pad right", Screen);
		Do("controlSchemaToggleButton");
		Assert.Contains("Controls: D-pad left", Screen);
		Do("controlSchemaToggleButton");
		Assert.Contains("Controls: Swipe", Screen);

		Game.Start();
		Do("settingsScreenButton");
		Assert.Contains("Controls: Swipe", Screen);
		Do("controlSchemaToggleButton");
		Assert.Contains("Controls: D-pad right", Screen);

		// Reset clears every preference: the schema reads empty and the startup count 0.
		Do("resetUserPreferencesButton");
		Assert.Equal("", PlayerPrefs.GetString("ControlSchema"));
		Assert.Equal(0, PlayerPrefs.GetInt("GameStartupCount"));
		Do("settingsScreenCloseButton");
		Assert.Contains("[normalModeButton]", Screen);
	}

	[Fact]
	public void ControlsCreditsAndMusicCreditsOpenAndClose()
	{
		Game.Start();
		Do("controlsButton");
		Assert.Contains(SettingsManager.dPadDescription, Screen);
		Assert.DoesNotContain("[normalModeButton]", Screen);
		// Toggling twice in settings picks Swipe, and the controls screen then shows the swipe
		// text instead of the d-pad text.
		Do("closeControlsScreenButton", "settingsScreenButton", "controlSchemaToggleButton", "controlSchemaToggleButton", "settingsScreenCloseButton", "controlsButton");
		Assert.Contains(SettingsManager.swipeDescription, Screen);
		Do("closeControlsScreenButton", "creditsButton");
		Assert.Contains("[closeCreditsButton]", Screen);
		// Music credits replace the credits screen, and closing them goes back to it.
		Do("musicCreditsButton");
		Assert.Contains("[musicCreditsCloseButton]", Screen);
		Assert.DoesNotContain("[closeCreditsButton]", Screen);
		Do("musicCreditsCloseButton");
		Assert.Contains("[closeCreditsButton]", Screen);
		Do("closeCreditsButton");
		Assert.Contains("[normalModeButton]", Screen);
	}

	[Fact]
	public void SocialOpensTheAppThenThePageWhenTheAppDidNotTakeOver()
	{
		Game.Start();
		// A social button first opens the app link. If no pause arrives within 1 s, it opens the
		// web page as well.
		Do("twitterButton");
		Assert.Contains("Open URL: twitter://user", log.ToString());
		Assert.DoesNotContain("Open URL: https://twitter.com", log.ToString());
		Do("wait 1");
		Assert.Contains("Open URL: https://twitter.com/example_user", log.ToString());

		Do("facebookButton");
		// A pause message counts as the app having taken over, so no web page follows.
		Engine.SendToAll("OnApplicationPause");
		Do("wait 1");
		Assert.Contains("Open URL: fb://page", log.ToString());
		Assert.DoesNotContain("Open URL: https://www.facebook.com", log.ToString());

		log.GetStringBuilder().Clear();
		// After another pause message and a cleared log, the fallback to the web page works again.
		Engine.SendToAll("OnApplicationPause");
		Do("twitterButton", "wait 1");
		Assert.Contains("Open URL: https://twitter.com/example_user", log.ToString());
	}

	[Fact]
	public void RatePopupComesAfter180sOnTheThirdStartUntilAnswered()
	{
		// Level() counts a start, so this run is the second. After 180 s the popup still does not
		// show.
		PlayerPrefs.SetInt("GameStartupCount", 1);
		Level();
		Do("wait 180", "escape");
		Assert.DoesNotContain("[rateGameOKButton]", Screen);

		Level();
		Do("escape");
		Assert.DoesNotContain("[rateGameOKButton]", Screen);
		// On the third start the popup shows on returning to the title, after 180 s and a further
		// game. Accepting opens the store link and stops it.
		Do("wait 180", "normalModeButton", "wait 2", "escape");
		Assert.Contains("[rateGameOKButton]", Screen);
		Do("rateGameOKButton");
		Assert.Contains("Open URL: market://details", log.ToString());
		Do("normalModeButton", "wait 2", "escape");
		Assert.DoesNotContain("[rateGameOKButton]", Screen);

		// Once RateGameShown is reset, the popup returns. Answering No also stops it.
		PlayerPrefs.SetString("RateGameShown", "False");
		Do("normalModeButton", "wait 2", "escape");
		Assert.Contains("[rateGameNoButton]", Screen);
		Do("rateGameNoButton", "normalModeButton", "wait 2", "escape");
		Assert.DoesNotContain("[rateGameOKButton]", Screen);
	}

	[Fact]
	public void EscapeReloadsToTheTitleWhilePlayingAndQuitsAtTheTitle()
	{
		// Escape during play reloads the title with no player on the grid. Escape on the title
		// sets Engine.quit.
		Level();
		Do("escape");
		Assert.Contains("[normalModeButton]", Screen);
		Assert.DoesNotContain("|P", Screen);
		Assert.False(Engine.quit);
		Do("escape");
		Assert.True(Engine.quit);
	}
}
