// The example: it does Unity's part for the game. It builds the loading scene and the game scene
// "tset" in code (no scene file; the art is blank placeholders), runs the frames through the
// stand-in's PlayerLoop and hands typed input and collisions to the scripts.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Host has no instance state: Main feeds console lines to Run, every command drives frames through
/// PlayerLoop, and Status prints one summary line after each command.
/// </summary>
public static class Host
{
    /// <summary>
    /// Ninja checks these names in this order and reports the first one that is playing, so the
    /// order decides which name shows if several play at once.
    /// </summary>
    static readonly string[] Animations = { "Ninja_Jump_Left", "Ninja_Jump_Right", "Ninja_Stick_Left", "Ninja_Stick_Right", "Ninja_Stand_Left", "Ninja_Stand_Right" };
    /// <summary>
    /// One shared empty clip fills every sound array below, so each script that picks a clip from
    /// an array finds one element.
    /// </summary>
    static readonly AudioClip Blank = new AudioClip();

    /// <summary>
    /// Passing "Android" anywhere among the arguments starts as Android; any other arguments start
    /// as LinuxPlayer.
    /// </summary>
    static void Main(string[] args)
    {
        bool quit = false;
        // The flag is checked only before the next line is read, so a command that quits the game
        // still gets its Status line printed.
        Application.quitting += () => quit = true;
        Launch(args.Contains("Android") ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer);
        string line;
        // The loop also ends when input runs out, because ReadLine then returns null.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            // Status is printed after every line, including unknown commands that ran no frame.
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// Starts the game as Unity does on that platform: a 720x1280 screen and the loading scene.
    /// </summary>
    public static void Start(RuntimePlatform platform)
    {
        Application.platform = platform;
        Screen.width = 720;
        Screen.height = 1280;
        // With timeScale at 1 from the start, Meet delivers collisions until the game itself
        // pauses time.
        Time.timeScale = 1;
        // The scene builder is assigned before the first Load call.
        PlayerLoop.Build = Build;
        PlayerLoop.Load("Loading");
    }

    /// <summary>
    /// Starts the game and runs frames until the game scene has run its first one.
    /// </summary>
    public static void Launch(RuntimePlatform platform)
    {
        Start(platform);
        // Frames keep running while Game_Manager is not yet found (the ?. yields null) or while
        // its GameState is still null.
        while (GameObject.Find("Game_Manager")?.GetComponent<SC_GameManager>().GameState == null)
        {
            PlayerLoop.Frame();
        }
    }

    /// <summary>
    /// Runs one typed command: tap X Y, key NAME, wait S, touch A B, leave A B or banner.
    /// </summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so "tap   3  4" still splits into three words.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        // Both coordinates must parse as floats in the current culture; otherwise the line falls
        // through to the unknown-command branch.
        if (words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], out x) && float.TryParse(words[2], out y))
        {
            PlayerLoop.Frame(new Vector2(x, y));
        }
        else if (words.Length == 2 && words[0] == "key")
        {
            // One frame runs with the named button pressed.
            PlayerLoop.Frame(button: words[1]);
        }
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out x))
        {
            // Seconds become frames at 60 per second, rounded: "wait 0.5" gives 30 frames, and
            // "wait 0" or a negative time gives none.
            for (int frame = 0; frame < Math.Round(x * 60); frame++)
            {
                PlayerLoop.Frame();
            }
        }
        else if (words.Length == 3 && (words[0] == "touch" || words[0] == "leave"))
        {
            // Find yields null for an unknown name, and Meet reports that case instead of
            // throwing.
            Meet(GameObject.Find(words[1]), GameObject.Find(words[2]), words[0] == "touch" ? "OnTriggerEnter2D" : "OnTriggerExit2D");
        }
        else if (line.Trim() == "banner")
        {
            // The callback prints "banner closed" once BannerSystem reports that the banner has
            // closed.
            GameObject.Find("Banner").GetComponent<BannerSystem>().Show(() => Console.WriteLine("banner closed"));
        }
        else
        {
            Console.WriteLine("unknown command: " + line);
        }
    }

    // As the physics engine reports two enabled colliders meeting while time runs: the message to
    // each with the other's collider, then one frame.
    static void Meet(GameObject a, GameObject b, string message)
    {
        // The ?. lets a missing object count the same as an object without a collider.
        Collider2D first = a?.GetComponent<Collider2D>();
        Collider2D second = b?.GetComponent<Collider2D>();
        if (first == null || second == null)
        {
            Console.WriteLine("no such object with a collider");
            return;
        }
        // Disabled colliders or a paused game (timeScale 0) send no messages, but the frame below
        // still runs.
        if (first.enabled && second.enabled && Time.timeScale > 0)
        {
            // Each object receives the other object's collider, as in a real trigger pair.
            a.SendMessage(message, second);
            b.SendMessage(message, first);
        }
        // One frame runs after the messages so that scripts react to them within the same command.
        PlayerLoop.Frame();
    }

    /// <summary>
    /// One line in place of the screen.
    /// </summary>
    static string Status()
    {
        SC_GameManager manager = GameObject.Find("Game_Manager").GetComponent<SC_GameManager>();
        return string.Format("{0} Player1Count {1} Player2Count {2} | {3} | {4} | camera {5} | drawn: {6}",
            manager.GameState, manager.Player1Count, manager.Player2Count, Ninja("Player1"), Ninja("Player2"),
            Camera.main.transform.position,
            string.Join(", ", PlayerLoop.Scene.Where(o => o.activeInHierarchy && o.GetComponent<SpriteRenderer>()?.enabled == true).Select(o => o.name)));
    }

    static string Ninja(string name)
    {
        GameObject player = GameObject.Find(name);
        // The animation sits on the child "Ninja" object, which Player_Control holds in its Player
        // field.
        Animation animation = player.GetComponent<Player_Control>().Player.GetComponent<Animation>();
        // IsPlaying is used as the predicate, and "-" stands in when no listed animation plays.
        return name + " " + player.transform.position + " " + (Animations.FirstOrDefault(animation.IsPlaying) ?? "-");
    }

    /// <summary>
    /// Names other than "Loading" and "tset" are printed but build nothing.
    /// </summary>
    static void Build(string name)
    {
        Console.WriteLine("scene " + name);
        if (name == "Loading")
        {
            new GameObject("Loading").AddComponent<LoadingDummy>();
        }
        else if (name == "tset")
        {
            BuildGame();
        }
    }

    // The objects come in the order that their scripts run in: the touch manager before the buttons,
    // a button before the script that reacts to it.
    static void BuildGame()
    {
        // The MainCamera tag is what lets Camera.main in Status find this camera; z -10 puts it in
        // front of the world at z 0.
        GameObject camera = Make("Main Camera", null, 0, 0, "MainCamera");
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        Camera_Control follow = camera.AddComponent<Camera_Control>();
        // The touch manager is created before every button, so it runs before them in each frame.
        Make("TouchManager").AddComponent<SC_TouchManager>();

        // The UI rides on the camera, nearer to it than the world, so that a tap keeps its place.
        GameObject ui = Make("UI", camera);
        // Local z 5 under the camera puts the UI at world z -5, between the camera and the world,
        // and moves it with the camera.
        ui.transform.localPosition = new Vector3(0, 0, 5);
        GameObject redStart = Button("RedStartButton", ui, 1.8f, -4, 2.4f, 1.2f, "RedButton");
        GameObject blueStart = Button("BlueStartButton", ui, -1.8f, -4, 2.4f, 1.2f, "BlueButton");
        GameObject newGame = Button("NewGame", ui, 0, -5.6f, 2, 0.6f, "NewGame");
        GameObject pause = Button("PauseButton", ui, 0, 5.6f, 1, 1, "PauseButton");

        GameObject managerObject = Make("Game_Manager");
        SC_GameManager manager = managerObject.AddComponent<SC_GameManager>();
        managerObject.AddComponent<admobtest>().Game_Manager = managerObject;

        GameObject homeMenu = Make("HomeMenu", ui);
        homeMenu.AddComponent<AudioSource>();
        SC_UI_HomeMenuManager home = homeMenu.AddComponent<SC_UI_HomeMenuManager>();
        home.RedStartButton = redStart;
        home.BlueStartButton = blueStart;
        home.NewGame = newGame;
        home.MenuUI = homeMenu;
        home.StartSound = new[] { Blank };
        // Each name must exactly match a public field of the script, because GetField finds only
        // public fields and a miss returns null.
        Wire(home, ui, "RedReady", "BlueReady", "Logos1", "Logos2", "Logos3", "Background");

        GameObject inGame = Make("InGame", ui);
        // With the pause button moved under InGame, deactivating InGame hides it as well.
        pause.transform.parent = inGame.transform;
        UI_InGameManager game = inGame.AddComponent<UI_InGameManager>();
        game.Game_Manager = managerObject;
        game.PauseButton = pause;
        game.GotoHome = Button("GotoHome", inGame, 0, -1, 3, 1, "GoToHomeButton");
        game.ContinueButton = Button("ContinueButton", inGame, 0, 1, 3, 1, "ContinueButton");
        Wire(game, inGame, "RedScore0", "RedScore1", "RedScore2", "RedScore3", "BlueScore0", "BlueScore1", "BlueScore2", "BlueScore3",
            "InGameBlueJumpButton", "InGameRedJumpButton", "RedScore", "BlueScore", "RedWin", "BlueWin", "Count_1", "Count_2", "Count_3", "GUI_Menu");
        // InGame starts inactive so the home menu is what shows first; the home menu keeps it in
        // InGameUI.
        inGame.SetActive(false);
        home.InGameUI = inGame;

        GameObject stage = Make("Stage");
        manager.Stage = stage;
        manager.GUI_InGame = inGame;
        // Stage2 and Stage3 both sit at local y -200 under Stage.
        manager.Stages = new[] { Drawn("Stage1", stage), Drawn("Stage2", stage, 0, -200), Drawn("Stage3", stage, 0, -200) };

        Player_Control player1 = Player("Player1", -1.2f, Player_Control.SelectPlayer.Player1);
        Player_Control player2 = Player("Player2", 1.2f, Player_Control.SelectPlayer.Player2);
        // Each player gets the other as its opponent.
        player1.Opponent = player2.gameObject;
        player2.Opponent = player1.gameObject;
        follow.Target = player1.gameObject;

        // Walls 40 tall centred at y 15 span y -5 to 35, which covers both the ground at 0 and the
        // finish ground at 30.
        Box("Wall_L", null, -2.2f, 15, 0.4f, 40, "Wall_L");
        Box("Wall_R", null, 2.2f, 15, 0.4f, 40, "Wall_R");
        Box("Ground", null, 0, 0, 4.8f, 0.4f, "Ground");
        Box("FinishGround", null, 0, 30, 4.8f, 0.4f, "FinishGround");

        // The rock is built like any box and then taken out of the scene list, leaving it only as
        // the item's DropItem template.
        GameObject rock = Box("Rock", null, 0, 0, 0.4f, 0.4f);
        rock.AddComponent<SC_Rock>();
        // A prefab: kept out of the running scene, as Unity's prefab assets are.
        PlayerLoop.Scene.Remove(rock);
        SC_Item_Rock item = Box("ItemBox", null, 0, 8, 0.6f, 0.6f).AddComponent<SC_Item_Rock>();
        // The drop zone sits at y 11, three units above the item box at y 8.
        item.DropZone = Make("DropZone", null, 0, 11);
        item.DropItem = rock;

        GameObject bannerObject = Make("Banner", ui, 0, 3);
        BannerSystem banner = bannerObject.AddComponent<BannerSystem>();
        banner.width = 300;
        banner.height = 100;
        banner.camera = camera.GetComponent<Camera>();
        // Setting the BANNER_URL environment variable overrides the banner address.
        banner.url = Environment.GetEnvironmentVariable("BANNER_URL") ?? "http://localhost:8000/banner.txt";
        banner.image = Drawn("BannerImage", bannerObject);
        banner.image.AddComponent<BoxCollider>();
        banner.close = Drawn("BannerClose", bannerObject, 1.75f, 0.75f);
        // The close button's 3D collider is 0.5 by 0.5 at local (1.75, 0.75), near the banner's
        // upper right.
        banner.close.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1);

        SC_UIManager uiManager = Make("UIManager", ui).AddComponent<SC_UIManager>();
        uiManager.HomeMenu = homeMenu;
        uiManager.InGame = inGame;
        uiManager.Game_Manager = managerObject;
    }

    static Player_Control Player(string name, float x, Player_Control.SelectPlayer selected)
    {
        // Players start at y 1.7 above the ground at y 0, on opposite sides of the centre.
        GameObject player = Box(name, null, x, 1.7f, 0.5f, 0.8f, "Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<AudioSource>();
        Player_Control control = player.AddComponent<Player_Control>();
        control.selectedplayer = selected;
        control.StickTime = 0.5f;
        control.P_Jump_Power = 300;
        control.GuiTouchCount = Make("TouchCount", player).AddComponent<GUIText>();
        control.GuiJumpCount = Make("JumpCount", player).AddComponent<GUIText>();
        control.EffectWall = Make("EffectWall", player);
        control.EffectWall.AddComponent<ParticleSystem>();
        control.Player = Make("Ninja", player);
        control.Player.AddComponent<Animation>();
        control.NjumpClips = new[] { Blank };
        control.PjumpClips = new[] { Blank };
        control.WinSound = new[] { Blank };
        return control;
    }

    // Sets each named field of the script, as Unity's inspector does, to a new drawn object of that name.
    static void Wire(MonoBehaviour script, GameObject parent, params string[] names)
    {
        foreach (string name in names)
        {
            script.GetType().GetField(name).SetValue(script, Drawn(name, parent));
        }
    }

    /// <summary>
    /// Without a parent the object is a root; the local z is always set to 0, and the caller
    /// changes it afterwards where needed.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject made = new GameObject(name);
        made.tag = tag;
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    // A drawn object: blank art in a SpriteRenderer.
    static GameObject Drawn(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject made = Make(name, parent, x, y, tag);
        made.AddComponent<SpriteRenderer>();
        return made;
    }

    static GameObject Box(string name, GameObject parent, float x, float y, float width, float height, string tag = "Untagged")
    {
        GameObject made = Drawn(name, parent, x, y, tag);
        made.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return made;
    }

    static GameObject Button(string name, GameObject parent, float x, float y, float width, float height, string tag)
    {
        // A button is a tagged, drawn box with a collider, plus SC_UIButton and an Animation.
        GameObject made = Box(name, parent, x, y, width, height, tag);
        made.AddComponent<SC_UIButton>();
        made.AddComponent<Animation>();
        return made;
    }
}
