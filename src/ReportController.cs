/*
 * Keeps one long-lived controller that other scripts use for shared session state, localized text,
 * debug logging, report storage and calls into the Android activity. Awake keeps the first
 * instance across scene loads and destroys later ones. Start must run before getText is useful,
 * because it loads the localization XML and picks the language code. Each frame, OnGUI draws the
 * debug console, then the network popup, then the back-key popup, then the outlined status
 * message. CheckMissionNum fills the token array that GetSolidNum later indexes. All three
 * Activity calls share one flag, so only the first of them reaches Android.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections;
using System.IO;
using System.Data;
using Mono.Data.SqliteClient;
using System.Xml;
using Vectrosity;

public class ReportController : MonoBehaviour
{
    //UI connection
    public client client_class;

    /// <summary>
    /// Flipped by F10 in Update; ConsoleMessage records nothing while this is false.
    /// </summary>
    public bool debugToconsol = false;

    public GUISkin customSkin;
    public GUISkin skinSelect;
    /// <summary>
    /// Read once in Start, so later resolution changes do not move the GUI.
    /// </summary>
    private int s_w, s_h;
    /// <summary>
    /// Shared by ActivityMenuCall, ActivityQuitCall and ActivityStatisticsCall; the first of them
    /// clears it, so the others do nothing until Start sets it again.
    /// </summary>
    private bool quitCall = true;
    private string console_msg = string.Empty;
    /// <summary>
    /// Cleared while a popup covers the screen and set again when the popup's button is pressed;
    /// the back-key popup copies it into GUI.enabled.
    /// </summary>
    public bool buttonEnable = true;
    private Vector2 scrollPosition = Vector2.zero;

    //mission management
    public int missionCurrentNum = 1;
    public int trainingCurrentNum = 1;
    public int solidNum = 1;
    /// <summary>
    /// Set by CheckMissionNum to the token count of the matched line minus its leading mission
    /// number.
    /// </summary>
    public int missionMaxNum = new int();
    public bool pushEsc = false;
    /// <summary>
    /// Space-separated tokens of the solidNumber line that CheckMissionNum stopped on; GetSolidNum
    /// indexes it.
    /// </summary>
    private string[] arr = new string[] { };
    private string connection = string.Empty;
    public bool loading = false;
    public AudioSource buttonSound;

    //language
    private XmlDocument xml;
    public string language;

    //DB connection 
    private IDbConnection dbcon;
    private IDbCommand dbcmd;
    private IDataReader reader;
    private int consolNum = 0;

    //logdata
    public int ReportId = new int();
    public int timeNum = new int();
    public int tlineNum = new int();
    public int vlineNum = new int();
    public int pNum = new int();
    public int wNum = new int();
    public int mNum = new int();
    public int valueNum = new int();
    public int mission_type = new int();
    public string student_id = string.Empty;
    public string student_name = string.Empty;

    //state string
    public string mission0String = string.Empty;
    public string mission1String = string.Empty;
    public string mission2String = string.Empty;
    public string mission3String = string.Empty;
    public string missionTime = string.Empty;
    public string messageString = string.Empty;
    /// <summary>
    /// 0 means reachable over a local network, 1 means reachable over carrier data, 2 means not
    /// reachable; any nonzero value makes OnGUI show a popup.
    /// </summary>
    public int datause = new int();
    public string stime = string.Empty;
    public string etime = string.Empty;
    public string ttime = string.Empty;

    //server
    private TcpClient server;
    private NetworkStream ns;

    //object
    public Texture2D lineTex;
    public Texture2D selectPopUpBG;

    //solidview
    private byte[] typenum = new byte[4];

    //when escape or menu button pushed based Android device
    //using Unity, AndroidManifest.xml
    private bool isRunning = true;
    /// <summary>
    /// Current Android activity, fetched in Awake and used for the Java calls made by the Activity
    /// methods.
    /// </summary>
    public AndroidJavaObject activity;

    //only the first instance is kept across scenes
    private int index;
    /// <summary>
    /// Static, so it keeps counting across every instance ever created: the first instance gets
    /// index 0 and survives, and a copy made by reloading a scene gets 1 or more and destroys
    /// itself.
    /// </summary>
    private static int count = 0;

    void Awake()
    {
        index = count;
        count += 1;
        if (index == 0)
            DontDestroyOnLoad(gameObject);
        else
            Destroy(gameObject);
        //android constructor
        AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
        activity = jc.GetStatic<AndroidJavaObject> ( "currentActivity" );
    }

    /// <summary>
    /// Runs after Awake; getText depends on the xml and language it sets up here.
    /// </summary>
    void Start()
    {
        //device's height weight
        s_w = Screen.width;
        s_h = Screen.height;
        
        client_class = GetComponent<client> ();
        consolNum = 0;
        quitCall = true;
        
        // Maps the reachability state to datause; the 1 and 2 cases open the network popup in
        // OnGUI.
        switch (Application.internetReachability){ 
        	case NetworkReachability.ReachableViaLocalAreaNetwork:
            datause = 0;
            break;
        	case NetworkReachability.ReachableViaCarrierDataNetwork:
            datause = 1;
            break;
        	case NetworkReachability.NotReachable:
            datause = 2;
            break;
        }
        
        TextAsset stringXml = Resources.Load("Localization/stringText", typeof(TextAsset)) as TextAsset;
        xml = new XmlDocument();
        xml.LoadXml(stringXml.text);
        // Compares the enum's name, so only these three exact names get their own code and every
        // other language falls back to "en".
        if (Application.systemLanguage.ToString() == "Korean")
            language = "ko";
        else if (Application.systemLanguage.ToString() == "Japanese")
            language = "ja";
        else if (Application.systemLanguage.ToString() == "Chinese")
            language = "cn";
        else
            language = "en";
    }

    /// <summary>
    /// Escape is the Android back key here; it only raises pushEsc, and OnGUI shows the
    /// confirmation popup.
    /// </summary>
    void Update()
    {
        //when 'F10' is pushed
        if (Input.GetKeyDown(KeyCode.F10))
        {
            //chage the debug window
            if (debugToconsol == true)
                debugToconsol = false;
            else
                debugToconsol = true;
        }
        //Android's back key
        if (Input.GetKeyDown(KeyCode.Escape))
            pushEsc = true;
    }

    /// <summary>
    /// Both popup branches return right after a quit or menu call, so nothing else is drawn in that
    /// frame.
    /// </summary>
    void OnGUI()
    {
        //debug message window and clear button
        if (debugToconsol == true)
        {
            // Anchored to the bottom-right corner from s_w and s_h.
            if (GUI.Button(new Rect(s_w - 105, s_h - 165, 100, 40), "MSG Clear"))
            {
                console_msg = string.Empty;
                consolNum = 0;
            }
            GUI.Box(new Rect(s_w - 365, s_h - 125, 360, 120),string.Empty);
            //GUIのデバッグメッセージ
            GUILayout.BeginArea(new Rect(s_w - 360, s_h - 120, 350, 110));
            // ConsoleMessage sets y very high, and the scroll view clamps it, which keeps the
            // newest line in view.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.BeginHorizontal();
            GUILayout.Label(console_msg);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        if (datause != 0)
        {
            GUI.skin = skinSelect;
            GUI.skin.label.normal.background = selectPopUpBG;
            // A full-screen label using selectPopUpBG as its background, drawn so the popup covers
            // everything behind it.
            GUI.Label(new Rect(0, 0, s_w, s_h),string.Empty);
            GUI.enabled = true;
            buttonEnable = false;
            // Font sizes scale with screen width; at 1920 px the label and box get 38 px and the
            // buttons 28 px.
            GUI.skin.label.fontSize = (int)(s_w * 0.02f);
            GUI.skin.box.fontSize = (int)(s_w * 0.02f);
            if (datause == 1)
            {
                GUI.Box(new Rect(s_w * 0.25f, s_h * 0.33f, s_w * 0.5f, s_h * 0.27f), getText("USE_NETWORK"));
                GUI.skin = customSkin;
                GUI.skin.button.fontSize = (int)(s_w * 0.015f);
                // Accepting carrier data only clears datause and reenables buttons; the session
                // then continues.
                if (GUI.Button(new Rect(s_w * 0.35f, s_h * 0.5f, s_w * 0.14f, s_h * 0.08f), getText("USE")))
                {
                    buttonSound.Play();
                    datause = 0;
                    buttonEnable = true;
                }
                if (GUI.Button(new Rect(s_w * 0.51f, s_h * 0.5f, s_w * 0.14f, s_h * 0.08f), getText("FINISH")))
                {
                    buttonSound.Play();
                    buttonEnable = true;
                    ActivityQuitCall();
                    return;
                }
            }
            else
            {
                GUI.Box(new Rect(s_w * 0.25f, s_h * 0.33f, s_w * 0.5f, s_h * 0.27f), getText("NOT_NETWORK"));
                GUI.skin = customSkin;
                GUI.skin.button.fontSize = (int)(s_w * 0.015f);
                // With no network there is no way to continue, only the single centered button
                // that opens the Android menu.
                if (GUI.Button(new Rect(s_w * 0.43f, s_h * 0.5f, s_w * 0.14f, s_h * 0.08f), getText("FINISH")))
                {
                    buttonSound.Play();
                    pushEsc = false;
                    buttonEnable = true;
                    ActivityMenuCall();
                    return;
                }
            }
        }

        if (pushEsc == true)
        {
            GUI.skin = skinSelect;
            GUI.skin.label.normal.background = selectPopUpBG;
            GUI.Label(new Rect(0, 0, s_w, s_h),string.Empty);
            GUI.enabled = true;
            buttonEnable = false;
            GUI.skin.label.fontSize = (int)(s_w * 0.02f);
            GUI.skin.box.fontSize = (int)(s_w * 0.02f);
            GUI.Box(new Rect(s_w * 0.35f, s_h * 0.43f, s_w * 0.31f, s_h * 0.17f), getText("GO_MENU"));
            GUI.skin = customSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.015f);
            // Confirm sends the quit call to Android; Cancel only closes the popup.
            if (GUI.Button(new Rect(s_w * 0.41f, s_h * 0.54f, s_w * 0.09f, s_h * 0.05f), getText("CONFIRM")))
            {
                buttonSound.Play();
                pushEsc = false;
                buttonEnable = true;
                ActivityQuitCall();
                return;
            }
            if (GUI.Button(new Rect(s_w * 0.51f, s_h * 0.54f, s_w * 0.09f, s_h * 0.05f), getText("CANCEL")))
            {
                buttonSound.Play();
                pushEsc = false;
                buttonEnable = true;
            }
            // Still false while the popup stays open, so GUI controls drawn later in this frame
            // are disabled.
            GUI.enabled = buttonEnable;
        }

        showMessageString();
    }

    //Method Zone
    //--------------------------------------------------
    //DB Connection method at SQLite
    public void DBConnection(int type)
    {
        //DB Connection for success or failure print
        connection = "URI=file:" + Application.persistentDataPath + "/drawing.db";
        ConsoleMessage(connection);
        dbcon = new SqliteConnection(connection);
        dbcon.Open();
        //debug
        ConsoleMessage(dbcon.State.ToString());

        try
        {
            //DB save data
            string str = "INSERT INTO report VALUES"
                + " (" + ReportId + ", @student_name, " +
                missionCurrentNum + ", " + trainingCurrentNum + ", " +
                "@stime, @etime, @ttime, " +
                timeNum + ", " + tlineNum + ", " + vlineNum + ", " + pNum + ", " +
                wNum + ", " + mNum + ", " + valueNum + ");";
            dbcmd = dbcon.CreateCommand();
            ConsoleMessage(str);
            dbcmd.CommandText = str;
            AddParameter(dbcmd, "@student_name", student_name);
            AddParameter(dbcmd, "@stime", stime);
            AddParameter(dbcmd, "@etime", etime);
            AddParameter(dbcmd, "@ttime", ttime);
            // Runs the insert through ExecuteReader; the reader is closed straight after.
            reader = dbcmd.ExecuteReader();
            ConsoleMessage("Save Report Data into DB");
        }
        catch (Exception e)
        {
            // ConsoleMessage only records while the debug console is on, so the error also goes to
            // the log.
            ConsoleMessage("DB Error : " + e);
            Debug.Log("DB Error : " + e);
        }

        //dispose everytime using dbcmd instance
        if (reader != null)
            reader.Close();
        reader = null;
        dbcmd.Dispose();
        dbcmd = null;
        dbcon.Close();
        dbcon = null;
    }

    /// <summary>
    /// A null value is stored as an empty string instead of leaving the parameter null.
    /// </summary>
    private static void AddParameter(IDbCommand command, string name, string value)
    {
        IDbDataParameter parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value ?? string.Empty;
        command.Parameters.Add(parameter);
    }

    /// <summary>
    /// Coroutine that waits for the request and logs its text or its error through ConsoleMessage,
    /// so nothing is recorded unless debug mode is on.
    /// </summary>
    public IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            ConsoleMessage("WWW Ok!: " + www.text);
        }
        else
        {
            ConsoleMessage("WWW Error: " + www.error);
        }
    }

    /// <summary>
    /// Entries are numbered from consolNum, which Start and the "MSG Clear" button reset; after two
    /// earlier messages the next one is added as "\n2: msg".
    /// </summary>
    public void ConsoleMessage(string msg)
    {
        if (debugToconsol == true)
        {
            console_msg += "\n" + consolNum
                + ": " + msg;
            Debug.Log(consolNum + ".: " + msg);
            consolNum += 1;
            scrollPosition.y = 1000000f;
        }
    }

    //Get the MissionNumber and Solid View Number(0-Graphicsdrawingexpertise / 1-Freedrawingskill /
    // 2-Tridimensional Drawing / 3-Sequenceperspectivedrawing)
    public void CheckMissionNum()
    {
        //CheckMissionNumber
        solidNum = 0;
        string file = string.Empty;
        string path = "MissionDB/solidNumber";
        TextAsset mytxtData = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        StringReader data = new StringReader(mytxtData.text);
        if (data == null)
        {
            return;
        }
        else
        {
            //Get mission number and solid view
            data = new StringReader(mytxtData.text);
            while ((file = data.ReadLine()) != null)
            {
                arr = file.Split(' ');
                if (int.Parse(arr[0]) == missionCurrentNum)
                    break;
            }
            //set MaxNumber
            missionMaxNum = arr.Length - 1;
            data.Close();
            // Index 1 is the first solid number after the mission number in arr.
            trainingCurrentNum = 1;

            //reset mission string and time
            if (missionCurrentNum == 4)
            {
                mission0String = getText("0_MISSION_1");
                mission1String = getText("1_MISSION_1");
                mission2String = getText("2_MISSION_1");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 5)
            {
                mission0String = getText("0_MISSION_2");
                mission1String = getText("1_MISSION_2");
                mission2String = getText("2_MISSION_2");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_2");
                mission_type = 1;
            }
            else if (missionCurrentNum == 6)
            {
                mission0String = getText("0_MISSION_3");
                mission1String = getText("1_MISSION_3");
                mission2String = getText("2_MISSION_3");
                mission3String = getText("3_MISSION_3");
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 7)
            {
                mission0String = getText("0_MISSION_4");
                mission1String = getText("1_MISSION_4");
                mission2String = getText("2_MISSION_4");
                mission3String = getText("3_MISSION_4");
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 8)
            {
                mission0String = getText("0_MISSION_5");
                mission1String = getText("1_MISSION_5");
                mission2String = getText("2_MISSION_5");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 9)
            {
                mission0String = getText("0_MISSION_6");
                mission1String = getText("1_MISSION_6");
                mission2String = getText("2_MISSION_6");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 10)
            {
                mission0String = getText("0_MISSION_7");
                mission1String = getText("1_MISSION_7");
                mission2String = getText("2_MISSION_7");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 11)
            {
                mission0String = getText("0_MISSION_8");
                mission1String = getText("1_MISSION_8");
                mission2String = getText("2_MISSION_8");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 12)
            {
                mission0String = getText("0_MISSION_9");
                mission1String = getText("1_MISSION_9");
                mission2String = getText("2_MISSION_9");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 13)
            {
                mission0String = getText("0_MISSION_10");
                mission1String = getText("1_MISSION_10");
                mission2String = getText("2_MISSION_10");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 14)
            {
                mission0String = getText("0_MISSION_11");
                mission1String = getText("1_MISSION_11");
                mission2String = getText("2_MISSION_11");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 0;
            }
            else if (missionCurrentNum == 18)
            {
                mission0String = getText("0_MISSION_12");
                mission1String = getText("1_MISSION_12");
                mission2String = getText("2_MISSION_12");
                mission3String = getText("3_MISSION_12");
                missionTime = getText("TIME_MISSION_1");
                mission_type = 2;
            }
            else if (missionCurrentNum == 19)
            {
                mission0String = getText("0_MISSION_13");
                mission1String = getText("1_MISSION_13");
                mission2String = getText("2_MISSION_13");
                mission3String = getText("3_MISSION_13");
                missionTime = getText("TIME_MISSION_1");
                mission_type = 2;
            }
            else if (missionCurrentNum == 20)
            {
                mission0String = getText("0_MISSION_14");
                mission1String = getText("1_MISSION_14");
                mission2String = getText("2_MISSION_14");
                mission3String = string.Empty;
                missionTime = getText("TIME_MISSION_1");
                mission_type = 3;
            }
        }
    }

    //Get one training
    public void GetSolidNum()
    {
        // Needs CheckMissionNum first. For the tokens "4 12 7 9" and trainingCurrentNum 2 it gives
        // 7. An index past missionMaxNum throws IndexOutOfRangeException.
        solidNum = int.Parse(arr[trainingCurrentNum]);
    }

    //when external app closing, this is using
    public void ActivityMenuCall()
    {
        //only once
        if (quitCall == true)
        {
            // Calls the Java method of that name on the current activity.
            activity.Call("menu_call");
            quitCall = false;
        }
    }

    public void ActivityQuitCall()
    {
        if (quitCall == true)
        {
            activity.Call("quit_call");
            quitCall = false;
        }
    }

    public void ActivityStatisticsCall()
    {
        if (quitCall == true)
        {
            activity.Call("statistics_call");
            quitCall = false;
        }
    }

    //draw the message string with an outline
    private void showMessageString()
    {
        // Draws the message four times in black, shifted 2 px left, right, down and up, then in
        // white on top, which gives white text a black outline in the lower half of the screen. It
        // leaves the label color black and sets the button font size for whatever draws next.
        GUI.skin = customSkin;
        GUI.skin.label.normal.background = null;
        GUI.skin.label.fontSize = (int)(s_w * 0.03f);
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.skin.label.normal.textColor = Color.black;
        GUI.Label(new Rect(-2, Screen.height / 2, Screen.width, Screen.height / 2), messageString);
        GUI.Label(new Rect(2, Screen.height / 2, Screen.width, Screen.height / 2), messageString);
        GUI.Label(new Rect(0, Screen.height / 2 + 2, Screen.width, Screen.height / 2), messageString);
        GUI.Label(new Rect(0, Screen.height / 2 - 2, Screen.width, Screen.height / 2), messageString);
        GUI.skin.label.normal.textColor = Color.white;
        GUI.Label(new Rect(0, Screen.height / 2, Screen.width, Screen.height / 2), messageString);
        GUI.skin.label.normal.textColor = Color.black;
        GUI.skin.button.fontSize = (int)(s_w * 0.015f);
    }

    //parsing to text information by xml
    public string getText(string ID)
    {
        try
        {
            // For ID "USE" and language "ko" the path is
            // localizableStrings/string[@id='USE']/text[@lang='ko']. When no node matches,
            // InnerText is read on null and the catch returns the placeholder, so callers always
            // get a string.
            string loc = "localizableStrings/string[@id='" + ID + "']/text[@lang='" + language + "']";
            string text = xml.SelectSingleNode(loc).InnerText;
            return text;
        }
        catch
        {
            string loc = "[This string has either not been implemented or needs to be translated.]";
            return loc;
        }
    }
}
