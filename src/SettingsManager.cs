/*
 * Holds the player's settings and progress. Awake loads them from PlayerPrefs, and each property
 * setter writes the new value straight back. Booleans are stored as the strings "True" or "False".
 * The rate popup flag, the startup count and the tutorial flag are read from PlayerPrefs on every
 * access instead of being cached in fields.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SettingsManager : MonoBehaviour
{
    private int gobletCount;
    private int highScore;
    private bool musicOn = true;
    private bool sfxOn = true;

    /// <summary>
    /// Stored in PlayerPrefs by name, so renaming a member makes a saved value fail to parse.
    /// </summary>
    public enum ControlSchemas
    {
        DPadR,
        DPadL,
        Touch
    }

    private ControlSchemas controlSchema;

    public static string dPadDescription = "Use D-pad to move around\n\nUse bomb button to place bombs";
    public static string swipeDescription = "Swipe Up, Down, Left or Right\nto move around\n\nTouch with two fingers\nto place Bomb";
    /// <summary>
    /// The parse ignores case, and it throws for a name that matches no member.
    /// </summary>
    public T ParseEnum<T>(string value)
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }

    public static string GetControlSchemeDescription()
    {
        if (GameManager.instance.settingsManager.ControlSchema == SettingsManager.ControlSchemas.Touch)
        {
            return swipeDescription;
        }
        else
        {
            return dPadDescription;
        }
    }

    private void Awake()
    {
        string sfxOn = PlayerPrefs.GetString("SfxOn");
        string musicOn = PlayerPrefs.GetString("MusicOn");
        string controlSchema = PlayerPrefs.GetString("ControlSchema");

        // A missing key reads as an empty string, so effects and music start on the first run. Any
        // value other than "True" turns them off.
        this.sfxOn = sfxOn == string.Empty || sfxOn == "True" ? true : false;
        this.musicOn = musicOn == string.Empty || musicOn == "True" ? true : false;
        gobletCount = PlayerPrefs.GetInt("GobletCount");
        highScore = PlayerPrefs.GetInt("HighScore");
        // A stored scheme that is empty falls back to DPadR.
        this.controlSchema = ParseEnum<ControlSchemas>(controlSchema == string.Empty ? "DPadR" : controlSchema);
    }

    public bool SfxOn
    {
        get
        {
            return sfxOn;
        }
        set
        {
            PlayerPrefs.SetString("SfxOn", value.ToString());
            sfxOn = value;
        }
    }

    public bool MusicOn
    {
        get
        {
            return musicOn;
        }
        set
        {
            PlayerPrefs.SetString("MusicOn", value.ToString());
            musicOn = value;
        }
    }

    public int GobletCount
    {
        get
        {
            return gobletCount;
        }
        set
        {
            PlayerPrefs.SetInt("GobletCount", value);
            gobletCount = value;
        }
    }

    public int HighScore
    {
        get
        {
            return highScore;
        }
        set
        {
            PlayerPrefs.SetInt("HighScore", value);
            highScore = value;
        }
    }

    public bool RateGameShown
    {
        get
        {
            // Only the exact string "True" counts as shown. A missing key therefore reads as
            // false.
            return PlayerPrefs.GetString("RateGameShown") == "True";
        }
        set
        {
            PlayerPrefs.SetString("RateGameShown", value.ToString());
        }
    }

    public int GameStartupCount
    {
        get
        {
            return PlayerPrefs.GetInt("GameStartupCount");
        }
        set
        {
            PlayerPrefs.SetInt("GameStartupCount", value);
        }
    }

    public bool TutorialShown
    {
        get
        {
            return PlayerPrefs.GetString("TutorialShown") == "True";
        }
        set
        {
            PlayerPrefs.SetString("TutorialShown", value.ToString());
        }
    }


    public ControlSchemas ControlSchema
    {
        get
        {
            return controlSchema;
        }
        set
        {
            controlSchema = value;
            PlayerPrefs.SetString("ControlSchema", value.ToString());
        }
    }
}
