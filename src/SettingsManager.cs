using UnityEngine;

/// <summary>
/// Persistent singleton over the player's settings, each kept in PlayerPrefs. The callers save
/// PlayerPrefs after a change.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    private static SettingsManager instance = null;

    public static SettingsManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool MusicEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0);
        }
    }

    public bool SoundEffectsEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("SoundEffectsEnabled", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("SoundEffectsEnabled", value ? 1 : 0);
        }
    }

    public bool ShowNumbersEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("ShowNumbersEnabled", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowNumbersEnabled", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Level of the custom puzzle: 1 easy, 2 normal, 3 hard.
    /// </summary>
    public int CustomLevel
    {
        get
        {
            return PlayerPrefs.GetInt("CustomLevel", 1);
        }
        set
        {
            PlayerPrefs.SetInt("CustomLevel", value);
        }
    }

    void Awake()
    {
        // As with I18NManager, a duplicate created when a scene reloads is destroyed.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
}
