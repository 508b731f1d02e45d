// The start: does the host's part, as the Unity player and the Android activity would. It builds the
// game's scenes in code (as the editor's scenes hold them), hands in the exercise the activity
// chooses, then reads typed commands, one a line, and runs frames for them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Drives the game without a screen: Boot parses options and starts the engine, Run turns each
/// command into input and a counted number of Engine frames, and Quit ends it.
/// </summary>
public class Player
{
    /// <summary>
    /// Fill treats fields of these types as art to stand in for, and an array field counts when its
    /// element type is listed. Types must match exactly, so a field whose type is a subclass of a
    /// listed type is not filled.
    /// </summary>
    private static readonly Type[] assetTypes = new Type[]
    {
        typeof(Texture2D), typeof(Material), typeof(AudioSource), typeof(Camera),
        typeof(GUITexture), typeof(GUIText), typeof(AnimationClip)
    };

    /// <summary>
    /// Boot wraps this in a synchronized writer because RecognitionServer's handler threads print
    /// to it while frames run on the main thread.
    /// </summary>
    private TextWriter output;
    private RecognitionServer server;
    private bool quit;

    public int mission = 4;
    public string student = "student";
    public string dataPath = "data";
    public NetworkReachability network = NetworkReachability.ReachableViaLocalAreaNetwork;
    /// <summary>
    /// This is null unless --models is given, and only then does Start open the recognition server
    /// on port 9998, which answers images with these numbers.
    /// </summary>
    public int[] models;
    /// <summary>
    /// The quit command, any Android activity call and Quit all set this. Once it is set, Run
    /// ignores commands, Frames runs no more frames and Main stops reading.
    /// </summary>
    public bool Ended;

    /// <summary>
    /// Reads one command per line from standard input until the game ends or input runs out, then
    /// calls Quit. An exception thrown from Run ends the program without Quit.
    /// </summary>
    public static int Main(string[] args)
    {
        Player player = Boot(Console.Out, args);
        string line;
        while (!player.Ended && (line = Console.ReadLine()) != null)
            player.Run(line);
        player.Quit();
        return 0;
    }

    /// <summary>Starts the game with the command-line options and runs main's first frame.</summary>
    public static Player Boot(TextWriter output, params string[] args)
    {
        Player p = new Player();
        p.output = TextWriter.Synchronized(output);
        // Options come as name and value pairs. A trailing name with no value is ignored and an
        // unknown name throws. For example, --mission 2 --models 3,1,4 sets mission 2 and models
        // {3, 1, 4}.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            if (args[i] == "--mission")
                p.mission = int.Parse(value);
            else if (args[i] == "--student")
                p.student = value;
            else if (args[i] == "--data")
                p.dataPath = value;
            else if (args[i] == "--network")
                p.network = value == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork
                    : value == "none" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            else if (args[i] == "--models")
                p.models = Array.ConvertAll(value.Split(','), int.Parse);
            else
                throw new ArgumentException("unknown option " + args[i]);
        }
        p.Start();
        return p;
    }

    private void Start()
    {
        // Engine keeps its objects, invokes, input and GUI in static fields, so this clears
        // whatever an earlier Boot in the same process left.
        Engine.Reset();
        Engine.Out = output;
        Engine.SceneBuilder = BuildScene;
        Engine.ActivityCall = Activity;
        Screen.width = 1280;
        Screen.height = 800;
        Application.internetReachability = network;
        Application.systemLanguage = SystemLanguage.English;
        // The path is resolved against the current directory at boot, so the default means a data
        // folder there. CreateDatabase reads this path to place drawing.db, so it must come after
        // this line.
        Application.persistentDataPath = Path.GetFullPath(dataPath);
        CreateDatabase();
        if (models != null)
            server = new RecognitionServer(9998, models, output);
        Engine.LoadNow("main");
        Engine.Frame();
        // Mission and student are written after that first frame, so they replace whatever the
        // component's Start set before CheckMissionNum is called. The second frame then runs
        // Update and OnGUI with them.
        ReportController sql = GameObject.Find("SQLConnection").GetComponent<ReportController>();
        sql.missionCurrentNum = mission;
        sql.student_name = student;
        sql.CheckMissionNum();
        Engine.Frame();
    }

    /// <summary>
    /// Creates the folder and drawing.db as needed. It runs drawing.sql from beside the binary only
    /// when no report table exists yet, so a database from an earlier run keeps its data.
    /// </summary>
    private void CreateDatabase()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, "drawing.db")))
        {
            db.Open();
            SqliteCommand cmd = db.CreateCommand();
            cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'report'";
            if ((long)cmd.ExecuteScalar() > 0)
                return;
            cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "drawing.sql"));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Whatever method the game calls on the activity is printed and ends the session, so Main's
    /// loop stops after it.
    /// </summary>
    private void Activity(string call)
    {
        output.WriteLine("activity: " + call);
        Ended = true;
    }

    /// <summary>The scenes as the editor holds them: objects, components and inspector values.</summary>
    private void BuildScene(string scene)
    {
        if (scene == "main")
        {
            GameObject sqlObject = new GameObject("SQLConnection");
            ReportController sql = sqlObject.AddComponent<ReportController>();
            sql.buttonSound = sqlObject.AddComponent<AudioSource>();
            // Fill runs after the fields set by hand, so only fields still null get placeholders.
            Fill(sql);
            GameObject intro = new GameObject("Intro");
            menu_logo logo = intro.AddComponent<menu_logo>();
            logo.bgImage = intro.AddComponent<GUITexture>();
            Fill(logo);
        }
        else if (scene == "menu_practice")
        {
            Camera mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
            GUITexture background = new GameObject("Background").AddComponent<GUITexture>();
            Camera modelingCamera = new GameObject("Modeling Camera").AddComponent<Camera>();
            GameObject practice = new GameObject("Practice");
            practice.AddComponent<GUITexture>();
            menu_template template = practice.AddComponent<menu_template>();
            template.mainCamera = mainCamera;
            template.bgImage = background;
            template.gridColor = new Color(0.7f, 0.8f, 0.9f, 1f);
            template.titleColor = new Color(0.239f, 0.447f, 0.58f, 1f);
            template.lineColor = Color.black;
            template.gridWidth = 1f;
            template.lineWidth = 2f;
            template.lineBoldWidth = 3f;
            make_Mission mission = practice.AddComponent<make_Mission>();
            mission.modelingCamera = modelingCamera;
            menu_Report report = practice.AddComponent<menu_Report>();
            Fill(template);
            Fill(mission);
            Fill(report);
        }
        else if (scene == "menu_webcam")
        {
            new GameObject("WebCamBG Plane");
            GameObject camera = new GameObject("WebCam Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<webcamMainCamera>();
            GameObject ar = new GameObject("ARCamera");
            webcam cam = ar.AddComponent<webcam>();
            client recognition = ar.AddComponent<client>();
            recognition.serverAddress = "127.0.0.1";
            Fill(cam);
            Fill(recognition);
            recognition.fpsText.enabled = false;
        }
    }

    /// <summary>Missing art: every null asset field gets a blank placeholder named after the field.</summary>
    private static void Fill(MonoBehaviour component)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (Array.IndexOf(assetTypes, type) < 0)
                continue;
            if (field.FieldType.IsArray)
            {
                Array items = (Array)field.GetValue(component);
                // A null array stays null. Only null slots in an existing array are filled, each
                // named after the field plus its index, so icons[2] becomes icons2.
                for (int i = 0; items != null && i < items.Length; i++)
                {
                    if (items.GetValue(i) == null)
                        items.SetValue(Placeholder(type, field.Name + i), i);
                }
            }
            else if ((UnityEngine.Object)field.GetValue(component) == null)
                field.SetValue(component, Placeholder(type, field.Name));
        }
    }

    /// <summary>
    /// A component needs an owner, so it gets a new GameObject named after the field. Texture2D has
    /// no parameterless constructor, so it is made as a blank 4 by 4 texture.
    /// </summary>
    private static UnityEngine.Object Placeholder(Type type, string name)
    {
        if (typeof(Component).IsAssignableFrom(type))
            return new GameObject(name).AddComponent(type);
        UnityEngine.Object asset = type == typeof(Texture2D) ? new Texture2D(4, 4) : (UnityEngine.Object)Activator.CreateInstance(type);
        asset.name = name;
        return asset;
    }

    /// <summary>Runs one typed command.</summary>
    public void Run(string line)
    {
        string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Ended)
            return;
        string command = words[0];
        string rest = line.Trim().Substring(command.Length).Trim();
        if (command == "tap")
            Tap(F(words[1]), F(words[2]));
        else if (command == "drag")
        {
            // The finger goes down at the start, makes ten equal moves of one frame each, then
            // lifts. From 0,0 to 100,50 it passes 10,5, 20,10 and so on; with the closing second
            // that makes 32 frames.
            float x1 = F(words[1]), y1 = F(words[2]), x2 = F(words[3]), y2 = F(words[4]);
            Input.Press(0, x1, y1);
            Frames(1);
            for (int i = 1; i <= 10; i++)
            {
                Input.Move(0, x1 + (x2 - x1) * i / 10f, y1 + (y2 - y1) * i / 10f);
                Frames(1);
            }
            Input.Release(0);
            Frames(1);
            Wait(1f);
        }
        else if (command == "click")
        {
            // Only controls drawn in the last frame are searched. The tap lands on the centre, so
            // a rect at 100,200 sized 80 by 40 is tapped at 140,220.
            GUIControl control = Find(rest);
            if (control == null)
                output.WriteLine("no button " + rest);
            else
                Tap(control.rect.x + control.rect.width / 2f, control.rect.y + control.rect.height / 2f);
        }
        else if (command == "key")
        {
            // rest must name a KeyCode member exactly, for example Escape. Enum.Parse here is
            // case-sensitive and throws on any other text.
            Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
            Frames(1);
            Wait(1f);
        }
        else if (command == "down")
        {
            Input.Press(int.Parse(words[1]), F(words[2]), F(words[3]));
            Frames(1);
        }
        else if (command == "move")
        {
            Input.Move(int.Parse(words[1]), F(words[2]), F(words[3]));
            Frames(1);
        }
        else if (command == "up")
        {
            Input.Release(int.Parse(words[1]));
            Frames(1);
        }
        else if (command == "wait")
            Wait(F(words[1]));
        else if (command == "show")
            Show();
        else if (command == "quit")
            Ended = true;
        else
            output.WriteLine("unknown command " + command);
    }

    /// <summary>
    /// The invariant culture makes the dot the decimal point whatever the machine's locale.
    /// </summary>
    private static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Press and release get a frame each so the game sees the touch go down and then up. The
    /// second after it gives the game 20 more frames to react.
    /// </summary>
    private void Tap(float x, float y)
    {
        Input.Press(0, x, y);
        Frames(1);
        Input.Release(0);
        Frames(1);
        Wait(1f);
    }

    private void Wait(float seconds)
    {
        // Rounds seconds to whole frames of Engine.FrameTime: 1 s gives 20 frames, 0.07 s gives
        // 1.4 and so 1, and 0.02 s gives 0.
        Frames((int)Math.Round(seconds / Engine.FrameTime));
    }

    private void Frames(int count)
    {
        // The check runs before each frame, so if a frame ends the game, for example through the
        // Android activity, no further frame runs.
        for (int i = 0; i < count && !Ended; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Matches buttons and grid items whose text is the label, bare or in brackets. The first
    /// enabled match wins, then the first disabled one, and null when nothing matches.
    /// </summary>
    private static GUIControl Find(string label)
    {
        GUIControl found = null;
        foreach (GUIControl c in GUI.LastFrame)
        {
            if ((c.kind == "button" || c.kind.StartsWith("grid")) && (c.text == label || c.text == "[" + label + "]"))
            {
                if (c.enabled)
                    return c;
                if (found == null)
                    found = c;
            }
        }
        return found;
    }

    /// <summary>Prints the scene, the last frame's controls, the drawn lines, shown GUITextures and enabled cameras.</summary>
    public void Show()
    {
        output.WriteLine("scene " + Engine.LoadedLevel);
        foreach (GUIControl c in GUI.LastFrame)
        {
            // Empty labels are skipped, and newlines in text print as \n so each control stays on
            // one output line.
            if (c.kind != "label" || c.text != string.Empty)
                output.WriteLine("  " + c.kind + " \"" + c.text.Replace("\n", "\\n") + "\" " + c.rect + (c.enabled ? string.Empty : " disabled"));
        }
        foreach (VectorLine l in VectorLine.Drawn)
        {
            Vector2[] p = l.DrawnPoints;
            output.WriteLine("  line " + l.name + " " + l.color + " " + p[0] + "-" + p[p.Length - 1] + " " + p.Length + " points");
        }
        // Engine.Objects yields only live, active objects, so an enabled texture or camera on an
        // inactive object is not listed.
        foreach (GameObject go in Engine.Objects)
        {
            GUITexture t = go.GetComponent<GUITexture>();
            if (t != null && t.enabled)
                output.WriteLine("  guitexture " + go.name + " [" + (t.texture == null ? string.Empty : t.texture.name + " " + t.texture.width + "x" + t.texture.height) + "] " + t.pixelInset);
            Camera cam = go.GetComponent<Camera>();
            if (cam != null && cam.enabled)
                output.WriteLine("  camera " + go.name + " " + go.transform.position);
        }
    }

    /// <summary>Ends the game: OnApplicationQuit runs on every live behaviour, then the server stops.</summary>
    public void Quit()
    {
        // Repeat calls return at once, so OnApplicationQuit goes out and the server stops only
        // once.
        if (quit)
            return;
        quit = true;
        Ended = true;
        Engine.Quit();
        if (server != null)
            server.Stop();
    }
}
