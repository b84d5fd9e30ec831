/*
 * Runs rule tests that each drive a scripted Play session through text commands, then check the
 * car singleton, the UI singleton and saved user data. Unlocked writes a temporary prefs file so
 * that a test can start with a chosen unlocked level. A second Play built on the same prefs path
 * sees what the first one saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
    static Play Unlocked(int level)
    {
        // Each call gets its own temp file, so unlock progress written by one test does not reach
        // another.
        var prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "UnlockedLevel=" + level + "\n");
        return new Play(prefs);
    }

    [Fact]
    public void LapsCountOnlyAllWaypointsInOrderAndTheLastLapWins()
    {
        // Waypoint 2 is skipped, so passes 3 and 4 are ignored and CurrentWaypoint stays at 1.
        var play = Unlocked(2).Race(2).Pass("Player", 0, 1, 3, 4);
        Assert.Equal(1, Acar.Instance.CurrentWaypoint);
        // Passing 2 through 7 and then 0 completes the first lap, which makes Lap 2 with no win
        // yet.
        play.Pass("Player", 2, 3, 4, 5, 6, 7, 0);
        Assert.Equal(2, Acar.Instance.Lap);
        Assert.False(GameplayUI.Instance.WinWindow.activeSelf);
        // The second full lap wins. Level 2 was the highest unlocked level, so winning it raises
        // UnlockedLevel to 3.
        play.Pass("Player", 1, 2, 3, 4, 5, 6, 7);
        Assert.True(GameplayUI.Instance.WinWindow.activeSelf);
        Assert.Equal(3, UserData.UnlockedLevel);
    }

    [Fact]
    public void WinningAnEarlierLevelUnlocksNothing()
    {
        // Level 1 lies below the unlocked level 2, so winning it leaves UnlockedLevel at 2.
        Unlocked(2).Race(1).Lap("Player");
        Assert.True(GameplayUI.Instance.WinWindow.activeSelf);
        Assert.Equal(2, UserData.UnlockedLevel);
    }

    [Fact]
    public void WrongDirectionWarnsClearsWhenRightAndResetsAfterThreeSeconds()
    {
        var play = new Play().Race().Pass("Player", 0);
        play.Do("move Player 60 0 -40 180", "wait 0.1");
        Assert.Contains("WrongDirection", play.Screen());
        play.Do("move Player 60 0 0 0", "wait 0.1");
        Assert.DoesNotContain("WrongDirection", play.Screen());
        // A yaw of 90 counts as wrong here. At 2.8 seconds the flag is still set, and after 3.1
        // seconds in all the car has been reset.
        play.Do("move Player 60 0 40 90", "wait 2.8");
        Assert.True(Acar.Instance.WrongDirection);
        play.Do("wait 0.3");
        Assert.False(Acar.Instance.WrongDirection);
        Assert.DoesNotContain("WrongDirection", play.Screen());
        Assert.NotEqual(90, Acar.Instance.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void OffRoadResetsAfterFiveSeconds()
    {
        var play = new Play().Race().Do("move Player 300 0 0 45", "wait 4.9");
        Assert.Equal(45, Acar.Instance.transform.eulerAngles.y, 1);
        // A nonzero spin is set so that the reset's zeroing of angular velocity can be seen at the
        // assert below.
        Acar.Instance.rigidbody.angularVelocity = Vector3.up;
        play.Do("wait 0.2");
        Assert.NotEqual(45, Acar.Instance.transform.eulerAngles.y, 1);
        Assert.Equal(-60, Acar.Instance.transform.position.x, 1);
        Assert.Equal(Vector3.zero, Acar.Instance.rigidbody.angularVelocity);
    }

    [Fact]
    public void ResetButtonIsRefusedInTheFirstFiveSeconds()
    {
        // The first Reset comes at once and is refused, so the 200 yaw stays. After two more
        // seconds the same click puts the car back at 90.
        var play = new Play().Race().Do("move Player -10 0 -37 200", "click GameUI ButtonClicks Reset");
        Assert.Equal(200, Acar.Instance.transform.eulerAngles.y, 1);
        play.Do("wait 2", "click GameUI ButtonClicks Reset");
        Assert.Equal(90, Acar.Instance.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void NextDoesNothingAtTheLastLevel()
    {
        var play = Unlocked(3).Race(3);
        // Only the command's own echo may appear in the log, so Next prints nothing at level 3.
        // Carriage returns are removed so the compare holds with Windows line endings.
        Assert.Equal("> click GameUI ButtonClicks Next\n", play.Log(() => play.Do("click GameUI ButtonClicks Next")).Replace("\r", ""));
        play.Do("wait 3.1");
        Assert.Equal(3, GameTools.CurrentLevel.Number);
        Assert.False(LoadingScript.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void NitroDrainsStopsWhenEmptyRefillsAndNeedsATenthToStart()
    {
        var play = new Play().Race().Do("click GameUI ButtonClicks Nitro", "wait 3.1");
        var fill = GameplayUI.Instance.NitroStateSprite;
        Assert.True(fill.fillAmount <= 0);
        Assert.False(Acar.Instance.NitroParticle.isPlaying);
        // The tank is empty, so nitro does not start. After one second the refill stands at about
        // 0.01.
        play.Do("click GameUI ButtonClicks Nitro", "wait 0.02");
        Assert.False(Acar.Instance.NitroParticle.isPlaying);
        play.Do("wait 1");
        Assert.InRange(fill.fillAmount, 0.005f, 0.015f);
    }

    [Fact]
    public void TheTutorialShowsOnlyTheFirstTime()
    {
        var play = new Play().Race();
        // This Play reads the prefs saved by the first race, so the tutorial stays hidden and time
        // is not paused.
        new Play(play.Prefs).Garage().Do("click Menu MenuButtonsClicks Start", "wait 5.6");
        Assert.False(GameplayUI.Instance.TouchTutorial.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HeldControlsTiltArrowsAndTheWheelSteerAndDrive()
    {
        var play = new Play().Race().Do("click GameUI ButtonClicks Control");
        var car = Acar.Instance;
        Assert.Equal(ControlType.TiltControl, UserData.Control);
        Assert.Contains("HUD/TouchControl/Torque", play.Screen());
        Assert.DoesNotContain("SteerControl", play.Screen());
        play.Do("tilt 0.5", "press Torque", "wait 0.1");
        Assert.Equal(0.5f, car.SteerInput);
        Assert.Equal(1, car.TorqueInput);
        play.Do("release Torque", "press Brake", "wait 0.1");
        Assert.Equal(-1, car.TorqueInput);
        Assert.True(car.BrakeLights.activeSelf);
        play.Do("release Brake", "press NitroSprite", "wait 0.1");
        Assert.True(car.NitroParticle.isPlaying);
        play.Do("release NitroSprite", "wait 0.1");
        Assert.False(car.NitroParticle.isPlaying);

        // Tilt is set back to 0 before the switch, so it adds no steer to the Left arrow check.
        play.Do("tilt 0", "wait 0.1", "click GameUI ButtonClicks Control", "press Left", "wait 0.2");
        Assert.Equal(ControlType.SteerControl, UserData.Control);
        Assert.True(car.SteerInput < 0);
        // The wheel is dragged between two touch points so that it turns away from center.
        // Releasing it and lifting the touch should return the steer to 0.
        play.Do("release Left", "hold 600 300", "drag Wheel", "hold 600 400", "drag Wheel");
        Assert.NotEqual(0, car.SteerInput);
        play.Do("release Wheel", "lift");
        Assert.Equal(0, car.SteerInput);
    }

    [Fact]
    public void NoOnThePreCloseWindowKeepsAPausedRaceStill()
    {
        // Escape on a paused race opens the pre-close window. Choosing No there must leave
        // timeScale at 0 and the pause window open.
        new Play().Race().Do("click GameUI ButtonClicks Pause", "key Escape", "click PreClose(Clone) ButtonClick No");
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameplayUI.Instance.PauseWindow.activeSelf);
    }
}
