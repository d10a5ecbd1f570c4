/*
 * Builds the game's whole object tree in code and fills each component's inspector fields by hand.
 * It clears static state in GameManager and seeds the sign-in and leaderboard services' data, then
 * activates the root and runs one frame. Build must run before Run, Press, Swipe, Send and Screen,
 * which all act on the objects it made. Input is fed through the static Input fields and then
 * played through PlayerLoop.RunFrame, so an input lasts exactly the frames run while it is set.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using PlayFab;
using ObraNor;

/// <summary>
/// The host's part: builds the scene as the Unity scene holds it (objects, components, inspector
/// values, prefabs), and plays the player's input into frames.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The layers feed bit masks: 1 &lt;&lt; 8 = 256 is the ground mask, and 1 &lt;&lt; 10 = 1024
    /// is what the weapon may hit.
    /// </summary>
    public const int GroundLayer = 8, ZombieLayer = 10;
    /// <summary>
    /// Each terrain piece's ground, bridge and next spawn point are placed from this length, so
    /// pieces join end to end every 200 units.
    /// </summary>
    public const float PieceLength = 200;

    /// <summary>
    /// SetParent with false keeps local values, so x and y are relative to the parent; the object's
    /// own active flag is set last.
    /// </summary>
    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        return Obj(name, parent, x, y).AddComponent<T>();
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        var txt = Add<Text>(name, parent);
        txt.text = text;
        return txt;
    }

    /// <summary>
    /// A Sprite with only its name, so printed or assigned art can be told apart by name.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Returns the same component, so a sprite can be added inline where the component is assigned.
    /// </summary>
    static T WithArt<T>(T c, string art) where T : Component
    {
        c.gameObject.AddComponent<SpriteRenderer>().sprite = Art(art);
        return c;
    }

    /// <summary>
    /// Five coin objects share one start and end pair; the end may be null, as the shop passes.
    /// </summary>
    static CoinAnim CoinAnimation(Transform parent, Transform start, Transform end)
    {
        var anim = Add<CoinAnim>("CoinAnim", parent);
        for (int i = 0; i < 5; i++)
        {
            Add<UICoinObj>("Coin", anim.transform);
        }
        anim.startEndPos = new[] { new StartEndPos { startPos = start, endPos = end } };
        return anim;
    }

    /// <summary>
    /// Builds the scene under an inactive root, then activates it, so Awake sees every value.
    /// </summary>
    public static GameObject Build()
    {
        // Static state outlives the objects, so it is reset before building again. Every booster
        // is unequipped so GetBoostValue starts from base seconds.
        PlayerLoop.Reset();
        GameManager.reviveActive = false;
        foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
        {
            GameManager.SetBoostData(type, false);
        }
        var root = new GameObject("Scene");
        root.SetActive(false);
        var r = root.transform;
        // Objects under this inactive holder stay inactive in the hierarchy even after the root
        // activates, so the templates kept here do not run in place.
        var prefabs = Obj("Prefabs", r, active: false).transform;

        var gm = Add<GameManager>("GameManager", r);
        gm.whatsGround = 1 << GroundLayer;
        gm.TitlControl = true;
        gm.coins = 100;
        // The start position is (5, 2) relative to the root.
        gm.startPos = Obj("StartPos", r, 5, 2).transform;

        var sounds = Add<SoundsManager>("SoundsManager", r);
        sounds.source = sounds.gameObject.AddComponent<AudioSource>();
        // Clip names come from the enum in its order, so PlayClip's (int)type index finds the
        // matching clip.
        sounds.clips = Enum.GetNames(typeof(AudioClipType)).Select(n => new AudioClip { name = n }).ToArray();

        // Camera with the sky and the blood splats.
        var cam = Add<CameraController>("Main Camera", r, 0, 0);
        cam.speed = new Vector3(10, 10, 10);
        cam.bg = WithArt(Obj("Sky", cam.transform, 0, 1.2f).transform, "Sky");
        var bloods = Obj("BloodSplatters", cam.transform).transform;
        WithArt(Add<BloodSplate>("Blood", bloods, -3, 2), "Blood");
        WithArt(Add<BloodSplate>("Blood", bloods, 4, -1), "Blood");
        gm.cam = cam;

        // The car prefab.
        var car = Obj("Car", prefabs);
        car.tag = "Player";
        var cc = car.AddComponent<CarController>();
        cc.rb = car.AddComponent<Rigidbody2D>();
        cc.rb.gravityScale = 3;
        car.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        var front = Add<CircleCollider2D>("Wheel_Front", car.transform, 1.5f, -0.8f);
        var back = Add<CircleCollider2D>("Wheel_Back", car.transform, -1.5f, -0.8f);
        front.radius = back.radius = 0.5f;
        // The wheel order is back then front.
        cc.wheels = new[] { back, front };
        cc.backWheel = car.AddComponent<WheelJoint2D>();
        cc.frontWheel = car.AddComponent<WheelJoint2D>();
        cc.weapon = Add<Weapon>("Weapon", car.transform, 1, 0.5f);
        cc.weapon.whatToHit = 1 << ZombieLayer;
        // The fire point sits one unit ahead of the weapon.
        Obj("Fire Point", cc.weapon.transform, 1, 0);
        cc.weapon.BulletTrailPrefab = WithArt(Add<MoveTrail>("BulletTrail", prefabs), "Trail").transform;
        cc.weapon.MuzzleFlashPrefab = WithArt(Obj("MuzzleFlash", prefabs).transform, "Flash");
        var spark = Add<LineRenderer>("Spark", car.transform);
        cc.spark = spark.gameObject.AddComponent<Spark>();
        cc.spark.intiObj = Obj("SparkStart", car.transform, 0, 1);
        var flame = WithArt(Add<ChangeSortingOrder>("BoostFlame", car.transform, -2.5f, 0), "Flame");
        flame.sortingLayer = "Foreground";
        cc.boostObj = flame.gameObject;
        // The flip coins stay hidden until something turns them on.
        cc.coinAnim = Obj("FlipCoins", car.transform, 0, 2, false);
        cc.coinAnim.AddComponent<Animator>();
        cc.coinAnim.AddComponent<AnimEvent>();
        gm.carPrefab = cc;

        var destroyAnim = WithArt(Add<Animator>("DestroyAnim", prefabs), "Blast");
        destroyAnim.gameObject.AddComponent<AnimEvent>();
        gm.destroyAnimPrefab = destroyAnim.gameObject;

        // The terrain pool: each piece with its ground, triggers, pickups and a bomb.
        var spawn = Add<SpawnManager>("SpawnManager", r);
        // Seven environments, Bg0 to Bg6. SpawnNext steps EnvIndex modulo 7, so the eighth piece
        // laid wraps back to environment 0.
        spawn.terrainData = Enumerable.Range(0, 7).Select(i => new TerrainData { bg = Art("Bg" + i), bridge = Art("Bridge" + i) }).ToArray();
        // There are three pieces: LayOut spawns two, and SpawnNext takes the first inactive one
        // for the third.
        spawn.envs = new Env[3];
        for (int i = 0; i < spawn.envs.Length; i++)
        {
            var env = spawn.envs[i] = Add<Env>("Env" + i, spawn.transform);
            var e = env.transform;
            // A box 200 wide and 5 tall centred at (100, -2.5) spans x 0 to 200 and y -5 to 0, so
            // its top is the piece's level.
            var ground = Add<BoxCollider2D>("Ground", e, PieceLength / 2, -2.5f);
            ground.size = new Vector2(PieceLength, 5);
            ground.gameObject.tag = CarController.GROUND;
            ground.gameObject.layer = GroundLayer;
            env.bgSpRend = Add<SpriteRenderer>("Bg", e);
            env.connectorSpRend = Add<SpriteRenderer>("Bridge", e, PieceLength, 0);
            env.nextSpawnPos = Obj("NextSpawnPos", e, PieceLength, 0).transform;
            // A despawn trigger sits at x 1 and a sky changer at x 100. Both are 1 wide and 30
            // tall, centred at y 10, so each spans y -5 to 25.
            foreach (var (name, x) in new[] { (CarController.DESPAWN, 1f), (CarController.SKYCHANGER, 100f) })
            {
                var trigger = Add<BoxCollider2D>(name, e, x, 10);
                trigger.size = new Vector2(1, 30);
                trigger.isTrigger = true;
            }
            foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
            {
                // Pickups are spaced by type: Coin 30, NitroBoost 55, Fuel 80, Magnet 105, Spark
                // 130.
                var pickup = WithArt(Add<BoostPickup>(type + "Pickup", e, 30 + 25 * (int)type, 1.2f), type.ToString());
                pickup.boostType = type;
                var col = pickup.gameObject.AddComponent<BoxCollider2D>();
                col.size = Vector2.one;
                col.isTrigger = true;
            }
            var bomb = Add<Bomb>(CarController.BOMB, e, 170, 0.5f);
            bomb.bmbType = BombType.BombMesh;
            // WithArt returns the bomb, so GetComponent fetches the renderer it just added.
            bomb.spRend = WithArt(bomb, "Bomb").GetComponent<SpriteRenderer>();
            bomb.gameObject.AddComponent<Animator>();
            var bombCol = bomb.gameObject.AddComponent<BoxCollider2D>();
            bombCol.size = Vector2.one;
            bomb.mCollider = bombCol;
            // Every piece starts inactive, which is how SpawnNext finds free ones.
            env.gameObject.SetActive(false);
        }

        // The canvas: one object for each screen.
        var ui = Add<UIManager>("UIManager", r);
        var u = ui.transform;
        // Enum names come in declaration order, so (int)Screens indexes this array; only MainMenu
        // starts shown.
        ui.screens = Enum.GetNames(typeof(Screens)).Select(n => Obj(n, u, active: n == "MainMenu")).ToArray();
        var menu = ui.screens[(int)Screens.MainMenu].transform;
        menu.gameObject.AddComponent<ExitGame>();
        Txt("Buttons", menu, "Play | Boosters | Lucky Wheel | Leaderboard | Invite | Sign in");
        // The balance text starts empty; GameManager's Awake fills it through Coins.
        var balance = Txt("Coins", menu);

        var hud = ui.screens[(int)Screens.HUD].transform;
        gm.txtDistance = Txt("Distance", hud);
        gm.txtCoinsCollected = Txt("CoinsCollected", hud);
        // Each timer gets a bar, a text, an animator and a canvas group as its fields.
        Func<string, BoosterType, BoostTimer> timer = (name, type) =>
        {
            var t = Add<BoostTimer>(name, hud);
            t.boostType = type;
            t.bar = Add<Image>("Bar", t.transform);
            t.txt = Txt(name, t.transform);
            t._anim = t.gameObject.AddComponent<Animator>();
            t.cG = t.gameObject.AddComponent<CanvasGroup>();
            return t;
        };
        gm.fuelTime = timer("FuelTimer", BoosterType.Fuel);
        gm.nitroTimer = timer("NitroTimer", BoosterType.NitroBoost);
        gm.magnetTimer = timer("MagnetTimer", BoosterType.Magnet);
        gm.sparkTimer = timer("SparkTimer", BoosterType.Spark);
        // Fuel is left out here, and EndTimerBoost ends it separately.
        gm.boostTimers = new[] { gm.nitroTimer, gm.magnetTimer, gm.sparkTimer };
        gm.airTimer = Add<AirTimer>("AirTimer", hud);
        gm.airTimer.textTimer = Txt("AirTime", gm.airTimer.transform);
        // Index 0 is the bomb warning, as UIManager.ShowWarning uses.
        ui.warnings = new[] { Txt("BombWarning", hud, "Bomb ahead!").gameObject };
        ui.lowFuel = Txt("LowFuel", hud, "Low fuel!").gameObject;
        ui.txtFlip = Txt("FlipText", hud);
        ui.txtLanding = Txt("LandingText", hud);
        // The four popups start hidden and get an exit animation component.
        foreach (var go in new[] { ui.warnings[0], ui.lowFuel, ui.txtFlip.gameObject, ui.txtLanding.gameObject })
        {
            go.AddComponent<AnimExit>();
            go.SetActive(false);
        }
        // The countdown stays hidden until StartGame shows and plays it.
        ui.countdown = Txt("Countdown", hud, "3 2 1 Go").gameObject;
        ui.countdown.AddComponent<Animator>();
        ui.countdown.AddComponent<AnimEvent>();
        ui.countdown.SetActive(false);
        gm.wiperAnim = Add<Animator>("Wiper", hud);

        // The booster shop: a row per booster in BoosterType order (the coin's is hidden), three slots.
        var shop = ui.screens[(int)Screens.Boosters].transform;
        var bm = shop.gameObject.AddComponent<BoosterManager>();
        bm.transSprite = Art("Empty");
        bm.infoDialog = Obj("InfoDialog", shop);
        bm.descText = Txt("Desc", bm.infoDialog.transform);
        // Prices follow BoosterType order: Coin 0, NitroBoost 50, Fuel 40, Magnet 30, Spark 60.
        int[] prices = { 0, 50, 40, 30, 60 };
        // The data is in enum order, so UIEquippedBooster can look up a sprite by (int)type.
        bm.boosterData = Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>().Select(t => new BoosterData
        {
            boostType = t, boosterSp = Art(t.ToString()), boosterPrice = prices[(int)t], boosterTitle = t.ToString(), boosterDesc = "Longer " + t
        }).ToArray();
        foreach (var data in bm.boosterData)
        {
            var row = Add<UIBoosterItem>("Row" + data.boostType, shop);
            row.imgBooster = Add<Image>("Icon", row.transform);
            row.txtPrice = Txt("Price", row.transform);
            row.txtTitle = Txt("Title", row.transform);
            row.txtDesc = Txt("Desc", row.transform);
            // The coin row is built but hidden, so four rows show.
            row.gameObject.SetActive(data.boostType != BoosterType.Coin);
        }
        for (int i = 0; i < 3; i++)
        {
            // The three slots sit at x -100, 0 and 100, with y -200.
            var slot = Add<UIEquippedBooster>("Slot" + i, shop, -100 + 100 * i, -200);
            slot.boosterManager = bm;
            slot.imgBooster = slot.gameObject.AddComponent<Image>();
        }
        bm.coinAnim = CoinAnimation(shop, Obj("CoinStart", shop, 300, 300).transform, null);

        // The lucky wheel with its sectors, end dialog and coin animation.
        var wheelScreen = ui.screens[(int)Screens.LuckyWheel].transform;
        var wheel = wheelScreen.gameObject.AddComponent<LuckyWheel>();
        wheel.wheel = WithArt(Obj("Wheel", wheelScreen).transform, "Wheel");
        // Eight sectors of 45 degrees each. Sector 3 turns 1080 + 135 = 1215 degrees and pays 100.
        wheel.prizes = new[] { 10, 50, 20, 100, 30, 200, 40, 500 };
        Add<AnimEvent>("Intro", wheelScreen).gameObject.AddComponent<Animator>();
        wheel.endDialog = Add<AnimEvent>("EndDialog", wheelScreen).gameObject;
        wheel.txtPrize = Txt("Prize", wheel.endDialog.transform);
        // The coins fly from the end dialog to the wheel screen's balance point.
        wheel.coinAnim = CoinAnimation(wheelScreen, wheel.endDialog.transform, Obj("Balance", wheelScreen, 300, 400).transform);

        // Leaderboard and invites.
        var fb = Add<FBPlayFabManager>("FBPlayFab", r);
        gm.fbPlayFab = fb;
        var board = ui.screens[(int)Screens.Leaderboard].transform;
        fb.leaderParent = Obj("Rows", board).transform;
        // Five rows are made up front and hidden until leaderboard data fills them.
        for (int i = 0; i < 5; i++)
        {
            var row = Add<LeaderItem>("Row", fb.leaderParent);
            row.txtRank = Txt("Rank", row.transform);
            row.txtName = Txt("Name", row.transform);
            row.txtScore = Txt("Score", row.transform);
            row.imgPic = Add<Image>("Pic", row.transform);
            row.gameObject.SetActive(false);
        }
        fb.loaderLeaderboard = Txt("Loader", board, "Loading...").gameObject;
        fb.loaderLeaderboard.SetActive(false);
        fb.dummyPic = Art("DummyPic");
        var invite = ui.screens[(int)Screens.Invite].transform;
        fb.inviteParent = Obj("Friends", invite).transform;
        fb.loaderInvite = Txt("Loader", invite, "Loading...").gameObject;
        fb.loaderInvite.SetActive(false);
        // Indexed by ToggleState: Unchecked is 0 and Checked is 1.
        fb.stateSprites = new[] { Art("Unchecked"), Art("Checked") };
        fb.btnSlctAll = Add<Button>("SelectAll", invite);
        fb.btnSlctAll.image = fb.btnSlctAll.gameObject.AddComponent<Image>();
        fb.itemInvitePref = Add<InviteItem>("InviteItem", prefabs);
        fb.itemInvitePref.txtName = Txt("Name", fb.itemInvitePref.transform);
        fb.itemInvitePref.imgToggle = Add<Image>("Toggle", fb.itemInvitePref.transform);
        // The Coins setter writes all three: main menu, shop and wheel.
        gm.txtCoins = new[] { balance, Txt("Coins", shop), Txt("Coins", wheelScreen) };

        // Scenery: a bird between its two points.
        var birds = Add<Bird>("Birds", r);
        // Both bird points sit at height 12, ten units apart.
        birds.pointA = Obj("PointA", birds.transform, -5, 12).transform;
        birds.pointB = Obj("PointB", birds.transform, 5, 12).transform;
        birds.bird = WithArt(Obj("Bird", birds.transform, 0, 12).transform, "Bird");

        // The services' data, as their servers hold it.
        FB.Users = new System.Collections.Generic.Dictionary<string, string> { ["1001"] = "Alex", ["1002"] = "Sam", ["1003"] = "Kim", ["2001"] = "Lee", ["2002"] = "Max" };
        FB.DeviceUserId = "1001";
        FB.FriendIds = new System.Collections.Generic.List<string> { "1002", "1003" };
        // The board is cleared and then given three Distance scores of 500, 300 and 120. The
        // device user 1001 is not among them.
        PlayFabClientAPI.Reset();
        PlayFabClientAPI.AddPlayer("2001", "Lee", "Distance", 500);
        PlayFabClientAPI.AddPlayer("1002", "Sam", "Distance", 300);
        PlayFabClientAPI.AddPlayer("2002", "Max", "Distance", 120);

        // Activating the root is what wakes the components, after every field above is set.
        root.SetActive(true);
        // One frame runs before returning, so the first printed screen follows it.
        PlayerLoop.RunFrame();
        return root;
    }

    public static void Run(int frames)
    {
        // A count of zero or less runs no frame.
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    /// <summary>
    /// Holds the key down for one frame.
    /// </summary>
    public static void Press(KeyCode key)
    {
        // The key counts as pressed this frame and held only for it; held is cleared after the
        // frame.
        Input.keysDown.Add(key);
        Input.keysHeld.Add(key);
        Run(1);
        Input.keysHeld.Remove(key);
    }

    /// <summary>
    /// A touch over two frames: it begins, then moves 200 pixels that way.
    /// </summary>
    public static void Swipe(Vector2 direction)
    {
        // The touch starts at (500, 500); swiping up ends it at (500, 700) on the next frame.
        var from = new Vector2(500, 500);
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = from } };
        Run(1);
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = from + direction * 200 } };
        Run(1);
    }

    /// <summary>
    /// A button press or an animation event: the method by name on an active object. The argument
    /// is an int, float, bool, the name of an object (its transform is passed) or else a string.
    /// </summary>
    public static void Send(string obj, string method, string arg = null)
    {
        int i;
        float f;
        bool b;
        // GameObject.Find sees only active objects, so an inactive name falls through to the plain
        // string.
        var named = arg == null ? null : GameObject.Find(arg);
        // Parsing is tried in order: int, then float, then bool, then object name, then string. So
        // "3" is an int, "3.5" a float and "true" a bool, even if an object has that name.
        object value = arg == null ? null : int.TryParse(arg, out i) ? i : float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f
            : bool.TryParse(arg, out b) ? b : named ? named.transform : (object)arg;
        var target = GameObject.Find(obj);
        if (target)
            target.SendMessage(method, value);
        else
            Console.WriteLine("no active object " + obj);
    }

    /// <summary>
    /// The car's position and speed, then the text of every active Text.
    /// </summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        var car = GameManager.currCar;
        // The speed has two decimals. The Unity bool test also yields "no car" when no car was
        // made or it was destroyed.
        sb.AppendLine(car ? string.Format("car {0} speed {1:0.00}", car.transform.position, car.rb.velocity.magnitude) : "no car");
        // Only Texts on active objects are found, so hidden screens print nothing.
        foreach (var txt in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            sb.AppendLine(string.Format("{0}: {1}", txt.name, txt.text));
        }
        return sb.ToString();
    }
}
