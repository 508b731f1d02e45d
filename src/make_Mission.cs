/*
 * Runs one training screen whose mode comes from sql_class.mission_type. Types 0 and 4 let the
 * user draw straight lines, ovals and curves as VectorLine objects, with points snapped through
 * templateClass. Types 1 and 3 show four picture choices and grade the pick against a fixed answer
 * table. Type 2 takes typed measurements over a drawing and grades them against values read from a
 * resource file. Update turns input into strokes, or into orbit, pan and pinch zoom once a
 * downloaded 3D model exists, while OnGUI rebuilds the layout from the screen size on every pass
 * and draws the controls for the current type.
 */
using System;
using UnityEngine;

public class make_Mission : MonoBehaviour
{
    public GUISkin customSkin;
    public GUISkin normalSkin;
    public GUISkin popupSkin;
    public GUISkin selectSkin;
    public GUISkin noBGButtonSkin;
    /// <summary>
    /// Line materials, indexed by matInt. The shape dropdown picks matInt from the four lineBG
    /// images, so both arrays share that index.
    /// </summary>
    public Material[] lineMatArray = new Material[4];
    public Texture2D texBG;
    public Texture2D buttonBG;
    /// <summary>
    /// Swatch images for the color dropdown, indexed by colorInt. The same index picks the actual
    /// line color from colorArray.
    /// </summary>
    public Texture2D[] colorBG = new Texture2D[8];
    public Texture2D[] lineBG = new Texture2D[4];
    public Texture2D selectPopUpBG;
    public Texture2D falseBG;
    public Texture2D configImage;
    public Texture2D pen;
    public Texture2D backspace;
    public Texture2D modelLeft;
    public Texture2D modelRight;
    public Texture2D modelTop;
    public Texture2D modelBottom;
    public Texture2D modelFront;
    public Texture2D modelBack;
    public Texture2D modelIso;
    public Texture2D iconClose;
    public Texture2D iconMove;
    public Texture2D iconRotate;
    public Texture2D iconSolid;
    public Texture2D iconWire;
    public Texture2D iconXRay;
    public Texture2D buttonDropNormal;
    public Texture2D buttonDropOver;
    public Texture2D buttonListNormal;
    public Texture2D buttonListOver;
    public Texture2D buttonNormal;
    public Texture2D buttonOver;
    public Texture2D buttonSmallNormal;
    public Texture2D buttonSmallOver;
    private Texture2D iconMR;
    private Texture2D iconModelFrame;
    public bool ReportDataMake;
    public bool measureResultShow;
    /// <summary>
    /// Picture-question outcome per training, stored at trainingCurrentNum - 1 and written by
    /// CheckSelect. Its ten slots line up with the ten entries of that method's answer table.
    /// </summary>
    public bool[] selectResult = new bool[10];
    /// <summary>
    /// Index of the measurement box that receives keypad input, or -1 for none. While it is -1 the
    /// keypad is hidden and the 3D button can be shown.
    /// </summary>
    public int measureClick = -1;
    public Camera modelingCamera;
    public Vector3 modelingScale = new Vector3(4f, 4f, 4f);
    /// <summary>
    /// Camera offset from the model center at (-100, 100, 0) before rotation. Update rotates it by
    /// the orbit angles each frame, panning edits it, and assetBundleLoad replaces it when a model
    /// arrives.
    /// </summary>
    public Vector3 modelingPosition = new Vector3(-2.5f, -0.9f, -10f);
    public Material mobileMaterial;
    public Material mobileXRayMaterial;
    public Material WireMaterial;
    /// <summary>
    /// Copy of the offset computed when the model loaded. The isometric view button restores it.
    /// </summary>
    public Vector3 modelingResetPosition;
    public AudioSource passSound;
    public AudioSource failSound;
    private ReportController sql_class;
    private Texture2D texEx;
    private Texture2D exampleTex1;
    private Texture2D exampleTex2;
    private Texture2D exampleTex3;
    private Texture2D exampleTex4;
    private Vector2 originalPos;
    /// <summary>
    /// Start and end of the straight stroke in progress. Straight VectorLines are built on this
    /// array, so writing an element and calling Draw shows the new endpoint.
    /// </summary>
    private Vector2[] linePoint = new Vector2[2];
    /// <summary>
    /// Committed start points per shape slot, paired with linePointArray1. CheckReport may move
    /// them while joining segments, and it sets merged-away slots to (0, 0).
    /// </summary>
    private Vector2[] linePointArray0 = new Vector2[500];
    private Vector2[] linePointArray1 = new Vector2[500];
    /// <summary>
    /// Four points fed to MakeCurve for the semicircle and curve shapes. They are recomputed on
    /// every frame of a drag.
    /// </summary>
    private Vector2[] curvePoints = new Vector2[4];
    /// <summary>
    /// Point buffer for oval and curve VectorLines. Start sizes it to segments + 1 before the first
    /// SetLine.
    /// </summary>
    private Vector2[] ellipsePoints;
    private bool canClick;
    private bool push;
    /// <summary>
    /// One VectorLine per shape slot. Slots below index hold finished shapes and slot index is the
    /// one being previewed, up to 500 slots.
    /// </summary>
    private VectorLine[] line = new VectorLine[500];
    private VectorLine selectionLine;
    /// <summary>
    /// Open state of the dropdowns in SettingGUI: 0 is width, 1 color, 2 line shape, 3 line type.
    /// </summary>
    private bool[] showpopup = new bool[5];
    /// <summary>
    /// Set when a dropdown opens. The next GUI change that dropdown sees only clears this flag, so
    /// a second change is needed to close it.
    /// </summary>
    private bool once;
    private bool model_setting;
    /// <summary>
    /// When true a one-finger drag pans the model; when false it orbits.
    /// </summary>
    private bool isMove;
    private bool model_show;
    /// <summary>
    /// Pen-mode flag that lets a one-finger move extend the stroke. canDrawOn sets it half a second
    /// after the two-finger contact that fixes the start point.
    /// </summary>
    private bool canDraw;
    /// <summary>
    /// Index into widthString and widthfloat, from 0 to 6. The default 3 is 0.70mm.
    /// </summary>
    private int widthInt;
    private int matInt;
    /// <summary>
    /// Shape kind: 0 straight, 1 oval, 2 and 3 the two semicircles, 4 curve. This is the order of
    /// typeArray.
    /// </summary>
    private int typeInt;
    /// <summary>
    /// Count of committed shapes, which is also the slot the next shape is drawn into.
    /// </summary>
    private int index;
    private int colorInt;
    private int matIndex;
    /// <summary>
    /// Code returned by CompareDB for one segment. A 1 adds to allPass, 2 to wFail and 3 to mFail.
    /// </summary>
    private int reportResult;
    private int allPass;
    private int wFail;
    private int mFail;
    /// <summary>
    /// Answer popup state for picture questions: 0 none, 1 correct, 2 wrong.
    /// </summary>
    private int selectPopUp;
    /// <summary>
    /// Number of measurement boxes loaded for the current training. It can reach at most 30, the
    /// size of the measure arrays.
    /// </summary>
    private int measureNumber;
    /// <summary>
    /// Screen size captured when the component is created. OnGUI refreshes both values on every
    /// pass, and all layout is scaled from them.
    /// </summary>
    private int s_h = Screen.height;
    private int s_w = Screen.width;
    /// <summary>
    /// Points per curve passed to MakeCurve. ellipsePoints holds segments + 1 points.
    /// </summary>
    private int segments = 60;
    /// <summary>
    /// Render mode cycled by SetWireFrame: 0 solid, 1 x-ray, 2 wire only.
    /// </summary>
    private int wireFrame;
    private string[] widthString = new string[]
    {
        "0.25mm",
        "0.35mm",
        "0.50mm",
        "0.70mm",
        "1.00mm",
        "1.40mm",
        "2.00mm"
    };
    /// <summary>
    /// Widths in millimeters, matching widthString entry for entry. SetLine scales the chosen one
    /// by 0.3 percent of screen width.
    /// </summary>
    private float[] widthfloat = new float[]
    {
        0.25f,
        0.35f,
        0.5f,
        0.7f,
        1f,
        1.4f,
        2f
    };
    private float[] lineWidth = new float[500];
    /// <summary>
    /// Line colors, picked by colorInt.
    /// </summary>
    private Color[] colorArray = new Color[]
    {
        Color.black,
        Color.white,
        Color.red,
        Color.green,
        Color.blue,
        Color.magenta,
        Color.yellow,
        Color.gray
    };
    /// <summary>
    /// Width, material and type recorded per committed slot by SaveParam and read by CheckReport.
    /// </summary>
    private int[] widthIntArray = new int[500];
    private int[] matIntArray = new int[500];
    private int[] typeIntArray = new int[500];
    /// <summary>
    /// Localized names of the five shape kinds. Start fills them in and the type dropdown shows
    /// them.
    /// </summary>
    private string[] typeArray = new string[5];
    private menu_template templateClass;
    private menu_Report reportClass;
    private DateTime startDateTime = new DateTime();
    private string startDateTimeStr;
    private string startDateStr;
    private string startTimeStr;
    private string endDateTimeStr;
    private string tTimeStr;
    private string strModel;
    private string selectStr;
    private string strPen;
    /// <summary>
    /// Typed answer per measurement box, capped at five characters by the keypad.
    /// </summary>
    private string[] measureAnswer = new string[30];
    /// <summary>
    /// Expected value per box, read from the rect resource. CheckFillMeasure compares it as a
    /// string, and OnGUI shows it over wrong boxes.
    /// </summary>
    private string[] measureValue = new string[30];
    private bool[] measureResult = new bool[30];
    /// <summary>
    /// Screen-space rect of each box, scaled from the fractions in the resource.
    /// </summary>
    private Rect[] measureRect = new Rect[30];
    private float leftMargin;
    private float topMargin;
    private float configW;
    private float configH;
    /// <summary>
    /// Finger distance from the previous two-finger frame, compared in the pinch step.
    /// </summary>
    private float initTouch;
    /// <summary>
    /// Orbit yaw in degrees; yPosition is the pitch. Both feed Quaternion.Euler in Update, and the
    /// view buttons set them to fixed pairs.
    /// </summary>
    private float xPosition;
    private float yPosition;
    /// <summary>
    /// Side length of the square gear button, 6 percent of screen width.
    /// </summary>
    private float blackBGWidth;
    private GameObject modeling;
    private GameObject modeling_solid;
    private GameObject modeling_wire;
    private AssetBundle bundle;
    /// <summary>
    /// Training duration in seconds, set by Training_time.
    /// </summary>
    private double tTime;
    private Vector2 mousePos;
    private Vector2 mouseGridPos;
    /// <summary>
    /// Bottom toolbar for the model view. It is full width, s_w / 10 + 20 high, and anchored at the
    /// bottom edge.
    /// </summary>
    private Rect windowRect;
    private Rect penRect;
    /// <summary>
    /// Drawing area in Input.mousePosition coordinates, with y measured from the bottom. OnGUI sets
    /// it for types 0 and 4 and Update reads it, so Update tests against the rect from the last GUI
    /// pass.
    /// </summary>
    private Rect clickRect;
    /// <summary>
    /// Touch position from the previous one-finger frame, used for drag deltas.
    /// </summary>
    private Vector2 prevPoint;
    /// <summary>
    /// Pen mode: strokes come from touch gestures with a raised pointer instead of press and
    /// release.
    /// </summary>
    private bool penBool;

    /// <summary>
    /// Finds the shared ReportController, loads textures and measurement data, builds the first
    /// empty line slot and records the start time. Everything else here reads sql_class, so nothing
    /// after the try block may run without it.
    /// </summary>
    private void Start()
    {
        try
        {
            // If no object named SQLConnection exists, Find returns null and GetComponent throws.
            // The catch then loads the main scene and returns.
            sql_class = GameObject.Find("SQLConnection").GetComponent<ReportController>();
            sql_class.buttonEnable = true;
        }
        catch
        {
            Application.LoadLevel("main");
            return;
        }
        // Both menus must be on this same GameObject. Update and OnGUI read their flags on every
        // frame.
        templateClass = GetComponent<menu_template>();
        reportClass = GetComponent<menu_Report>();
        modelingCamera.enabled = false;
        LoadTexture();
        SetOutLine();
        linePoint[0] = Vector2.one;
        colorInt = 0;
        index = 0;
        widthInt = 3;
        matInt = 0;
        typeInt = 0;
        // Allocated before SetLine because any nonzero typeInt builds its VectorLine on this
        // buffer.
        ellipsePoints = new Vector2[segments + 1];
        // Creates line slot 0 so Update has a line to preview from the first frame.
        SetLine();
        // Box rects are scaled by s_w and s_h, which at this point still hold the values captured
        // at construction.
        LoadMeasureData();
        startDateTime = System.DateTime.Now;
        // Fourteen-digit year-to-second stamp passed to the report as the start key. The two
        // strings below are the readable date and time, in Korean or English layout.
        startDateTimeStr = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        if (sql_class.language == "ko")
        {
            startDateStr = System.DateTime.Now.ToString("yyyy년 MM월 dd일");
            startTimeStr = System.DateTime.Now.ToString("HH시 mm분 ss초");
        }
        else
        {
            startDateStr = System.DateTime.Now.ToString("MMMM dd, yyyy");
            startTimeStr = System.DateTime.Now.ToString("HH:mm:ss");
        }
        allPass = 0;
        wFail = 0;
        mFail = 0;
        // The captured background stays hidden until SetBackGround fills it.
        guiTexture.enabled = false;
        iconMR = iconRotate;
        iconModelFrame = iconSolid;
        // Square pen cursor, 8 percent of screen width on a side, moved under the finger in OnGUI.
        penRect = new Rect(0f, 0f, s_w * 0.08f, s_w * 0.08f);
        typeArray = new string[]
        {
            sql_class.getText("STRAIGHT"),
            sql_class.getText("OVAL"),
            sql_class.getText("SEMICIRCLE_UP"),
            sql_class.getText("SEMICIRCLE_LEFT"),
            sql_class.getText("CURVE")
        };
        strModel = sql_class.getText("3D_ON");
        strPen = sql_class.getText("PEN_ON");
    }

    /// <summary>
    /// Recomputes the layout numbers from s_w and s_h, and OnGUI calls it on every pass, so a size
    /// change takes effect at once. On a 1280 x 800 screen leftMargin is 102.4, topMargin 184,
    /// configW 384 and blackBGWidth 76.8. windowRect then starts at y = 800 - (128 + 20) = 652 with
    /// height 148.
    /// </summary>
    private void SetOutLine()
    {
        leftMargin = s_w * 0.08f;
        topMargin = s_h * 0.23f;
        configW = s_w * 0.3f;
        configH = s_h * 0.55f;
        blackBGWidth = s_w * 0.06f;
        windowRect = new Rect(0f, s_h - (s_w / 10f + 20f), s_w, s_w / 10f + 20f);
    }

    /// <summary>
    /// Each frame either drives the model camera or, for mission types 0 and 4, turns pointer input
    /// into the shape being drawn. The camera branch runs only when a model exists, the pointer is
    /// outside clickRect and no stroke is active. Touching inside the drawing area therefore still
    /// draws while a model is shown.
    /// </summary>
    private void Update()
    {
        // While a report is shown with a model loaded, input is ignored entirely.
        if (reportClass.showReport || templateClass.showReportLine)
        {
            if (modeling)
            {
                return;
            }
        }
        // canClick is recomputed here and again in OnGUI from the same rect.
        canClick = clickRect.Contains(Input.mousePosition);
        if (modeling && !canClick && !push)
        {
            if (Input.touchCount == 1)
            {
                if (isMove)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        // Pan: 0.018 world units per pixel of drag. The offset is applied in the
                        // camera's rotated frame below.
                        modelingPosition.x -= (Input.GetTouch(0).position.x - prevPoint.x) * 0.018f;
                        modelingPosition.y -= (Input.GetTouch(0).position.y - prevPoint.y) * 0.018f;
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // Orbit turns 0.2 degrees per pixel. Dragging right raises the yaw and
                    // dragging up lowers the pitch; only the pitch is wrapped by ClampAngle.
                    xPosition += (Input.GetTouch(0).position.x - prevPoint.x) * 0.2f;
                    yPosition -= (Input.GetTouch(0).position.y - prevPoint.y) * 0.2f;
                    yPosition = ClampAngle(yPosition);
                }
                // Stored on every one-finger frame, including the first, so the first Moved delta
                // is measured from the touch-down point.
                prevPoint = Input.GetTouch(0).position;
            }
            else if (Input.touchCount == 2)
            {
                // Pinch compares against the previous frame's distance, not the first one. Each
                // frame of spreading adds a fixed 0.5 to the scale regardless of speed, and
                // pinching in stops at 0.5.
                if (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) > initTouch)
                {
                    modeling.transform.localScale += new Vector3(0.5f, 0.5f, 0.5f);
                }
                else if (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) < initTouch && modeling.transform.localScale.x > 0.5f)
                {
                    modeling.transform.localScale -= new Vector3(0.5f, 0.5f, 0.5f);
                }
                initTouch = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }
            // The camera sits at the model center plus the rotated offset and faces the same
            // rotation. With no rotation and the starting offset (-2.5, -0.9, -10), it lands at
            // (-102.5, 99.1, -10), ten units in front of the model.
            Quaternion rotation = Quaternion.Euler(yPosition, xPosition, 0f);
            Vector3 position = rotation * modelingPosition + new Vector3(-100f, 100f, 0f);
            modelingCamera.transform.rotation = rotation;
            modelingCamera.transform.position = position;
        }
        else if (sql_class.mission_type == 0 || sql_class.mission_type == 4)
        {
            // In pen mode the point is the touch raised by 15 percent of screen height, the same
            // offset OnGUI uses for the pen cursor. It updates only with exactly one touch, so
            // during a two-finger contact mousePos keeps the last one-finger point.
            if (penBool)
            {
                if (Input.touchCount == 1)
                {
                    mousePos.x = Input.mousePosition.x;
                    mousePos.y = Input.mousePosition.y + s_h * 0.15f;
                }
            }
            else
            {
                mousePos.x = Input.mousePosition.x;
                mousePos.y = Input.mousePosition.y;
            }
            // The pointer goes to a grid position and back through templateClass, so every stored
            // point is one that SetMousePoint returns.
            mouseGridPos = templateClass.ReturnGridPoint(mousePos);
            mousePos = templateClass.SetMousePoint(mouseGridPos);
            if (typeInt == 0)
            {
                // Pen strokes follow this order. One finger sets push, a two-finger contact fixes
                // the start and schedules canDrawOn, and one-finger moves then preview the end
                // point. The next two-finger contact after canDraw commits the stroke. Lifting all
                // fingers clears push but leaves canDraw as it is.
                if (penBool)
                {
                    if (Input.touchCount == 0 && push)
                    {
                        push = false;
                    }
                    if (Input.touchCount == 1 && !push && canClick)
                    {
                        push = true;
                    }
                    if (Input.touchCount == 2 && push && !canDraw && canClick)
                    {
                        linePoint[0] = mousePos;
                        linePointArray0[index] = mousePos;
                        // The delay keeps the same two-finger contact that set the start from also
                        // committing the line on the next frame. It is queued once, so no later
                        // call re-arms drawing after the commit.
                        if (!IsInvoking("canDrawOn"))
                        {
                            Invoke("canDrawOn", 0.5f);
                        }
                    }
                    // Writing linePoint[1] changes the array this straight line was built on, so
                    // Draw shows the new end point at once.
                    if (Input.touchCount != 2 && push && canClick && canDraw)
                    {
                        linePoint[1] = mousePos;
                        line[index].Draw();
                        line[index].SetTextureScale(10f, 0.5f);
                    }
                    if (Input.touchCount == 2 && push && canDraw)
                    {
                        push = false;
                        canDraw = false;

                        // A stroke whose start equals its end is not saved, and slot index is
                        // reused.
                        if ((linePoint[0][0] != linePoint[1][0] || linePoint[0][1] != linePoint[1][1]))
                        {
                            SaveParam();
                            SaveData(widthInt, matInt, typeInt, linePoint);
                            index++;
                            SetLine();
                        }
                        
                    }
                }
                else
                {
                    // Mouse mode: press fixes the start, each held frame moves the end, and
                    // release commits.
                    if (Input.GetMouseButtonDown(0) && canClick)
                    {
                        linePoint[0] = mousePos;
                        linePointArray0[index] = mousePos;
                        push = true;
                    }
                    if (push && canClick)
                    {
                        linePoint[1] = mousePos;
                        line[index].Draw();
                        line[index].SetTextureScale(10f, 0.5f);
                    }
                    if (Input.GetMouseButtonUp(0) && push)
                    {
                        push = false;
                        if ((linePoint[0][0] != linePoint[1][0] || linePoint[0][1] != linePoint[1][1]))
                        {
                            SaveParam();
                            SaveData(widthInt, matInt, typeInt, linePoint);
                            index++;
                            SetLine();
                        }
                    }
                }
            }
            else if (typeInt == 1)
            {
                // Oval: the drag sets opposite corners of the bounding box. From a press at (100,
                // 200) to a pointer at (160, 240), the center is (130, 220) with radii -30 and
                // -20; the signs follow the drag direction.
                if (Input.GetMouseButtonDown(0) && canClick)
                {
                    ellipsePoints[0] = mousePos;
                    linePoint[0] = mousePos;
                    push = true;
                }
                if (push)
                {
                    ellipsePoints[1] = mousePos;
                    float xradius = (linePoint[0].x - ellipsePoints[1].x) / 2f;
                    float yradius = (linePoint[0].y - ellipsePoints[1].y) / 2f;
                    line[index].MakeEllipse((linePoint[0] + ellipsePoints[1]) / 2f, xradius, yradius);
                    line[index].Draw();
                    line[index].SetTextureScale(10f, 0.5f);
                }
                // Unlike straight lines, ovals and curves are committed on release even when the
                // drag had no length.
                if (Input.GetMouseButtonUp(0) && push)
                {
                    push = false;
                    linePoint[1] = mousePos;
                    SaveParam();
                    // SaveParam has just filled widthIntArray and the other arrays at index, so
                    // these arguments are the current settings.
                    SaveData(widthIntArray[index], matIntArray[index], typeIntArray[index], linePoint);
                    index++;
                    SetLine();
                }
            }
            else if (typeInt == 2)
            {
                // Semicircle opening up or down, built from the press point and the pointer. Press
                // (100, 100) and pointer (200, 150) give points (100, 167), (200, 100) and (200,
                // 167), since 50 * 1.34 = 67.
                if (Input.GetMouseButtonDown(0) && canClick)
                {
                    curvePoints[0] = mousePos;
                    linePoint[0] = mousePos;
                    push = true;
                }
                if (push)
                {
                    curvePoints[1].x = linePoint[0].x;
                    curvePoints[1].y = linePoint[0].y + (mousePos.y - linePoint[0].y) * 1.34f;
                    curvePoints[2].x = mousePos.x;
                    curvePoints[2].y = linePoint[0].y;
                    curvePoints[3].x = mousePos.x;
                    curvePoints[3].y = linePoint[0].y + (mousePos.y - linePoint[0].y) * 1.34f;
                    line[index].MakeCurve(curvePoints[0], curvePoints[1], curvePoints[2], curvePoints[3], segments);
                    line[index].Draw();
                    line[index].SetTextureScale(10f, 0.5f);
                }
                if (Input.GetMouseButtonUp(0) && push)
                {
                    push = false;
                    linePoint[1] = mousePos;
                    SaveParam();
                    SaveData(widthIntArray[index], matIntArray[index], typeIntArray[index], linePoint);
                    index++;
                    SetLine();
                }
            }
            else if (typeInt == 3)
            {
                // Semicircle opening sideways: the same construction with the axes swapped. Press
                // (100, 100) and pointer (150, 200) give (167, 100), (100, 200) and (167, 200).
                if (Input.GetMouseButtonDown(0) && canClick)
                {
                    curvePoints[0] = mousePos;
                    linePoint[0] = mousePos;
                    push = true;
                }
                if (push)
                {
                    curvePoints[1].x = linePoint[0].x + (mousePos.x - linePoint[0].x) * 1.34f;
                    curvePoints[1].y = linePoint[0].y;
                    curvePoints[2].x = linePoint[0].x;
                    curvePoints[2].y = mousePos.y;
                    curvePoints[3].x = linePoint[0].x + (mousePos.x - linePoint[0].x) * 1.34f;
                    curvePoints[3].y = mousePos.y;
                    line[index].MakeCurve(curvePoints[0], curvePoints[1], curvePoints[2], curvePoints[3], segments);
                    line[index].Draw();
                    line[index].SetTextureScale(10f, 0.5f);
                }
                if (Input.GetMouseButtonUp(0) && push)
                {
                    push = false;
                    linePoint[1] = mousePos;
                    SaveParam();
                    SaveData(widthIntArray[index], matIntArray[index], typeIntArray[index], linePoint);
                    index++;
                    SetLine();
                }
            }
            else if (typeInt == 4)
            {
                // Free curve ending at the pointer, with the other two points pushed back by 0.34
                // of the drag. Press (100, 100) and pointer (200, 150) give (100, 83), (200, 150)
                // and (66, 150).
                if (Input.GetMouseButtonDown(0) && canClick)
                {
                    curvePoints[0] = mousePos;
                    linePoint[0] = mousePos;
                    push = true;
                }
                if (push)
                {
                    curvePoints[1].x = linePoint[0].x;
                    curvePoints[1].y = linePoint[0].y - (mousePos.y - linePoint[0].y) * 0.34f;
                    curvePoints[2].x = mousePos.x;
                    curvePoints[2].y = mousePos.y;
                    curvePoints[3].x = linePoint[0].x - (mousePos.x - linePoint[0].x) * 0.34f;
                    curvePoints[3].y = mousePos.y;
                    line[index].MakeCurve(curvePoints[0], curvePoints[1], curvePoints[2], curvePoints[3], segments);
                    line[index].Draw();
                    line[index].SetTextureScale(10f, 0.5f);
                }
                if (Input.GetMouseButtonUp(0) && push)
                {
                    push = false;
                    linePoint[1] = mousePos;
                    SaveParam();
                    SaveData(widthIntArray[index], matIntArray[index], typeIntArray[index], linePoint);
                    index++;
                    SetLine();
                }
            }
        }
    }

    /// <summary>
    /// Replaces the VectorLine in slot index with one using the current width, material, type and
    /// color. It runs after each commit and after any settings change, so the in-progress slot
    /// always shows the current choices. Width is s_w * 0.003 * widthfloat: on a 1280-wide screen
    /// at 0.70mm that is 2.688. Straight lines are built on linePoint's two points, other types on
    /// the ellipsePoints buffer.
    /// </summary>
    private void SetLine()
    {
        lineWidth[index] = s_w * 0.003f * widthfloat[widthInt];
        // The old line in this slot is destroyed first, so rebuilding the same slot again and
        // again leaves no extra lines behind.
        VectorLine.Destroy(ref line[index]);
        if (typeInt == 0)
        {
            line[index] = new VectorLine("PracticeLine" + index, linePoint, lineMatArray[matInt], lineWidth[index], LineType.Continuous);
        }
        else if (typeInt == 1 || typeInt == 2 || typeInt == 3 || typeInt == 4)
        {
            line[index] = new VectorLine("PracticeLine" + index, ellipsePoints, lineMatArray[matInt], lineWidth[index], LineType.Continuous);
        }
        line[index].SetColor(colorArray[colorInt]);
    }

    /// <summary>
    /// Mode 0 clears every slot and restarts the training clock and start strings. Mode 1 clears
    /// every slot but keeps the clock. Any other value removes the last committed shape. The loops
    /// run through index inclusive so the in-progress slot is destroyed too, and SetLine then
    /// rebuilds slot 0.
    /// </summary>
    public void ResetLine(int deleteAll)
    {
        if (deleteAll == 0)
        {
            for (int i = 0; i <= index; i++)
            {
                VectorLine.Destroy(ref line[i]);
            }
            index = 0;
            startDateTime = System.DateTime.Now;
            startDateTimeStr = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            if (sql_class.language == "ko")
            {
                startDateStr = System.DateTime.Now.ToString("yyyy년 MM월 dd일");
                startTimeStr = System.DateTime.Now.ToString("HH시 mm분 ss초");
            }
            else
            {
                startDateStr = System.DateTime.Now.ToString("MMMM dd, yyyy");
                startTimeStr = System.DateTime.Now.ToString("HH:mm:ss");
            }
            SetLine();
        }
        else if (deleteAll == 1)
        {
            for (int j = 0; j <= index; j++)
            {
                VectorLine.Destroy(ref line[j]);
            }
            index = 0;
            SetLine();
        }
        else
        {
            // Stepping back first makes the last finished shape's slot the drawing slot, which is
            // destroyed and rebuilt empty. The Delete button that passes 2 is disabled while index
            // is 0, so it cannot step below zero.
            index--;
            VectorLine.Destroy(ref line[index]);
            SetLine();
        }
    }

    /// <summary>
    /// Refreshes the screen size and layout, then draws the model toolbar when a model is shown and
    /// the screen for the current mission type. Writes to GUI.skin.button and GUI.skin.label change
    /// the assigned skin objects themselves. That is why each block sets every style field it
    /// relies on, and many blocks restore them afterward.
    /// </summary>
    private void OnGUI()
    {
        s_w = Screen.width;
        s_h = Screen.height;
        SetOutLine();
        // GUI.enabled follows the shared flag, so the controls drawn below are inactive while
        // another part has turned buttons off.
        GUI.enabled = sql_class.buttonEnable;
        if (reportClass.showReport)
        {
            return;
        }
        // With a model shown, the gear button opens the toolbar window, and the window's close
        // button brings back the gear.
        if (model_show)
        {
            if (model_setting)
            {
                GUI.skin = normalSkin;
                windowRect = GUI.Window(0, windowRect, settingWindow, string.Empty);
                GUI.skin = customSkin;
            }
            else if (!model_setting)
            {
                GUI.skin = popupSkin;
                GUI.skin.button.normal.background =  texBG;
                GUI.skin.button.hover.background = buttonListOver;
                GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
                if (GUI.Button(new Rect(s_w * 0.318f, s_h - (s_h * 0.195f + blackBGWidth), blackBGWidth, blackBGWidth), configImage))
                {
                    sql_class.buttonSound.Play();
                    model_setting = true;
                }
                GUI.skin = customSkin;
            }
        }
        if (sql_class.mission_type == 0 || sql_class.mission_type == 4)
        {
            // Textures are reloaded on every GUI pass, so they follow changes to sql_class's
            // mission and training numbers.
            LoadTexture();
            if (!penBool)
            {
                // In screen coordinates with y up, the mouse area spans 21 to 75 percent of the
                // height and the pen area 5 to 61 percent. Raised by the 15 percent pen offset,
                // the pen area covers about 20 to 76 percent, close to the mouse area.
                clickRect = new Rect(s_w * 0.41f, s_h * 0.21f, s_w * 0.48f, s_h * 0.54f);
            }
            else
            {
                clickRect = new Rect(s_w * 0.41f, s_h * 0.05f, s_w * 0.48f, s_h * 0.56f);
            }
            canClick = clickRect.Contains(Input.mousePosition);
            GUI.skin = customSkin;
            GUI.skin.label.normal.background = texEx;
            GUI.skin.label.border.left = 5;
            GUI.skin.label.border.right = 5;
            GUI.skin.label.border.top = 5;
            GUI.skin.label.border.bottom = 5;
            if (!model_show)
            {
                // Frame behind the reference image, drawn only while no model covers it.
                GUI.Label(new Rect(leftMargin + (configW - s_h * 0.44f) / 2f, topMargin + s_h * 0.175f, s_h * 0.43f, s_h * 0.39f), string.Empty);
            }
            SettingGUI();
            // SettingGUI also rebuilds on its own changes; this call repeats the rebuild after any
            // change in this pass.
            if (GUI.changed)
            {
                SetLine();
            }
            // GUI rects measure y from the top, so the cursor goes at s_h minus the mouse y, less
            // the same 15 percent pen offset. It is shifted left by half its 8 percent width.
            if (Input.touchCount == 1 && canClick && penBool)
            {
                GUI.skin = customSkin;
                GUI.skin.label.normal.background = pen;
                penRect.x = Input.mousePosition.x - s_w * 0.04f;
                penRect.y = s_h - Input.mousePosition.y - s_h * 0.15f;
                GUI.Label(penRect, string.Empty);
            }
        }
        else if (sql_class.mission_type == 1)
        {
            // Picture question: four projection choices beside the reference image.
            LoadTexture();
            GUI.enabled = sql_class.buttonEnable;
            GUI.skin = customSkin;
            GUI.skin.label.normal.background = texBG;
            GUI.skin.label.fontSize = (int)(s_w * 0.02);
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(leftMargin, s_h * 0.22f, s_w - leftMargin * 2.5f, s_h * 0.07f), sql_class.getText("SELECT_PROJECTION"));
            GUI.skin.label.fontSize = (int)(s_w * 0.015);
            GUI.Label(new Rect(leftMargin, s_h * 0.29f, s_w - leftMargin * 2.5f, s_h * 0.05f), sql_class.getText("REFER_3D_SEEN"));
            GUI.Label(new Rect(leftMargin, s_h * 0.36f, s_w * 0.3f, s_h * 0.46f), string.Empty);
            GUI.skin.label.normal.background = texEx;
            GUI.skin.label.border = new RectOffset(5, 5, 5, 5);
            GUI.Label(new Rect(s_w * 0.1f, s_h * 0.38f, s_w * 0.26f, s_h * 0.42f), string.Empty);
            GUI.skin = customSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.012);
            // While hideMission is set, a captured still of this area covers it, so the choices
            // are not drawn.
            if (templateClass.hideMission)
            {
                return;
            }
            GUI.skin = customSkin;
            GUI.skin.label.normal.background = texBG;
            GUI.Label(new Rect(leftMargin + s_w * 0.32f, s_h * 0.36f, s_w * 0.48f, s_h * 0.46f), string.Empty);
            GUI.skin = selectSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.025);
            GUI.skin.button.padding = new RectOffset((int)(s_w * 0.02), (int)(s_w * 0.02), (int)(s_h * 0.02), 0);
            GUI.skin.button.normal.background = exampleTex1;
            GUI.skin.button.hover.background = exampleTex1;
            GUI.skin.button.active.background = exampleTex1;
            GUI.skin.button.alignment = TextAnchor.UpperRight;
            // The four choices form a 2 x 2 grid, and each sends its number to CheckSelect.
            if (GUI.Button(new Rect(s_w * 0.41f, s_h * 0.37f, s_w * 0.225f, s_h * 0.215f), "(1)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(1);
            }
            GUI.skin.button.normal.background = exampleTex2;
            GUI.skin.button.hover.background = exampleTex2;
            GUI.skin.button.active.background = exampleTex2;
            if (GUI.Button(new Rect(s_w * 0.645f, s_h * 0.37f, s_w * 0.225f, s_h * 0.215f), "(2)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(2);
            }
            GUI.skin.button.normal.background = exampleTex3;
            GUI.skin.button.hover.background = exampleTex3;
            GUI.skin.button.active.background = exampleTex3;
            if (GUI.Button(new Rect(s_w * 0.41f, s_h * 0.595f, s_w * 0.225f, s_h * 0.215f), "(3)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(3);
            }
            GUI.skin.button.normal.background = exampleTex4;
            GUI.skin.button.hover.background = exampleTex4;
            GUI.skin.button.active.background = exampleTex4;
            if (GUI.Button(new Rect(s_w * 0.645f, s_h * 0.595f, s_w * 0.225f, s_h * 0.215f), "(4)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(4);
            }
            // The answer popup turns the shared flag off and covers the screen. GUI.enabled is
            // forced on so the confirm button stays usable.
            if (selectPopUp > 0)
            {
                sql_class.buttonEnable = false;
                GUI.skin = selectSkin;
                GUI.skin.label.normal.background = selectPopUpBG;
                GUI.Label(new Rect(0f, 0f, s_w, s_h), string.Empty);
                GUI.enabled = true;
                GUI.skin.label.fontSize = (int)(s_w * 0.02);
                GUI.skin.box.fontSize = (int)(s_w * 0.02);
                GUI.Box(new Rect(s_w * 0.32f, s_h * 0.43f, s_w * 0.36f, s_h * 0.17f), selectStr);
                GUI.skin = customSkin;
                GUI.skin.button.fontSize = (int)(s_w * 0.015f);
                GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.fontStyle = FontStyle.Normal;
                GUI.skin.button.normal.background = buttonSmallNormal;
                GUI.skin.button.hover.background = buttonSmallOver;
                GUI.skin.button.contentOffset = new Vector2(0f, 0f);
                GUI.skin.button.normal.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
                GUI.skin.button.hover.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
                if (GUI.Button(new Rect(s_w * 0.46f, s_h * 0.53f, s_w * 0.08f, s_h * 0.05f), sql_class.getText("CONFIRM")))
                {
                    sql_class.buttonSound.Play();
                    // Buttons come back half a second later. Only a correct answer advances
                    // through CheckNextMission; a wrong one just closes the popup so the user can
                    // choose again.
                    Invoke("buttonOn", 0.5f);
                    if (templateClass.hideMission)
                    {
                        ShowModeling(false);
                    }
                    if (selectPopUp == 1)
                    {
                        templateClass.CheckNextMission();
                    }
                    selectPopUp = 0;
                }
                // Puts the customSkin button style back to what other screens draw with.
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.fontStyle = FontStyle.Normal;
                GUI.skin.button.normal.background = buttonNormal;
                GUI.skin.button.hover.background = buttonOver;
                GUI.skin.button.contentOffset = new Vector2(s_w * 0.004f, -s_w * 0.004f);
            }
        }
        else if (sql_class.mission_type == 3)
        {
            // Same flow as type 1, with a wider reference frame and narrower choice buttons.
            LoadTexture();
            GUI.enabled = sql_class.buttonEnable;
            GUI.skin = customSkin;
            GUI.skin.label.normal.background = texBG;
            GUI.skin.label.fontSize = (int)(s_w * 0.02);
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(leftMargin, s_h * 0.22f, s_w - leftMargin * 2.5f, s_h * 0.07f), sql_class.getText("SELECT_3D"));
            GUI.skin.label.fontSize = (int)(s_w * 0.015);
            GUI.Label(new Rect(leftMargin, s_h * 0.29f, s_w - leftMargin * 2.5f, s_h * 0.05f), sql_class.getText("REFER_3D"));
            GUI.Label(new Rect(leftMargin, s_h * 0.36f, s_w * 0.4f, s_h * 0.46f), string.Empty);
            GUI.skin.label.normal.background = texEx;
            GUI.skin.label.border = new RectOffset(5, 5, 5, 5);
            GUI.Label(new Rect(s_w * 0.1f, s_h * 0.38f, s_w * 0.36f, s_h * 0.42f), string.Empty);
            GUI.skin = customSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.012);
            if (templateClass.hideMission)
            {
                return;
            }
            GUI.skin = customSkin;
            GUI.skin.label.normal.background =  texBG;
            GUI.Label(new Rect(leftMargin + s_w * 0.42f, s_h * 0.36f, s_w * 0.38f, s_h * 0.46f), string.Empty);
            GUI.skin = selectSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.025);
            GUI.skin.button.padding = new RectOffset((int)(s_w * 0.02), (int)(s_w * 0.02), (int)(s_h * 0.02), 0);
            GUI.skin.button.normal.background = exampleTex1;
            GUI.skin.button.hover.background = exampleTex1;
            GUI.skin.button.active.background = exampleTex1;
            GUI.skin.button.alignment = TextAnchor.UpperRight;
            if (GUI.Button(new Rect(s_w * 0.51f, s_h * 0.37f, s_w * 0.175f, s_h * 0.215f), "(1)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(1);
            }
            GUI.skin.button.normal.background = exampleTex2;
            GUI.skin.button.hover.background = exampleTex2;
            GUI.skin.button.active.background = exampleTex2;
            if (GUI.Button(new Rect(s_w * 0.695f, s_h * 0.37f, s_w * 0.175f, s_h * 0.215f), "(2)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(2);
            }
            GUI.skin.button.normal.background = exampleTex3;
            GUI.skin.button.hover.background = exampleTex3;
            GUI.skin.button.active.background = exampleTex3;
            if (GUI.Button(new Rect(s_w * 0.51f, s_h * 0.595f, s_w * 0.175f, s_h * 0.215f), "(3)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(3);
            }
            GUI.skin.button.normal.background = exampleTex4;
            GUI.skin.button.hover.background = exampleTex4;
            GUI.skin.button.active.background = exampleTex4;
            if (GUI.Button(new Rect(s_w * 0.695f, s_h * 0.595f, s_w * 0.175f, s_h * 0.215f), "(4)"))
            {
                sql_class.buttonSound.Play();
                CheckSelect(4);
            }
            if (selectPopUp > 0)
            {
                sql_class.buttonEnable = false;
                GUI.skin = selectSkin;
                GUI.skin.label.normal.background = selectPopUpBG;
                GUI.Label(new Rect(0f, 0f, s_w, s_h), string.Empty);
                GUI.enabled = true;
                GUI.skin.label.fontSize = (int)(s_w * 0.02);
                GUI.skin.box.fontSize = (int)(s_w * 0.02);
                GUI.Box(new Rect(s_w * 0.32f, s_h * 0.43f, s_w * 0.36f, s_h * 0.17f), selectStr);
                GUI.skin = customSkin;
                GUI.skin.button.fontSize = (int)(s_w * 0.015f);
                GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.fontStyle = FontStyle.Normal;
                GUI.skin.button.normal.background = buttonSmallNormal;
                GUI.skin.button.hover.background = buttonSmallOver;
                GUI.skin.button.contentOffset = new Vector2(0f, 0f);
                GUI.skin.button.normal.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
                GUI.skin.button.hover.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
                if (GUI.Button(new Rect(s_w * 0.46f, s_h * 0.53f, s_w * 0.08f, s_h * 0.05f), sql_class.getText("CONFIRM")))
                {
                    sql_class.buttonSound.Play();
                    Invoke("buttonOn", 0.5f);
                    if (templateClass.hideMission)
                    {
                        ShowModeling(false);
                    }
                    if (selectPopUp == 1)
                    {
                        templateClass.CheckNextMission();
                    }
                    selectPopUp = 0;
                }
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.fontStyle = FontStyle.Normal;
                GUI.skin.button.normal.background = buttonNormal;
                GUI.skin.button.hover.background = buttonOver;
                GUI.skin.button.contentOffset = new Vector2(s_w * 0.004f, -s_w * 0.004f);
            }
        }
        else if (sql_class.mission_type == 2)
        {
            // Measurement entry: the reference drawing on the left, the drawing with answer boxes
            // on the right, and a keypad while a box is selected.
            LoadTexture();
            GUI.enabled = sql_class.buttonEnable;
            GUI.skin = customSkin;
            GUI.skin.label.normal.background = texBG;
            GUI.skin.label.fontSize = (int)(s_w * 0.015);
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(s_w * 0.047f, s_h * 0.17f, s_w * 0.902f, s_h * 0.04f), sql_class.mission3String);
            GUI.skin.button.alignment = TextAnchor.MiddleCenter;
            GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
            GUI.skin.button.normal.background = buttonNormal;
            GUI.skin.button.hover.background = buttonOver;
            GUI.skin.button.contentOffset = new Vector2(s_w * 0.004f, -s_w * 0.004f);
            if (sql_class.language == "ko")
            {
                GUI.skin.button.fontSize = (int)(s_w * 0.02);
            }
            else
            {
                GUI.skin.button.fontSize = (int)(s_w * 0.017);
            }
            GUI.skin.button.fontStyle = FontStyle.Bold;
            // The 3D button is offered only before results are shown and while no box is being
            // edited.
            if (!measureResultShow && measureClick == -1 && GUI.Button(new Rect(s_w / 2 - s_w * 0.105f, s_h * 0.84f, s_w * 0.1f, s_h * 0.1f), strModel))
            {
                sql_class.buttonSound.Play();
                if (templateClass.hideMission)
                {
                    ShowModeling(false);
                }
                else
                {
                    ShowModeling(true);
                }
            }
            GUI.Label(new Rect(s_w * 0.047f, s_h * 0.21f, s_w * 0.411f, s_h * 0.62f), string.Empty);
            GUI.skin.label.border = new RectOffset(5, 5, 5, 5);
            GUI.skin.label.normal.background = texEx;
            GUI.Label(new Rect(s_w * 0.055f, s_h * 0.22f, s_w * 0.4f, s_h * 0.6f), string.Empty);
            // While the captured still covers the right side, the boxes and keypad are skipped.
            if (templateClass.hideMission)
            {
                return;
            }
            GUI.skin.label.normal.background = texBG;
            GUI.Label(new Rect(s_w * 0.458f, s_h * 0.21f, s_w * 0.491f, s_h * 0.62f), string.Empty);
            GUI.skin.label.normal.background = exampleTex1;
            GUI.Label(new Rect(s_w * 0.466f, s_h * 0.22f, s_w * 0.48f, s_h * 0.6f), string.Empty);
            GUI.skin = noBGButtonSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.015f);
            GUI.skin.button.fontStyle = FontStyle.Bold;
            // The selected box gets the texBG background and the others selectPopUpBG. Clicking a
            // box makes it the keypad target.
            for (int i = 0; i < measureNumber; i++)
            {
                if (measureClick == i)
                {
                    GUI.skin.button.normal.background = texBG;
                }
                else
                {
                    GUI.skin.button.normal.background = selectPopUpBG;
                }
                if (GUI.Button(measureRect[i], measureAnswer[i]))
                {
                    sql_class.buttonSound.Play();
                    measureClick = i;
                }
            }
            GUI.skin = customSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.015f);
            GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
            GUI.skin.button.alignment = TextAnchor.MiddleCenter;
            GUI.skin.button.fontStyle = FontStyle.Bold;
            GUI.skin.button.normal.background = buttonSmallNormal;
            GUI.skin.button.hover.background = buttonSmallOver;
            GUI.skin.button.contentOffset = new Vector2(0f, 0f);
            GUI.skin.button.normal.textColor = new Color(0f, 0f, 0f, 1f);
            GUI.skin.button.hover.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
            // Every key except backspace and EXIT appends one character, and only while the answer
            // is under five characters. The symbol keys count as one character each, so "Φ20" uses
            // three of the five.
            if (measureClick > -1)
            {
                if (GUI.Button(new Rect(s_w * 0.055f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "1"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "1";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.115f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "2"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "2";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.175f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "3"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "3";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.235f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "4"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "4";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.295f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "5"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "5";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.355f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "6"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "6";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.415f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "7"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "7";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.475f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "8"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "8";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.535f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "9"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "9";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.595f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "0"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "0";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.655f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "˚"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "˚";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.715f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "R"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "R";
                    }
                }
                if (GUI.Button(new Rect(s_w * 0.775f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "Φ"))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length < 5)
                    {
                        measureAnswer[measureClick] += "Φ";
                    }
                }
                // Removes the last character; an empty answer stays empty.
                if (GUI.Button(new Rect(s_w * 0.835f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), backspace))
                {
                    sql_class.buttonSound.Play();
                    if (measureAnswer[measureClick].Length > 0)
                    {
                        measureAnswer[measureClick] = measureAnswer[measureClick].Remove(measureAnswer[measureClick].Length - 1);
                    }
                }
                // Deselects the box, which hides the keypad and brings back the 3D button.
                if (GUI.Button(new Rect(s_w * 0.895f, s_h * 0.84f, s_w * 0.05f, s_w * 0.05f), "EXIT"))
                {
                    sql_class.buttonSound.Play();
                    measureClick = -1;
                }
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.fontStyle = FontStyle.Normal;
                GUI.skin.button.normal.background = buttonNormal;
                GUI.skin.button.hover.background = buttonOver;
                GUI.skin.button.contentOffset = new Vector2(s_w * 0.004f, -s_w * 0.004f);
            }
            // After grading, each wrong or empty box is covered by a label showing the expected
            // value at the same position.
            if (measureResultShow)
            {
                for (int k = 0; k < measureNumber; k++)
                {
                    if (!measureResult[k])
                    {
                        GUI.skin.label.normal.background =  falseBG;
                        GUI.skin.label.fontSize = (int)(s_w * 0.017);
                        GUI.Label(new Rect(measureRect[k].x, measureRect[k].y, s_w * 0.05f, s_h * 0.04f), measureValue[k]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the reference image from MissionDB/&lt;mission&gt;/&lt;training&gt;. By type, it also
    /// loads the four choices with suffixes -1 to -4, or the drawing named test_&lt;training&gt;.
    /// For mission 3, training 2, the choices are MissionDB/3/2-1 through MissionDB/3/2-4.
    /// </summary>
    private void LoadTexture()
    {
        texEx = ((Texture2D)Resources.Load("MissionDB/" + sql_class.missionCurrentNum + "/" + sql_class.trainingCurrentNum));
        if (sql_class.mission_type == 1 || sql_class.mission_type == 3)
        {
            exampleTex1 = ((Texture2D)Resources.Load("MissionDB/" + sql_class.missionCurrentNum + "/" + sql_class.trainingCurrentNum + "-1"));
            exampleTex2 = ((Texture2D)Resources.Load("MissionDB/" + sql_class.missionCurrentNum + "/" + sql_class.trainingCurrentNum + "-2"));
            exampleTex3 = ((Texture2D)Resources.Load("MissionDB/" + sql_class.missionCurrentNum + "/" + sql_class.trainingCurrentNum + "-3"));
            exampleTex4 = ((Texture2D)Resources.Load("MissionDB/" + sql_class.missionCurrentNum + "/" + sql_class.trainingCurrentNum + "-4"));
        }
        else if (sql_class.mission_type == 2)
        {
            exampleTex1 = ((Texture2D)Resources.Load("MissionDB/" + sql_class.missionCurrentNum + "/test_" + sql_class.trainingCurrentNum));
        }
    }

    /// <summary>
    /// For mission type 2, reads the text resource MissionDB/&lt;mission&gt;/rect line by line.
    /// Each line holds space-separated fields: the training number, the expected value, and the box
    /// position as fractions of screen width and height. Only lines whose training number equals
    /// trainingCurrentNum are kept. For training 2 on a 1280 x 800 screen, the line "2 a20 0.5 0.4"
    /// gives the value "Φ20" and a 64 x 32 box at (640, 320).
    /// </summary>
    public void LoadMeasureData()
    {
        if (sql_class.mission_type == 2)
        {
            string path = "MissionDB/" + sql_class.missionCurrentNum + "/rect";
            TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
            System.IO.StringReader stringReader = new System.IO.StringReader(textAsset.text);
            // All thirty answers are cleared. Values and rects are overwritten only for the boxes
            // this training loads.
            for (int j = 0; j < 30; j++)
            {
                measureAnswer[j] = string.Empty;
            }
            measureNumber = 0;
            if (stringReader == null)
            {
                return;
            }
            stringReader = new System.IO.StringReader(textAsset.text);
            while (true)
            {
                string lineText = stringReader.ReadLine();
                if (lineText == null)
                {
                    break;
                }
                string[] fields = lineText.Split(' ');
                // The first field goes through int.Parse, so every line needs an integer there.
                if (int.Parse(fields[0]) == sql_class.trainingCurrentNum)
                {
                    // In the file, a is written for Φ and b for ˚. They are replaced here so the
                    // value matches the characters the keypad types.
                    fields[1] = fields[1].Replace("a", "Φ");
                    fields[1] = fields[1].Replace("b", "˚");
                    measureValue[measureNumber] = fields[1];
                    measureRect[measureNumber] = new Rect(s_w * float.Parse(fields[2]), s_h * float.Parse(fields[3]), s_w * 0.05f, s_h * 0.04f);
                    measureNumber++;
                }
            }
            stringReader.Close();
        }
    }

    /// <summary>
    /// Draws the line settings panel and its dropdowns, and computes the shared button flag. The
    /// flag is reassigned on every call, so it stays off through a stroke, a pending pen start or
    /// an open dropdown. It comes back on the first pass after they end.
    /// </summary>
    private void SettingGUI()
    {
        if ((!penBool && push) || (penBool && (push || canDraw)) || showpopup[0] || showpopup[1] || showpopup[2] || showpopup[3])
        {
            sql_class.buttonEnable = false;
        }
        else
        {
            sql_class.buttonEnable = true;
        }
        GUI.enabled = sql_class.buttonEnable;
        GUI.skin = popupSkin;
        GUI.skin.label.normal.background = selectPopUpBG;
        GUI.skin.label.normal.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        GUI.skin.label.fontSize = (int)(s_w * 0.013f);
        GUI.skin.button.fontSize = (int)(s_w * 0.009f);
        GUI.skin.button.padding = new RectOffset((int)(s_w * 0.006), (int)(s_w * 0.026), 0, 0);
        GUI.skin.button.normal.background = buttonDropNormal;
        GUI.skin.button.hover.background = buttonDropOver;
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        // Width is shown as text here; picking a line shape in dropdown 2 sets it.
        GUI.Label(new Rect(leftMargin + s_w * 0.01f, topMargin + s_h * 0.02f, s_w * 0.045f, s_h * 0.04f), sql_class.getText("LINE_THICKNESS"));
        GUI.Label(new Rect(leftMargin + s_w * 0.058f, topMargin + s_h * 0.02f, s_w * 0.08f, s_h * 0.04f), " :  " + widthString[widthInt]);
        GUI.Label(new Rect(leftMargin + s_w * 0.01f + configW / 2f, topMargin + s_h * 0.02f, s_w * 0.045f, s_h * 0.04f), sql_class.getText("LINE_COLOR"));
        // Opening a dropdown sets once, so the first change that dropdown sees does not close it.
        if (GUI.Button(new Rect(leftMargin + s_w * 0.058f + configW / 2f, topMargin + s_h * 0.02f, s_w * 0.08f, s_h * 0.04f), colorBG[colorInt]))
        {
            sql_class.buttonSound.Play();
            showpopup[1] = true;
            once = true;
            sql_class.buttonEnable = false;
        }
        GUI.Label(new Rect(leftMargin + s_w * 0.01f, topMargin + s_h * 0.07f, s_w * 0.045f, s_h * 0.04f), sql_class.getText("LINE_SHAPE"));
        if (GUI.Button(new Rect(leftMargin + s_w * 0.058f, topMargin + s_h * 0.07f, s_w * 0.08f, s_h * 0.04f), lineBG[matInt]))
        {
            sql_class.buttonSound.Play();
            showpopup[2] = true;
            once = true;
            sql_class.buttonEnable = false;
        }
        GUI.Label(new Rect(leftMargin + s_w * 0.01f + configW / 2f, topMargin + s_h * 0.07f, s_w * 0.045f, s_h * 0.04f), sql_class.getText("LINE_TYPE"));
        if (GUI.Button(new Rect(leftMargin + s_w * 0.058f + configW / 2f, topMargin + s_h * 0.07f, s_w * 0.08f, s_h * 0.04f), typeArray[typeInt]))
        {
            sql_class.buttonSound.Play();
            showpopup[3] = true;
            once = true;
            sql_class.buttonEnable = false;
        }
        GUI.skin = customSkin;
        GUI.skin.button.fontSize = (int)(s_w * 0.01f);
        GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
        GUI.skin.button.fontStyle = FontStyle.Normal;
        GUI.skin.button.normal.background = buttonSmallNormal;
        GUI.skin.button.hover.background = buttonSmallOver;
        GUI.skin.button.contentOffset = new Vector2(0f, 0f);
        GUI.skin.button.normal.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        GUI.skin.button.hover.textColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        // The 3D and pen buttons are inactive while templateClass shows the report lines.
        if (templateClass.showReportLine)
        {
            GUI.enabled = false;
        }
        if (GUI.Button(new Rect(leftMargin + s_w * 0.01f, topMargin + s_h * 0.12f, (configW - s_w * 0.05f) / 4f, s_h * 0.04f), strModel))
        {
            sql_class.buttonSound.Play();
            if (templateClass.hideMission)
            {
                ShowModeling(false);
            }
            else
            {
                ShowModeling(true);
            }
        }
        // Switching pen mode clears push and canDraw, so a half-made stroke is not carried into
        // the other mode.
        if (GUI.Button(new Rect(leftMargin + s_w * 0.02f + (configW - s_w * 0.05f) / 4f, topMargin + s_h * 0.12f, (configW - s_w * 0.04f) / 4f, s_h * 0.04f), strPen))
        {
            sql_class.buttonSound.Play();
            if (penBool)
            {
                penBool = false;
                push = false;
                canDraw = false;
                strPen = sql_class.getText("PEN_ON");
            }
            else
            {
                penBool = true;
                push = false;
                canDraw = false;
                strPen = sql_class.getText("PEN_OFF");
            }
        }
        // Reset and Delete need at least one finished shape.
        if (index == 0 || templateClass.showReportLine)
        {
            GUI.enabled = false;
        }
        if (GUI.Button(new Rect(leftMargin + s_w * 0.03f + (configW - s_w * 0.05f) * 2f / 4f, topMargin + s_h * 0.12f, (configW - s_w * 0.05f) / 4f, s_h * 0.04f), sql_class.getText("RESET")))
        {
            sql_class.buttonSound.Play();
            ResetLine(1);
        }
        if (GUI.Button(new Rect(leftMargin + s_w * 0.04f + (configW - s_w * 0.05f) * 3f / 4f, topMargin + s_h * 0.12f, (configW - s_w * 0.05f) / 4f, s_h * 0.04f), sql_class.getText("DELETE")))
        {
            sql_class.buttonSound.Play();
            ResetLine(2);
        }
        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
        GUI.skin.button.padding = new RectOffset(0, 0, 0, 0);
        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
        GUI.skin.button.fontStyle = FontStyle.Normal;
        GUI.skin.button.normal.background = buttonNormal;
        GUI.skin.button.hover.background = buttonOver;
        GUI.skin.button.contentOffset = new Vector2(s_w * 0.004f, -s_w * 0.004f);
        // The dropdowns are drawn with GUI enabled, since the shared flag is off while one is
        // open.
        GUI.enabled = true;
        GUI.skin = popupSkin;
        GUI.skin.button.normal.background = buttonListNormal;
        GUI.skin.button.hover.background = buttonListOver;
        GUI.skin.button.padding = new RectOffset((int)(s_w * 0.006), (int)(s_w * 0.006), 0, 0);
        // The width, color and shape dropdowns are chained with else-if, so at most one of them
        // draws per pass. The type dropdown is checked separately.
        if (showpopup[0])
        {
            Rect position = new Rect(leftMargin + s_w * 0.058f, topMargin + s_h * 0.06f, s_w * 0.052f, widthString.Length * s_h * 0.04f);
            GUI.Box(position, string.Empty);
            // SelectionGrid with one column draws the choices as a vertical list over the button
            // and returns the new index when one is clicked.
            widthInt = GUI.SelectionGrid(position, widthInt, widthString, 1);
            if (GUI.changed)
            {
                if (once)
                {
                    once = false;
                }
                else
                {
                    showpopup[0] = false;
                    Invoke("buttonOn", 0.2f);
                }
            }
        }
        else if (showpopup[1])
        {
            Rect position = new Rect(leftMargin + s_w * 0.058f + configW / 2f, topMargin + s_h * 0.06f, s_w * 0.052f, colorBG.Length * s_h * 0.04f);
            GUI.Box(position, string.Empty);
            colorInt = GUI.SelectionGrid(position, colorInt, colorBG, 1);
            if (GUI.changed)
            {
                if (once)
                {
                    once = false;
                }
                else
                {
                    showpopup[1] = false;
                    Invoke("buttonOn", 0.2f);
                }
            }
        }
        else if (showpopup[2])
        {
            Rect position = new Rect(leftMargin + s_w * 0.058f, topMargin + s_h * 0.11f, s_w * 0.052f, lineBG.Length * s_h * 0.04f);
            GUI.Box(position, string.Empty);
            matInt = GUI.SelectionGrid(position, matInt, lineBG, 1);
            // The shape sets its own width: shape 0 gives index 3 (0.70mm), shape 1 index 1
            // (0.35mm), and the rest index 0 (0.25mm). This runs on every pass while the dropdown
            // is open, so it overrides any width chosen before.
            if (matInt == 0)
            {
                widthInt = 3;
            }
            else if (matInt == 1)
            {
                widthInt = 1;
            }
            else if (matInt == 2)
            {
                widthInt = 0;
            }
            else
            {
                widthInt = 0;
            }
            if (GUI.changed)
            {
                if (once)
                {
                    once = false;
                }
                else
                {
                    showpopup[2] = false;
                    Invoke("buttonOn", 0.2f);
                }
            }
        }
        if (showpopup[3])
        {
            // Type rows are 6 percent of screen height, taller than the 4 percent used by the
            // other lists.
            Rect position = new Rect(leftMargin + s_w * 0.058f + configW / 2f, topMargin + s_h * 0.11f, s_w * 0.052f, typeArray.Length * s_h * 0.06f);
            GUI.Box(position, string.Empty);
            typeInt = GUI.SelectionGrid(position, typeInt, typeArray, 1);
            if (GUI.changed)
            {
                if (once)
                {
                    once = false;
                }
                else
                {
                    showpopup[3] = false;
                    Invoke("buttonOn", 0.2f);
                }
            }
        }
        // Any change in the panel rebuilds the in-progress line with the new settings.
        if (GUI.changed)
        {
            SetLine();
        }
    }

    /// <summary>
    /// Grades a picture choice against the table of correct choice numbers, one per training,
    /// counted from 1. trainingCurrentNum must be 1 to 10 to index the table. For training 3 the
    /// entry is answers[2] = 3, so only button (3) is correct. The result goes to selectResult, and
    /// the popup state and text are set for OnGUI.
    /// </summary>
    private void CheckSelect(int selectNum)
    {
        int[] answers = new int[]
        {
            4,
            1,
            3,
            4,
            1,
            2,
            2,
            2,
            1,
            2
        };
        if (selectNum == answers[sql_class.trainingCurrentNum - 1])
        {
            passSound.Play();
            selectPopUp = 1;
            selectStr = sql_class.getText("CORRECT_ANSWER");
            selectResult[sql_class.trainingCurrentNum - 1] = true;
        }
        else
        {
            failSound.Play();
            selectPopUp = 2;
            selectStr = sql_class.getText("WRONG_ANSWER");
            selectResult[sql_class.trainingCurrentNum - 1] = false;
        }
    }

    /// <summary>
    /// Turns the shared buttons back on; Invoke calls it by name after popups close.
    /// </summary>
    private void buttonOn()
    {
        sql_class.buttonEnable = true;
    }

    private void SaveData(int iwidth, int imat, int itype, Vector2[] vectorArray)
    {
        if (!ReportDataMake)
        {
            return;
        }
    }

    /// <summary>
    /// Sends the result for the current mission type to reportClass. Types 1 and 3 pass only the
    /// timing, type 2 passes the totals CheckFillMeasure built, and type 0 grades the drawn lines.
    /// Other types send nothing.
    /// </summary>
    public void CheckReport(bool showReport)
    {
        if (sql_class.mission_type == 1 || sql_class.mission_type == 3)
        {
            reportClass.SelectMissionShowReport(startDateTimeStr, startDateStr, startTimeStr, endDateTimeStr, tTimeStr, tTime);
        }
        else if (sql_class.mission_type == 2)
        {
            reportClass.FillMissionShowReport(startDateTimeStr, startDateStr, startTimeStr, endDateTimeStr, tTimeStr, tTime, allPass, wFail);
        }
        else if (sql_class.mission_type == 0)
        {
            // The counters restart so repeated calls give the same totals.
            allPass = 0;
            wFail = 0;
            mFail = 0;
            // Only the committed slots 0..index-1 are merged. The slot at index still holds what
            // the press handler or a deleted line left in it.
            for (int i = 0; i < index; i++)
            {
                for (int j = 0; j < index; j++)
                {
                    // Only straight segments with the same material are joined. Each of the four
                    // branches handles one way two segments can share an endpoint: i's end with
                    // j's start, both ends, both starts, or i's start with j's end. When a shared
                    // endpoint passes the test, i is stretched to j's far end and j is zeroed. For
                    // example, i (0,0)-(10,10) and j (10,10)-(20,20) give 10 on both sides at the
                    // joint, so i becomes (0,0)-(20,20).
                    if (typeIntArray[i] == 0 && typeIntArray[j] == 0 && matIntArray[i] == matIntArray[j])
                    {
                        // The second comparison excludes j running back along i. With j equal to i
                        // every branch fails, since a saved straight segment has distinct ends.
                        if (linePointArray1[i] == linePointArray0[j] && linePointArray0[i] != linePointArray1[j])
                        {
                            float jointX = linePointArray1[i].x;
                            float jointY = linePointArray1[i].y;
                            float startX = linePointArray0[i].x;
                            float startY = linePointArray0[i].y;
                            float endX = linePointArray1[j].x;
                            float endY = linePointArray1[j].y;
                            // Collinearity test for a shared endpoint. Both sides are truncated to
                            // int, so nearly parallel segments within about one unit still merge.
                            // For example, with jointY - startY = 10.4 and a predicted 10.9, both
                            // truncate to 10 and match. The second clause catches two vertical
                            // segments, where endX - startX would be zero.
                            if ((int)(jointY - startY) == (int)((endY - startY) / (endX - startX) * (jointX - startX)) || (jointX == startX && endX == startX))
                            {
                                linePointArray1[i].x = linePointArray1[j].x;
                                linePointArray1[i].y = linePointArray1[j].y;
                                linePointArray0[j] = new Vector2(0f, 0f);
                                linePointArray1[j] = new Vector2(0f, 0f);
                            }
                        }
                        else if (linePointArray1[i] == linePointArray1[j] && linePointArray0[i] != linePointArray0[j])
                        {
                            float jointX = linePointArray1[i].x;
                            float jointY = linePointArray1[i].y;
                            float startX = linePointArray0[i].x;
                            float startY = linePointArray0[i].y;
                            float endX = linePointArray0[j].x;
                            float endY = linePointArray0[j].y;
                            if ((int)(jointY - startY) == (int)((endY - startY) / (endX - startX) * (jointX - startX)) || (jointX == startX && endX == startX))
                            {
                                linePointArray1[i].x = linePointArray0[j].x;
                                linePointArray1[i].y = linePointArray0[j].y;
                                linePointArray0[j] = new Vector2(0f, 0f);
                                linePointArray1[j] = new Vector2(0f, 0f);
                            }
                        }
                        else if (linePointArray0[i] == linePointArray0[j] && linePointArray1[i] != linePointArray1[j])
                        {
                            float jointX = linePointArray0[i].x;
                            float jointY = linePointArray0[i].y;
                            float startX = linePointArray1[i].x;
                            float startY = linePointArray1[i].y;
                            float endX = linePointArray1[j].x;
                            float endY = linePointArray1[j].y;
                            if ((int)(jointY - startY) == (int)((endY - startY) / (endX - startX) * (jointX - startX)) || (jointX == startX && endX == startX))
                            {
                                linePointArray0[i].x = linePointArray1[j].x;
                                linePointArray0[i].y = linePointArray1[j].y;
                                linePointArray0[j] = new Vector2(0f, 0f);
                                linePointArray1[j] = new Vector2(0f, 0f);
                            }
                        }
                        else if (linePointArray0[i] == linePointArray1[j] && linePointArray1[i] != linePointArray0[j])
                        {
                            float jointX = linePointArray0[i].x;
                            float jointY = linePointArray0[i].y;
                            float startX = linePointArray1[i].x;
                            float startY = linePointArray1[i].y;
                            float endX = linePointArray0[j].x;
                            float endY = linePointArray0[j].y;
                            if ((int)(jointY - startY) == (int)((endY - startY) / (endX - startX) * (jointX - startX)) || (jointX == startX && endX == startX))
                            {
                                linePointArray0[i].x = linePointArray0[j].x;
                                linePointArray0[i].y = linePointArray0[j].y;
                                linePointArray0[j] = new Vector2(0f, 0f);
                                linePointArray1[j] = new Vector2(0f, 0f);
                            }
                        }
                    }
                }
            }
            // lineNum starts as the number of saved segments and drops by one for each merged-away
            // segment. It is the count passed to the report.
            int lineNum = index;
            for (int k = 0; k < index; k++)
            {
                if (index == 0)
                {
                    break;
                }
                if (linePointArray0[k] == new Vector2(0f, 0f) && linePointArray1[k] == new Vector2(0f, 0f))
                {
                    lineNum--;
                }
                else
                {
                    // Each slot that was not zeroed by the merge is compared with the stored
                    // answer, and the returned code picks the counter.
                    reportResult = reportClass.CompareDB(widthIntArray[k], matIntArray[k], typeIntArray[k], linePointArray0[k], linePointArray1[k]);
                    if (reportResult == 1)
                    {
                        allPass++;
                    }
                    else if (reportResult == 2)
                    {
                        wFail++;
                    }
                    else if (reportResult == 3)
                    {
                        mFail++;
                    }
                }
            }
            // The totals and lineNum go to reportClass, with showReport passed through.
            reportClass.DrawReportPoint(showReport, startDateTimeStr, startDateStr, startTimeStr, endDateTimeStr, tTimeStr, tTime, lineNum, allPass, wFail, mFail);
        }
    }

    /// <summary>
    /// Records the end time of day and the time elapsed since startDateTime, both in seconds and as
    /// HH:MM:SS, and returns the string. 3725.4 seconds gives "01:02:05". TimeSpan.Hours drops
    /// whole days, so 90000 seconds shows as "01:00:00".
    /// </summary>
    public string Training_time()
    {
        System.DateTime now = System.DateTime.Now;
        endDateTimeStr = System.DateTime.Now.ToString("HH:mm:ss");
        TimeSpan timeSpan = now.Subtract(startDateTime);
        tTime = timeSpan.TotalSeconds;
        TimeSpan timeSpan2 = TimeSpan.FromSeconds(tTime);
        tTimeStr = string.Format("{0:00}:{1:00}:{2:00}", timeSpan2.Hours, timeSpan2.Minutes, timeSpan2.Seconds);
        return tTimeStr;
    }

    /// <summary>
    /// Copies the current settings and both endpoints into slot index. Callers run it before
    /// index++, so it fills the slot that was just drawn.
    /// </summary>
    private void SaveParam()
    {
        widthIntArray[index] = widthInt;
        matIntArray[index] = matInt;
        typeIntArray[index] = typeInt;
        linePointArray0[index] = linePoint[0];
        linePointArray1[index] = linePoint[1];
    }

    /// <summary>
    /// When showResult is true, grades every loaded box. An empty answer or one that differs from
    /// the expected string is wrong; only an exact match passes, so "20" does not match "Φ20".
    /// Results add to allPass and wFail without resetting them. measureResultShow is set inside the
    /// loop, so it stays false when no boxes were loaded.
    /// </summary>
    public void CheckFillMeasure(bool showResult)
    {
        if (showResult)
        {
            for (int i = 0; i < measureNumber; i++)
            {
                measureResultShow = showResult;
                if (measureAnswer[i] == string.Empty)
                {
                    measureResult[i] = false;
                    wFail++;
                }
                else if (measureAnswer[i] == measureValue[i])
                {
                    measureResult[i] = true;
                    allPass++;
                }
                else
                {
                    measureResult[i] = false;
                    wFail++;
                }
            }
        }
    }

    /// <summary>
    /// Turns the 3D model on or off. Showing captures the mission area first for types other than
    /// 0, calls GetSolidNum and passes sql_class.solidNum to assetBundleLoad. hideMission is set at
    /// once for type 0 and by SetBackGround for the rest. Hiding destroys the model, clears
    /// hideMission, and returns the drag mode, toolbar, icons and render mode to their defaults.
    /// </summary>
    public void ShowModeling(bool show)
    {
        if (show)
        {
            strModel = sql_class.getText("3D_OFF");
            if (sql_class.mission_type != 0)
            {
                StartCoroutine(SetBackGround());
            }
            sql_class.GetSolidNum();
            StartCoroutine(assetBundleLoad(sql_class.solidNum));
            if (sql_class.mission_type == 0)
            {
                templateClass.hideMission = true;
            }
        }
        else
        {
            strModel = sql_class.getText("3D_ON");
            templateClass.hideMission = false;
            Destroy(modeling);
            bundle = null;
            model_show = false;
            guiTexture.enabled = false;
            modelingCamera.enabled = false;
            model_setting = false;
            wireFrame = 0;
            isMove = false;
            iconModelFrame = iconSolid;
            iconMR = iconRotate;
        }
    }

    /// <summary>
    /// Waits for the end of the frame so ReadPixels copies the finished screen, then shows that
    /// region as a still through guiTexture while hideMission stops the live controls under it.
    /// ReadPixels and pixelInset both take the rect with y measured from the bottom. The previous
    /// capture texture is destroyed before the new one replaces it.
    /// </summary>
    private System.Collections.IEnumerator SetBackGround()
    {
        yield return new WaitForEndOfFrame();
        Rect bgRect;
        if (sql_class.mission_type == 1 || sql_class.mission_type == 3)
        {
            bgRect = new Rect(leftMargin + s_w * 0.34f, s_h * 0.12f, (int)(s_w * 0.57f), (int)(s_h * 0.62f));
        }
        else
        {
            bgRect = new Rect(s_w * 0.46f, s_h * 0.16f, (int)(s_w * 0.495f), (int)(s_h * 0.64f));
        }
        Texture2D tex = new Texture2D((int)bgRect.width, (int)bgRect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(bgRect, 0, 0);
        tex.Apply();
        guiTexture.pixelInset = bgRect;
        Destroy(guiTexture.texture);
        guiTexture.texture = tex;
        guiTexture.enabled = true;
        templateClass.hideMission = true;
    }

    /// <summary>
    /// Waits until the cache is ready, loads the model bundle from the cache or downloads it, and
    /// instantiates the prefab named model_ plus the id in three digits, so id 7 loads model_007.
    /// On failure it logs through sql_class and stops. On success the model goes to (-100, 100, 0),
    /// turned 180 degrees and scaled 9, and the orthographic camera gets size 7.
    /// </summary>
    private System.Collections.IEnumerator assetBundleLoad(int m_id)
    {
        while (!Caching.ready)
        {
            yield return null;
        }
        WWW www = WWW.LoadFromCacheOrDownload("http://assets.example/unityweb/AssetBundle_android_modeling.unity3d", 20130731);
        yield return www;
        // The error is only logged; the null check on the bundle below decides whether to go on.
        if (www.error != null)
        {
            sql_class.ConsoleMessage(www.error);
        }
        bundle = www.assetBundle;
        if (bundle == null)
        {
            sql_class.ConsoleMessage("Error");
            www.assetBundle.Unload(false);
        }
        else
        {
            string modelName = string.Format("{0:000}", m_id);
            sql_class.ConsoleMessage("Asset Bundle Load... : " + modelName);
            try
            {
                modeling = (GameObject)Instantiate(bundle.Load("model_" + modelName, typeof(GameObject)) as GameObject);
            }
            catch
            {
                sql_class.ConsoleMessage("Error");
                www.assetBundle.Unload(false);
                yield break;
            }
            // The child names "solid" and "wire" have to exist in every model.
            modeling_solid = modeling.transform.Find("solid").gameObject;
            modeling_wire = modeling.transform.Find("wire").gameObject;
            www.assetBundle.Unload(false);
            sql_class.ConsoleMessage("Recieve modeling : " + modeling.name);
            if (modeling)
            {
                modeling.transform.position = new Vector3(-100f, 100f, 0f);
                modeling.transform.eulerAngles = new Vector3(0f, 180f, 0f);
                modeling.transform.localScale = new Vector3(9f, 9f, 9f);
                modelingCamera.transform.position = new Vector3(-100f, 100f, -10f);
                modelingCamera.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                modelingCamera.camera.orthographicSize = 7f;
                // The pan offset is the negative of a chosen screen point's world offset from the
                // model. Update places the camera at center plus offset, so shifting the camera
                // the opposite way brings the model to that point. Type 0 uses 23 percent across
                // and 42 percent up; other types use 70 and 50 percent.
                if (sql_class.mission_type == 0)
                {
                    Vector3 wpos = modelingCamera.ScreenToWorldPoint(new Vector3(s_w * 0.23f, s_h * 0.42f, 0f));
                    modelingPosition = wpos - new Vector3(-100f, 100f, 0f);
                    modelingPosition.x = -modelingPosition.x;
                    modelingPosition.y = -modelingPosition.y;
                }
                else
                {
                    Vector3 wpos = modelingCamera.ScreenToWorldPoint(new Vector3(s_w * 0.7f, s_h * 0.5f, 0f));
                    modelingPosition = wpos - new Vector3(-100f, 100f, 0f);
                    modelingPosition.x = -modelingPosition.x;
                    modelingPosition.y = -modelingPosition.y;
                }
                modeling_solid.renderer.material = mobileMaterial;
                modeling_wire.renderer.material = WireMaterial;
                // Saved so the isometric button can restore this framing.
                modelingResetPosition = modelingPosition;
                if (modelingCamera.rigidbody)
                {
                    modelingCamera.rigidbody.freezeRotation = true;
                }
                // Starting yaw -45 and pitch 20, the same pair the isometric button sets.
                xPosition = -45f;
                yPosition = 20f;
                model_show = true;
                modelingCamera.enabled = true;
            }
            else
            {
                sql_class.ConsoleMessage("Modeling loading fail...");
            }
        }
    }

    /// <summary>
    /// Cycles the render mode: solid, x-ray, wire only, then solid again. The wire child is not
    /// changed here, so in mode 2 hiding the solid child leaves only the wire. Each step also sets
    /// the icon shown on the toolbar button.
    /// </summary>
    private void SetWireFrame()
    {
        if (wireFrame == 0)
        {
            modeling_solid.renderer.material = mobileXRayMaterial;
            wireFrame = 1;
            iconModelFrame = iconXRay;
        }
        else if (wireFrame == 1)
        {
            modeling_solid.renderer.material = mobileMaterial;
            modeling_solid.SetActive(false);
            wireFrame = 2;
            iconModelFrame = iconWire;
        }
        else
        {
            modeling_solid.SetActive(true);
            wireFrame = 0;
            iconModelFrame = iconSolid;
        }
    }

    /// <summary>
    /// Wraps the angle by one 360 step when it leaves -360 to 360, so 370 becomes 10 and -365
    /// becomes -5. Values inside that range are returned as they are.
    /// </summary>
    private float ClampAngle(float angle)
    {
        if (angle < -360f)
        {
            angle += 360f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        return angle;
    }

    /// <summary>
    /// Draws the model toolbar: ten equal buttons across the window, each 90 percent of a tenth of
    /// the width minus margins. On a 1280-wide screen cWidth is 12.8, a slot is (1280 - 25.6) / 10
    /// = 125.44, and a button 112.9 square. The view buttons set fixed yaw and pitch pairs that
    /// Update turns into the camera rotation.
    /// </summary>
    private void settingWindow(int windowID)
    {
        float cWidth = s_w * 0.01f;
        float cHeight = s_h * 0.04f;
        float btn_width = (windowRect.width - cWidth * 2f) / 10f;
        GUI.skin.button.fontSize = (int)(s_w * 0.02);
        if (GUI.Button(new Rect(cWidth, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelTop))
        {
            sql_class.buttonSound.Play();
            xPosition = 0f;
            yPosition = 90f;
        }
        if (GUI.Button(new Rect(cWidth + btn_width, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelFront))
        {
            sql_class.buttonSound.Play();
            xPosition = 0f;
            yPosition = 0f;
        }
        if (GUI.Button(new Rect(cWidth + btn_width * 2f, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelRight))
        {
            sql_class.buttonSound.Play();
            xPosition = -90f;
            yPosition = 0f;
        }
        if (GUI.Button(new Rect(cWidth + btn_width * 3f, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelBottom))
        {
            sql_class.buttonSound.Play();
            xPosition = 0f;
            yPosition = -90f;
        }
        if (GUI.Button(new Rect(cWidth + btn_width * 4f, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelBack))
        {
            sql_class.buttonSound.Play();
            xPosition = -180f;
            yPosition = 0f;
        }
        if (GUI.Button(new Rect(cWidth + btn_width * 5f, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelLeft))
        {
            sql_class.buttonSound.Play();
            xPosition = 90f;
            yPosition = 0f;
        }
        // The isometric view also restores the load-time scale and pan offset.
        if (GUI.Button(new Rect(cWidth + btn_width * 6f, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelIso))
        {
            sql_class.buttonSound.Play();
            xPosition = -45f;
            yPosition = 20f;
            modeling.transform.localScale = new Vector3(9f, 9f, 9f);
            modelingPosition = modelingResetPosition;
        }
        if (GUI.Button(new Rect(cWidth + btn_width * 7f, cHeight, btn_width * 0.9f, btn_width * 0.9f), iconModelFrame))
        {
            sql_class.buttonSound.Play();
            SetWireFrame();
        }
        // Toggles one-finger drag between pan and orbit and swaps the icon to match.
        if (GUI.Button(new Rect(cWidth + btn_width * 8f, cHeight, btn_width * 0.9f, btn_width * 0.9f), iconMR))
        {
            sql_class.buttonSound.Play();
            if (isMove)
            {
                isMove = false;
                iconMR = iconRotate;
            }
            else
            {
                isMove = true;
                iconMR = iconMove;
            }
        }
        if (GUI.Button(new Rect(cWidth + btn_width * 9f, cHeight, btn_width * 0.9f, btn_width * 0.9f), iconClose))
        {
            sql_class.buttonSound.Play();
            model_setting = false;
        }
    }

    /// <summary>
    /// Lets pen mode extend a stroke; Update calls it by name through Invoke.
    /// </summary>
    public void canDrawOn()
    {
        canDraw = true;
    }
}
