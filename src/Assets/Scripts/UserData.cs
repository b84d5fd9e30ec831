/*
 * Caches four player settings in static fields and writes each one through to PlayerPrefs when it
 * is set. Load reads the settings back, defaulting to music and sound at 1, steering control and
 * level 1. Until Load is called, the getters return those same defaults rather than any saved
 * values.
 */
using UnityEngine;

public enum ControlType
{
    TiltControl, SteerControl
}

public static class UserData
{
    private static int _music = 1;
    private static int _sound = 1;
    private static int _unlockedLevel = 1;
    private static ControlType _control = ControlType.SteerControl;

    public static int Music
    {
        get { return _music; }
        set { _music = value; PlayerPrefs.SetInt(GameTools.MusicSaveName, value); }
    }

    public static int Sound
    {
        get { return _sound; }
        set { _sound = value; PlayerPrefs.SetInt(GameTools.SoundSaveName, value); }
    }

    public static ControlType Control
    {
        get { return _control; }
        set { _control = value; PlayerPrefs.SetInt(GameTools.ControlSaveName, (int)value); }
    }

    public static int UnlockedLevel
    {
        get { return _unlockedLevel; }
        set { _unlockedLevel = value; PlayerPrefs.SetInt(GameTools.UnlockedLevelSaveName, value); }
    }

    public static void Load()
    {
        _music = PlayerPrefs.GetInt(GameTools.MusicSaveName, 1);
        _sound = PlayerPrefs.GetInt(GameTools.SoundSaveName, 1);
        // A stored number outside the enum is cast as it is, which gives an unnamed ControlType
        // value.
        _control = (ControlType)PlayerPrefs.GetInt(GameTools.ControlSaveName, (int)ControlType.SteerControl);
        _unlockedLevel = PlayerPrefs.GetInt(GameTools.UnlockedLevelSaveName, 1);
    }
}
