// The host's scene builders: what the editor's scenes and prefabs hold, built in plain code with
// the names the game's scripts look up. Art is a blank placeholder.
using System.Linq;
using JalsaZo.Modules.Settings;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using static Storage.Enums;
using static Storage.Structs;

public partial class Host
{
    /// <summary>
    /// Reward per lane, read by Lane at the lane's 0-based index, so Lane1 gets 1 and Lane3 gets
    /// 15; BuildGame makes ten lanes, one per entry, and an eleventh lane would read past the end
    /// and throw.
    /// </summary>
    static readonly int[] laneRewards = { 1, 4, 15, 60, 250, 1000, 4000, 15000, 60000, 250000 };
    /// <summary>
    /// One sprite instance shared by every renderer that Art creates.
    /// </summary>
    static readonly Sprite blank = new Sprite("blank");
    // The fullscreen monolog covers the screen: taps reach only what is on it.
    static GameObject modal;

    #region Scenes
    /// <summary>
    /// Registered first in the constructor, so Start's LoadLevel(0) builds this scene: a single
    /// root object carrying the loading script.
    /// </summary>
    static void BuildLoading() => Make("loading").AddComponent<loading>();

    // Stand-in of the ad SDK's consent screen.
    static void BuildConsent()
    {
        // The button sits at the root with its label as child "Text". A click sets result_gdpr to
        // 1 before it asks for the game scene, which the host builds with BuildGame.
        Text("Text", Btn("Consent", null, () =>
        {
            PlayerPrefs.SetInt("result_gdpr", 1);
            SceneManager.LoadScene("AppodealDemo");
        }).transform, "I agree to personalised ads");
    }

    /// <summary>
    /// Builds the game scene. Nothing here depends on an earlier run, except the static modal,
    /// which BuildTutorial assigns again on each build.
    /// </summary>
    static void BuildGame()
    {
        var camera = Make("Main Camera");
        // Swipe converts the throw zone to screen space through Camera.main, which finds this
        // object by its tag.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>().Value = 10;
        // The shaker is kept so BuildInterface can pass it on as the only entry of RushShackers.
        var shaker = camera.AddComponent<EZCameraShake.CameraShaker>();

        Make("GameController").AddComponent<GameController>();
        Make("AdsController").AddComponent<AdsController>();
        var map = Make("MapController").AddComponent<MapController>();
        // The map's prefab fields are filled before the lanes are built, and BuildTutorial sets
        // modal before any tap can be checked against it.
        BuildPrefabs(map);
        BuildTutorial();
        BuildInterface(shaker);

        // The lanes are children of this object, so Drag's GetComponentInParent reaches the
        // LevelsScroller from a lane's ThrowZone as well as from the scroller itself.
        var scroller = Make("LevelsScroller");
        scroller.AddComponent<ScrollRect>();
        scroller.AddComponent<LevelsScroller>();
        // Lane i sits at y = 7.2 - 1.6i: Lane1 at 7.2 and Lane10 at -7.2.
        map.AllLevels = Enumerable.Range(0, 10).Select(i => Lane(i, scroller.transform)).ToList();
        // One row below the last lane: 7.2 - 1.6 * 10 = -8.8.
        var soon = Make("SoonLevel", scroller.transform, 0, 7.2f - 1.6f * 10).AddComponent<SoonLevel>();
        soon.TargetLevel = map.AllLevels[9];
        soon.Label = Text("Label", soon.transform, "More lanes later");

        // The crate has a Collider2D and no Button, so Tap("Crate") reaches it through
        // OnMouseDown.
        var crate = Make("Crate", null, 4.2f, 8.3f);
        Art(crate);
        crate.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        crate.AddComponent<Explodable>();
        crate.AddComponent<ExplodeOnClick>();
        Make("Reset").AddComponent<Reset>();
    }

    static Level Lane(int i, Transform root)
    {
        // Names run from 1, so Swipe's lane argument matches them: swipe 3 looks up
        // "Lane3/ThrowZone", the lane built with i = 2.
        var lane = Make($"Lane{i + 1}", root, 0, 7.2f - 1.6f * i);
        var level = lane.AddComponent<Level>();
        level.MyLevel = i;
        level.SkittleReward = laneRewards[i];
        // A single floor, 12 units wide and 0.2 tall, half a unit below the lane's centre.
        level.MyFloor = new[] { Make("Floor", lane.transform, 0, -0.5f).AddComponent<BoxCollider2D>() };
        level.MyFloor[0].size = new Vector2(12, 0.2f);
        // Swipe starts its drag at this point's screen position. The zone has no collider or
        // button, so Tap cannot reach it.
        Make("ThrowZone", lane.transform, -3, 0).tag = "LevelThrowZone";
        level.MySkittleGates = Art(Make("Gates", lane.transform, 4.5f, 0));
        level.MySkittleMask = Make("Mask", lane.transform, 2.5f, 0).AddComponent<SpriteMask>();

        var ballGenerator = Make("BallGenerator", lane.transform, -4, 0);
        ballGenerator.AddComponent<BallGeneratorHelper>();
        // Anim places each message at the end of its clip: LaunchBall fires after 0.5 s of Show
        // (30 frames of FrameTime), or after 0.1 s of ForceShow (6 frames).
        level.BallGeneratorAnimator = Anim(ballGenerator, null, ("Show", 0.5f, "LaunchBall"), ("ForceShow", 0.1f, "LaunchBall"));
        level.BallGeneratorPoint = Make("Point", ballGenerator.transform).transform;
        var skittleGenerator = Make("SkittleGenerator", lane.transform, 1.5f, 0);
        skittleGenerator.AddComponent<BallGeneratorHelper>();
        // Same clips as the ball generator, with ExtractSkittles as the message.
        level.SkittleGenerator = Anim(skittleGenerator, null, ("Show", 0.5f, "ExtractSkittles"), ("ForceShow", 0.1f, "ExtractSkittles"));
        level.SkittlesGeneratorPoint = Make("Point", skittleGenerator.transform, 0, 0.3f).transform;
        level.SkittlesNormalPoint = Make("SkittlesPoint", lane.transform, 1.5f, 0).transform;

        // Each button's lambda captures this lane's level and passes 0, 1 or 2 to UpgradeLevel,
        // for speed, reward and count.
        level.FloorButtons = Ui("Upgrades", lane.transform);
        (level.SpeedUpgradeLabel, level.SpeedCostLabel) = Upgrade(level.FloorButtons, "Speed", () => level.UpgradeLevel(0));
        (level.RewardUpgradeLabel, level.RewardCostLabel) = Upgrade(level.FloorButtons, "Reward", () => level.UpgradeLevel(1));
        (level.CountUpgradeLabel, level.CountCostLabel) = Upgrade(level.FloorButtons, "Count", () => level.UpgradeLevel(2));

        var door = Make("Door", lane.transform);
        // One clip, Hide, lasting 0.45 s and sending no message.
        level.LockDoor = Anim(door, null, ("Hide", 0.45f, null));
        level.LockButtons = Ui("Lock", door.transform);
        level.LockCostLabel = Text("Cost", Btn("Buy", level.LockButtons.transform, level.BuyLine).transform);
        // The notice text keeps its {0} exactly as written here.
        level.LockLevelLabel = Text("Notice", level.LockButtons.transform, "Opens at level {0}");
        return level;
    }

    /// <summary>
    /// Adds an empty Animator and an UpgradeButton to the button. The returned tuple holds the
    /// Price child first and the Level child second.
    /// </summary>
    static (TextMeshProUGUI, TextMeshProUGUI) Upgrade(GameObject parent, string name, UnityAction click)
    {
        var button = Btn(name, parent.transform, click);
        Anim(button.gameObject);
        button.gameObject.AddComponent<UpgradeButton>();
        return (Text("Price", button.transform), Text("Level", button.transform));
    }

    static void BuildTutorial()
    {
        // The tutorial window and its Swipe and Tap roots start active; Fullscreen starts
        // inactive.
        var tutorial = Make("TutorialController").AddComponent<TutorialController>();
        var window = Ui("Tutorial", null);
        tutorial.TutorialWindow = Anim(window);
        tutorial.AllMonologs = new[]
        {
            "Swipe along the lane to throw the ball!",
            "Upgrades make your lane faster and richer.",
            "Your level is full: collect the level-up bonus!",
            "A new lane is waiting for you.",
            "Scroll to see every lane.",
        };
        tutorial.SwipeRoot = Ui("Swipe", window.transform).transform;
        tutorial.TapRoot = Ui("Tap", window.transform).transform;
        var fullscreen = Ui("Fullscreen", window.transform, false);
        // Fullscreen becomes the modal. While it is active, Tap only accepts targets whose path
        // begins with "Tutorial/Fullscreen". For example, "Tutorial/Fullscreen/Close" passes,
        // while a HUD button is reported as covered.
        tutorial.FullscreenWindow = modal = fullscreen;
        // Index 0 is the left side and index 1 the right. Both sides, and their monologs, start
        // inactive.
        tutorial.SpeakerSides = new[] { Side("Left", fullscreen), Side("Right", fullscreen) };
        Btn("Close", fullscreen.transform, () => tutorial.HideTutorial(0));
    }

    static TutorialSidePreset Side(string name, GameObject parent)
    {
        // The label is created active. It only counts as activeInHierarchy, and so only appears in
        // ScreenText, once the side and its monolog are both active.
        var side = Ui(name, parent.transform, false);
        var monolog = Ui("Monolog", side.transform, false);
        return new TutorialSidePreset { Object = side, Monolog = monolog, Label = Text("Text", monolog.transform) };
    }

    /// <summary>
    /// Builds the HUD, the boost and ad buttons, the fly-label prefab, and the windows, each window
    /// starting hidden.
    /// </summary>
    static void BuildInterface(EZCameraShake.CameraShaker shaker)
    {
        var face = Make("Interface").AddComponent<Interface>();
        var hud = Ui("HUD", null);
        var notch = hud.AddComponent<ScreenAdapter>();
        notch.MyDevice = ScreenAdapter.AdaptationDevice.iPhoneX;
        notch.MyType = ScreenAdapter.AdaptationType.Rect;
        notch.RectValue = new Vector4(0, 0, 0, -90);
        face.GameRoundedCoins = Text("Coins", hud.transform);
        face.GameClearCoins = Text("CoinsExact", hud.transform);
        face.GameLevelProgress = Bar("Progress", hud.transform);
        face.GameLevelLabel = Text("Level", hud.transform);
        // Tap on an inactive or non-interactable button only prints a notice, so LevelUp responds
        // only while the Interface keeps it interactable.
        face.GameLevelUp = Btn("LevelUp", hud.transform, face.ShowLevelUp);
        Btn("Settings", hud.transform, face.DrawSettings);

        face.BoostButton = Btn("Boost", hud.transform, face.WatchAdForBoost);
        Anim(face.BoostButton.gameObject);
        // BonusMultButton is set only here, which tells this UpgradeButton apart from the lane
        // upgrade buttons.
        face.BoostButton.gameObject.AddComponent<UpgradeButton>().BonusMultButton = true;
        face.BoostTimeLabel = Text("Label", face.BoostButton.transform, "for 5 min");
        // The timer's parent starts inactive, so Time stays out of ScreenText until something
        // activates BoostTimer.
        face.BoostTimer = Text("Time", Ui("BoostTimer", hud.transform, false).transform);

        // AdButton returns the GameObject, not the Button, so BonusButton holds the object itself.
        var bonus = AdButton("Bonus", hud.transform, face.PickBonusCup, false);
        face.BonusButton = bonus;
        face.BonusTimer = Bar("Timer", bonus.transform);
        face.BonusValue = Text("Value", bonus.transform);
        face.RushButton = AdButton("Rush", hud.transform, face.PickRushBarrel, false);
        face.RushTimer = Bar("Timer", face.RushButton.transform);
        face.RushTimerButton = Ui("RushTimer", hud.transform, false);
        face.RushTimerImage = Bar("Fill", face.RushTimerButton.transform);
        face.RushTimerLabel = Text("Label", face.RushTimerButton.transform);
        face.RushShackers = new[] { shaker };
        face.RushScreen = Ui("RushScreen", null, false);
        // The flame is built at the root and then registered as an asset by Prefab.
        var floorFlame = Make("RushFloorFlame");
        Art(floorFlame);
        floorFlame.AddComponent<RushFloorFlame>();
        face.RushFloorFlamePrefab = Prefab(floorFlame);

        var fly = Ui("FlyLabel", null);
        fly.AddComponent<FlyLabel>().MoneyLabel = Text("Money", fly.transform);
        // Starts in state Fly, and Destroy fires at the end of its 1 s clip, which is 60 frames.
        Anim(fly, "Fly", ("Fly", 1, "Destroy"));
        face.FlyLabelPrefab = Prefab(fly);
        face.FlyLabelRoot = Ui("FlyLabels", null).transform;

        var windows = Ui("Windows", null);
        // Only the device and a 0.8 scale are set on this adapter; the HUD adapter above uses a
        // rect value instead.
        var tablet = windows.AddComponent<ScreenAdapter>();
        tablet.MyDevice = ScreenAdapter.AdaptationDevice.iPad;
        tablet.TransformSize = new Vector3(0.8f, 0.8f, 1);
        var offline = Ui("Offline", windows.transform, false);
        face.OfflineEarning = Anim(offline);
        face.OfflineEarningLabel = Text("Coins", offline.transform);
        // Offline, LevelUp and BonusWindow each hold a child named Collect, and Tap takes the
        // first active match. "LevelUp/Collect" picks one of them, and the HUD LevelUp button is
        // left out because it has no such child.
        Btn("Collect", offline.transform, face.CloseOfflineIncome);
        AdButton("Ad", offline.transform, face.WatchAdForOfflineIncome);

        var levelUp = Ui("LevelUp", windows.transform, false);
        face.LevelUpWindow = Anim(levelUp);
        face.LevelUpBonusLabel = Text("Bonus", levelUp.transform);
        Btn("Collect", levelUp.transform, face.CloseLevelUp);
        AdButton("Ad", levelUp.transform, face.WatchAdForLevelUp);

        face.SettingsWindow = Ui("Settings", windows.transform, false);
        // Sound gets no Button, so Tap finds nothing to press under it. Vibro is a Button, with
        // its On and Off labels as children.
        var sound = Ui("Sound", face.SettingsWindow.transform);
        face.SoundButtons = new Settings.SettingsButtonPreset { ActiveButton = Text("On", sound.transform, "sound on").gameObject, InactiveButton = Text("Off", sound.transform, "sound off").gameObject };
        var vibro = Btn("Vibro", face.SettingsWindow.transform, face.ChangeVibro);
        face.VibroButtons = new Settings.SettingsButtonPreset { ActiveButton = Text("On", vibro.transform, "vibration on").gameObject, InactiveButton = Text("Off", vibro.transform, "vibration off").gameObject };

        face.BonusWindow = Ui("BonusWindow", windows.transform, false);
        Btn("Collect", face.BonusWindow.transform, face.CloseBonusWindow);
        AdButton("Ad", face.BonusWindow.transform, face.WatchAdForBonusCoins);
    }

    static void BuildPrefabs(MapController map)
    {
        map.SkittleSecondLayerColor = new Color(0.8f, 0.8f, 0.8f);
        // Range(1, 10) yields 1 to 10, so the prefabs are Ball1 to Ball10, and Ball n sits at
        // index n - 1.
        map.AllBalls = Enumerable.Range(1, 10).Select(BallPrefab).ToArray();
        // Each of the integers 0 to 9 is cast to SkittleType, and the prefab is named by ToString.
        map.AllSkittles = Enumerable.Range(0, 10).Select(i => SkittlePrefab((SkittleType)i)).ToArray();
        map.AllSkittleSets = Enumerable.Range(1, 10).Select(i => SetPrefab($"Set{i}", 10, map.SkittleSecondLayerColor)).ToArray();
        map.BonusSkittleSet = SetPrefab("BonusSet", 1, map.SkittleSecondLayerColor);
        // Builds fresh Barrel and Cup prefabs; these are separate objects from any in AllSkittles.
        map.BonusSkittles = new[] { SkittlePrefab(SkittleType.Barrel), SkittlePrefab(SkittleType.Cup) };
        map.BarrelEffectPrefab = Effect("BarrelEffect");
        map.BarrelsExplosionPrefab = Effect("BarrelsExplosion");
        map.CupEffectPrefab = Effect("CupEffect");
        map.AllBreakableBottles = new[] { Pieces("BottlePieces1", 3), Pieces("BottlePieces2", 4) };
        var melon = Make("MelonBreak");
        var melonBreak = melon.AddComponent<MelonBreak>();
        // The points sit at x = 0.15i - 0.3: -0.15, 0 and 0.15.
        melonBreak.PartsPoints = Enumerable.Range(1, 3).Select(i => Make($"Point{i}", melon.transform, 0.15f * i - 0.3f, 0).transform).ToArray();
        melonBreak.Parts = new[] { Pieces("MelonPart1", 0, true), Pieces("MelonPart2", 0, true) };
        map.MelonBreakPrefab = Prefab(melon);
        map.SparkEffectPrefab = Effect("SparkEffect");
        map.BurgerBreakablePrefab = Pieces("BurgerPieces", 3);
        map.BurgerEffectPrefab = Effect("BurgerEffect");
        // The smoke flag adds an art-only Smoke child with no body.
        map.DynamiteBreakablePrefabs = new[] { Pieces("DynamitePieces1", 2, false, true), Pieces("DynamitePieces2", 3, false, true), Pieces("DynamitePieces3", 4, false, true) };
        map.DynamiteEffectPrefab = Effect("DynamiteEffect");
        map.PhoneBreakablePrefabs = new[] { Pieces("PhonePieces1", 2, false, true), Pieces("PhonePieces2", 3, false, true) };
        map.PhoneEffectPrefab = Effect("PhoneEffect");
        map.BearBreakablePrefabs = new[] { Pieces("BearPieces1", 2), Pieces("BearPieces2", 3) };
        map.BearEffectPrefab = Effect("BearEffect");
        map.BearLittleEffectPrefab = Effect("BearLittleEffect");
        map.VineBreakablePrefabs = new[] { Pieces("VinePieces1", 2), Pieces("VinePieces2", 3) };
        map.VineEffectPrefab = Effect("VineEffect");
        map.BulbBreakablePrefabs = new[] { Pieces("BulbPieces1", 2), Pieces("BulbPieces2", 3) };
        map.BulbEffectPrefab = Effect("BulbEffect");
        var flame = Make("RushFlame");
        flame.AddComponent<RushFlame>();
        Art(Make("Flame", flame.transform));
        map.RushFlamePrefab = Prefab(flame);
    }

    static GameObject BallPrefab(int n)
    {
        var ball = Make($"Ball{n}");
        ball.tag = "Ball";
        Art(ball);
        // FreezeAll locks both position and rotation, so the body stays still until its
        // constraints change.
        ball.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        ball.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        ball.AddComponent<Ball>();
        return Prefab(ball);
    }

    static GameObject SkittlePrefab(SkittleType type)
    {
        var skittle = Make(type.ToString());
        // VisibleInsideMask shows the skittle only where a SpriteMask covers it, such as a lane's
        // Mask.
        Art(skittle).maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        skittle.AddComponent<Rigidbody2D>();
        skittle.AddComponent<PolygonCollider2D>().Size = new Vector2(0.3f, 0.6f);
        var script = skittle.AddComponent<Skittle>();
        script.MyType = type;
        // Two presets, cracked then broken, each with one sprite named after the type and the
        // stage, for example "Barrel cracked".
        script.Broken = new[] { "cracked", "broken" }.Select(stage => new BreakSkittlePreset { Sprite = new[] { new Sprite($"{type} {stage}") } }).ToArray();
        return Prefab(skittle);
    }

    static GameObject SetPrefab(string name, int points, Color secondLayer)
    {
        var set = Make(name);
        var script = set.AddComponent<SkittleSet>();
        // The points start inactive and are spaced 0.25 apart, so a ten-point set spans x = 0 to
        // 2.25.
        script.SkittlesPoints = Enumerable.Range(0, points).Select(i => Make($"Point{i + 1}", set.transform, 0.25f * i, 0, false).transform).ToArray();
        script.Layers = new[]
        {
            new PhysicsLayerPreset { FromID = 5, Layer = 9, Order = 1, LayerColor = secondLayer },
            new PhysicsLayerPreset { FromID = 0, Layer = 0, Order = 2, LayerColor = Color.white },
        };
        return Prefab(set);
    }

    // Pieces with bodies; a piece prefab of its own when count is 0; optional smoke without a body.
    static GameObject Pieces(string name, int count, bool single = false, bool smoke = false)
    {
        var root = Make(name);
        for (int i = 0; i < count; i++)
            Pieces($"Piece{i + 1}", 0, true).transform.SetParent(root.transform, false);
        if (single)
        {
            // Only single pieces get art and a body on the root itself; multi-piece roots stay
            // bare.
            Art(root);
            root.AddComponent<Rigidbody2D>();
        }
        if (smoke) Art(Make("Smoke", root.transform));
        return Prefab(root);
    }

    static GameObject Effect(string name)
    {
        var effect = Make(name);
        Art(effect);
        return Prefab(effect);
    }
    #endregion

    #region Helpers
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root. SetActive runs after parenting and affects
        // only this object, so children made later keep their own active flag.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // UI objects are plain GameObjects to Tap and ScreenText; the only extra is the
        // RectTransform.
        var go = Make(name, parent, 0, 0, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        // Labels are always created active; only their parents decide whether they show.
        var label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction click, bool active = true)
    {
        var button = Ui(name, parent, active).AddComponent<Button>();
        // The listener is added once, and Tap invokes it only when the button is active and
        // interactable.
        button.onClick.AddListener(click);
        return button;
    }

    static GameObject AdButton(string name, Transform parent, UnityAction click, bool active = true)
    {
        var button = Btn(name, parent, click, active).gameObject;
        button.AddComponent<AdsButton>();
        return button;
    }

    /// <summary>
    /// ScreenText prints fillAmount times 100 with no decimals, so a fill of 0.25 reads "25%".
    /// </summary>
    static Image Bar(string name, Transform parent) => Ui(name, parent).AddComponent<Image>();

    static SpriteRenderer Art(GameObject go)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = blank;
        return renderer;
    }

    /// <summary>
    /// Each clip's message is placed at the clip's own length, which is its end. A repeated state
    /// name replaces the earlier clip. Called with no clips, the animator is left empty with a null
    /// start state.
    /// </summary>
    static Animator Anim(GameObject go, string startState = null, params (string State, float Length, string Message)[] clips)
    {
        var animator = go.AddComponent<Animator>();
        animator.StartState = startState;
        foreach (var (state, length, message) in clips)
        {
            animator.Clips[state] = new Animator.Clip { Length = length };
            if (message != null) animator.Clips[state].Events.Add((length, message));
        }
        return animator;
    }

    static GameObject Prefab(GameObject go)
    {
        // The object is registered as an asset and then returned unchanged, so a caller can build
        // and assign a prefab in one expression.
        Player.MakeAsset(go);
        return go;
    }
    #endregion
}
