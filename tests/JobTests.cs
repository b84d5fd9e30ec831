/*
 * Tests that play the racing game end to end. Each one builds a Play, which resets shared statics
 * and points PlayerPrefs at a fresh prefs file, then feeds it shell command lines such as clicks,
 * holds, key presses, moves and waits. Each then checks the text dump from Screen, the logged
 * output, or the fields of the live singletons and objects. Because the game keeps its state in
 * statics, the tests rely on Play's constructor for isolation and on the assembly-wide setting in
 * Play.cs that runs them one at a time. Passing an earlier Play's Prefs path to a new Play acts as
 * a restart that keeps saved progress.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// One test a job of ../shared/JOBS.md, played through the example's scenes.
public class JobTests
{
    [Fact]
    public void StartBootsTheSingletonsAndShowsTheLevelList()
    {
        // Before any wait, the loading text shows and all four singletons already exist.
        var play = new Play();
        Assert.Contains("Loading/Text: \"Loading...\"", play.Screen());
        Assert.True(GameManager.Instance && LoadingScript.Instance && ButtonClickSound.Instance && MainAudio.Instance);
        // Menu waits 3.1 s for loading to end. Since Play sets every int field of UserData to 1,
        // only level 1 lacks a Lock.
        var screen = play.Menu().Screen();
        Assert.Contains("scene Garage", screen);
        Assert.Contains("Menu/LevelsUI/3/Text: \"3\"", screen);
        Assert.DoesNotContain("LevelsUI/1/Lock", screen);
        Assert.Contains("LevelsUI/2/Lock: [Lock]", screen);
        Assert.Contains("LevelsUI/3/Lock: [Lock]", screen);
    }

    [Fact]
    public void LevelSelectOpensTheGarageForAnUnlockedLevelOnly()
    {
        // Level 2 is locked, so its button changes neither the current level nor the view. Level 1
        // sets the level and opens the garage.
        var play = new Play().Menu().Do("click Menu LevelButtonsClick 2");
        Assert.Null(GameTools.CurrentLevel);
        Assert.DoesNotContain("GarageView", play.Screen());
        play.Do("click Menu LevelButtonsClick 1");
        Assert.Equal(1, GameTools.CurrentLevel.Number);
        Assert.Contains("Menu/GarageView/Colors", play.Screen());
        Assert.True(Garage.Instance.enabled);
    }

    [Fact]
    public void SettingsToggleAndAreThereAtTheNextStart()
    {
        // Each toggle is pressed once from the defaults, which turns music and sound off and the
        // control choice on.
        var play = new Play().Menu().Do("click Menu MenuButtonsClicks Settings", "click Menu MenuButtonsClicks Music",
            "click Menu MenuButtonsClicks Sound", "click Menu MenuButtonsClicks Control");
        var screen = play.Screen();
        Assert.Contains("SettingsUI/Music: [MusicOff]", screen);
        Assert.Contains("SettingsUI/Sound: [SoundOff]", screen);
        Assert.Contains("SettingsUI/Control: [ControlOn]", screen);
        Assert.Equal(0, Garage.Instance.audio.volume);
        Assert.Contains("LevelsUI/1/Text", play.Do("click Menu MenuButtonsClicks Back").Screen());

        // A new Play on the same prefs file is a restart: the three choices and the muted garage
        // audio must come back from the saved prefs.
        screen = new Play(play.Prefs).Menu().Do("click Menu MenuButtonsClicks Settings").Screen();
        Assert.Contains("SettingsUI/Music: [MusicOff]", screen);
        Assert.Contains("SettingsUI/Sound: [SoundOff]", screen);
        Assert.Contains("SettingsUI/Control: [ControlOn]", screen);
        Assert.Equal(0, Garage.Instance.audio.volume);
    }

    [Fact]
    public void GarageBrowsesPaintsAndViewsTheCars()
    {
        // The second car is Bolt, locked until level 2, so browsing to it shows the lock message;
        // Left goes back and hides it.
        var play = new Play().Garage().Do("click GarageUI ButtonClicks Right");
        Assert.Equal("Bolt", Garage.Instance.Cars[Garage.Instance.CurrentIndex].name);
        Assert.Contains("CarLock/LockedCarMessage: \"Need to unlock level 2\"", play.Screen());
        play.Do("click GarageUI ButtonClicks Left");
        Assert.DoesNotContain("CarLock", play.Screen());
        // A 200-pixel drag to the left, held across two 0.1 s waits, swipes to the next car, index
        // 1.
        play.Do("hold 900 300", "wait 0.1", "hold 700 300", "wait 0.1", "lift");
        Assert.Equal(1, Garage.Instance.CurrentIndex);
        // Back on the first car, colour button 1 gives its body material the CometBlue texture.
        play.Do("click GarageUI ButtonClicks Left", "click GarageUI ColorButtons 1");
        Assert.Equal("CometBlue", Play.Get<ViewCar>("Comet").BodyMaterial.mainTexture.name);

        // After a second the car-view camera sits at (0, 1.2, -3.5). A 300-pixel drag to the right
        // then turns the garage by more than 10 degrees, and leaving the view brings the camera
        // back to (0, 2, -6).
        play.Do("click GarageUI ButtonClicks CarView", "wait 1");
        Assert.Equal(new Vector3(0, 1.2f, -3.5f), Play.Get<Camera>("GarageCam").transform.position);
        var heading = Garage.Instance.transform.eulerAngles.y;
        play.Do("hold 400 300", "wait 0.1", "hold 700 300", "wait 0.5", "lift");
        Assert.True(Math.Abs(Garage.Instance.transform.eulerAngles.y - heading) > 10);
        play.Do("click GarageUI ButtonClicks BackFromCarView", "wait 1");
        Assert.Equal(new Vector3(0, 2, -6), Play.Get<Camera>("GarageCam").transform.position);
    }

    [Fact]
    public void StartRaceRefusesALockedCarAndLoadsTheLevelWithAnUnlockedOne()
    {
        // Starting with the locked second car opens the Locked popup instead of loading, and Okay
        // removes it.
        var play = new Play().Garage().Do("click GarageUI ButtonClicks Right", "click Menu MenuButtonsClicks Start");
        Assert.Contains("PopUp/Title: \"Locked\"", play.Screen());
        Assert.DoesNotContain("PopUp", play.Do("click PopUp Okay").Screen());
        // After a restart on the same prefs, the garage still shows index 1. The player's car
        // stays 0 because the locked choice was never taken.
        play = new Play(play.Prefs).Garage();
        Assert.Equal(1, Garage.Instance.CurrentIndex);
        Assert.Equal(0, GameManager.Instance.PlayerCarIndex);
        // With the first car, the loading screen appears and, 3.1 s later, the race scene, whose
        // player car has top speed 40.
        play.Do("click GarageUI ButtonClicks Left", "click Menu MenuButtonsClicks Start");
        Assert.Contains("Loading/Text", play.Screen());
        Assert.Contains("scene Race", play.Do("wait 3.1").Screen());
        Assert.Equal("Player", Acar.Instance.name);
        Assert.Equal(40, Acar.Instance.TopSpeed);
    }

    [Fact]
    public void RaceStartPlacesTheCarsShowsTheTutorialAndCountsDown()
    {
        // Start plus 5.5 s reaches the race scene with the tutorial up.
        var play = new Play().Garage().Do("click Menu MenuButtonsClicks Start", "wait 5.5");
        var cars = RaceManager.Instance._cars;
        // There are four cars: the player at (-10, 0, -37) and three AI cars, each with a top
        // speed 5 below the player's (35 for 40).
        Assert.Equal(4, cars.Count);
        Assert.Equal(new Vector3(-10, 0, -37), Acar.Instance.transform.position);
        Assert.All(cars.OfType<AICar>(), ai => Assert.Equal(Acar.Instance.TopSpeed - 5, ai.TopSpeed));
        Assert.Equal(3, cars.OfType<AICar>().Count());
        Assert.Contains("GameUI/TouchTutorial", play.Screen());
        // The tutorial holds time at scale 0 until a touch. Then the countdown shows 3, and the
        // race flag turns on only 3 seconds later, when every car is enabled.
        Assert.Equal(0, Time.timeScale);
        play.Do("touch 640 360", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("GameUI/Timer: \"3\"", play.Screen());
        Assert.False(GameManager.Instance.Race);
        play.Do("wait 3");
        Assert.True(GameManager.Instance.Race);
        Assert.All(cars, car => Assert.True(car.enabled));
    }

    [Fact]
    public void PlayerDrivesWithGasNitroSteerAndBrake()
    {
        // Gas puts the full MaxTorque on wheel 0.
        var play = new Play().Race().Do("click GameUI ButtonClicks Gas", "wait 0.1");
        var car = Acar.Instance;
        Assert.Equal(car.MaxTorque, car.wheels[0].ACollider.motorTorque);
        play.Do("click GameUI ButtonClicks Nitro", "wait 1");
        // One second of nitro lifts speed above 15. The label shows speed times 2.5, rounded, so a
        // speed of 16 reads "40  KM/H" with two spaces.
        Assert.True(car.VelocityMagnitude > 15);
        Assert.Equal(Mathf.RoundToInt(car.VelocityMagnitude * 2.5f) + "  KM/H", GameplayUI.Instance.SpeedLabel.text);
        // By then nitro has drained below a quarter, its particles play, the field of view has
        // widened past 60, and the main camera, minimap camera and sky have kept up with the car.
        Assert.True(GameplayUI.Instance.NitroStateSprite.fillAmount < 0.25f);
        Assert.True(car.NitroParticle.isPlaying);
        Assert.True(Camera.main.fieldOfView > 60);
        Assert.True((Camera.main.transform.position - car.transform.position).magnitude < 10);
        Assert.Equal(car.transform.position.x, Shell.Find("MiniMapCam").transform.position.x, 2);
        Assert.InRange(Shell.Find("Sky").transform.position.x - Camera.main.transform.position.x, -1, 1);
        // Left steers wheel 0 negative and leaves wheel 2 at 0. NoSteer zeroes the input, Brake
        // switches the brake lights on, and the End buttons turn them and the torque off again.
        play.Do("click GameUI ButtonClicks EndNitro", "click GameUI ButtonClicks Left", "wait 0.2");
        Assert.False(car.NitroParticle.isPlaying);
        Assert.True(car.wheels[0].ACollider.steerAngle < 0);
        Assert.Equal(0, car.wheels[2].ACollider.steerAngle);
        play.Do("click GameUI ButtonClicks NoSteer", "click GameUI ButtonClicks Brake", "wait 0.1");
        Assert.Equal(0, car.SteerInput);
        Assert.True(car.BrakeLights.activeSelf);
        play.Do("click GameUI ButtonClicks EndBrake", "click GameUI ButtonClicks EndGas", "wait 0.1");
        Assert.False(car.BrakeLights.activeSelf);
        Assert.Equal(0, car.wheels[0].ACollider.motorTorque);
    }

    [Fact]
    public void AiCarsSteerAtTheirSplineMoveOnAvoidAndReset()
    {
        var play = new Play().Race();
        var ai = RaceManager.Instance._cars.OfType<AICar>().First();
        var carAi = ai.GetComponent<CarAI>();
        // Heading 90 faces +x, so the first spline point lies 20 ahead and 10 to the left, and
        // steering goes negative. On the point itself, both path counters move to 1.
        var first = ai.TheSpline.path[0].position;
        play.Do($"move {ai.name} {first.x - 20} 0 {first.z - 10} 90", "wait 0.02");
        Assert.True(ai.SteerInput < 0);
        play.Do($"move {ai.name} {first.x} 0 {first.z} 90", "wait 0.02");
        Assert.Equal(1, ai.DetailsForAi.CurrentPathObject);
        Assert.Equal(1, carAi.CurrentPathObject);

        // Setting _rayTimer to 2 makes the next frame cast the avoidance rays; at these two spots
        // the avoid steer must become nonzero, then negative.
        play.Do($"move {ai.name} 0 0 -42 180");
        ai.DetailsForAi._rayTimer = 2;
        play.Do("wait 0.02");
        Assert.NotEqual(0, ai.DetailsForAi._avoidSteer);
        play.Do($"move {ai.name} 63 0 35 0");
        ai.DetailsForAi._rayTimer = 2;
        // CarAI keeps its _rayTimer private, so it is set by reflection.
        typeof(CarAI).GetField("_rayTimer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(carAi, 2f);
        play.Do("wait 0.02");
        Assert.True(ai.DetailsForAi._avoidSteer < 0);
        Assert.True(carAi._avoidSteer < 0);

        // Each stuck check runs alone: the other behaviour is disabled and both stuck timers start
        // from 0.
        foreach (Behaviour stuckCheck in new Behaviour[] { ai, carAi })
        {
            ai.enabled = carAi.enabled = false;
            stuckCheck.enabled = true;
            ai.DetailsForAi._stuckTimer = carAi._stuckTimer = 0;
            play.Do($"move {ai.name} 0 0 -42 180", "wait 1.5");
            // The car gets a one-frame nudge at speed 1, then stops. The test expects it still at
            // heading 180 after 1.9 s at rest, and turned to heading 90 after 2.1 s.
            ai.VelocityMagnitude = 1;
            ai.rigidbody.velocity = ai.transform.forward;
            play.Do("wait 0.02");
            ai.VelocityMagnitude = 0;
            ai.rigidbody.velocity = Vector3.zero;
            play.Do($"move {ai.name} 0 0 -42 180", "wait 1.9");
            Assert.Equal(180, ai.transform.eulerAngles.y, 1);
            play.Do("wait 0.2");
            Assert.Equal(90, ai.transform.eulerAngles.y, 1);
        }
    }

    [Fact]
    public void RaceProgressCountsWaypointsInOrderAndShowsThePlaces()
    {
        // Passing waypoints 0 and 2 skips 1, so the counter stays 0. Passing 1 and 2 afterwards
        // brings it to 2 and puts the player first of four.
        var play = new Play().Race().Pass("Player", 0, 2);
        Assert.Equal(0, Acar.Instance.CurrentWaypoint);
        play.Pass("Player", 1, 2).Do("wait 0.5");
        Assert.Equal(2, Acar.Instance.CurrentWaypoint);
        Assert.Equal("Place 1 / 4\nLaps 1 / 1", GameplayUI.Instance.PlaceLabel.text);
        // The three AI labels hold places 2, 3 and 4 in no fixed order, hence the sort.
        Assert.Equal(new[] { "2", "3", "4" }, RaceManager.Instance._cars.OfType<AICar>().Select(c => c.PlaceText.text).OrderBy(t => t));

        // Once an AI car passes points 0 to 3 it leads, the player drops to place 2, and that
        // car's label reads 1.
        play.Pass(Play.Ai, 0, 1, 2, 3).Do("wait 0.5");
        Assert.Equal("Place 2 / 4\nLaps 1 / 1", GameplayUI.Instance.PlaceLabel.text);
        Assert.Equal("1", RaceManager.Instance._cars.First(c => c.name == Play.Ai).PlaceText.text);
    }

    [Fact]
    public void RaceEndsWithTheWinWindowAndUnlocksTheNextLevel()
    {
        var play = new Play().Race();
        // Lap drives the player through all eight waypoints. The finish logs an interstitial ad
        // and leaves the win window as the only visible line.
        var log = play.Log(() => play.Lap("Player"));
        Assert.Contains("AdMob: show interstitial", log);
        Assert.Equal("> show\nscene Race\nGameUI/WinWindow: \"You Win!\"\n", play.Screen().Replace("\r", ""));
        // Winning level 1 unlocks level 2 and saves it as an UnlockedLevel=2 line in the prefs
        // file.
        Assert.Equal(2, UserData.UnlockedLevel);
        Assert.Contains("UnlockedLevel=2", File.ReadAllText(play.Prefs));
        play.Do("wait 0.1");
        // A tenth of a second after the finish, the player car still has torque input 1 and a
        // maximumTurn of 32.5.
        Assert.Equal(1, Acar.Instance.TorqueInput);
        Assert.Equal(32.5f, Acar.Instance.maximumTurn);
    }

    [Fact]
    public void RaceEndsWithGameOverWhenAnAiCarIsFirst()
    {
        var play = new Play().Race();
        // When an AI car laps first, the game-over window shows, nothing unlocks, and the AI cars
        // and the path object are deactivated.
        var log = play.Log(() => play.Lap(Play.Ai));
        Assert.Contains("AdMob: show interstitial", log);
        Assert.Equal("> show\nscene Race\nGameUI/GameOverWindow: \"Game Over\"\n", play.Screen().Replace("\r", ""));
        Assert.Equal(1, UserData.UnlockedLevel);
        Assert.All(RaceManager.Instance._cars.OfType<AICar>(), c => Assert.False(c.gameObject.activeSelf));
        Assert.False(PathScript.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void InRaceMenuPausesResumesAndSwitchesSettingsAndCamera()
    {
        // Pause stops time, hides the HUD and shows the pause window's own music and sound
        // toggles.
        var play = new Play().Race().Do("click GameUI ButtonClicks Pause", "wait 0.1");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("GameUI/PauseWindow/Music: [MusicOn]", play.Screen());
        Assert.DoesNotContain("HUD", play.Screen());
        // Turning both off mutes the main music and the player car's audio; Resume restarts time
        // and brings back the HUD.
        play.Do("click GameUI ButtonClicks Music", "click GameUI ButtonClicks Sound");
        Assert.Contains("PauseWindow/Music: [MusicOff]", play.Screen());
        Assert.Contains("PauseWindow/Sound: [SoundOff]", play.Screen());
        Assert.Equal(0, MainAudio.Instance.audio.volume);
        Assert.Equal(0, Acar.Instance.audio.volume);
        play.Do("click GameUI ButtonClicks Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("GameUI/HUD/Place", play.Screen());

        // Camera moves the main camera under SecondCam with SmoothFollow off; a second press
        // detaches it and turns SmoothFollow back on.
        play.Do("click GameUI ButtonClicks Camera", "wait 0.1");
        Assert.Equal("SecondCam", Camera.main.transform.parent.name);
        Assert.False(Camera.main.GetComponent<SmoothFollow>().enabled);
        play.Do("click GameUI ButtonClicks Camera", "wait 0.1");
        Assert.Null(Camera.main.transform.parent);
        Assert.True(Camera.main.GetComponent<SmoothFollow>().enabled);
        // Rate is checked through the log, because OpenURL only writes the URL there.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.racing",
            play.Log(() => play.Do("click GameUI ButtonClicks Rate")));
    }

    [Fact]
    public void InRaceMenuRestartsGoesToTheNextLevelAndBackToTheMenu()
    {
        var play = new Play().Race();
        var first = Acar.Instance;
        // Restart reloads the race after 3.1 s with a new player car.
        play.Do("click GameUI ButtonClicks Restart", "wait 3.1");
        Assert.NotSame(first, Acar.Instance);
        Assert.Equal("Race", Application.loadedLevelName);
        // Each later wait of 2.5 s plus the 3.1 s load matches the 5.5 s that Play.Race waits
        // after Start.
        play.Do("wait 2.5", "click GameUI ButtonClicks Play Again", "wait 3.1");
        Assert.Equal("Race", Application.loadedLevelName);
        play.Do("wait 2.5", "click GameUI ButtonClicks Next", "wait 3.1");
        // Next advances to level 2, whose lap has 2 waypoints; Menu then returns to the level
        // list.
        Assert.Equal(2, GameTools.CurrentLevel.Number);
        Assert.Equal(2, RaceManager.Instance.LapWaypoints.Count);
        play.Do("wait 2.5", "click GameUI ButtonClicks Menu", "wait 3.1");
        Assert.Contains("Menu/LevelsUI/1/Text", play.Screen());
    }

    [Fact]
    public void BackKeyOpensThePreCloseWindowWhoseButtonsCloseRateAndQuit()
    {
        // Escape opens the PreClose window, pausing time and silencing the listener; No closes it
        // and restores both.
        var play = new Play().Race().Do("key Escape");
        Assert.Contains("PreClose(Clone)/Title", play.Screen());
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        play.Do("click PreClose(Clone) ButtonClick No");
        Assert.DoesNotContain("PreClose", play.Screen());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        // Rate opens the store page and closes the window. Yes calls Application.Quit, which sets
        // Host.Quitted.
        var log = play.Log(() => play.Do("key Escape", "click PreClose(Clone) ButtonClick Rate"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.racing", log);
        Assert.DoesNotContain("PreClose", play.Screen());
        play.Do("key Escape", "click PreClose(Clone) ButtonClick Yes");
        Assert.True(Host.Quitted);
    }

    [Fact]
    public void SelfPromotionBannersShowTheFetchedAdsAndOpenThemOnClick()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        string Ad(string slot, string id)
        {
            File.WriteAllText(Path.Combine(dir, id + ".png"), id);
            return $"{{\"slotid\":\"{slot}\",\"adurl\":\"https://play.google.com/store/apps/details?id={id}\",\"imgurl\":\"file://{dir}/{id}.png\"}}";
        }
        // The main feed comes from the file named by IAS_JSON_URL. The backscreen feed is served
        // by Play's loopback proxy for requests to ads.example/31.json.
        File.WriteAllText(Path.Combine(dir, "main.json"), "{\"slots\":[" + Ad("21", "com.two") + "," + Ad("12", "com.example.racing") + "," + Ad("11", "com.one") + "]}");
        Play.Backscreen = "{\"slots\":[" + Ad("1", "com.b1") + "," + Ad("2", "com.example.racing") + "," + Ad("3", "com.b3") + "," + Ad("4", "com.b4") + "]}";
        Environment.SetEnvironmentVariable("IAS_JSON_URL", "file://" + dir + "/main.json");
        try
        {
            var play = new Play();
            play.Do("wait 0.2");
            // Ads for the game's own package are dropped. Slot 11 (com.one) comes out before slot
            // 21 (com.two) although the file lists 21 first, and each main slot holds a single ad.
            Assert.Equal(new[] { "com.one", "com.two" }, GameManager.Instance.MainAds.Select(slot => slot.Single().AdUrl.Split('=')[1]));
            Assert.Equal(new[] { "com.b1", "com.b3", "com.b4" }, GameManager.Instance.BackscreenAds.Select(ad => ad.AdUrl.Split('=')[1]));
            play.Menu().Do("wait 0.1");
            // The menu banner shows the first main ad's image; clicking it sends an analytics
            // event for screen 0 and opens that ad's URL.
            Assert.Contains($"Menu/LevelsUI/Banner: [file://{dir}/com.one.png]", play.Screen());
            var log = play.Log(() => play.Do("click Banner MouseDown"));
            Assert.Contains("Analytics event: IAS Clicks / Screen: 0, URL: com.one", log);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.one", log);
            // The back-key window fills its banners from the backscreen ads, with Banner3 holding
            // the third, com.b4, and a click on Banner1 is reported for screen 1.
            play.Do("key Escape", "wait 0.1");
            Assert.Contains($"PreClose(Clone)/Banner3: [file://{dir}/com.b4.png]", play.Screen());
            Assert.Contains("PreClose IAS Clicks / Screen: 1, URL: com.b1", play.Log(() => play.Do("click Banner1 MouseDown")));
        }
        finally
        {
            // The environment variable and the static feed are cleared even on failure, so later
            // tests fetch nothing.
            Environment.SetEnvironmentVariable("IAS_JSON_URL", null);
            Play.Backscreen = null;
        }
    }

    [Fact]
    public void MenuHelpersScaleCountGlowRotateAndChangeTheFieldOfView()
    {
        var play = new Play().Menu().Do("wait 1");
        // With the fixed 1280 by 720 screen, the background's x scale is 1280 / 720 / 1.6, about
        // 1.111.
        Assert.Equal(1280 / 720f / 1.6f, Play.Get<Scaler>("Background").transform.localScale.x, 3);
        // After a second of play, the FPS text past its five-character prefix must read 45 to 55.
        Assert.InRange(int.Parse(Play.Get<UnityEngine.UI.Text>("FPS/Text").text.Substring(5)), 45, 55);
        Assert.Contains(Play.Get<Slaqner>("Glows").Glows, g => g.enabled);
        Assert.NotEqual(0, Garage.Instance.transform.eulerAngles.y);
        // ChangeFieldOfView reaches 70 and then 55 within a second each, so both widening and
        // narrowing are covered.
        Garage.Instance.StartCoroutine(GameTools.ChangeFieldOfView(70));
        play.Do("wait 1");
        Assert.Equal(70, Camera.main.fieldOfView);
        Garage.Instance.StartCoroutine(GameTools.ChangeFieldOfView(55));
        play.Do("wait 1");
        Assert.Equal(55, Camera.main.fieldOfView);
        // 10 m/s times 3.6 gives 36 km/h.
        Assert.Equal(36, GameTools.Convert_Meters_Per_Second_To_Kilometers_Per_Hour(10), 3);
    }

    [Fact]
    public void RaceHelpersShakeResetSkidRollAndBrake()
    {
        var play = new Play().Race();
        // The flag's CamShake moves it off a height of 3.
        Assert.NotEqual(3, Play.Get<CamShake>("Flag").transform.position.y, 2);
        // ResetTest starts at (10, 1, -44); after a touch and a second it sits at x 0 and below
        // height 0.5.
        play.Do("move ResetTest 10 1 -44", "touch 640 360", "wait 1");
        Assert.Equal(0, Shell.Find("ResetTest").transform.position.x, 2);
        Assert.True(Shell.Find("ResetTest").transform.position.y < 0.5f);

        var car = Acar.Instance;
        // At 5 m/s forward, wheel 0's skid mark shows. At rest at x 200.5 it hides and the car
        // gains upward velocity, and at (30, 0, -40) facing +x its x velocity turns negative.
        car.rigidbody.velocity = new Vector3(0, 0, 5);
        play.Do("wait 0.04");
        var skid = car.wheels[0].ACollider.GetComponent<SkidMarkScript>();
        Assert.True(skid.Skid.enabled);
        car.rigidbody.velocity = Vector3.zero;
        play.Do("move Player 200.5 0 0 0", "wait 0.04");
        Assert.False(skid.Skid.enabled);
        Assert.True(car.rigidbody.velocity.y > 0);
        play.Do("move Player 30 0 -40 90", "wait 0.1");
        Assert.True(car.rigidbody.velocity.x < 0);
    }
}
