/*
 * Shows a mission title screen: three text strings from the ReportController, sized by screen
 * width and language, over a background stretched to the screen. A Next button moves on to the
 * practice scene, or to the webcam scene for mission 22. Start looks up the controller and falls
 * back to the main scene when it is missing.
 */
using UnityEngine;

public class menu_logo : MonoBehaviour {

	private int s_h=Screen.height,s_w=Screen.width;
	
	public GUISkin customSkin,normalSkin;
	public Texture2D texBG;
	public GUITexture bgImage;
	
	public Font labelfont;
	public Texture2D buttonNormal;
	public Texture2D buttonOver;
	
	private ReportController sql_class;
	
	void Start () {
		
		try{
			sql_class = GameObject.Find("SQLConnection").GetComponent<ReportController>();
			
			sql_class.buttonEnable=true;
		}
		catch{
			Application.LoadLevel("main");
			return;
		}
		
		bgImage.pixelInset=new Rect(0,0,s_w,s_h);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI(){
		
		s_w=Screen.width;
		s_h=Screen.height;
		// The background is resized on every OnGUI call, so it keeps covering the screen after a
		// resize.
		bgImage.pixelInset=new Rect(0,0,s_w,s_h);
		
		GUI.enabled = sql_class.buttonEnable;
		
		GUI.skin = customSkin;
		
		GUI.skin.label.font = labelfont;
		GUI.skin.label.fontStyle = FontStyle.Bold;
		GUI.skin.label.normal.textColor = new Color(0.239f,0.447f,0.58f,1f);
		GUI.skin.label.normal.background = null;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		// Korean text gets a larger font. At 1920 wide that is 96 against 76.8, truncated to 76.
		if(sql_class.language == "ko"){
			GUI.skin.label.fontSize = (int)(s_w*0.05f);
		}else{
			GUI.skin.label.fontSize = (int)(s_w*0.04f);
		}
		GUI.Label(new Rect(s_w*0.27f,s_h*0.36f,s_w*0.46f,s_h*0.1f),sql_class.mission0String);
		
		GUI.skin.label.fontStyle = FontStyle.Normal;
		GUI.skin.label.normal.textColor = new Color(0f,0f,0f,1f);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		
		if(sql_class.language =="ko"){
			GUI.skin.label.fontSize = (int)(s_w*0.03f);
		}else{
			GUI.skin.label.fontSize = (int)(s_w*0.025f);
		}
		
		GUI.Label(new Rect(s_w*0.22f,s_h*0.47f,s_w*0.54f,s_h*0.1f),sql_class.mission1String);
		
		if(sql_class.language == "ko"){
			GUI.skin.label.fontSize = (int)(s_w*0.022f);
		}else{
			GUI.skin.label.fontSize = (int)(s_w*0.02f);
		}
		
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		
		GUI.Label(new Rect(s_w*0.24f,s_h*0.57f,s_w*0.5f,s_h*0.12f),sql_class.mission2String);
		
		GUI.skin.button.alignment = TextAnchor.MiddleRight;
		GUI.skin.button.padding = new RectOffset(0,(int)(s_w*0.025f),0,0);
		
		GUI.skin.button.fontSize = (int)(s_w*0.03f);
		GUI.skin.button.normal.textColor = new Color(0.2f,0.2f,0.2f,1f);
		GUI.skin.button.hover.textColor = new Color(0.2f,0.2f,0.2f,1f);
		GUI.skin.button.fontStyle = FontStyle.Bold;
		GUI.skin.button.contentOffset=new Vector2(s_w*0.004f,-s_w*0.004f);
		
		GUI.skin.button.normal.background=buttonNormal;
		GUI.skin.button.hover.background=buttonOver;
		
		// A click disables the GUI through buttonEnable, and buttonOn restores it 0.5 s later.
		if(GUI.Button(new Rect(s_w*0.72f,s_h*0.65f,s_w*0.13f,s_h*0.12f),sql_class.getText("NEXT"))){
			sql_class.buttonSound.Play();
			sql_class.buttonEnable=false;
			Invoke("buttonOn",0.5f);
			NextMission();
		}
		// Padding, alignment and style are put back, so later controls drawn with this skin start
		// from centred, unpadded, normal text.
		GUI.skin.button.padding = new RectOffset(0,0,0,0);
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontStyle = FontStyle.Normal;
	}
	
	private void NextMission(){
		// Mission 22 goes to the webcam scene, and every other mission goes to practice.
		if(sql_class.missionCurrentNum == 22){
			Application.LoadLevel("menu_webcam");
		}else{
			Application.LoadLevel("menu_practice");
		}
	}
	
	private void buttonOn(){
		sql_class.buttonEnable=true;
	}

}
