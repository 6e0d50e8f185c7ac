/*
 * Builds the whole race scene in code and then plays the part of the player. Register hands Build
 * to the scene loader, and Load sets the fade screen and level before loading. Build creates every
 * root object inactive, wires all fields and switches the roots on only at the end. It keeps the
 * built components in static fields so callers can read the HUD, find the active car and press
 * pedals. Pedal and Car are only usable once Load has run Build, since both read collections that
 * Build fills.
 */
using System.Collections.Generic;
using DigitalRuby.SimpleLUT;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of Unity: builds the race scene as the editor would have saved it, with blank
/// placeholders where a field needs only an object. Tests reuse it and drive the scene as a player.
/// </summary>
public static class RaceScene
{
    /// <summary>
    /// Build index that Register and Load both use, so the loader finds Build under the same number
    /// it is asked to load.
    /// </summary>
    public const int BuildIndex = 1;
    /// <summary>
    /// Length of each road part along its local z axis; road walls, markers and the start position
    /// are all derived from it.
    /// </summary>
    public const float RoadLength = 100f;

    public static HUD Hud;
    public static InitPlayerCar Init;
    public static BotGenerator Traffic;
    public static RoadGenerator Road;
    public static CameraCantroller Cameras;
    public static SceneFader Fader;
    public static Tips LoadingTips;
    /// <summary>
    /// Filled by PedalObject during BuildHud; each list holds the pedals of one type in the order
    /// they were created, which is the layout index Pedal reads back.
    /// </summary>
    static Dictionary<PedalType, List<HUD_Pedal>> Pedals;

    /// <summary>
    /// Makes LoadScene(BuildIndex) build this scene; the hangar (0) stays an empty scene.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(BuildIndex, Build);
    }

    /// <summary>
    /// Loads the race as the hangar does: its loading screen (1) is the one the race fades out, and
    /// the picked level is the one RaceLoadControl loads.
    /// </summary>
    public static void Load()
    {
        // Index 1 is the RaceLoading screen, the only fader screen Build leaves active, so the
        // fade starts from the screen that is already showing.
        SceneFader.ScreenToFade = 1;
        // Matches the level Build gives RaceLoadControl, so both sides agree on the city level.
        GameSettings.CurrentLevelName = LevelName._City;
        SceneManager.LoadScene(BuildIndex);
    }

    /// <summary>
    /// The player's car in this race, or null before InitPlayerCar has picked it.
    /// </summary>
    public static ControllerCar Car
    {
        get
        {
            // Every car is built inactive, so this stays null until one of them has been switched
            // on; the first active entry wins.
            foreach (var car in Init.Cars)
                if (car != null && car.activeSelf) return car.GetComponent<ControllerCar>();
            return null;
        }
    }

    /// <summary>
    /// The pedal of that type in the layout that the current control type shows.
    /// </summary>
    public static HUD_Pedal Pedal(PedalType type)
    {
        var list = Pedals[type];
        // Acceleration and Break have two entries, one per control layout, so the control type's
        // integer value picks the layout: with a value of 1, Acceleration returns the Accel1
        // pedal. Steering, Jump and Boost have a single entry and ignore the control type.
        return list.Count > 1 ? list[(int)PlayerData.CurrentControlType] : list[0];
    }

    static void Build()
    {
        // Started fresh on each build, so loading the race again does not append a second set of
        // pedals and shift the layout indexes.
        Pedals = new Dictionary<PedalType, List<HUD_Pedal>>();
        var roots = new List<GameObject>();

        var fader = Root("SceneFader", roots);
        Fader = fader.AddComponent<SceneFader>();
        Fader.Screens = new CanvasGroup[2];
        // Screen 0 is the hangar's loading screen and is hidden; screen 1 is the race's and stays
        // visible, carrying the loading tips.
        for (int i = 0; i < 2; i++)
        {
            Fader.Screens[i] = Child<CanvasGroup>(i == 0 ? "HangarLoading" : "RaceLoading", fader.transform);
            Fader.Screens[i].gameObject.SetActive(i == 1);
        }
        LoadingTips = Fader.Screens[1].gameObject.AddComponent<Tips>();
        LoadingTips._Data = Resources.Load<ScriptableLng>("Tips");
        LoadingTips.Tip = Child<Text>("Tip", Fader.Screens[1].transform);

        Root("EventSystem", roots).AddComponent<EventSystem>();
        // The same level Load writes into the game settings.
        Root("RaceLoadControl", roots).AddComponent<RaceLoadControl>().Level = LevelName._City;

        var sound = Root("Race_Sound", roots).AddComponent<Race_Sound>();
        sound.Sources = Sources(sound.transform, 4);

        // Built before the world and the HUD, because each car's visual effects and the HUD both
        // take the CameraCantroller stored here.
        var camera = Root("Camera", roots);
        camera.transform.position = new Vector3(0, 3, -7);
        Cameras = camera.AddComponent<CameraCantroller>();
        Cameras.OutsideCamera = Child<Camera>("OutsideCamera", camera.transform);
        Cameras.InCarCamera = Child<Camera>("InCarCamera", camera.transform);
        // Only the outside camera starts active, which matches CameraCantroller starting with its
        // in-car flag off.
        Cameras.InCarCamera.gameObject.SetActive(false);
        var post = camera.AddComponent<PostProcessController>();
        // The post-process controller is passed on to BuildHud so the pause menu can drive the
        // same instance.
        post.lUT = camera.AddComponent<SimpleLUT>();

        Root("Windmill", roots).AddComponent<WilndmillAnimation>();

        var world = Root("World", roots).transform;
        // Order matters: BuildCars reads Traffic, so the traffic must exist first, and BuildHud
        // needs the finished camera and post controller.
        BuildRoad(world);
        BuildTraffic(world);
        BuildCars(world);
        BuildHud(Root("Canvas", roots).transform, post);

        Root("InitGame", roots).AddComponent<InitGame>();

        // Under Unity, components added to an inactive object get no Awake or OnEnable until it is
        // switched on, so every field is wired before any listener registers. Roots switch on in
        // creation order, so InitGame's root comes last.
        foreach (var root in roots) root.SetActive(true);
    }

    static void BuildCars(Transform world)
    {
        var holder = Obj("InitPlayerCar", world);
        Init = holder.AddComponent<InitPlayerCar>();
        // The number of cars built follows the length of the car list in this resource, one
        // inactive car per entry.
        Init.CarSets = Resources.Load<ScriptableCarSettings>("CarSettings");
        // InitPlayerCar receives the traffic as a GameObject, so BuildTraffic must have run before
        // this.
        Init.BotGenerator = Traffic.gameObject;
        Init.Cars = new GameObject[Init.CarSets.Cars.Length];
        for (int i = 0; i < Init.Cars.Length; i++)
        {
            var car = Obj("Car" + i, holder.transform);
            car.SetActive(false);
            Init.Cars[i] = car;

            var body = Obj("Body", car.transform);
            // The body starts on the road line at index 2, while the car object itself stays at
            // the origin.
            body.transform.localPosition = new Vector3(PlayerData.GetRoadLinePosition(2), 0, 0);
            var mesh = Obj("Mesh", body.transform);
            var visualParts = Obj("VisualCarParts", mesh.transform);
            var stops = Obj("Stops", mesh.transform);

            var parametrs = car.AddComponent<CarParametrs>();
            parametrs.CarID = i;

            var effects = car.AddComponent<CarVisualEffects>();
            effects.LeftSideSparks = Child<ParticleSystem>("LeftSparks", mesh.transform);
            effects.RightSideSparks = Child<ParticleSystem>("RightSparks", mesh.transform);
            effects.BoostEffect = Child<ParticleSystem>("Boost", mesh.transform);
            effects.currentCamera = Cameras;
            effects.Stops = stops;
            effects.VisualCarParts = visualParts;

            var visuals = car.AddComponent<CarVisuals>();
            visuals.CarBody = visualParts.transform;
            // The renderer sits on VisualCarParts, the same object CarVisuals uses as the car body
            // and whose children hold the two addon objects.
            visuals.carRenderer = visualParts.AddComponent<Renderer>();
            visuals.carRenderer.sharedMaterial = new Material();
            visuals.CurrentCarAddons = new Addons[2];
            visuals.CurrentCarAddons[0] = new Addons { Type = CarPropery._Boost, Obj = Obj("BoostAddon", visualParts.transform) };
            visuals.CurrentCarAddons[1] = new Addons { Type = CarPropery._Jump, Obj = Obj("JumpAddon", visualParts.transform) };

            car.AddComponent<Car_Sound>().Sources = Sources(car.transform, 6);
            body.AddComponent<CarRoadChecker>();
            var box = body.AddComponent<BoxCollider>();
            // Same size as each bot's box: 2 wide, 1.5 high and 4.5 long, so the body reaches 2.25
            // in front of and behind its centre.
            box.size = new Vector3(2, 1.5f, 4.5f);

            var controller = car.AddComponent<ControllerCar>();
            // BotCar only reacts to zones whose parent is this transform, so the trigger zones
            // below must stay direct children of the body.
            controller.CarTransform = body.transform;
            controller.CarVisualMesh = mesh.transform;
            controller.SteeringWheel = Obj("SteeringWheel", mesh.transform).transform;
            controller.SpeedometrArrow = Obj("SpeedometrArrow", mesh.transform).transform;
            controller.MaxSpeedometValue = 260;
            // The jump curve rises from 0 at time 0 to 2 at time 1.
            controller.JMP = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2));

            // Spacing between two neighbouring road lines, used to size the near-miss zone across
            // the road.
            float lane = PlayerData.GetRoadLinePosition(1) - PlayerData.GetRoadLinePosition(0);
            // The front zone is centred 2.4 ahead and 0.6 deep, so it covers 2.1 to 2.7 and sticks
            // 0.45 past the body's front at 2.25; the back zone mirrors it. The side zones cover
            // 0.9 to 1.3 on each side of a body that is 1 wide each way.
            Zone(CarSide.Forward, body.transform, new Vector3(0, 0.5f, 2.4f), new Vector3(1.6f, 1, 0.6f));
            Zone(CarSide.Back, body.transform, new Vector3(0, 0.5f, -2.4f), new Vector3(1.6f, 1, 0.6f));
            Zone(CarSide.Left, body.transform, new Vector3(-1.1f, 0.5f, 0), new Vector3(0.4f, 1, 3.6f));
            Zone(CarSide.Right, body.transform, new Vector3(1.1f, 0.5f, 0), new Vector3(0.4f, 1, 3.6f));
            // Near-miss zone centred 4 behind the body and 2.5 lines wide: with a line spacing of
            // 3 it spans 7.5, reaching into the lines on both sides of the car.
            Zone(CarSide.BonusChecker, body.transform, new Vector3(0, 0.5f, -4f), new Vector3(lane * 2.5f, 1, 1));
            // A unit box at the body's centre carrying the RoadPartChanger component.
            Zone(CarSide.RoadPartChanger, body.transform, Vector3.zero, new Vector3(1, 1, 1))
                .gameObject.AddComponent<RoadPartChanger>();
        }
    }

    static BoxCollider Zone(CarSide side, Transform parent, Vector3 center, Vector3 size)
    {
        // The object is named after the enum member, because BotCar parses that name back into a
        // CarSide; renaming the object breaks the lookup.
        var zone = Child<BoxCollider>(side.ToString(), parent);
        zone.center = center;
        zone.size = size;
        zone.isTrigger = true;
        return zone;
    }

    static void BuildTraffic(Transform world)
    {
        var generator = Obj("BotGenerator", world);
        // The generator is left inactive when the World root switches on, so its OnEnable
        // listeners register only once its own object is switched on.
        generator.SetActive(false);
        Traffic = generator.AddComponent<BotGenerator>();
        Traffic.Bots = new GameObject[8];
        for (int i = 0; i < Traffic.Bots.Length; i++)
        {
            var bot = Obj("Bot" + i, generator.transform);
            var box = bot.AddComponent<BoxCollider>();
            box.size = new Vector3(2, 1.5f, 4.5f);
            // Each bot's box is a trigger, so bot contacts arrive through BotCar's trigger
            // callbacks.
            box.isTrigger = true;
            bot.AddComponent<BotCar>();
            Traffic.Bots[i] = bot;
        }
    }

    static void BuildRoad(Transform world)
    {
        var holder = Obj("RoadGenerator", world);
        Road = holder.AddComponent<RoadGenerator>();
        Road.RoadLine = new Transform[8];
        Road.RoadUp = new Transform[2];
        Road.RoadDown = new Transform[2];
        // Spare pieces for the road generator: eight straight parts, two rising and two falling,
        // all built inactive and tagged free.
        for (int i = 0; i < Road.RoadLine.Length; i++) Road.RoadLine[i] = RoadPart("RoadLine" + i, holder.transform, RoadType._Line);
        for (int i = 0; i < Road.RoadUp.Length; i++) Road.RoadUp[i] = RoadPart("RoadUp" + i, holder.transform, RoadType._Up);
        for (int i = 0; i < Road.RoadDown.Length; i++) Road.RoadDown[i] = RoadPart("RoadDown" + i, holder.transform, RoadType._Down);

        Road.CurrentRoad = RoadPart("RoadStart", holder.transform, RoadType._Line);
        // Placed at z -50, the start part runs from -50 to its connect point at world z 50, so the
        // car at the origin begins halfway along it, level with its change marker at world z 0.
        Road.CurrentRoad.position = new Vector3(0, 0, -RoadLength / 2);
        // The start part is the only one tagged busy and the only one left active.
        Road.CurrentRoad.gameObject.tag = "busy";
        Road.CurrentRoad.gameObject.SetActive(true);
    }

    static Transform RoadPart(string name, Transform parent, RoadType type)
    {
        var part = Obj(name, parent);
        // Every spare part starts free and inactive.
        part.tag = "free";
        var marker = part.AddComponent<RoadMarker>();
        marker.RType = type;
        marker.ChangeRoadMarker = Obj("ChangeRoadMarker", part.transform);
        // The change marker is a wide trigger, 20 across and 30 high, halfway along the part.
        marker.ChangeRoadMarker.transform.localPosition = new Vector3(0, 0, RoadLength / 2);
        var box = marker.ChangeRoadMarker.AddComponent<BoxCollider>();
        box.size = new Vector3(20, 30, 1);
        box.isTrigger = true;
        marker.ConnectPoint = Obj("ConnectPoint", part.transform).transform;
        // The connect point sits at the far end of the part, 100 along local z.
        marker.ConnectPoint.localPosition = new Vector3(0, 0, RoadLength);
        // The inner faces stand just inside the body's side when ControllerCar clamps it at the outer line.
        float edge = PlayerData.GetRoadLinePosition(3) + 1.4f;
        foreach (var side in new[] { "RoadLeft", "RoadRight" })
        {
            var wall = Child<BoxCollider>(side, part.transform);
            wall.center = new Vector3(side == "RoadLeft" ? -edge : edge, 0, RoadLength / 2);
            wall.size = new Vector3(1, 2, RoadLength);
            wall.isTrigger = true;
        }
        part.SetActive(false);
        return part.transform;
    }

    static void BuildHud(Transform canvas, PostProcessController post)
    {
        var hudObject = Obj("HUD", canvas);
        var timer = hudObject.AddComponent<HUD_RaceTimer>();
        var reset = hudObject.AddComponent<HUD_ResetGameTimer>();
        var combo = hudObject.AddComponent<HUD_RaceCombo>();
        var effects = hudObject.AddComponent<HUD_TextEffects>();
        // The timer, reset timer, combo and text effect components share the HUD object and are
        // added before the HUD component itself.
        Hud = hudObject.AddComponent<HUD>();
        var t = hudObject.transform;

        timer.objTimeTrial = Obj("TimeTrial", t);
        timer.objTimeTrial.AddComponent<AudioSource>();
        timer.label_TimeTrial = Child<Text>("TimeTrialLabel", timer.objTimeTrial.transform);
        timer.txtBonus = Child<Text>("TimeBonus", t);

        reset.objReverseTimer = Obj("ReverseTimer", t);
        reset.objReverseTimer.SetActive(false);
        reset.txtTimer = Child<Text>("ReverseTimerLabel", reset.objReverseTimer.transform);

        combo.objCombo = Obj("Combo", t);
        combo.ComboProgress = Child<Image>("ComboProgress", combo.objCombo.transform);
        combo.labelCombo = Child<Text>("ComboLabel", combo.objCombo.transform);

        effects.labelDecHealth = Child<Text>("DecHealth", t);

        Hud.JumpMeter = Child<Image>("JumpMeter", t);
        Hud.BoostMeter = Child<Image>("BoostMeter", t);
        Hud.objControls = new GameObject[2];
        Hud.objAccel = new GameObject[2];
        Hud.objBreak = new GameObject[2];
        // Index 0 and 1 are the two control layouts; the pedals are registered in this order,
        // which is the index Pedal uses to choose one.
        for (int i = 0; i < 2; i++)
        {
            Hud.objControls[i] = Obj("Controls" + i, t);
            Hud.objAccel[i] = PedalObject(PedalType.Acceleration, "Accel" + i, t);
            Hud.objBreak[i] = PedalObject(PedalType.Break, "Break" + i, t);
        }
        Hud.objSteerLeft = PedalObject(PedalType.SteerLeft, "SteerLeft", t);
        Hud.objSteerRight = PedalObject(PedalType.SteerRight, "SteerRight", t);
        Hud.objJump = PedalObject(PedalType.Jump, "Jump", t);
        // Jump and Boost get a CanvasGroup in addition to their pedal.
        Hud.objJump.AddComponent<CanvasGroup>();
        Hud.objBoost = PedalObject(PedalType.Boost, "Boost", t);
        Hud.objBoost.AddComponent<CanvasGroup>();
        Hud.buttonSettings = Child<Button>("Settings", t);
        Hud.buttonSwitchCam = Child<Button>("SwitchCam", t);

        Hud.objHealth = Obj("Health", t);
        Hud.labelHealth = Child<Text>("HealthLabel", Hud.objHealth.transform);
        Hud.labelSpeed = Child<Text>("Speed", t);
        Hud.labelDistanceMeter = Child<Text>("Distance", t);
        Hud.objScore = Obj("Score", t);
        Hud.labelScore = Child<Text>("ScoreLabel", Hud.objScore.transform);
        Hud.objHightSpeed = Obj("HightSpeed", t);
        Hud.labelHightSpeed = Child<Text>("HightSpeedLabel", Hud.objHightSpeed.transform);
        Hud.labelBonus = Child<Text>("Bonus", t);
        Hud.labelNewRecord = Child<RectTransform>("NewRecord", t);
        // The new-record label, control locker and both broken-glass layers start hidden.
        Hud.labelNewRecord.gameObject.SetActive(false);
        Hud.objControlLocker = Obj("ControlLocker", t);
        Hud.objControlLocker.SetActive(false);
        Hud.BrokenGlass = Child<CanvasGroup>("BrokenGlass", t);
        Hud.BrokenGlass.gameObject.SetActive(false);
        Hud.BrokenGlassLight = Child<CanvasGroup>("BrokenGlassLight", t);
        Hud.BrokenGlassLight.gameObject.SetActive(false);
        Hud._CameraController = Cameras;

        // The continue window, final table and pause menu are siblings of the HUD under the
        // canvas, not children of it.
        Hud._HUD_FinalContinue = BuildContinue(canvas);
        Hud.FinalTable = BuildFinalTable(canvas);
        Hud._HUD_RacePause = BuildPause(canvas, reset, post);
    }

    static GameObject PedalObject(PedalType type, string name, Transform parent)
    {
        var pedal = Child<HUD_Pedal>(name, parent);
        pedal.PType = type;
        // Creates the list on the first pedal of a type, so only types passed here are valid keys
        // for Pedal.
        if (!Pedals.ContainsKey(type)) Pedals[type] = new List<HUD_Pedal>();
        Pedals[type].Add(pedal);
        return pedal.gameObject;
    }

    static HUD_FinalContinue BuildContinue(Transform canvas)
    {
        var holder = Obj("FinalContinue", canvas);
        var window = holder.AddComponent<HUD_FinalContinue>();
        window.objWindow = Obj("Window", holder.transform);
        // The window starts hidden, and the add-heart panel, which sits outside the window, is
        // hidden too.
        window.objWindow.SetActive(false);
        var w = window.objWindow.transform;
        window.objType1 = Obj("Type1", w);
        window.objType2 = Obj("Type2", w);
        window.buttonUse1heart = Child<Button>("UseHeart", w);
        window.buttonViewVideoAd = Child<Button>("ViewVideo", window.objType1.transform);
        window.buttonViewVideoAd2 = Child<Button>("ViewVideo2", window.objType2.transform);
        window.buttonFinish = Child<Button>("Finish", w);
        window.labelTimer = Child<Text>("Timer", w);
        window.labelCountHearts = Child<Text>("Hearts", w);
        window.labelFBStatus = Child<Text>("FBStatus", w);
        window.labelCurrentScore = Child<Text>("Score", w);
        window.labelHiScore = Child<Text>("HiScore", w);
        window.objAddHeart = Obj("AddHeart", holder.transform);
        window.objAddHeart.SetActive(false);
        window.buttonConnectToFB = Child<Button>("ConnectToFB", window.objAddHeart.transform);
        window.buttonCloseFB = Child<Button>("CloseFB", window.objAddHeart.transform);
        return window;
    }

    static HUD_FinalTable BuildFinalTable(Transform canvas)
    {
        var holder = Obj("FinalTable", canvas);
        var table = holder.AddComponent<HUD_FinalTable>();
        table.objWindow = Obj("Window", holder.transform);
        // The final table's window starts hidden; Program polls its active state to tell when the
        // race is over.
        table.objWindow.SetActive(false);
        var w = table.objWindow.transform;
        table.Rows = new Transform[6];
        // Six rows in a fixed order: distance, near misses, top-speed time, two-way coins, total
        // coins and XP; each label is created inside its row.
        for (int i = 0; i < table.Rows.Length; i++) table.Rows[i] = Obj("Row" + i, w).transform;
        table.labelScore = Child<Text>("Score", w);
        table.labelDataDistance = Child<Text>("Distance", table.Rows[0]);
        table.labelCoinsDistance = Child<Text>("DistanceCoins", table.Rows[0]);
        table.labelDataNearMiss = Child<Text>("NearMiss", table.Rows[1]);
        table.labelCoinsNearMiss = Child<Text>("NearMissCoins", table.Rows[1]);
        table.labelDataMaxSpeedTime = Child<Text>("MaxSpeedTime", table.Rows[2]);
        table.labelCoinsMaxSpeedTime = Child<Text>("MaxSpeedTimeCoins", table.Rows[2]);
        table.labelCoinsTwoWay = Child<Text>("TwoWayCoins", table.Rows[3]);
        table.labelCoinsTotal = Child<Text>("TotalCoins", table.Rows[4]);
        table.labelXP = Child<Text>("XP", table.Rows[5]);
        table.labelHiScore = Child<Text>("HiScore", w);
        table.rectNewRecord = Child<RectTransform>("NewRecord", w);
        table.buttonTryAgain = Child<Button>("TryAgain", w);
        table.buttonExit = Child<Button>("Exit", w);

        var friends = holder.AddComponent<FriendsConroller_UI>();
        // Five friend rows, each with its own name and score labels, placed inside the table's
        // window.
        friends.FriendsList = new HUD_FBFriend[5];
        for (int i = 0; i < friends.FriendsList.Length; i++)
        {
            var row = Child<HUD_FBFriend>("Friend" + i, w);
            row.labelName = Child<Text>("Name", row.transform);
            row.labelScore = Child<Text>("Score", row.transform);
            friends.FriendsList[i] = row;
        }
        return table;
    }

    static HUD_RacePause BuildPause(Transform canvas, HUD_ResetGameTimer reset, PostProcessController post)
    {
        var holder = Obj("RacePause", canvas);
        var pause = holder.AddComponent<HUD_RacePause>();
        pause.Background = Child<CanvasGroup>("Background", holder.transform);
        // Both the background and the window start hidden.
        pause.Background.gameObject.SetActive(false);
        pause.rectWindow = Child<RectTransform>("Window", holder.transform);
        pause.rectWindow.gameObject.SetActive(false);
        var w = pause.rectWindow.transform;
        pause.btnToHangar = Child<Button>("ToHangar", w);
        pause.btnResume = Child<Button>("Resume", w);
        pause.btnClose = Child<Button>("Close", w);
        pause.btnRestart = Child<Button>("Restart", w);
        // The pause menu gets the same reset timer and post-process controller that the HUD and
        // camera already use.
        pause.gameTimer = reset;
        pause.sliderControl = Child<Slider>("Control", w);
        pause.sliderQuality = Child<Slider>("Quality", w);
        // With the slider's default minimum of 0, quality takes values from 0 to 2.
        pause.sliderQuality.maxValue = 2;
        pause.sliderSound = Child<Slider>("Sound", w);
        pause.sliderVibro = Child<Slider>("Vibro", w);
        pause.postProcess = post;
        return pause;
    }

    static AudioSource[] Sources(Transform parent, int count)
    {
        var sources = new AudioSource[count];
        for (int i = 0; i < count; i++) sources[i] = Child<AudioSource>("Sound" + i, parent);
        return sources;
    }

    /// <summary>
    /// Each root starts inactive and is remembered, so Build can switch them all on together once
    /// wiring is done.
    /// </summary>
    static GameObject Root(string name, List<GameObject> roots)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Obj(string name, Transform parent)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale at their
        // defaults relative to the parent, so callers set local positions afterwards.
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Child<T>(string name, Transform parent) where T : Component
    {
        // One new child object per component, named as given.
        return Obj(name, parent).AddComponent<T>();
    }
}
