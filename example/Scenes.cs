/*
 * Builds the game's three scenes in code and hands them to Host by name. Register is the only
 * entry point: it gives the builders Loading, Garage and Race to Host, and nothing here calls a
 * builder directly. Each builder makes GameObjects through Go and attaches components through Add,
 * then fills their public fields by hand. Loading builds the car prefabs through Car and Prefab.
 * Race lays four splines over the shared Track loop, places walls on the two layer constants and
 * sets up the in-race UI through GameUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The game's scenes, built in code as plainly as they can be; art is blank placeholders.
public static class Scenes
{
    /// <summary>
    /// Each constant serves twice: as a GameObject.layer value and, shifted, as a bit mask. For
    /// example, 1 &lt;&lt; WallLayer is 512 for the cars' ResetLayerMask and ObstacleLayerMask, and
    /// ResetTest gets 256 | 512 = 768. Changing a number here moves the objects and the masks
    /// together.
    /// </summary>
    const int GroundLayer = 8, WallLayer = 9;

    public static void Register()
    {
        Host.Register("Loading", Loading);
        Host.Register("Garage", Garage);
        Host.Register("Race", Race);
    }

    /// <summary>
    /// The parent is set first, while the new object still sits at the origin, so x, y and z end up
    /// relative to the parent. Heading is a turn about Y in degrees: 0 faces +z, 90 faces +x, 180
    /// faces -z and 270 faces -x.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, float heading = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.Euler(0, heading, 0);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();
    /// <summary>
    /// Returns the same object after deactivating it, so a field can be assigned and hidden in one
    /// expression.
    /// </summary>
    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }
    static Sprite Sprite(string name) => new Sprite { name = name };

    static Text Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(Go(name, parent));
        label.text = text;
        return label;
    }

    /// <summary>
    /// The sprite name falls back to the object name. For example, Img("Lock", t) shows "Lock",
    /// while Img("Speed", t, "Bar") shows "Bar".
    /// </summary>
    static Image Img(string name, Transform parent, string sprite = null)
    {
        var image = Add<Image>(Go(name, parent));
        image.sprite = Sprite(sprite ?? name);
        return image;
    }

    /// <summary>
    /// The image starts out showing the On sprite. For "Music" the image gets a sprite named
    /// MusicOn, On is a second Sprite also named MusicOn, and Off is MusicOff.
    /// </summary>
    static ImgButton Toggle(string name, Transform parent) =>
        new ImgButton { AButton = Img(name, parent, name + "On"), On = Sprite(name + "On"), Off = Sprite(name + "Off") };

    static AudioClip Clip(string name) => new AudioClip { name = name, length = 1 };

    /// <summary>
    /// The clip is named after the object, so the MainAudio object plays "MainAudio" and a player
    /// car root plays a clip named after the car.
    /// </summary>
    static AudioSource Audio(GameObject go)
    {
        var source = Add<AudioSource>(go);
        source.clip = Clip(go.name);
        return source;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        var box = Add<BoxCollider>(go);
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Builds the first scene: a GameManager holding the three player car prefabs and the pre-close
    /// window prefab, a loading label, and two objects that each carry their own AudioSource.
    /// </summary>
    static void Loading()
    {
        var manager = Add<GameManager>(Go("GameManager"));
        // The pairs are top speed and torque: Comet 40/200, Bolt 50/250, Fury 60/300. Each car
        // passes through Prefab before the list keeps it.
        manager.PlayerCars = new List<GameObject> { Prefab(Car("Comet", true, 40, 200)), Prefab(Car("Bolt", true, 50, 250)), Prefab(Car("Fury", true, 60, 300)) };
        manager.MiniMapColors = new List<Color> { new Color(0, 1, 0), new Color(1, 0, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        manager.BundleId = "com.example.racing";
        manager.GameUrl = "https://play.google.com/store/apps/details?id=";
        // When the variable is unset the URL becomes an empty string rather than null.
        manager.JsonUrl = Environment.GetEnvironmentVariable("IAS_JSON_URL") ?? "";
        var window = Go("PreClose");
        Add<PrecloseActions>(window);
        Label("Title", window.transform, "Do you want to quit?");
        // Three banners with Ids 1, 2 and 3, all flagged IsBackscreen and each given a RawImage to
        // draw into.
        for (var i = 1; i <= 3; i++)
        {
            var banner = Go("Banner" + i, window.transform);
            Add<RawImage>(banner);
            var ias = Add<IASBanner>(banner);
            ias.IsBackscreen = true;
            ias.Id = i;
        }
        // The window is passed to Prefab only after its title and banners exist, so the whole tree
        // is in place when Host.Prefab receives it.
        manager.PreCloseWindow = Prefab(window);
        Label("Text", Add<LoadingScript>(Go("Loading")).transform, "Loading...");
        Audio(Add<ButtonClickSound>(Go("ButtonClickSound")).gameObject);
        Audio(Add<MainAudio>(Go("MainAudio")).gameObject);
    }

    /// <summary>
    /// Returns its argument, so it can wrap Car(...) inline inside list initialisers.
    /// </summary>
    static GameObject Prefab(GameObject root)
    {
        Host.Prefab(root);
        return root;
    }

    /// <summary>
    /// Builds one car and returns its root. The root gets a 1500 mass Rigidbody and a child box
    /// collider 1.8 wide, 1.2 tall and 4 long, centred 0.7 up. A player car gets Acar plus sound,
    /// lights, nitro and an anti-roll bar; any other car gets AICar plus CarAI.
    /// </summary>
    static GameObject Car(string name, bool player, float topSpeed, float torque)
    {
        var root = Go(name);
        Add<Rigidbody>(root).mass = 1500;
        Box(Go("Collider", root.transform), new Vector3(0, 0.7f, 0), new Vector3(1.8f, 1.2f, 4));
        // Held as the shared base type so the common fields below are set once; each branch casts
        // it back afterwards.
        Car car = player ? Add<Acar>(root) : Add<AICar>(root);
        car.TopSpeed = topSpeed;
        car.MaxTorque = torque;
        car.IsPlayer = player;
        car.CenterOfMass = Go("CenterOfMass", root.transform, 0, 0.3f).transform;
        car.Body = Go("Body", root.transform).transform;
        car.MiniMap = Add<Renderer>(Go("MiniMap", root.transform, 0, 5));
        car.ResetLayerMask = 1 << WallLayer;
        Add<TextMesh>(Go("Place", root.transform, 0, 2.5f));
        // The wheels are added in the order FL, FR, RL, RR. The anti-roll bar further down depends
        // on indices 0 and 1 being the front pair.
        car.wheels = new List<Wheel>();
        foreach (var (wheel, x, z) in new[] { ("FL", -0.8f, 1.3f), ("FR", 0.8f, 1.3f), ("RL", -0.8f, -1.3f), ("RR", 0.8f, -1.3f) })
        {
            // The collider object and the mesh object sit at the same spot, for example (-0.8,
            // 0.4, 1.3) for FL. The mesh is a sibling under the root, not a child of the collider.
            var go = Go("Wheel" + wheel, root.transform, x, 0.4f, z);
            var collider = Add<WheelCollider>(go);
            collider.radius = 0.35f;
            collider.suspensionDistance = 0.2f;
            Add<SkidMarkScript>(go).Skid = Add<TrailRenderer>(Go("Skid", go.transform));
            Add<ParticleSystem>(Go("Smoke", go.transform));
            // Wheels with z = 1.3 (FL, FR) are front and those with z = -1.3 (RL, RR) are rear.
            car.wheels.Add(new Wheel { ACollider = collider, WheelTransform = Go("Mesh" + wheel, root.transform, x, 0.4f, z).transform, Type = z > 0 ? WheelType.FRONT : WheelType.Rear });
        }
        // Built for every car, but it is read only in the AI branch below.
        var ai = new AiDetails { Distance = 8, OriginDelta = new Vector3(0, 0.5f, 0), StraightSideSensorsDelta = 1, SidewaySensorLength = 5, ForwardSensorLength = 15, ForwardSideSensorLength = 10, AvoidSenstivity = 0.5f, ObstacleLayerMask = 1 << WallLayer };
        // This branch returns early, so AI cars get no AudioSource, sounds, brake lights, nitro
        // particle or anti-roll bar. The eight sensor values are assigned to CarAI one by one, in
        // addition to DetailsForAi.
        if (!player)
        {
            ((AICar)car).DetailsForAi = ai;
            var carAi = Add<CarAI>(root);
            carAi.Distance = ai.Distance;
            carAi.OriginDelta = ai.OriginDelta;
            carAi.StraightSideSensorsDelta = ai.StraightSideSensorsDelta;
            carAi.SidewaySensorLength = ai.SidewaySensorLength;
            carAi.ForwardSensorLength = ai.ForwardSensorLength;
            carAi.ForwardSideSensorLength = ai.ForwardSideSensorLength;
            carAi.AvoidSenstivity = ai.AvoidSenstivity;
            carAi.ObstacleLayerMask = ai.ObstacleLayerMask;
            return root;
        }
        var acar = (Acar)car;
        Audio(root);
        acar.Sounds = new SoundEffects { Main = Clip("Main"), Drift = Clip("Drift"), Start = Clip("Start"), Hit = Clip("Hit") };
        // The brake lights start inactive.
        acar.BrakeLights = Hidden(Go("BrakeLights", root.transform));
        acar.NitroParticle = Add<ParticleSystem>(Go("Nitro", root.transform));
        acar.AiPointDistance = 10;
        var antiRoll = Add<AntiRollBar>(root);
        antiRoll.WheelL = car.wheels[0].ACollider;
        antiRoll.WheelR = car.wheels[1].ACollider;
        return root;
    }

    /// <summary>
    /// Builds the garage scene. The camera and DefPos start at the same point (0, 2, -6), while
    /// CarViewPos is closer and lower at (0, 1.2, -3.5). All three transforms end up on GarageUI.
    /// </summary>
    static void Garage()
    {
        var cam = Go("GarageCam", null, 0, 2, -6);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        var defPos = Go("DefPos", null, 0, 2, -6);
        var carViewPos = Go("CarViewPos", null, 0, 1.2f, -3.5f);

        var root = Go("Garage");
        Audio(root);
        // LoopRotation turns the garage root about Y at speed 20. The show cars are children of
        // that root, so they turn with it.
        var loop = Add<LoopRotation>(root);
        loop.RotationVector = Vector3.up;
        loop.Speed = 20;
        var garage = Add<Garage>(root);
        garage.RotationSpeed = 5;
        garage.Cars = new List<ViewCar>();
        // The garage lists the cars as Fury, Comet, Bolt, each with the top speed used for it in
        // Loading.
        foreach (var (name, speed) in new[] { ("Fury", 60), ("Comet", 40), ("Bolt", 50) })
        {
            var car = Add<ViewCar>(Go(name, root.transform));
            car.TopSpeed = speed;
            car.BodyMaterial = Add<Renderer>(car.gameObject).material;
            // Only the car with speed 60 (Fury) gets all three colours: Red, Blue and Black. The
            // others get Red and Blue. Each texture is named car plus colour, for example
            // "FuryRed".
            car.Colors = new[] { ("Red", new Color(1, 0, 0)), ("Blue", new Color(0, 0, 1)), ("Black", new Color(0, 0, 0)) }.Take(speed == 60 ? 3 : 2)
                .Select(c => new CarColor { Name = c.Item1, AColor = c.Item2, CarTexture = new Texture { name = name + c.Item1 } }).ToList();
            garage.Cars.Add(car);
        }

        var menuRoot = Go("Menu");
        var menu = Add<MenuButtons>(menuRoot);
        menu.LevelsUI = Go("LevelsUI", menuRoot.transform);
        menu.LevelButtons = new List<LevelButton>();
        // The level buttons are objects named "1" to "3". StartPointIndex comes out 0, 1, 0 and
        // LapMax 1, 2, 3, and every button loads the scene "Race", which builds exactly two start
        // points.
        for (var i = 1; i <= 3; i++)
        {
            var button = Add<LevelButton>(Go(i.ToString(), menu.LevelsUI.transform));
            button.Level = new Level { StartPointIndex = (i - 1) % 2, LapMax = i };
            button.LevelName = "Race";
            Label("Text", button.transform, "");
            Add<Lock>(Img("Lock", button.transform).gameObject);
            menu.LevelButtons.Add(button);
        }
        var banner = Go("Banner", menu.LevelsUI.transform);
        Add<RawImage>(banner);
        Add<IASBanner>(banner);
        // The settings panel and the garage view start hidden, so only the level list shows at
        // first.
        menu.SettingsUI = Hidden(Go("SettingsUI", menuRoot.transform));
        menu.MusicButton = Toggle("Music", menu.SettingsUI.transform);
        menu.SoundButton = Toggle("Sound", menu.SettingsUI.transform);
        menu.ControlButton = Toggle("Control", menu.SettingsUI.transform);
        menu.GarageView = Hidden(Go("GarageView", menuRoot.transform));

        // GarageUI lives on its own object, but every part it controls is placed under the hidden
        // GarageView.
        var ui = Add<GarageUI>(Go("GarageUI"));
        var view = menu.GarageView.transform;
        ui.CamSpeed = 2;
        ui.Parameters = Go("Parameters", view);
        ui.AccelerationSprite = Img("Acceleration", ui.Parameters.transform, "Bar");
        ui.SpeedSprite = Img("Speed", ui.Parameters.transform, "Bar");
        ui.HandlingSprite = Img("Handling", ui.Parameters.transform, "Bar");
        ui.ColorsParent = Go("Colors", view);
        // Four swatches, Color0 to Color3, all using the "Color" sprite.
        ui.Colors = Enumerable.Range(0, 4).Select(i => Img("Color" + i, ui.ColorsParent.transform, "Color")).ToList();
        // BackFromCarView starts hidden and BackFromGarageView starts visible.
        ui.BackFromCarView = Hidden(Img("BackFromCarView", view, "Back").gameObject);
        ui.BackFromGarageView = Img("BackFromGarageView", view, "Back").gameObject;
        ui.TheLock = Img("CarLock", view, "Lock").gameObject;
        ui.LockedCarMessage = Label("LockedCarMessage", ui.TheLock.transform, "");
        ui.GarageCam = cam.transform;
        ui.DefPos = defPos.transform;
        ui.CarViewPos = carViewPos.transform;

        var popUp = Add<PopUp>(Go("PopUp"));
        popUp.Title = Label("Title", popUp.transform, "");
        popUp.Message = Label("Message", popUp.transform, "");

        var background = Add<Scaler>(Img("Background", menuRoot.transform).gameObject);
        background.Execute = Scaler.Execution.OnEnable;
        background.SType = Scaler.SelfType.Background;
        var fps = Add<FPSDisplay>(Go("FPS"));
        fps.fpsLabel = Label("Text", fps.transform, "");
        var glows = Add<Slaqner>(Go("Glows"));
        // The three glow renderers are created and then switched off.
        glows.Glows = Enumerable.Range(0, 3).Select(i => Add<SpriteRenderer>(Go("Glow" + i, glows.transform))).ToList();
        glows.Glows.ForEach(g => g.enabled = false);
    }

    /// <summary>
    /// Each entry is a track point (x, z, heading). Together they form a loop: east along z = -40,
    /// north along x = 60, west along z = 40, south along x = -60. Each heading faces the next leg;
    /// for example (60, -40) already faces north with heading 0.
    /// </summary>
    static readonly (float x, float z, float heading)[] Track =
    {
        (0, -40, 90), (60, -40, 0), (60, 0, 0), (60, 40, 270), (0, 40, 270), (-60, 40, 180), (-60, 0, 180), (-60, -40, 90)
    };

    static void Race()
    {
        // The ground is 400 by 400 and one unit thick, centred at y -0.5, so its top is at y 0.
        Box(Go("Ground"), new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400)).gameObject.layer = GroundLayer;
        // Each wall box spans y 0 to 2. The island reaches x ±52 and z ±32, and the walls' inner
        // faces stand at x ±67.5 and z ±47.5. That leaves the track lines at x ±60 and z ±40
        // inside an open gap about 15 wide.
        foreach (var (name, x, z, w, d) in new[] { ("Island", 0f, 0f, 104f, 64f), ("NorthWall", 0f, 48f, 140f, 1f), ("SouthWall", 0f, -48f, 140f, 1f), ("EastWall", 68f, 0f, 1f, 100f), ("WestWall", -68f, 0f, 1f, 100f) })
            Box(Go(name, null, x, 0, z), new Vector3(0, 1, 0), new Vector3(w, 2, d)).gameObject.layer = WallLayer;

        var paths = Go("Paths");
        paths.tag = "Paths";
        var pathScript = Add<PathScript>(paths);
        pathScript.Interfaces = new List<Spline>();
        // There are four lanes, each shifted sideways along the point's right vector. Lane 3, with
        // offset 0, is the centre line, and only its points are named "0" to "7" and get triggers.
        // For point 0, heading 90 gives right = (0, 0, -1), so offset -3 moves it to z -37 and
        // offset 3 to z -43.
        foreach (var (lane, offset) in new[] { (0, -3f), (1, 3f), (2, -1.5f), (3, 0f) })
        {
            var spline = Add<Spline>(Go("Spline" + lane, paths.transform));
            spline.path = new List<Transform>();
            for (var i = 0; i < Track.Length; i++)
            {
                var (x, z, heading) = Track[i];
                var point = Go(lane == 3 ? i.ToString() : "Point" + i, spline.transform, x, 0, z, heading);
                // This runs after the point is placed and rotated, so transform.right already
                // reflects the heading.
                point.transform.position += point.transform.right * offset;
                if (lane == 3)
                {
                    // The trigger is 16 across, 6 high and 4 deep, centred 2 up, so the car
                    // crosses it on every lane.
                    Box(point, new Vector3(0, 2, 0), new Vector3(16, 6, 4), true);
                    Add<AWayPoint>(point);
                }
                spline.path.Add(point.transform);
            }
            pathScript.Interfaces.Add(spline);
        }

        var starts = new List<StartPoint>();
        // Start0 stands at (-10, -40) facing east, with every car aimed at point 0 ten units
        // ahead. Start1 stands at (10, 40) facing west, aimed at point 4 ten units ahead.
        foreach (var (x, z, heading, index) in new[] { (-10f, -40f, 90f, 0), (10f, 40f, 270f, 4) })
        {
            var start = Add<StartPoint>(Go("Start" + starts.Count, null, x, 0, z, heading));
            start.StartPoints = new List<int> { index, index, index, index };
            // Each tuple is (forward, sideways) and is placed as local x = sideways, z = forward.
            // Car0 and Car1 sit at x ∓3 on the front row, and Car2 and Car3 sit eight units
            // behind.
            start.CarPositions = new[] { (0f, -3f), (0f, 3f), (-8f, -3f), (-8f, 3f) }
                .Select((p, i) => Go("Car" + i, start.transform, p.Item2, 0, p.Item1).transform).ToList();
            starts.Add(start);
        }
        var race = Add<RaceManager>(Go("RaceManager"));
        race.StartPoints = starts;
        // Nine AI car prefabs, Ai0_ to Ai8_, all with top speed 40 and torque 200.
        race.AiCars = Enumerable.Range(0, 9).Select(i => Prefab(Car("Ai" + i + "_", false, 40, 200))).ToList();

        // The main camera starts behind the south straight with SmoothFollow switched off,
        // alongside GameStartCamera.
        var cam = Go("MainCamera", null, 0, 5, -55);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        var follow = Add<SmoothFollow>(cam);
        follow.distance = 6;
        follow.height = 2.5f;
        follow.enabled = false;
        Add<GameStartCamera>(cam);
        // SecondCam carries only its tag; no Camera component is added to it.
        Go("SecondCam", null, 0, 20, -70).tag = "SecondCam";
        Add<MiniMapCam>(Go("MiniMapCam", null, 0, 100));
        Add<MySkybo>(Go("Sky"));
        // The ForceBrake trigger crosses the south straight at x 30, between track points 0 and 1.
        Add<ForceBrake>(Box(Go("ForceBrake", null, 30, 0, -40, 90), new Vector3(0, 2, 0), new Vector3(16, 6, 6), true).gameObject);
        var flag = Add<CamShake>(Go("Flag", null, 0, 3, -50));
        flag.Delta = 0.5f;
        flag.Speed = 2;
        Add<ResetTest>(Go("ResetTest", null, 10, 1, -44)).Layer = (1 << GroundLayer) | (1 << WallLayer);
        GameUI(Go("UICamera", null, 0, 0, -10));
    }

    /// <summary>
    /// Builds the in-race UI under one GameplayUI. The HUD stays visible, while the timer, pause,
    /// win, game-over and tutorial objects start hidden.
    /// </summary>
    static void GameUI(GameObject uiCamera)
    {
        // This must come before the MouseDrag setup below, which reads the Camera back through
        // GetComponent.
        Add<Camera>(uiCamera);
        var ui = Add<GameplayUI>(Go("GameUI"));
        var root = ui.transform;
        // The assignment both stores the HUD on ui.GameUi and yields it, so its transform becomes
        // the parent for the labels that follow.
        var hud = (ui.GameUi = Go("HUD", root)).transform;
        ui.PlaceLabel = Label("Place", hud, "");
        ui.SpeedLabel = Label("Speed", hud, "");
        ui.DriftLabel = Label("Drift", hud, "");
        ui.NitroStateSprite = Img("NitroState", hud, "NitroBar");
        ui.NitroSprite = Img("NitroButton", hud, "Nitro");
        ui.BrakeSprite = Img("BrakeButton", hud, "Brake").gameObject;
        ui.ResetButton = Add<Button>(Img("Reset", hud).gameObject);
        ui.WrongDirection = Hidden(Label("WrongDirection", hud, "Wrong Direction!").gameObject);
        var steer = (ui.SteerControl = Go("SteerControl", hud)).transform;
        Add<ArrowSteers>(Img("Left", steer).gameObject);
        Add<ArrowSteers>(Img("Right", steer).gameObject);
        var wheel = Img("Wheel", steer).gameObject;
        // The wheel is moved to local (-3, -2, 0) inside SteerControl.
        wheel.transform.localPosition = new Vector3(-3, -2, 0);
        Add<MouseDrag>(wheel).Cam = uiCamera.GetComponent<Camera>();
        var touch = (ui.TouchControl = Go("TouchControl", hud)).transform;
        // Each of the three touch buttons gets its own NitroSprite component.
        foreach (var name in new[] { "NitroSprite", "Torque", "Brake" }) Add<NitroSprite>(Img(name, touch).gameObject);
        // Hidden returns the GameObject, so the Text is fetched again to store the label itself.
        ui.TimerLabel = Hidden(Label("Timer", root, "").gameObject).GetComponent<Text>();
        var pause = (ui.PauseWindow = Hidden(Go("PauseWindow", root))).transform;
        ui.MusicButton = Toggle("Music", pause);
        ui.SoundButton = Toggle("Sound", pause);
        ui.ControlButton = Toggle("Control", pause);
        ui.WinWindow = Hidden(Label("WinWindow", root, "You Win!").gameObject);
        ui.GameOverWindow = Hidden(Label("GameOverWindow", root, "Game Over").gameObject);
        ui.TouchTutorial = Hidden(Label("TouchTutorial", root, "Tap to start: the buttons steer and drive").gameObject);
        ui.TiltTutorial = Hidden(Label("TiltTutorial", root, "Tap to start: tilt to steer").gameObject);
        // Both tutorials get ShowTutorial while they are still inactive.
        Add<ShowTutorial>(ui.TouchTutorial);
        Add<ShowTutorial>(ui.TiltTutorial);
    }
}
