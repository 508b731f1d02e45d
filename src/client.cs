/*
 * Drives an augmented-reality capture screen: it photographs or loads an image, sends it to a TCP
 * server, receives up to three model ids back, and shows the matching model from a downloaded
 * asset bundle in an orbitable 3D view. Start connects the socket and sizes the letterbox, OnGUI
 * draws one of three modes (capture, save/send, model view) picked by the capture_buttons_show,
 * save_buttons_show and model_show flags, and Update turns touches into camera orbit, pan and
 * zoom. Sending and receiving run on the main thread through SendVarData and recieveFBX, which
 * lead to the assetBundleLoad coroutine. The ReportController found in Start supplies texts,
 * sounds, logging and the shared buttonEnable and mission state.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

public class client : MonoBehaviour {
	
	private TcpClient tcpclient;
	/// <summary>
	/// Four-byte frame-type buffer, overwritten with BitConverter output before each send; it
	/// always holds the type of the last frame sent.
	/// </summary>
	byte[] typenum = new byte[4] {0, 0, 0, 0};
	/// <summary>
	/// Becomes false only when the server answers with frame type 0, which makes OnGUI show the
	/// failure box instead of the normal screen.
	/// </summary>
	bool connectServer = true;
	private NetworkStream netStream;
	
	public bool capture_buttons_show;
	public bool imageSaveButtonShow;
	public bool save_buttons_show;
	public string connectFailMessage = "";
	public string serverAddress = "203.0.113.70";
	
	public GUISkin    customSkin;
	public GUISkin    noBGButtonSkin;
	public GUISkin    skinWithListStyle;
	public GUISkin    skinSelect;
	
	private GameObject modeling = null;
	private GameObject modeling_solid = null;
	private GameObject modeling_wire = null;
	
	public Camera modelingCamera;
	private bool model_show;
	public Vector3 modelingResetPosition;
	public Vector3 modelingScale = new Vector3 (4.0f, 4.0f, 4.0f);
	public Vector3 modelingPosition = new Vector3(-2.5f, -0.9f, -10.0f);
	
	public Material mobileMaterial;
	public Material mobileXRayMaterial;
	public Material WireMaterial;
	
	private webcam webcam_class;
	private ReportController sql_class;
	
	/// <summary>
	/// False while the pointer is inside the settings window, so a drag there does not also orbit
	/// the model in Update.
	/// </summary>
	private bool canClick;
	private bool model_setting;
	/// <summary>
	/// Chooses what a one-finger drag does in Update: true pans the camera, false orbits it.
	/// </summary>
	private bool isMove;
	
	/// <summary>
	/// Id of the model now on screen; OnGUI compares it with the selection ids and CheckSelect
	/// compares it with the server's first id.
	/// </summary>
	private int currentModelNum;
	
	/// <summary>
	/// Screen size is read once, when the component is created, and every layout rectangle below
	/// scales from these two values.
	/// </summary>
	private int s_w = Screen.width;
	private int s_h = Screen.height;
	
	protected FileBrowser m_fileBrowser = null;
	public bool fileBrowserShow;
	public Texture2D m_directoryImage, m_MatchfileImage, m_NonMatchfileImage;
	
	public Texture2D captureImage;
	public Texture2D configImage;
	public Texture2D blackBGTex;
	public Texture2D selectPopUpBG;
	public Texture2D modelLeft, modelRight, modelTop, modelBottom, modelFront, modelBack, modelIso;
	
	public Texture2D iconClose;
	public Texture2D iconMove;
	public Texture2D iconRotate;
	public Texture2D iconCheck;
	public Texture2D iconFind;
	public Texture2D iconAF;
	public Texture2D iconFPS_ON;
	public Texture2D iconFPS_OFF;
	public Texture2D iconSelect_ON;
	public Texture2D iconSelect_OFF;
	public Texture2D iconSave;
	public Texture2D iconModelView;
	public Texture2D iconAnimStart;
	public Texture2D iconAnimStop;
	public Texture2D iconSolid;
	public Texture2D iconWire;
	public Texture2D iconXRay;
	
	private Texture2D iconMR;
	private Texture2D iconFPS;
	private Texture2D iconSelect;
	private Texture2D iconAnim;
	private Texture2D iconModelFrame;
	
	public Texture2D buttonSmallNormal;
	public Texture2D buttonSmallOver;
	
	public string imageDirectory;
	private string selectStr;
	private AssetBundle bundle;
	
	/// <summary>
	/// Display mode cycled by SetWireFrame: 0 solid, 1 X-ray material, 2 wire child only.
	/// </summary>
	private int wireFrame;
	private int selectPopUp; //0: non, 1: true, 2: false
	
	private MeshRenderer modelRenderer;
	
	public AudioSource cameraSound;
	Rect windowRect;
	Vector2 prevPoint;
	public float captureIconSize;
	/// <summary>
	/// Finger distance of the previous two-touch frame, used as the baseline for the next pinch
	/// comparison.
	/// </summary>
	private float initTouch;
	/// <summary>
	/// Width of the side bars and height of the top and bottom bars that frame the camera picture;
	/// computed in Start.
	/// </summary>
	private float blackBGWidth;
	private float blackBGHeight;
	
	/// <summary>
	/// Orbit angles in degrees: xPosition is yaw and yPosition is pitch, fed to
	/// Quaternion.Euler(yPosition, xPosition, 0).
	/// </summary>
	private float xPosition;
	private float yPosition;
	
	private Animation anim;
	public AnimationClip animClip;
	
	public AudioSource passSound;
	public AudioSource failSound;
	
	public GUIText fpsText;
	
	/// <summary>
	/// The three model ids from the last type-4 reply, in server order; m_num[0] is the one
	/// CheckSelect treats as correct.
	/// </summary>
	private int[] m_num = {0,0,0};
	/// <summary>
	/// The same ids shuffled for the selection buttons; an entry of 0 disables its button.
	/// </summary>
	private int[] random_num = {0,0,0};
		
	// Use this for initialization
	void Start () {
		capture_buttons_show = true;
		modelingCamera.enabled = false;
		
		webcam_class = GetComponent<webcam>();	
		try{
			// Without the SQLConnection object there is no texts, sounds or logging, so the scene
			// falls back to "main" and Start stops here.
			sql_class = GameObject.Find("SQLConnection").GetComponent<ReportController>();
			sql_class.buttonEnable = true;
		}catch{
			Application.LoadLevel("main");
			return;
		}
		
		imageDirectory = "/mnt/sdcard/DCIM/lorleVo";
		
		// Screens wider than 2000 pixels get a fixed 1920x1440 picture centred. For example
		// 2560x1600 gives bars of 320 and 80 and an icon size of 256.
		if(s_w > 2000){
			blackBGWidth = (s_w - 1920) / 2;
			blackBGHeight = (s_h - 1440) / 2;
			captureIconSize = s_w * 0.1f;
		}else{
			// Otherwise the bars frame a 4:3 picture as tall as the screen, in integer arithmetic.
			// For 1280x720: 720*4/3 = 960, so each side bar is 160, which is at least 128, giving
			// no top bar and a 160-pixel icon.
			blackBGWidth = (s_w - s_h * 4/3) / 2;		
			if(blackBGWidth < s_w * 0.1f){
				blackBGWidth = s_w * 0.1f;
				// When the side bars would be under 10% of the width they are widened to that 10%
				// and the picture is fitted by width instead. For 1280x800: side bars 128, picture
				// width 1024, height 768, so top and bottom bars are 16.
				blackBGHeight = (s_h - (s_w - blackBGWidth*2) * 3/4)/2;
				if(blackBGHeight < 0){
					blackBGHeight = 0;
				}
				captureIconSize = blackBGWidth;
			}else{
				blackBGHeight = 0;
				captureIconSize = blackBGWidth;
			}
		}
		sql_class.ConsoleMessage("w , h, b: " + s_w + ", " + s_h + ", " + blackBGWidth);
		
		try{
			// The connection uses port 9998 with a 10-second receive timeout, so each blocking
			// Read in recieveFBX can stall the frame for up to that long.
			tcpclient = new TcpClient();
			tcpclient.ReceiveTimeout = 10000;
			IPEndPoint srv = new IPEndPoint(IPAddress.Parse(serverAddress), 9998);
			
			tcpclient.Connect(srv);
		}catch (Exception e){
			sql_class.ConsoleMessage("Connect Fail : " + e.Message);
			connectFailMessage = e.Message;
		}
		// A failed Connect still leaves a TcpClient that reports Connected as false, which is what
		// OnGUI checks to show the error box.
		if(tcpclient.Connected){
			SendMSGData("Connected Client..\nIP Adress : " + ((IPEndPoint)(tcpclient.Client.RemoteEndPoint)).Address.ToString());
			sql_class.ConsoleMessage("Connected!");
		}else{
			sql_class.ConsoleMessage("Fail to connect...");
		}
		
		// Settings window spans the bottom of the screen, its height a tenth of the screen width
		// plus 20 pixels.
		windowRect = new Rect (0, s_h - (s_w / 10f + 20), s_w, s_w / 10f + 20);
		
		iconMR = iconRotate;
		iconFPS = iconFPS_OFF;
		iconSelect = iconSelect_OFF;
		iconAnim = iconAnimStart;
		iconModelFrame = iconSolid;
		
		// Creates the folder that captured images go to and that the file browser opens in.
		DirectoryInfo dc = new DirectoryInfo(imageDirectory);
		if(dc.Exists == false)dc.Create();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (modeling) {
			// Touch input is ignored while the pointer is over the settings window or the model's
			// rotate clip is playing.
			if ((canClick == true) && !modeling.animation.isPlaying) {
				if (Input.touchCount == 1) {
					if (isMove) {
						if (Input.GetTouch(0).phase == TouchPhase.Moved) {
							// Panning shifts the camera offset by 0.018 units per pixel of drag,
							// opposite to the finger.
							modelingPosition.x -= ( Input.GetTouch(0).position.x - prevPoint.x)*0.018f;
							modelingPosition.y -= ( Input.GetTouch(0).position.y - prevPoint.y)*0.018f;
						}
					}else{
						if (Input.GetTouch(0).phase == TouchPhase.Moved) {
							// Orbiting turns 0.2 degrees per pixel; a 100-pixel horizontal drag
							// adds 20 degrees of yaw.
							xPosition +=( Input.GetTouch(0).position.x - prevPoint.x)*0.2f;
							yPosition -=( Input.GetTouch(0).position.y - prevPoint.y)*0.2f;
							// ClampAngle wraps the pitch back by one turn once it passes ±360.
							yPosition = ClampAngle(yPosition);
						}
					}
					prevPoint = Input.GetTouch (0).position;
				}else if (Input.touchCount == 2) {
					// Pinch zoom changes the model scale by a fixed 0.5 per frame, whatever the
					// size of the finger movement, and only shrinks while the scale is above 0.5.
					if (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) > initTouch) {
						modeling.transform.localScale += new Vector3 (0.5f, 0.5f, 0.5f);
					} else if (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) < initTouch && modeling.transform.localScale.x > 0.5f) {
						modeling.transform.localScale -= new Vector3 (0.5f, 0.5f, 0.5f);
					}
					initTouch = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				}
				
				Quaternion rotation = Quaternion.Euler (yPosition, xPosition , 0);
				// The offset is rotated around (-100, 100, 0), the point where assetBundleLoad
				// places the model, so the camera circles the model.
				Vector3 position = rotation * modelingPosition + new Vector3(-100, 100, 0);
				modelingCamera.transform.rotation = rotation;
				modelingCamera.transform.position = position;
			}
		}
	}
	
	void OnApplicationQuit(){
		// Sends a closing text frame to the server before the socket is closed.
		if(tcpclient.Connected){
			SendMSGData("Close Client...");
			
			sql_class.ConsoleMessage("Close Client...");
			
			tcpclient.Close();
			tcpclient = null;
		}
	}
	
	void OnGUI(){
		// buttonEnable is shared with ReportController and is cleared while the selection popup is
		// open, so every control drawn this frame is disabled.
		GUI.enabled = sql_class.buttonEnable;
		GUI.skin = noBGButtonSkin;
		
		// Both failure branches draw the same box and Confirm button, which return to the "main"
		// scene.
		if(connectServer == false){
			sql_class.ConsoleMessage(sql_class.getText("FAIL_TO_SERVER") + "\n" + connectFailMessage);
			GUI.skin.box.fontSize = (int)(s_w * 0.015);
			GUI.skin.button.fontSize = (int)(s_w * 0.015);
			GUI.skin.box.padding = new RectOffset ((int)(s_w * 0.003), (int)(s_w * 0.003), (int)(s_w * 0.005), (int)(s_w * 0.003));
			GUI.Box (new Rect (s_w * 0.35f, s_h * 0.4f, s_w * 0.3f, s_h * 0.2f), sql_class.getText("FAIL_TO_SERVER") + "\n" + connectFailMessage);
			if(GUI.Button(new Rect(s_w * 0.46f, s_h * 0.54f, s_w * 0.08f, s_h * 0.05f), sql_class.getText("CONFIRM")))
			{
				sql_class.buttonSound.Play();
				Invoke("buttonOn", 0.5f);
				Application.LoadLevel("main");
			}
		}else if(tcpclient.Connected == false){
			sql_class.ConsoleMessage(sql_class.getText("FAIL_TO_SERVER") + "\n" + connectFailMessage);
			GUI.skin.box.fontSize = (int)(s_w * 0.015);
			GUI.skin.button.fontSize = (int)(s_w * 0.015);
			GUI.skin.box.padding = new RectOffset ((int)(s_w * 0.003), (int)(s_w * 0.003), (int)(s_w * 0.005), (int)(s_w * 0.003));
			GUI.Box (new Rect (s_w * 0.35f, s_h * 0.4f, s_w * 0.3f, s_h * 0.2f), sql_class.getText("FAIL_TO_SERVER") + "\n" + connectFailMessage);
			if(GUI.Button(new Rect(s_w * 0.46f, s_h * 0.54f, s_w * 0.08f, s_h * 0.05f), sql_class.getText("CONFIRM")))
			{
				sql_class.buttonSound.Play();
				Invoke("buttonOn", 0.5f);
				Application.LoadLevel("main");
			}
		}else{
			// The normal screen first draws the four letterbox bars sized in Start.
			GUI.skin.label.normal.background = blackBGTex;
			GUI.skin.button.fontSize = (int)(s_w * 0.015);
			
			GUI.Label(new Rect(0, 0, blackBGWidth, s_h), "");
			GUI.Label(new Rect(s_w - blackBGWidth, 0, blackBGWidth, s_h), "");
			GUI.Label(new Rect(blackBGWidth, 0, s_w - blackBGWidth*2, blackBGHeight), "");
			GUI.Label(new Rect(blackBGWidth, s_h - blackBGHeight, s_w - blackBGWidth*2, blackBGHeight), "");
			
			if (model_show) {
				
				// Mission number 22 turns on the selection mode: three numbered buttons load the
				// shuffled models and Select checks the one on screen.
				if(sql_class.missionCurrentNum == 22){
					GUI.skin = skinSelect;
					GUI.skin.label.normal.background = null;
					GUI.skin.label.fontSize = (int)(s_w * 0.04);
					GUI.skin.button.fontSize = (int)(s_w * 0.04);
					GUI.skin.button.padding = new RectOffset (0, 0, 0, 0);
					GUI.skin.button.normal.background = null;
					GUI.skin.button.hover.background = null;
					GUI.skin.button.active.background = null;
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					
					// A zero id means the server sent fewer than three models, so that button is
					// drawn disabled; GUI.enabled is restored after each button.
					if(random_num[0] == 0)GUI.enabled = false;
					// The button of the model already shown is drawn as a plain label so it can't
					// reload itself.
					if(random_num[0] == currentModelNum) {
						GUI.Label (new Rect(s_w * 0.31f, s_h * 0.85f, s_w * 0.08f, s_h * 0.1f), "1");
					}else if(GUI.Button(new Rect(s_w * 0.31f, s_h * 0.85f, s_w * 0.08f, s_h * 0.1f), "1")){
						sql_class.buttonSound.Play();
						DestroyModel();
						StartCoroutine (assetBundleLoad(random_num[0]));
					}
					GUI.enabled = sql_class.buttonEnable;
					
					if(random_num[1] == 0)GUI.enabled = false;
					if(random_num[1] == currentModelNum) {
						GUI.Label (new Rect(s_w * 0.41f, s_h * 0.85f, s_w * 0.08f, s_h * 0.1f), "2");
					}else if(GUI.Button(new Rect(s_w * 0.41f, s_h * 0.85f, s_w * 0.08f, s_h * 0.1f), "2")){
						sql_class.buttonSound.Play();
						DestroyModel();
						StartCoroutine (assetBundleLoad(random_num[1]));
					}
					GUI.enabled = sql_class.buttonEnable;
					
					if(random_num[2] == 0)GUI.enabled = false;
					if(random_num[2] == currentModelNum) {
						GUI.Label (new Rect(s_w * 0.51f, s_h * 0.85f, s_w * 0.08f, s_h * 0.1f), "3");
					}else if(GUI.Button(new Rect(s_w * 0.51f, s_h * 0.85f, s_w * 0.08f, s_h * 0.1f), "3")){
						sql_class.buttonSound.Play();
						DestroyModel();
						StartCoroutine (assetBundleLoad(random_num[2]));
					}
					GUI.enabled = sql_class.buttonEnable;
					
					GUI.skin = customSkin;
					GUI.skin.button.fontSize = (int)(s_w * 0.02);
					GUI.skin.button.padding = new RectOffset (0, 0, 0, 0);
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					GUI.skin.button.fontStyle = FontStyle.Normal;
					GUI.skin.button.normal.background = buttonSmallNormal;
					GUI.skin.button.hover.background = buttonSmallOver;
					GUI.skin.button.contentOffset = new Vector2(0, 0);
					// CheckSelect sets selectPopUp, which opens the result popup from the next
					// OnGUI pass on.
					if(GUI.Button(new Rect(s_w * 0.61f, s_h * 0.87f, s_w * 0.08f, s_h * 0.06f), sql_class.getText("SELECT"))){
						CheckSelect();
					}
					
					if(selectPopUp > 0){
						GUI.skin = skinSelect;
						GUI.skin.label.normal.background = selectPopUpBG;
						GUI.Label(new Rect(0, 0, s_w, s_h), "");
						// GUI.enabled is forced on so the Confirm button stays usable, while
						// buttonEnable is cleared to disable every other control until Confirm is
						// pressed.
						GUI.enabled = true;
						sql_class.buttonEnable = false;
					
						GUI.skin.label.fontSize = (int)(s_w * 0.02);
						GUI.skin.box.fontSize = (int)(s_w * 0.02);
						GUI.Box (new Rect (s_w * 0.35f, s_h * 0.4f, s_w * 0.3f, s_h * 0.2f),  selectStr);
					
						GUI.skin = customSkin;
						GUI.skin.button.fontSize = (int)(s_w * 0.015);
						if(GUI.Button(new Rect(s_w * 0.46f, s_h * 0.54f, s_w * 0.08f, s_h * 0.05f), sql_class.getText("CONFIRM"))){
							sql_class.buttonSound.Play();
							selectPopUp = 0;
							sql_class.buttonEnable = true;
						}
						GUI.enabled = sql_class.buttonEnable;
					}
				}
				
				if (model_setting) {
					GUI.skin = noBGButtonSkin;
					windowRect = GUI.Window (0, windowRect, settingWindow, "");

					GUI.skin = customSkin;
					// Event.current.mousePosition is in GUI coordinates, the same space as
					// windowRect.
					canClick = windowRect.Contains (Event.current.mousePosition) ? false : true;
				}else{
					
					canClick = true;
				}
				
				GUI.skin = noBGButtonSkin;
				// Leaves the model view: the model is destroyed and the camera feed and capture
				// buttons come back.
				if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 - captureIconSize / 2, captureIconSize, captureIconSize), iconCheck)) {
					sql_class.buttonSound.Play();
					DestroyModel();
					save_buttons_show = false;
					capture_buttons_show = true;
					webcam_class.ShowCamera();
					messageDelete();
					
					CameraDevice.Instance.Start();
				}
				
				if (!model_setting) {
					if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 - captureIconSize * 2, captureIconSize, captureIconSize), iconAnim)) {
					sql_class.buttonSound.Play();
						//To view rotate animation again
						xPosition = -45f;
						yPosition = 20f;
						canClick = true;
						// Before toggling the clip the view returns to the default angle, pan and
						// scale, so the clip always runs from the same pose.
						modelingPosition = modelingResetPosition;
						modeling_solid.GetComponent<MeshRenderer>().enabled = true;
						modeling.transform.position = new Vector3 (-100, 100, 0);
						modeling.transform.eulerAngles = new Vector3 (0, 180, 0);
						modeling.transform.localScale = new Vector3 (9, 9, 9);
						
						Quaternion rotation = Quaternion.Euler (yPosition, xPosition , 0);
						Vector3 position = rotation * modelingPosition + new Vector3(-100, 100, 0);
						modelingCamera.transform.rotation = rotation;
						modelingCamera.transform.position = position;
						
						// The same button stops the clip if it is playing and starts it otherwise,
						// swapping its icon to match.
						if (modeling.animation.isPlaying) {
							modeling.animation.Stop("clip");
							iconAnim = iconAnimStart;
						}else{
							modeling.animation.CrossFade("clip");
							iconAnim = iconAnimStop;
						}
					}
					if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 + captureIconSize, captureIconSize, captureIconSize), configImage)) {
						sql_class.buttonSound.Play();
						model_setting = true;
					}
					GUI.skin = customSkin;
				}
				
			}else if (capture_buttons_show) {
				// Capture controls are drawn only while the camera is showing live video, not a
				// still image.
				if(!webcam_class.cameraIsImage){
					GUI.skin = skinWithListStyle;
					if (m_fileBrowser != null) {
						DestroyModel();
						// While the browser is open it draws itself each frame;
						// FileSelectedCallback sets m_fileBrowser back to null when it closes.
						m_fileBrowser.OnGUI ();
					}else{
						GUI.skin = noBGButtonSkin;
						if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 + captureIconSize, captureIconSize, captureIconSize), iconFind)) {
							sql_class.buttonSound.Play();
							CameraDevice.Instance.Stop();
							fileBrowserShow = true;
							
							GUI.skin = skinWithListStyle;
							m_fileBrowser = new FileBrowser(
							new Rect (s_w * 0.02f, s_h * 0.02f, s_w * 0.96f, s_h * 0.96f),
							sql_class.getText("SELECT_IMAGE"),
							FileSelectedCallback);
							
							
							m_fileBrowser.SelectionPattern = "*.png";
							m_fileBrowser.CurrentDirectory = imageDirectory;
						}
					}
					
					
					GUI.skin = customSkin;
					
					// While the file browser is open no other capture button is drawn.
					if(fileBrowserShow)return;
					
					GUI.skin = noBGButtonSkin;
					if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 - captureIconSize * 2, captureIconSize, captureIconSize), iconAF)) {
						sql_class.buttonSound.Play();
						CameraDevice.Instance.SetFocusMode( CameraDevice.FocusMode.FOCUS_MODE_NORMAL );
					}
					// Capturing stops the camera device and starts the capture coroutine; the
					// Return key does the same as the button.
					if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 - captureIconSize / 2, captureIconSize, captureIconSize), captureImage) || Input.GetKeyDown(KeyCode.Return)) {
						messageDelete();
						cameraSound.Play();

						capture_buttons_show = false;
						CameraDevice.Instance.Stop();
						StartCoroutine(webcam_class.Capture_Image());
						
						imageSaveButtonShow = true;
					}
					// Toggles the selection mode by switching the shared mission number between 22
					// and 0.
					if (GUI.Button (new Rect (0, s_h / 2 + captureIconSize, captureIconSize, captureIconSize), iconSelect)) {
						sql_class.buttonSound.Play();
						if(sql_class.missionCurrentNum == 22){
							sql_class.missionCurrentNum = 0;
							iconSelect = iconSelect_OFF;
						}else{
							sql_class.missionCurrentNum = 22;
							iconSelect = iconSelect_ON;
						}
					}
					if (GUI.Button (new Rect (0, s_h / 2 - captureIconSize / 2, captureIconSize, captureIconSize), iconFPS)) {
						sql_class.buttonSound.Play();
						if(fpsText.enabled){
							fpsText.enabled = false;
							iconFPS = iconFPS_OFF;
						}else{
							fpsText.enabled = true;
							iconFPS = iconFPS_ON;
						}
					}
					
					GUI.skin = customSkin;
				}
				
			}else if (save_buttons_show) {
				
					GUI.skin = noBGButtonSkin;
			
				GUI.skin.button.fontSize = (int)(s_w * 0.015);
				
				if (imageSaveButtonShow) {
					if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 - captureIconSize * 2, captureIconSize, captureIconSize), iconSave)) {
						sql_class.buttonSound.Play();
						webcam_class.SaveImage();
					}
				}
				
				// Both network steps run after 0.5 seconds, so the "Loading..." message can be
				// drawn before the blocking send and receive run on the main thread.
				if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 - captureIconSize / 2, captureIconSize, captureIconSize), iconModelView) || Input.GetKeyDown(KeyCode.Return)) {
					sql_class.buttonSound.Play();

					sql_class.messageString = "Loading...";
					// A model left over from an earlier request is removed before the new one is
					// requested.
					if(bundle != null)DestroyModel();
					Invoke("SendVarData", 0.5f);
					Invoke("recieveFBX", 0.5f);
				}
				// Discards the captured image and returns to live capture.
				if (GUI.Button (new Rect (s_w - captureIconSize, s_h / 2 + captureIconSize, captureIconSize, captureIconSize), iconClose)) {
					sql_class.buttonSound.Play();
					save_buttons_show = false;
					capture_buttons_show = true;
					webcam_class.ShowCamera();
					messageDelete();
					
					CameraDevice.Instance.Start();
				}
				
				GUI.skin = customSkin;
			}
		}
	}
	
	protected void OnGUIMain ()
	{
	}
	
	protected void FileSelectedCallback (string path)
	{
		m_fileBrowser = null;
		// A null path means the browser was closed with no file, so the camera and capture buttons
		// return; otherwise the chosen image is loaded in place of the camera feed.
		if (path != null)
		{
			CameraDevice.Instance.Stop();
			StartCoroutine(webcam_class.Load_Image(path));
			fileBrowserShow = false;
			capture_buttons_show = false;
		}else{
			fileBrowserShow = false;
			CameraDevice.Instance.Start();
			capture_buttons_show = true;
		}
	}
	
	public void DestroyModel(){
		// All model-view state is reset only when a model exists; with no model, nothing changes.
		if(modeling){
			Destroy(modeling);
			bundle = null;
			model_show = false;
			modelingCamera.enabled = false;
			model_setting = false;
			wireFrame = 0;
			
			iconModelFrame = iconSolid;
			
			isMove = false;
			iconMR = iconRotate;
			iconAnim = iconAnimStart;
		}
	}
	
	/// <summary>
	/// Sends a text frame: 4-byte type 2, 4-byte length, then the ASCII bytes, with both integers
	/// in the platform byte order of BitConverter. "Hi" gives a 10-byte frame. Characters outside
	/// ASCII are encoded by ASCIIEncoding as '?'.
	/// </summary>
	public void SendMSGData(string msg){
		netStream = tcpclient.GetStream();
		
		ASCIIEncoding asciiEncoding = new ASCIIEncoding();
		byte[] bytes = asciiEncoding.GetBytes( msg );
		
		byte[] totalBytes = new byte[8 + bytes.Length];
		byte[] bytesLength = BitConverter.GetBytes(bytes.Length);
		
		typenum = BitConverter.GetBytes(2);
		
		typenum.CopyTo(totalBytes, 0);
		bytesLength.CopyTo(totalBytes, 4);
		bytes.CopyTo(totalBytes, 8);
		
		netStream.Write(totalBytes, 0, totalBytes.Length);
		netStream.Flush();
	}
	
	/// <summary>
	/// Sends the captured image as a frame of type 1: an 8-byte header followed by the raw bytes
	/// from the webcam component, written in two separate writes.
	/// </summary>
	public void SendVarData(){
		sql_class.ConsoleMessage("Send capture image start...");
		byte[] bytes = webcam_class.bytes;
		
		netStream = tcpclient.GetStream();
		netStream.Flush();
		
		byte[] bytesLength = BitConverter.GetBytes(bytes.Length);
		byte[] totalBytes = new byte[8];
		typenum = BitConverter.GetBytes(1);
		
		typenum.CopyTo(totalBytes, 0);
		bytesLength.CopyTo(totalBytes, 4);
		
		try{
			netStream.Write(totalBytes, 0, totalBytes.Length);
			netStream.Write(bytes, 0, bytes.Length);
			netStream.Flush();
			
			// Logs the last four payload bytes, so the payload must hold at least four bytes.
			sql_class.ConsoleMessage("data : " + bytes[bytes.Length-4] + ", " + bytes[bytes.Length-3] + ", " + bytes[bytes.Length-2] + ", " + bytes[bytes.Length-1]);
			sql_class.ConsoleMessage("Send capture image end...");
		}catch(Exception e){
			sql_class.ConsoleMessage("Connect Fail : " + e.Message);
			connectFailMessage = e.Message;
			sql_class.messageString = "Can't connect to server...";
		}
	}
	
	/// <summary>
	/// Reads exactly one reply frame from the server; the loop always ends with a break after the
	/// first frame. Type 0 marks the server as failed, type 3 is a length-prefixed payload, type 4
	/// carries three model ids, and any other type returns to capture mode.
	/// </summary>
	public void recieveFBX(){
		netStream = tcpclient.GetStream();
		
		byte[] byteLen = new byte[4];
		// This local buffer hides the typenum field for the rest of the method.
		byte[] typenum = new byte[4];
		Int32 bytesRead = 0;
		Int32 Data_length = 0;
		Int32 bufferSize = 1024;
		Int32 OffSet = 0;
		Int32 RecvDataType = 0;
		
		sql_class.ConsoleMessage("Recieve FBX file...");
		while(true){
			
			try{
				netStream.Read(typenum, 0, 4);
				RecvDataType = BitConverter.ToInt32(typenum, 0);
				
				sql_class.ConsoleMessage("datatype : " + RecvDataType);
				
			}catch(Exception e){
				sql_class.ConsoleMessage("Connect Fail : " + e.Message);
				connectFailMessage = e.Message;
				break;
			}
			
			if(RecvDataType == 0){
				sql_class.messageString = sql_class.getText("FAIL_TO_SERVER");
				connectServer = false;
				break;
			}else if(RecvDataType == 3){
				bytesRead = netStream.Read(byteLen, 0, 4);
				Data_length = BitConverter.ToInt32(byteLen, 0);
				
				sql_class.ConsoleMessage("data_length : " + Data_length);
				
				try{
					// Consumes exactly Data_length bytes in chunks of at most 1024, so the stream
					// stays aligned on frame boundaries; a read of zero bytes means the peer
					// closed and ends the method.
					int BytesToRead = Data_length;
					byte[] buffer = new byte[bufferSize];
					while (BytesToRead > 0)
	                {
	                    int ChunkSize = BytesToRead > bufferSize ? bufferSize : BytesToRead;
	                    bytesRead = netStream.Read(buffer, 0, ChunkSize);
	                    if (bytesRead <= 0)
	                    {
	                        throw new EndOfStreamException("Connection closed before all data was received.");
	                    }
	
	                    OffSet += bytesRead;
	                    BytesToRead -= bytesRead;
	                }
					
				}catch(Exception e){
					sql_class.ConsoleMessage("Connect Fail : " + e.Message);
					connectFailMessage = e.Message;
					Data_length = 0;
					break;
				}
			}else if(RecvDataType == 4){
				// BinaryReader reads each id as a little-endian Int32 straight from the stream.
				BinaryReader reader = new BinaryReader(netStream);
				m_num[0] = reader.ReadInt32();
				m_num[1] = reader.ReadInt32();
				m_num[2] = reader.ReadInt32();
				
				// A first id of 0 is reported as a wrong diagram and any negative id as a transmit
				// failure; both return to capture mode and clear the message after 5 seconds.
				if(m_num[0] < 1){
					if(m_num[0] == 0){
						sql_class.messageString = sql_class.getText("WRONG_DIAGRAM");
					}else{
						sql_class.messageString = sql_class.getText("FAIL_TRANSMIT");
					}
					Invoke("messageDelete", 5);
					
					save_buttons_show = false;
					capture_buttons_show = true;
					webcam_class.ShowCamera();
					
					CameraDevice.Instance.Start();
				}else{
					if(sql_class.missionCurrentNum == 22){
						// Rotates the three ids to a random start slot. With randomIndex 1 and ids
						// {7, 4, 0}, random_num becomes {0, 7, 4}; the zero in slot 0 is then
						// replaced by the first non-zero neighbour, giving {7, 0, 4}, and model 7
						// loads first.
						int randomIndex = UnityEngine.Random.Range(0, 1000)%3;
						random_num[randomIndex] = m_num[0];
						random_num[(randomIndex + 1)%3] = m_num[1];
						random_num[(randomIndex + 2)%3] = m_num[2];
						
						if(random_num[0] == 0){
							if(random_num[1] == 0){
								random_num[0] = random_num[2];
								random_num[2] = 0;
							}else{
								random_num[0] = random_num[1];
								random_num[1] = 0;
							}
						}
						
						// The model in slot 0 is loaded at once, so its selection button starts as
						// a label.
						StartCoroutine (assetBundleLoad(random_num[0]));
					}else{
						StartCoroutine (assetBundleLoad(m_num[0]));
					}
				}
			}else{
				sql_class.messageString = sql_class.getText("WRONG_RECEIVED");
				Invoke("messageDelete", 5);
				
				save_buttons_show = false;
				capture_buttons_show = true;
				webcam_class.ShowCamera();
				
				CameraDevice.Instance.Start();
			}
			
			break;
		}
	}
	
	public IEnumerator assetBundleLoad(int m_id){
		while(!Caching.ready)yield return null;
		
		// The bundle is fetched from the cache or downloaded under the given version number, and
		// the coroutine resumes once the request has finished.
		WWW www = WWW.LoadFromCacheOrDownload ("http://models.example/unityweb/AssetBundle_android_modeling.unity3d", 20130731);
		
		yield return www;
		if(www.error != null) sql_class.ConsoleMessage(www.error);
		
		bundle = www.assetBundle;
		if(bundle == null){
			sql_class.ConsoleMessage("Error");
			sql_class.messageString = sql_class.getText("FAIL_DOWNLOAD");
			Invoke("messageDelete", 5);
			
			save_buttons_show = false;
			capture_buttons_show = true;
			webcam_class.ShowCamera();
			
			CameraDevice.Instance.Start();
			
			www.assetBundle.Unload (false);
		}else{
			currentModelNum = m_id;
			// Ids are padded to three digits, so id 7 loads the asset "model_007".
			string modelName = string.Format("{0:000}", m_id);
			
			sql_class.ConsoleMessage("Asset Bundle Load... : " + modelName);
			
			try{
				modeling = Instantiate (bundle.Load ("model_" + modelName, typeof(GameObject)) as GameObject) as GameObject;
			}catch{
				sql_class.ConsoleMessage("Error");
				sql_class.messageString = sql_class.getText("FAIL_DOWNLOAD");
				Invoke("messageDelete", 5);
				
				save_buttons_show = false;
				capture_buttons_show = true;
				webcam_class.ShowCamera();
				
				CameraDevice.Instance.Start();
				
				www.assetBundle.Unload (false);
			}
			
			// The model is set up only while capture mode is still off; the failure paths above
			// set capture_buttons_show back to true.
			if (capture_buttons_show == false) {
				// The model prefab must have children named "solid" and "wire"; SetWireFrame
				// switches between them.
				modeling_solid = modeling.transform.Find("solid").gameObject;
				modeling_wire = modeling.transform.Find("wire").gameObject;
				
				www.assetBundle.Unload (false);
				sql_class.ConsoleMessage ("Recieve modeling : " + modeling.name);
				
				if (modeling) {
					Invoke("messageDelete", 1);
					
					// The model sits at (-100, 100, 0) and the camera 10 units in front, matching
					// the pivot used by Update.
					modeling.transform.position = new Vector3 (-100, 100, 0);
					modeling.transform.eulerAngles = new Vector3 (0, 180, 0);
					modeling.transform.localScale = new Vector3 (9, 9, 9);
					
					modelingCamera.transform.position = new Vector3 (-100, 100, -10);
					modelingCamera.transform.eulerAngles = new Vector3 (0, 0, 0);
					modelingCamera.camera.orthographicSize = 7;
					
					modelingPosition = new Vector3 (-5.2f, -3.2f, -10.0f);
					
					modeling_solid.renderer.material = mobileMaterial;
					modeling_wire.renderer.material = WireMaterial;
					
					// A clip named "clip" is attached here; the model-view animation button plays
					// and stops it by that name.
					anim = modeling.AddComponent<Animation>();
					anim.AddClip(animClip, "clip");
					modelingResetPosition = modelingPosition;
					
					if (modelingCamera.rigidbody) {
						modelingCamera.rigidbody.freezeRotation = true;
					}
					
					// Starting orbit angles: -45 degrees yaw and 20 degrees pitch, the same view
					// as the Iso button.
					xPosition = -45f;
					yPosition = 20f;
					
					model_show = true;
					modelingCamera.enabled = true;
				}
			}else{
				sql_class.ConsoleMessage("Modeling loading fail...");
			}
		}
	}
	
	/// <summary>
	/// Reads a single block of up to 1024 bytes, logs it as UTF-8 text, and logs its first four
	/// bytes as an Int32 type.
	/// </summary>
	public void recieveData(){
		netStream = tcpclient.GetStream();
		
		byte[] UTF8Str = new byte[1024];
		sql_class.ConsoleMessage("Recieve Data...");
		
		while(true){
			
			try{
				netStream.Read(UTF8Str, 0, 1024);
				String recvString = System.Text.Encoding.UTF8.GetString(UTF8Str);
 				sql_class.ConsoleMessage("string data : " + recvString);
				
				Int32 dataType = BitConverter.ToInt32(UTF8Str, 0);
				
				sql_class.ConsoleMessage("datatype : " + dataType);
				
			}catch(Exception e){
				sql_class.ConsoleMessage("Connect Fail : " + e.Message);
				connectFailMessage = e.Message;
				break;
			}
			
			break;
		}
	}
	
	public void messageDelete(){
		sql_class.messageString = "";
	}
	
	/// <summary>
	/// Each call moves one step through a three-step cycle: solid to X-ray, X-ray to wire only (the
	/// solid child is hidden and its normal material is put back), and wire back to solid. The wire
	/// child is never hidden.
	/// </summary>
	private void SetWireFrame(){
		if(wireFrame == 0){
			modeling_solid.renderer.material = mobileXRayMaterial;
			wireFrame = 1;
			iconModelFrame = iconXRay;
		}else if(wireFrame == 1){
			modeling_solid.renderer.material = mobileMaterial;
			modeling_solid.SetActive(false);
			wireFrame = 2;
			iconModelFrame = iconWire;
		}else{
			modeling_solid.SetActive(true);
			wireFrame = 0;
			iconModelFrame = iconSolid;
		}
	}
	
	/// <summary>
	/// Wraps the angle by one turn at most per call; 370 becomes 10, while 800 only becomes 440
	/// this call.
	/// </summary>
	private float ClampAngle(float angle){
		
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return angle;
	}
	
	/// <summary>
	/// Draws ten buttons in one row: six fixed view angles, the Iso reset, the wire-frame cycle,
	/// the move/rotate toggle and the close button.
	/// </summary>
	private void settingWindow(int windowID){
		float cWidth = s_w * 0.01f;
		float cHeight = s_h * 0.04f;
		
		// Each button gets a tenth of the window width less the side margins and is drawn at 90%
		// of that width, leaving a gap between buttons.
		float btn_width = (windowRect.width - (cWidth * 2)) / 10;
		
		GUI.skin.button.fontSize = (int)(s_w * 0.02);
		
		if(GUI.Button(new Rect(cWidth , cHeight, btn_width * 0.9f, btn_width * 0.9f), modelTop)){
			sql_class.buttonSound.Play();
			xPosition = 0;
			yPosition = 90;
			canClick = true;
		}
		
		if(GUI.Button(new Rect(cWidth + btn_width, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelFront)){
			sql_class.buttonSound.Play();
			xPosition = 0;
			yPosition = 0;
			canClick = true;
		}	
		
		if(GUI.Button(new Rect(cWidth + btn_width * 2, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelRight)){
			sql_class.buttonSound.Play();
			xPosition = -90;
			yPosition = 0;
			canClick = true;
		}
			
		if(GUI.Button(new Rect(cWidth + btn_width * 3, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelBottom)){
			sql_class.buttonSound.Play();
			xPosition = 0;
			yPosition = -90;
			canClick = true;
		}	
		
		if(GUI.Button(new Rect(cWidth + btn_width * 4, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelBack)){
			sql_class.buttonSound.Play();
			xPosition = -180;
			yPosition = 0;
			canClick = true;
		}	
		
		if(GUI.Button(new Rect(cWidth + btn_width * 5, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelLeft)){
			sql_class.buttonSound.Play();
			xPosition = 90;
			yPosition = 0;
			canClick = true;
		}	
		
		// Besides the default angle, Iso also resets the model scale to 9 and the camera pan to
		// the position saved when the model was loaded.
		if(GUI.Button(new Rect(cWidth + btn_width * 6, cHeight, btn_width * 0.9f, btn_width * 0.9f), modelIso)){
			sql_class.buttonSound.Play();
			xPosition = -45f;
			yPosition = 20f;
			canClick = true;
			
			modeling.transform.localScale = new Vector3(9,9,9);
			modelingPosition = modelingResetPosition;
		}
	
		if(GUI.Button(new Rect(cWidth + btn_width * 7, cHeight, btn_width * 0.9f, btn_width * 0.9f), iconModelFrame)){
			sql_class.buttonSound.Play();
			SetWireFrame();
			canClick = true;
		}
		
		// Switches one-finger drags between panning and orbiting and shows the matching icon.
		if(GUI.Button(new Rect(cWidth + btn_width * 8, cHeight, btn_width * 0.9f, btn_width * 0.9f), iconMR)){
			sql_class.buttonSound.Play();
			if(isMove){
				isMove = false;
				iconMR = iconRotate;
			}else{
				isMove = true;
				iconMR = iconMove;
			}
		}
		if(GUI.Button(new Rect(cWidth + btn_width * 9, cHeight, btn_width * 0.9f, btn_width * 0.9f), iconClose)){
			sql_class.buttonSound.Play();
			model_setting = false;
		}
	}
	
	/// <summary>
	/// The answer counts as correct only when the model on screen has the first id the server sent,
	/// whichever button it was loaded from.
	/// </summary>
	private void CheckSelect(){
		if(currentModelNum == m_num[0]){
			passSound.Play();
			selectPopUp = 1;
			selectStr = sql_class.getText("CORRECT");
		}else{
			failSound.Play();
			selectPopUp = 2;
			selectStr = sql_class.getText("WRONG");
		}
	}
}
