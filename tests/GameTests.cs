/*
 * Drives the game end to end: most tests launch or start a scene, pass command strings such as
 * tap, wait, touch, key and banner to Host.Run, then read SC_GameManager fields and objects looked
 * up by name. The engine keeps its scene, routines and time scale in static fields, so each test
 * rebuilds the scene before it acts. Launch also points Console output at a fresh StringWriter,
 * which lets a test check printed lines such as "ad shown", "banner closed" or OpenURL. Two banner
 * tests point BANNER_URL at a local port: one serves the list and image from an HttpListener, and
 * the other leaves the port unserved so the fetch fails.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The engine's state is global, as in Unity, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, then the rules that they rest on: each builds the scenes with the example's own code, feeds the typed commands
/// and reads the scripts' fields and objects. Pixels are those of the README's screen.
/// </summary>
public class GameTests
{
    /// <summary>
    /// GameObject.Find returns only active objects, so this throws a NullReferenceException when no
    /// active Game_Manager exists, for example before the Android delay ends.
    /// </summary>
    static SC_GameManager Manager
    {
        get { return GameObject.Find("Game_Manager").GetComponent<SC_GameManager>(); }
    }

    /// <summary>
    /// The output is redirected before Host.Launch, so text printed while the scene is being built
    /// is captured too. Each call replaces the writer, so writers from earlier calls stop receiving
    /// output.
    /// </summary>
    static StringWriter Launch(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Host.Launch(platform);
        return output;
    }

    // Both start buttons, then the countdown.
    static StringWriter Begin(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        // The countdown reaches Count_1 at 2.5 s and ST_Game by 3.5 s (see
        // BothStartButtonsLeadThroughTheCountdownIntoTheGame), so 3.5 s leaves every caller in
        // play.
        StringWriter output = Launch(platform);
        Host.Run("tap 180 240");
        Host.Run("tap 540 240");
        Host.Run("wait 3.5");
        return output;
    }

    static Vector2 Force(string player)
    {
        // PlayerLoop.Frame resets each body's totalForce at the start of every frame, so this
        // reads only the forces added during the most recent frame.
        return GameObject.Find(player).GetComponent<Rigidbody2D>().totalForce;
    }

    static int FreePort()
    {
        // Binding to port 0 makes the OS pick an unused port. The listener is stopped at once, so
        // the port is merely unused, not held, when the caller uses it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void LoadingBuildsTheGameSceneAtOnceOnTheDesktopAndAfterThreeSecondsOnAndroid()
    {
        Host.Start(RuntimePlatform.LinuxPlayer);
        Host.Run("wait 0.02");
        Assert.NotNull(GameObject.Find("Game_Manager"));

        // Android adds a delay: the scene is still missing after 2.9 s and present after 3.1 s, so
        // the switch happens between the two.
        Host.Start(RuntimePlatform.Android);
        Host.Run("wait 2.9");
        Assert.Null(GameObject.Find("Game_Manager"));
        Host.Run("wait 0.2");
        Assert.NotNull(GameObject.Find("Game_Manager"));
    }

    [Fact]
    public void BothStartButtonsLeadThroughTheCountdownIntoTheGame()
    {
        Launch();
        Host.Run("tap 180 240");
        Assert.NotNull(GameObject.Find("BlueReady"));
        Assert.Null(GameObject.Find("RedReady"));
        Assert.Equal("ST_STARTMENU", Manager.GameState);

        // The countdown starts only once both sides have tapped; the first tap alone leaves the
        // state at ST_STARTMENU.
        Host.Run("tap 540 240");
        Assert.Equal("ST_Wait", Manager.GameState);
        Assert.NotNull(GameObject.Find("Count_3"));
        Assert.Null(GameObject.Find("BlueStartButton"));
        Host.Run("wait 2.5");
        Assert.NotNull(GameObject.Find("Count_1"));
        Host.Run("wait 1");
        Assert.Equal("ST_Game", Manager.GameState);
        Assert.NotNull(GameObject.Find("PauseButton"));
    }

    [Fact]
    public void ATapOnAHalfJumpsThatHalfsPlayerOnly()
    {
        Begin();
        // An x of 100 lies on the left half and 620 on the right. The other player's force reads
        // zero because forces are cleared every frame.
        Host.Run("tap 100 640");
        Assert.True(Force("Player1").x > 0);
        Assert.Equal(new Vector2(), Force("Player2"));

        Host.Run("tap 620 640");
        Assert.True(Force("Player2").x < 0);
        Assert.Equal(new Vector2(), Force("Player1"));
    }

    [Fact]
    public void ReachingTheFinishScoresTheRoundAndThreeRoundsEndTheGame()
    {
        Begin();
        Host.Run("tap 100 640");
        GameObject.Find("Player1").transform.localPosition = new Vector3(0, 20, 0);
        Host.Run("touch Player1 FinishGround");
        Assert.Equal(1, Manager.Player1Count);
        Assert.NotNull(GameObject.Find("BlueScore1"));
        Assert.NotNull(GameObject.Find("BlueScore"));

        // 2.1 s after the score, both players are back at their lane starts and exactly one stage
        // sits at the origin.
        Host.Run("wait 2.1");
        Assert.Equal("ST_Wait", Manager.GameState);
        Assert.Equal(new Vector3(-1.2f, 1.7f, 0), GameObject.Find("Player1").transform.localPosition);
        Assert.Equal(new Vector3(1.2f, 1.7f, 0), GameObject.Find("Player2").transform.localPosition);
        Assert.Single(Manager.Stages, stage => stage.transform.localPosition.Equals(new Vector3()));

        Host.Run("wait 3.5");
        // The round ended mid-jump; the first tap after the reset jumps.
        Host.Run("tap 100 640");
        Assert.True(Force("Player1").x > 0);
        Host.Run("touch Player1 FinishGround");
        Host.Run("wait 2.1");
        Host.Run("wait 3.5");
        // This is the third finish for Player1; 3 s later the game stops with timeScale 0 and the
        // winner screen shows.
        Host.Run("touch Player1 FinishGround");
        Host.Run("wait 3");
        Assert.Equal("ST_Finish", Manager.GameState);
        Assert.Equal(3, Manager.Player1Count);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("BlueWin"));
        Assert.NotNull(GameObject.Find("GotoHome"));
    }

    [Fact]
    public void APlayerAtTheItemBoxDropsOneRockThatGroundRemoves()
    {
        Begin();
        Host.Run("touch Player1 ItemBox");
        Assert.False(GameObject.Find("ItemBox").GetComponent<SpriteRenderer>().enabled);
        GameObject rock = Assert.Single(PlayerLoop.Scene, o => o.name == "Rock(Clone)");
        Vector3 dropZone = GameObject.Find("DropZone").transform.position;
        // The rock lands at the drop zone's height, with x between 1 to the left and 2 to the
        // right of it.
        Assert.InRange(rock.transform.position.x - dropZone.x, -1, 2);
        Assert.Equal(dropZone.y, rock.transform.position.y);

        Host.Run("touch Rock(Clone) Ground");
        Assert.DoesNotContain(PlayerLoop.Scene, o => o.name == "Rock(Clone)");
    }

    [Fact]
    public void PauseContinuesAndHomeShowsAnAdAndResetsTheGame()
    {
        StringWriter output = Begin();
        Host.Run("touch Player2 FinishGround");
        Host.Run("wait 2.1");
        Host.Run("wait 3.5");

        Host.Run("tap 360 1200");
        Assert.Equal("ST_Pause", Manager.GameState);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("ContinueButton"));
        // The pause menu's buttons, as the taps here show: Continue at y 740, Home at y 540, and
        // the pause button itself at y 1200.
        Host.Run("tap 360 740");
        Assert.Equal("ST_Game", Manager.GameState);

        Host.Run("wait 0.1");
        Host.Run("tap 360 1200");
        Host.Run("tap 360 540");
        Assert.Contains("ad shown", output.ToString());
        Assert.Equal("ST_STARTMENU", Manager.GameState);
        Assert.Equal(0, Manager.Player2Count);
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(GameObject.Find("BlueStartButton"));
        Assert.Null(GameObject.Find("InGame"));
    }

    [Fact]
    public void TheAndroidBackButtonPausesResumesAndQuitsFromTheStartMenu()
    {
        bool quit = false;
        // The stub's Application.Quit only raises this event, so the flag is the only sign that
        // the game asked to quit.
        Application.quitting += () => quit = true;
        Begin(RuntimePlatform.Android);
        Host.Run("key Escape");
        Assert.Equal("ST_Pause", Manager.GameState);
        Host.Run("key Escape");
        Assert.Equal("ST_Game", Manager.GameState);

        Host.Run("tap 360 1200");
        Host.Run("tap 360 540");
        Assert.False(quit);
        Host.Run("key Escape");
        Assert.True(quit);
    }

    [Fact]
    public void TappingTheBannerOpensItsProductsStorePageAndRunsTheCallback()
    {
        // A blank 150x50 TGA image.
        byte[] image = new byte[18 + 150 * 50 * 3];
        // These offsets follow the 18-byte TGA header: image type 2 at offset 2, the low bytes of
        // width and height at 12 and 14, and 24 bits per pixel at 16. The remaining bytes are 150
        // × 50 pixels of 3 bytes each, all zero.
        image[2] = 2;
        image[12] = 150;
        image[14] = 50;
        image[16] = 24;
        string root = "http://localhost:" + FreePort() + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(root);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                // The path /banner.txt returns a three-line list: a count, the image URL and a
                // product id. Every other path returns the image.
                byte[] body = context.Request.Url.AbsolutePath == "/banner.txt" ? Encoding.UTF8.GetBytes("1\n" + root + "one.tga\ncom.example.product") : image;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        Environment.SetEnvironmentVariable("BANNER_URL", root + "banner.txt");
        try
        {
            StringWriter output = Launch();
            Host.Run("wait 0.1");
            Host.Run("banner");
            GameObject banner = GameObject.Find("BannerImage");
            Assert.Equal(new Vector3(2, 2, 1), banner.transform.localScale);
            Assert.DoesNotContain("banner closed", output.ToString());

            // The banner sits at y 940. Tapping it removes it, runs its close callback and opens
            // the store page for the product id from the list.
            Host.Run("tap 360 940");
            Assert.Null(GameObject.Find("BannerImage"));
            Assert.Contains("banner closed", output.ToString());
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.product", output.ToString());
        }
        finally
        {
            // Stopping the listener makes the blocked GetContext call throw, which ends the
            // background loop's task.
            listener.Stop();
        }
    }

    [Fact]
    public void NewGameOpensTheOtherGamesStorePage()
    {
        StringWriter output = Launch();
        // A tap near the top of the start screen opens the store page of the other game.
        Host.Run("tap 360 80");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.othergame", output.ToString());
    }

    [Fact]
    public void TheCameraEasesTowardItsTargetAndKeepsItsDepth()
    {
        Launch();
        Vector3 before = Camera.main.transform.position;
        Host.Run("wait 0.02");
        Vector3 after = Camera.main.transform.position;
        // One frame of 1/60 s moves the camera a little toward (-1.2, 1.7) without passing it, and
        // depth stays at -10. After 3 s more, both axes match the target to two decimal places.
        Assert.InRange(after.x, -1.2f, before.x - 0.001f);
        Assert.InRange(after.y, before.y + 0.001f, 1.7f);
        Assert.Equal(-10, after.z);

        Host.Run("wait 3");
        Assert.Equal(-1.2f, Camera.main.transform.position.x, 2);
        Assert.Equal(1.7f, Camera.main.transform.position.y, 2);
    }

    // The rules and error paths that the jobs rest on.

    [Fact]
    public void FinishScoresOnlyForAnObjectNamedPlayer1OrPlayer2()
    {
        // No scene is launched here: ST_Finish is called directly, and only the names Player1 and
        // Player2 add to a count.
        SC_GameManager manager = new GameObject("Game_Manager").AddComponent<SC_GameManager>();
        manager.ST_Finish(new GameObject("Player1"));
        manager.ST_Finish(new GameObject("Player2"));
        manager.ST_Finish(new GameObject("Rock(Clone)"));
        Assert.Equal(1, manager.Player1Count);
        Assert.Equal(1, manager.Player2Count);
    }

    [Fact]
    public void AJumpWithinStickTimeIsPerfectUnlessATapWasWastedAndTheTrailingPlayerGetsAPush()
    {
        StringWriter output = Begin();
        Rigidbody2D body = GameObject.Find("Player1").GetComponent<Rigidbody2D>();
        // Touching the wall and then tapping counts as Perfect and adds (-240, 300) in that frame.
        Host.Run("touch Player1 Wall_R");
        Host.Run("tap 100 640");
        Assert.Contains("Perfect", output.ToString());
        Assert.Equal(new Vector2(-240, 300), body.totalForce);

        Host.Run("tap 100 640");
        // A tap with no wall contact adds no force, and the wall jump after that wasted tap is not
        // Perfect, adding only (0.008, 0.008).
        Assert.Equal(new Vector2(), body.totalForce);
        Host.Run("touch Player1 Wall_L");
        Host.Run("tap 100 640");
        Assert.Equal(new Vector2(0.008f, 0.008f), body.totalForce);

        // Moving Player2 up to y 7 leaves Player1 behind, so Player1's next wall jump comes out
        // near (-100, 100), checked to three decimal places.
        GameObject.Find("Player2").transform.localPosition = new Vector3(1.2f, 7, 0);
        Host.Run("tap 100 640");
        Host.Run("touch Player1 Wall_R");
        Host.Run("tap 100 640");
        Assert.Equal(-100.008f, body.totalForce.x, 3);
        Assert.Equal(100.008f, body.totalForce.y, 3);
    }

    [Fact]
    public void FallingBelowTheBottomRespawnsAtTheLanesStart()
    {
        Begin();
        // A y of -2 is below the bottom; one frame is enough for both players to be put back at
        // their lane starts.
        GameObject.Find("Player1").transform.localPosition = new Vector3(0, -2, 0);
        GameObject.Find("Player2").transform.localPosition = new Vector3(0, -2, 0);
        Host.Run("wait 0.02");
        Assert.Equal(new Vector3(-1.2f, 1.7f, 0), GameObject.Find("Player1").transform.localPosition);
        Assert.Equal(new Vector3(1.2f, 1.7f, 0), GameObject.Find("Player2").transform.localPosition);
    }

    [Fact]
    public void ABannerListThatCannotBeFetchedLeavesShowToCloseAtOnce()
    {
        // Nothing listens on this port, so the WWW request fails and its text is empty.
        Environment.SetEnvironmentVariable("BANNER_URL", "http://localhost:" + FreePort() + "/banner.txt");
        StringWriter output = Launch();
        Host.Run("wait 0.1");
        Host.Run("banner");
        Assert.Contains("banner closed", output.ToString());
        Assert.Null(GameObject.Find("BannerImage"));
    }

    [Fact]
    public void NoAdsSkipsTheAdAndEscapeDoesNothingOnTheDesktop()
    {
        StringWriter output = Begin();
        Host.Run("key Escape");
        Assert.Equal("ST_Game", Manager.GameState);

        // The stub keeps prefs in a static dictionary for the whole run, so the value is restored
        // in finally to keep the later tests showing ads.
        EncryptedPlayerPrefs.SetInt("NoADS", 1);
        try
        {
            Host.Run("tap 360 1200");
            Host.Run("tap 360 540");
        }
        finally
        {
            EncryptedPlayerPrefs.SetInt("NoADS", 0);
        }
        Assert.Equal("ST_STARTMENU", Manager.GameState);
        Assert.DoesNotContain("ad shown", output.ToString());
    }
}
