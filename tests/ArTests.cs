/*
 * Drives the AR screen of exercise 22 through Game, which takes the command strings a user's taps,
 * drags and keys become and returns what the screen then lists. Tests then look up the client,
 * webcam and ReportController components by object name to check their state. ArScreenTests starts
 * each game with --models, whose numbers come back as the server's answer, or without it, which
 * leaves the client with no server. ClientRuleTests instead listens on port 9998 itself before the
 * game connects, writes raw answer words to that socket, and calls the client's receive methods by
 * hand. Field reads private state such as the shuffled numbers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The AR screen (exercise 22) as a user drives it, through the Player.</summary>
public class ArScreenTests
{
    /// <summary>
    /// Folder the file browser opens at, used as it stands; tests put their own uniquely named
    /// files under it and delete them afterwards.
    /// </summary>
    private const string Browse = "/mnt/sdcard/DCIM/lorleVo";

    /// <summary>
    /// Passing null leaves out --models, so the client finds no server; "click NEXT" moves past the
    /// first screen to the camera.
    /// </summary>
    private static Game Camera(string models)
    {
        Game game = models == null ? new Game("--mission", "22") : new Game("--mission", "22", "--models", models);
        game.Run("click NEXT");
        return game;
    }

    /// <summary>
    /// Return captures a photo and iconModelView sends it, so every test built on this starts with
    /// a model already shown for the answer 3,7,12.
    /// </summary>
    private static Game Model()
    {
        Game game = Camera("3,7,12");
        game.Run("key Return", "click iconModelView");
        return game;
    }

    /// <summary>
    /// Looks the field up on the object's runtime type only, so it finds private fields declared on
    /// that class and not those of a base class. A wrong name makes GetField return null and
    /// GetValue throw, and a wrong T fails the cast.
    /// </summary>
    internal static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    [Fact]
    public void ReturnCapturesAPhotoScaledTo800Wide()
    {
        using (Game game = Camera("3,7,12"))
        {
            string shown = game.Run("key Return", "show");
            // The captured photo is listed at 800 wide. Both save and model-view buttons appear
            // only after a capture.
            Assert.Contains("guitexture myCameraTexture [ 800x598]", shown);
            Assert.Contains("button \"[iconSave]\"", shown);
            Assert.Contains("button \"[iconModelView]\"", shown);
        }
    }

    [Fact]
    public void SaveWritesThePhotoUnderSDrawingAndSaysWhere()
    {
        using (Game game = Camera("3,7,12"))
        {
            game.Run("click captureImage", "click iconSave");
            string message = game.Component<ReportController>("SQLConnection").messageString;
            // The message's first line is the fixed text and everything after the first newline is
            // the saved path, which the next assertions and the cleanup reuse.
            string file = message.Substring(message.IndexOf('\n') + 1);
            try
            {
                Assert.StartsWith("Save current screen.\n/mnt/sdcard/DCIM/s-Drawing/", message);
                // The file on disk must hold exactly the bytes the webcam component keeps for the
                // photo.
                Assert.Equal(game.Component<webcam>("ARCamera").bytes, File.ReadAllBytes(file));
                Assert.DoesNotContain("[iconSave]", game.Show());
            }
            finally
            {
                // Runs even when an assertion fails, so no test image is left behind in the shared
                // folder.
                File.Delete(file);
            }
        }
    }

    [Fact]
    public void FileBrowserCancelsOrLoadsAPngFromAFolder()
    {
        // A GUID in the name keeps runs from colliding with each other or with real drawings.
        string folder = Path.Combine(Browse, "ar-test-" + Guid.NewGuid().ToString("N"));
        using (Game game = Camera("3,7,12"))
        {
            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, "drawing.png"), new Texture2D(640, 480).EncodeToPNG());
                // A non-image file sits next to the PNG so the listing can be shown to leave it
                // out.
                File.WriteAllText(Path.Combine(folder, "notes.txt"), "not an image");
                string list = game.Run("click iconFind", "show");
                Assert.Contains("label \"" + Browse + "\"", list);
                Assert.Contains("button \"..\"", list);
                Assert.Contains("[captureImage]", game.Run("click Cancel", "show"));
                // Enters the folder, climbs back up with "..", then enters again, checking that
                // both moves work before a file is picked.
                list = game.Run("click iconFind", "click " + Path.GetFileName(folder) + "/", "click ..", "click " + Path.GetFileName(folder) + "/", "show");
                Assert.Contains("label \"" + folder + "\"", list);
                Assert.DoesNotContain("notes.txt", list);
                string shown = game.Run("click drawing.png", "click Select", "show");
                // A 640-wide image keeps its own size, unlike the camera capture, which is listed
                // at 800 wide.
                Assert.Contains("guitexture myCameraTexture [ 640x480]", shown);
                Assert.Contains("button \"[iconModelView]\"", shown);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }

    [Fact]
    public void AnImage2500WideIsTooBig()
    {
        string file = Path.Combine(Browse, "ar-test-" + Guid.NewGuid().ToString("N") + ".png");
        using (Game game = Camera("3,7,12"))
        {
            try
            {
                // 2500 wide by 10 high: the width alone is what the test expects to be refused.
                File.WriteAllBytes(file, new Texture2D(2500, 10).EncodeToPNG());
                game.Run("click iconFind", "click " + Path.GetFileName(file), "click Select");
                Assert.StartsWith("Image is too big!", game.Component<ReportController>("SQLConnection").messageString);
                // The refused image must not replace the camera feed, and the capture button
                // stays.
                Assert.False(game.Component<webcam>("ARCamera").cameraIsImage);
                Assert.Contains("button \"[captureImage]\"", game.Show());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }

    [Fact]
    public void ModelViewSendsThePhotoAndShowsTheAnsweredModel()
    {
        using (Game game = Model())
        {
            client c = game.Component<client>("ARCamera");
            // The model number the client chose decides the clone's name, padded to three digits:
            // 3 gives "model_003(Clone)".
            int shown = Field<int>(c, "currentModelNum");
            // The server writes to the game's Output; the byte count it reports must equal the
            // photo's length.
            Assert.Contains("server: image " + game.Component<webcam>("ARCamera").bytes.Length + " bytes", game.Output.ToString());
            Assert.NotNull(GameObject.Find(string.Format("model_{0:000}(Clone)", shown)));
            string screen = game.Show();
            Assert.Contains("camera modelingCamera", screen);
            Assert.Contains("button \"[configImage]\"", screen);
        }
    }

    [Fact]
    public void NumberedButtonsAndSelectTellCorrectOrWrong()
    {
        using (Game game = Model())
        {
            // random_num holds the answer numbers in the order the buttons show them, and each
            // button's label is its position plus one. If the order were 7,3,12, the right button
            // would be "2" and the wrong one "1".
            int[] numbers = Field<int[]>(game.Component<client>("ARCamera"), "random_num");
            string right = (Array.IndexOf(numbers, 3) + 1).ToString();
            string wrong = (Array.IndexOf(numbers, 7) + 1).ToString();
            string screen = game.Run("click " + right, "show");
            // The picked number turns from a button into a label while the others stay buttons.
            Assert.Contains("label \"" + right + "\"", screen);
            Assert.Contains("button \"" + wrong + "\"", screen);
            Assert.Contains("box \"Correct!\"", game.Run("click SELECT", "show"));
            // CONFIRM dismisses the verdict box, so a second choice can be judged on the same
            // model.
            Assert.DoesNotContain("Correct!", game.Run("click CONFIRM", "show"));
            Assert.Contains("box \"Wrong!\"", game.Run("click " + wrong, "click SELECT", "show"));
        }
    }

    [Fact]
    public void SettingsWindowSetsViewsFrameAndMoveThenCloses()
    {
        using (Game game = Model())
        {
            client c = game.Component<client>("ARCamera");
            string window = game.Run("click configImage", "show");
            foreach (string view in new string[] { "modelTop", "modelFront", "modelRight", "modelBottom", "modelBack", "modelLeft", "modelIso" })
                Assert.Contains("button \"[" + view + "]\"", window);
            game.Run("click modelBack");
            // The back view puts the model at -180 on the client's xPosition.
            Assert.Equal(-180f, Field<float>(c, "xPosition"));
            GameObject solid = Field<GameObject>(c, "modeling_solid");
            game.Run("click iconSolid");
            // Solid mode puts the x-ray material on the solid, XRay hides it, and Wire then Rotate
            // show it again.
            Assert.Same(c.mobileXRayMaterial, solid.renderer.material);
            game.Run("click iconXRay");
            Assert.False(solid.activeInHierarchy);
            game.Run("click iconWire", "click iconRotate");
            Assert.True(solid.activeInHierarchy);
            Assert.Contains("button \"[iconMove]\"", game.Show());
            // Closing the window removes every window from the listing, so the drag below reaches
            // the model.
            Assert.DoesNotContain("window", game.Run("click iconClose", "show"));
            Vector3 before = c.modelingPosition;
            game.Run("drag 300 300 500 300");
            // A drag of 200 px to the right lowers the model's x.
            Assert.True(c.modelingPosition.x < before.x);
        }
    }

    [Fact]
    public void AfFpsAndSelectModeToggle()
    {
        using (Game game = Camera("3,7,12"))
        {
            client c = game.Component<client>("ARCamera");
            ReportController sql = game.Component<ReportController>("SQLConnection");
            int plays = sql.buttonSound.plays;
            game.Run("click iconAF");
            // The autofocus button is only seen through the button sound, which must play exactly
            // once.
            Assert.Equal(plays + 1, sql.buttonSound.plays);
            Assert.Contains("[iconFPS_ON]", game.Run("click iconFPS_OFF", "show"));
            Assert.True(c.fpsText.enabled);
            game.Run("click iconFPS_ON");
            Assert.False(c.fpsText.enabled);
            game.Run("click iconSelect_OFF");
            // Select off sets the exercise number to 0; with it, the model view then shows no
            // numbered answer buttons.
            Assert.Equal(0, sql.missionCurrentNum);
            Assert.DoesNotContain("button \"2\"", game.Run("key Return", "click iconModelView", "show"));
            game.Run("click iconCheck", "click iconSelect_OFF");
            // After iconCheck returns to the camera, the same button restores exercise 22.
            Assert.Equal(22, sql.missionCurrentNum);
            Assert.Contains("[iconSelect_ON]", game.Show());
        }
    }

    [Fact]
    public void CheckClosesTheModelBackToTheCamera()
    {
        using (Game game = Model())
        {
            string screen = game.Run("click iconCheck", "show");
            Assert.Contains("button \"[captureImage]\"", screen);
            Assert.DoesNotContain("camera modelingCamera", screen);
            Assert.DoesNotContain("myCameraTexture", screen);
        }
    }

    [Fact]
    public void WithoutServerFailToServerConfirmGoesToMain()
    {
        using (Game game = Camera(null))
        {
            // Without --models the connection fails at once, before any photo is taken.
            Assert.Contains("box \"Cannot connect to the server.", game.Show());
            Assert.Contains("scene main", game.Run("click CONFIRM", "show"));
        }
    }

    [Fact]
    public void AnswerZeroIsAWrongDiagram()
    {
        using (Game game = Camera("0,0,0"))
        {
            game.Run("key Return", "click iconModelView");
            // An answer of all zeros must give this exact message and return to the camera.
            Assert.Equal("The drawing was not recognised.", game.Component<ReportController>("SQLConnection").messageString);
            Assert.Contains("button \"[captureImage]\"", game.Show());
        }
    }

    [Fact]
    public void QuitTellsTheServerCloseClient()
    {
        // No using block here, because Output is read after Dispose to see what the server logged
        // while the game shut down.
        Game game = Camera("3,7,12");
        // Waits up to 5 s for the connection; the result is ignored, so a missing connection
        // surfaces only in the assertion below.
        System.Threading.SpinWait.SpinUntil(() => game.Output.ToString().Contains("server: Connected Client.."), 5000);
        game.Dispose();
        Assert.Contains("server: Close Client...", game.Output.ToString());
    }
}

/// <summary>client's rules, against a server of the test's own on 127.0.0.1:9998.</summary>
public class ClientRuleTests : IDisposable
{
    /// <summary>
    /// The port is fixed, so the listener must be started before the game connects.
    /// </summary>
    private TcpListener listener = new TcpListener(IPAddress.Loopback, 9998);
    private Game game;
    private NetworkStream server;
    private client c;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own listener, game and
    /// connection. AcceptTcpClient blocks until the client, started by "click NEXT", connects.
    /// </summary>
    public ClientRuleTests()
    {
        listener.Start();
        game = new Game("--mission", "22");
        game.Run("click NEXT");
        server = listener.AcceptTcpClient().GetStream();
        c = game.Component<client>("ARCamera");
    }

    public void Dispose()
    {
        // The game goes first, so the client closes while the server stream and listener still
        // exist.
        game.Dispose();
        server.Dispose();
        listener.Stop();
    }

    /// <summary>
    /// Each int becomes 4 bytes in the machine's byte order, laid end to end: Send(4, 3, 0, 7)
    /// writes 16 bytes.
    /// </summary>
    private void Send(params int[] words)
    {
        byte[] bytes = new byte[words.Length * 4];
        for (int i = 0; i < words.Length; i++)
            BitConverter.GetBytes(words[i]).CopyTo(bytes, i * 4);
        server.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// The first word is the answer type. Type 0 must end in the CONFIRM box, while every other
    /// type must return to the camera.
    /// </summary>
    [Theory]
    [InlineData(new int[] { 0 }, "Cannot connect to the server.")]
    [InlineData(new int[] { 3, 4, 1 }, "data_length : 4")]
    [InlineData(new int[] { 4, -1, 2, 3 }, "Transmission failed.")]
    [InlineData(new int[] { 5 }, "Wrong data received.")]
    public void EachAnswerTypeHasItsOutcome(int[] answer, string expected)
    {
        // F10 opens the debug console, so the client's logged text appears in the listing.
        game.Run("key F10");
        Send(answer);
        c.recieveFBX();
        string shown = game.Run("wait 0.1", "show");
        Assert.Contains(expected, shown);
        Assert.Equal(answer[0] == 0, shown.Contains("button \"CONFIRM\""));
        Assert.Equal(answer[0] != 0, shown.Contains("[captureImage]"));
    }

    [Fact]
    public async Task ASilentServerTimesOutInsteadOfFreezingTheGame()
    {
        game.Run("key F10");
        // The read runs on another task; if the client waited forever with nothing sent, Delay
        // would win and the test would fail instead of hanging.
        Task read = Task.Run(() => c.recieveFBX());
        Assert.Same(read, await Task.WhenAny(read, Task.Delay(30000)));
        Assert.Contains("Connect Fail", game.Run("wait 0.1", "show"));
    }

    [Fact]
    public void TheNumbersFor22TurnWithAZeroFirstMovedDown()
    {
        // The order is shuffled, so twelve rounds sample it. None of the accepted orders of 3, 0,
        // 7 starts with the 0.
        for (int i = 0; i < 12; i++)
        {
            Send(4, 3, 0, 7);
            c.recieveFBX();
            string order = string.Join(",", ArScreenTests.Field<int[]>(c, "random_num"));
            Assert.Contains(order, new string[] { "3,0,7", "7,3,0", "7,0,3" });
            Send(4, 3, 0, 0);
            c.recieveFBX();
            // With two zeros there is only one accepted order.
            Assert.Equal(new int[] { 3, 0, 0 }, ArScreenTests.Field<int[]>(c, "random_num"));
        }
    }

    [Fact]
    public void RecieveDataLogsWhatTheServerSent()
    {
        game.Run("key F10");
        Send(7, 0x6c6c6568, 0x6f);
        c.recieveData();
        string log = game.Output.ToString();
        Assert.Contains(".: Recieve Data...", log);
        // The raw bytes of all three words, type word included, are expected to be logged as one
        // string, exactly as shown.
        Assert.Contains(".: string data : \u0007\0\0\0hello", log);
        Assert.Contains(".: datatype : 7", log);
    }
}
