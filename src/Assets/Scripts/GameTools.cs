/*
 * Holds static state and helpers shared across scenes: PlayerPrefs key names, game mode texts, the
 * level list with the current level, the pause flag, a field-of-view easing coroutine and two
 * speed unit conversions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GameTools : MonoBehaviour
{
    #region Strings

    /// <summary>
    /// These strings are the PlayerPrefs keys. Changing one makes earlier saved values unreadable
    /// under the new key.
    /// </summary>
    public static string UnlockedLevelSaveName = "UnlockedLevel";
    public static string SoundSaveName = "GameSound";
    public static string MusicSaveName = "GameMusic";
    public static string ControlSaveName = "Control";
    public static string CarSaveName = "mashnamushna";
    public static string TouchTutorialShown = "tutcuc";
    public static string TiltTutorialShown = "lfaksnflkse";
    public static string ViewCarIndex = "saasafshbkeuyg";



    public static string TimeTrialMessage = "In Countdown Mode You must reach the target in given time.";
    public static string KnockdownMessage = "In Knockdown Mode You must hit target cars in given time.";
    public static string DriftModeMessage = "In Drif Mode You must reach the target Drift points in given time.";
    public static string ClassicMessage = "In Classic Mode You must reach the Finish Line First.";
    #endregion
    public static List<Level> Levels;
    /// <summary>
    /// GameplayUI's "Next" looks this up in Levels, so it needs to be an element of that list.
    /// </summary>
    public static Level CurrentLevel;
    public static bool Paused;

    public static IEnumerator ChangeFieldOfView(float value)
    {
        // The view changes by up to 20 degrees per second and snaps to the target once within 0.1.
        // It uses scaled delta time, so it makes no progress while Time.timeScale is 0.
        while(Mathf.Abs(Camera.main.fieldOfView - value) > 0.1f)
        {
            Camera.main.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, value, Time.deltaTime * 20f);
            yield return null;
        }
        Camera.main.fieldOfView = value;
    }

    public static float Convert_Miles_Per_Hour_To_Meters_Per_Second(float value)
    {
        // 1 mph is 0.44704 m/s, so 100 mph gives 44.704 m/s.
        return value * 0.44704f;
    }

    public static float Convert_Meters_Per_Second_To_Kilometers_Per_Hour(float value)
    {
        // 1 m/s is 3.6 km/h, so 44.704 m/s gives about 160.9 km/h.
        return value * 3.6f;
    }

    internal static void Log(object message)
    {
    }
}
