/*
 * Draws a Unity IMGUI mission screen with a title, mission text, an exercise counter, a timer, a
 * Vectrosity grid and navigation buttons, all sized as fractions of the screen. Start finds the
 * ReportController on the "SQLConnection" object and loads the "main" scene if that lookup throws.
 * It then takes the sibling make_Mission and menu_Report components, lays out margins with
 * SetOutLine and draws the grid. On each call OnGUI rebuilds the layout, grid and report lines
 * when the screen size changes, then draws controls chosen by mission_type, showReport and
 * showReportLine. A button press clears sql_class.buttonEnable for 0.5 s, and CheckNextMission
 * advances trainingCurrentNum or leaves the exercise sequence.
 */
using UnityEngine;
using Vectrosity;

public class menu_template : MonoBehaviour {
//common
	public Material mat; //additional material
	/// <summary>
	/// Screen size used by every layout formula; OnGUI refreshes it on each call, and
	/// s_w_temp/s_h_temp keep the size SetOutLine last laid out so a resize can be detected.
	/// </summary>
	private int s_w = Screen.width, s_h = Screen.height; //screen width, height
	private int s_w_temp, s_h_temp;
	/// <summary>
	/// Shared state read and written throughout: mission type, current and maximum exercise
	/// numbers, language, mission strings, button sound and the buttonEnable lockout flag.
	/// </summary>
	private ReportController sql_class;
	public Color lineColor; //line color value
	public Color gridColor; //grid color value
	public Color titleColor; //title text color value
	public float lineWidth; //line width value
	public float gridWidth; //mesh width value
	public float lineBoldWidth; //bold line width value
	public GUISkin customSkin; //custom GUI Skin
	public GUISkin normalSkin; //normal GUI Skin
	public Texture2D lineAnchorRed; //red anchor point
	public Texture2D lineAnchorGreen; //green anchor point
	public Texture2D lineAnchorYellow; //yellow anchor point
	public Texture2D textBG; //text background
	public Texture2D buttonNormal; // custom button texture
	public Texture2D buttonOver; // custom button texture
	public Texture2D buttonNextNormal; // custom button texture
	public Texture2D buttonNextOver; // custom button texture
	public Camera mainCamera;
	public GUITexture bgImage;
	public Texture2D missionBG;
	public Texture2D missionBGBox;
	public Texture2D reportBG;
	public Texture2D missionFillBG;
//common - draw grid line	
	private VectorLine[] gridline = new VectorLine[500]; //line object
	/// <summary>
	/// Reused as the two endpoints of every grid line Draw_Grid constructs.
	/// </summary>
	private Vector2[] linePoints = new Vector2[2];
	/// <summary>
	/// Refreshed only while neither the report nor the report line is showing, so the shown time
	/// stops changing once CHECK sets showReportLine.
	/// </summary>
	private string tTimeStr = "00:00:00";
	private int index;
	/// <summary>
	/// Counts of vertical and horizontal grid lines; spacing divides by count minus one. Draw_Grid
	/// raises them to 48 and 36 for mission_type 4, and nothing here lowers them again.
	/// </summary>
	private int gridVerNum = 24; //number of grid W
	private int gridHorNum = 18; //number of grid H
//common - setup skin variable
	private float leftmargin;
	private float topmargin;
	private float columW;
	private float columH;
	private float lineH;
	private float box1W;
	private float box2W;
	private float gridSpacing;
	private float gridLeftMargin;
	private float gridRightMargin;
	private float gridTopMargin;
	private float gridBottomMargin;
	/// <summary>
	/// Stops Draw_Grid from adding a second set of lines; only Delete_Grid clears it.
	/// </summary>
	public bool showGrid = false;
	/// <summary>
	/// Set by the CHECK button for mission types other than 2; it swaps the navigation buttons for
	/// ASSESSMENT/NEXT and is cleared by SetOutLine and CheckNextMission.
	/// </summary>
	public bool showReportLine = false;
	public bool hideMission = false;
//draw report line
	private VectorLine[] line = new VectorLine[5];
	private make_Mission missionClass;
	private menu_Report reportClass;
	
	void Update () {
	}
	
	void Start () {
		try{
			// Any failure here, such as the object not being found, sends the player to the "main"
			// scene before the other components are looked up.
			sql_class = GameObject.Find ("SQLConnection").GetComponent<ReportController> ();
			sql_class.buttonEnable = true;
		}
		catch {
			Application.LoadLevel("main");
			return;
		}
		missionClass = this.GetComponent<make_Mission> ();
		reportClass = this.GetComponent<menu_Report> ();
		// The camera must be set before Draw_Text creates the first VectorLine.
		VectorLine.SetCamera (mainCamera);
		SetOutLine ();
		Draw_Text ();
	}
	
	/// <summary>
	/// Picks margins and background texture from showReport and mission_type; at 1920x1080
	/// leftmargin is 96 and topmargin is 97.2 (75.6 for type 2), while the report view uses 203.52
	/// and 162.
	/// </summary>
	void SetOutLine () {
		// Recording the laid-out size here lets OnGUI skip re-layout until Screen.width or
		// Screen.height differs.
		s_w_temp = s_w;
		s_h_temp = s_h;
		// Stretches the background over the whole screen at the current size.
		bgImage.pixelInset = new Rect(0,0,s_w,s_h);		
		if(!reportClass.showReport){
			if(sql_class.mission_type == 0 || sql_class.mission_type == 4){
				leftmargin = s_w*0.05f;
				topmargin = s_h*0.09f;
				columW = s_w*0.964f;
				columH = s_h*0.94f;
				lineH = s_h*0.06f;
				box1W = s_w*0.16f;
				box2W = s_w*0.22f;
				gridLeftMargin = s_w*0.42f;
				gridRightMargin = s_w*0.12f;
				gridTopMargin = s_h*0.25f;
				gridBottomMargin = s_h*0.22f;					
				bgImage.texture = missionBGBox;
			}
			else if(sql_class.mission_type == 2){
				leftmargin = s_w*0.05f;
				topmargin = s_h*0.07f;
				columW = s_w*0.964f;
				columH = s_h*0.94f;
				lineH = s_h*0.06f;
				box1W = s_w*0.16f;
				box2W = s_w*0.22f;
				gridLeftMargin = s_w*0.42f;
				gridRightMargin = s_w*0.12f;
				gridTopMargin = s_h*0.25f;
				gridBottomMargin = s_h*0.22f;					
				bgImage.texture = missionFillBG;
			}
			else{
				leftmargin = s_w*0.05f;
				topmargin = s_h*0.09f;
				columW = s_w*0.964f;
				columH = s_h*0.94f;
				lineH = s_h*0.06f;
				box1W = s_w*0.16f;
				box2W = s_w*0.22f;
				gridLeftMargin = s_w*0.42f;
				gridRightMargin = s_w*0.12f;
				gridTopMargin = s_h*0.25f;
				gridBottomMargin = s_h*0.22f;					
				bgImage.texture = missionBG;
			}
		}
		else if(reportClass.showReport){
			leftmargin = s_w*0.106f;
			topmargin = s_h*0.15f;
			columW = s_w*0.964f;
			columH = s_h*0.94f;
			lineH = s_h*0.06f;
			box1W = s_w*0.16f;
			box2W = s_w*0.22f;
			gridLeftMargin = s_w*0.42f;
			gridRightMargin = s_w*0.12f;
			gridTopMargin = s_h*0.25f;
			gridBottomMargin = s_h*0.22f;					
			bgImage.texture = reportBG;				
		}
		// Every re-layout, including a resize or the ASSESSMENT button, leaves the report-line
		// state.
		showReportLine = false;
		// gridSpacing is the pixel width of one grid column. It sizes the anchor markers drawn in
		// OnGUI, so it must be recomputed after the margins change.
		gridSpacing = SetGridPoint(1,1).x - SetGridPoint(0,1).x;
	}
	
	void OnGUI () {
		s_w = Screen.width;
		s_h = Screen.height;
		// The order is required: grid lines are deleted so Draw_Grid's showGrid guard lets it
		// redraw, and SetOutLine runs before Draw_Grid because the lines use the new margins.
		if(s_w_temp != s_w || s_h_temp != s_h){
			Delete_Line();
			Delete_Grid();
			reportClass.ResetReportLine();			
			VectorLine.SetCamera (mainCamera);
			SetOutLine ();
			Draw_Grid ();
			reportClass.LoadReportDB(true,true);
		}
		
		// Skipped once a report or report line is shown, so tTimeStr keeps its last value.
		if(!reportClass.showReport && !showReportLine){
			tTimeStr = missionClass.Training_time();
		}
		
		// Greys out every control drawn below while a button press is inside its 0.5 s lockout.
		GUI.enabled = sql_class.buttonEnable;
			GUI.skin = customSkin;
			// The skin is shared and mutated, so each label sets its font, alignment and colour
			// before drawing instead of relying on earlier values.
			GUI.skin.label.normal.background = null;
			// Korean text gets a slightly larger title: at 1920 wide this is 42 px against 38 px.
			if(sql_class.language == "ko")
				GUI.skin.label.fontSize = (int)(s_w*0.022f);
			else
				GUI.skin.label.fontSize = (int)(s_w*0.020f);			
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			GUI.skin.label.normal.textColor = titleColor;
			GUI.Label(new Rect(leftmargin, topmargin, box1W, lineH*2), sql_class.mission0String);
			GUI.skin.label.fontSize = (int)(s_w*0.015f);
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.skin.label.normal.textColor = new Color(0.1f,0.1f,0.1f,1);
			if(!reportClass.showReport){
				// The middle column is what remains between both margins, box1W and box2W; at 1920
				// wide that is 1920 - 192 - 307.2 - 422.4 = 998.4 px.
				GUI.Label(new Rect(leftmargin + box1W, topmargin, s_w - leftmargin*2 - box1W - box2W, lineH), "  " + sql_class.mission1String);
				if(sql_class.language == "en")
					GUI.skin.label.fontSize = (int)(s_w*0.012f);	
				else
					GUI.skin.label.fontSize = (int)(s_w*0.015f);			
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(leftmargin + box1W, topmargin + lineH, s_w - leftmargin*2 - box1W - box2W, lineH), "  " + sql_class.mission2String);
				GUI.skin.label.fontSize = (int)(s_w*0.015f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				// Right-hand column starting box2W from the right margin holds the exercise number
				// and duration.
				GUI.Label(new Rect(s_w - leftmargin - box2W, topmargin, box2W - leftmargin, lineH), sql_class.trainingCurrentNum + sql_class.getText("EXERCISE"));
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(s_w - leftmargin - box2W, topmargin + lineH, box2W - leftmargin, lineH), sql_class.getText("DURATION") + tTimeStr);
				// The extra instruction text, on a textBG box above the grid, appears only for
				// mission_type 0 and only before CHECK is pressed.
				if(sql_class.mission3String != string.Empty && sql_class.mission_type == 0 && showReportLine == false){
					GUI.skin.label.fontSize = (int)(s_w*0.013f);
					GUI.skin.label.alignment = TextAnchor.MiddleLeft;
					GUI.skin.label.normal.background = textBG;
					GUI.Label(new Rect(gridLeftMargin, topmargin + lineH*2.45f, s_w - gridLeftMargin - gridRightMargin, lineH), sql_class.mission3String);
					GUI.skin.label.normal.background = null;
				}
			}
			else if(reportClass.showReport){
				// With no counter column in the report view, the text is widened by using
				// box1W*1.24 instead of box2W.
				GUI.Label(new Rect(leftmargin + box1W, topmargin, s_w - leftmargin*2 - box1W*1.24f, lineH), "  " + sql_class.mission1String);
				GUI.skin.label.fontSize = (int)(s_w*0.015f);		
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(leftmargin + box1W, topmargin + lineH, s_w - leftmargin*2 - box1W*1.24f, lineH), "  " + sql_class.mission2String);
				GUI.skin.label.fontSize = (int)(s_w*0.015f);		
				
			}
			
			// Runs on every GUI call while the report shows; after the first call index is 0, so
			// the loop does nothing.
			if(reportClass.showReport){
				Delete_Grid();
			}
			else if(missionClass.measureClick <= -1){
				GUI.skin.button.alignment = TextAnchor.MiddleCenter;
				GUI.skin.button.padding = new RectOffset(0,0,0,0);
				GUI.skin.button.normal.background = buttonNormal;
				GUI.skin.button.hover.background = buttonOver;
				GUI.skin.button.contentOffset = new Vector2(s_w*0.004f, -s_w*0.004f);
				if(sql_class.language == "ko")
					GUI.skin.button.fontSize = (int)(s_w*0.020f);
				else
					GUI.skin.button.fontSize = (int)(s_w*0.017f);			
				GUI.skin.button.fontStyle = FontStyle.Bold;							
				if(!showReportLine){
					// This return ends the whole OnGUI call, so types 1 and 3 get no buttons here
					// until showReportLine is set.
					if(sql_class.mission_type == 1 || sql_class.mission_type == 3)
						return;
					
					// Type 2 first shows CHECK, which calls CheckFillMeasure; once
					// measureResultShow is true, CONFIRM advances through CheckNextMission.
					if(sql_class.mission_type == 2){
						if(!missionClass.measureResultShow){
							if(GUI.Button(new Rect(s_w/2 + s_w*0.005f, s_h*0.84f, s_w*0.1f, s_h*0.1f), sql_class.getText("CHECK"))) {
								sql_class.buttonSound.Play();
								sql_class.buttonEnable = false;
								Invoke("buttonOn", 0.5f);
								missionClass.CheckFillMeasure(true);
							}
						}
						else{
							if(GUI.Button(new Rect(s_w/2 - s_w*0.05f, s_h*0.84f, s_w*0.1f, s_h*0.1f), sql_class.getText("CONFIRM"))) {
								sql_class.buttonSound.Play();
								sql_class.buttonEnable = false;
								Invoke("buttonOn", 0.5f);
								CheckNextMission();
							}
						}
					}
					else{
						// Besides loading report data, this sets showReportLine, so from the next
						// call the timer stops updating and the ASSESSMENT/NEXT branch is drawn.
						if(GUI.Button(new Rect(s_w/2 - s_w*0.07f, s_h*0.79f, s_w*0.14f, s_h*0.08f), sql_class.getText("CHECK"))) {
							sql_class.buttonSound.Play();
							missionClass.Training_time();
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							reportClass.LoadReportDB(true, false);
							showReportLine = true;
						}
					}
					
					GUI.skin.button.fontSize = (int)(s_w*0.016f);		
					// Disables PREVIOUS on the first exercise; GUI.enabled is restored from
					// buttonEnable after the button.
					if(sql_class.trainingCurrentNum == 1)
						GUI.enabled = false;
					GUI.skin.button.alignment = TextAnchor.MiddleRight;
					GUI.skin.button.contentOffset = new Vector2(-s_w*0.010f, -s_w*0.004f);
					GUI.skin.button.padding = new RectOffset((int)(s_w*0.025f), 0, 0, 0);
					if(sql_class.mission_type == 2){
						if(GUI.Button(new Rect(s_w*0.67f, s_h*0.84f, s_w*0.07f, s_h*0.065f), sql_class.getText("PREVIOUS"))) {
							sql_class.buttonSound.Play();
							if(hideMission)
								missionClass.ShowModeling(false);
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							// Steps back two because CheckNextMission adds one; from exercise 3
							// this gives 3 - 2 = 1, then 2.
							sql_class.trainingCurrentNum = sql_class.trainingCurrentNum - 2;
							CheckNextMission();
						}
					}
					else{
						if(GUI.Button(new Rect(s_w*0.67f, s_h*0.80f, s_w*0.07f, s_h*0.065f), sql_class.getText("PREVIOUS"))) {
							sql_class.buttonSound.Play();
							if(hideMission)
								missionClass.ShowModeling(false);
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							sql_class.trainingCurrentNum = sql_class.trainingCurrentNum - 2;
							CheckNextMission();
						}
					}
					
					GUI.enabled = sql_class.buttonEnable;
					GUI.skin.label.normal.background = null;
					GUI.skin.label.fontStyle = FontStyle.Bold;
					GUI.skin.label.alignment = TextAnchor.MiddleRight;
					if(sql_class.mission_type == 2){
						// Counter such as "3 / 10", placed between PREVIOUS and NEXT.
						GUI.Label(new Rect(s_w*0.74f, s_h*0.835f, s_w*0.060f, s_h*0.065f), sql_class.trainingCurrentNum + " / " + sql_class.missionMaxNum);
					}
					else{
						GUI.Label(new Rect(s_w*0.74f, s_h*0.795f, s_w*0.060f, s_h*0.065f), sql_class.trainingCurrentNum + " / " + sql_class.missionMaxNum);
					}
					// NEXT mirrors PREVIOUS: its own textures, left-aligned text and padding on
					// the right instead of the left.
					GUI.skin.button.normal.background = buttonNextNormal;
					GUI.skin.button.hover.background = buttonNextOver;
					GUI.skin.button.alignment = TextAnchor.MiddleLeft;
					GUI.skin.button.contentOffset = new Vector2(s_w*0.010f, -s_w*0.004f);
					GUI.skin.button.padding = new RectOffset(0, (int)(s_w*0.025f), 0, 0);
					if(sql_class.mission_type == 2){
						if(GUI.Button(new Rect(s_w*0.8f, s_h*0.84f, s_w*0.070f, s_h*0.065f), sql_class.getText("NEXT"))) {
							sql_class.buttonSound.Play();
							if(hideMission)
								missionClass.ShowModeling(false);
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							CheckNextMission();
						}			
					}
					else{
						if(GUI.Button(new Rect(s_w*0.8f, s_h*0.80f, s_w*0.070f, s_h*0.065f), sql_class.getText("NEXT"))) {
							sql_class.buttonSound.Play();
							if(hideMission)
								missionClass.ShowModeling(false);
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							CheckNextMission();
						}			
					}
					// Restores the default button look so later buttons and frames do not inherit
					// the NEXT styling.
					GUI.skin.button.normal.background = buttonNormal;
					GUI.skin.button.hover.background = buttonOver;
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					GUI.skin.button.padding = new RectOffset(0,0,0,0);
					
					// Anchors for mission_type 0 sit at grid points (1,1), (gridVerNum/2,1) and
					// (1,gridHorNum/2), which is (12,1) and (1,9) on the 24x18 grid; each marker
					// is gridSpacing wide and centred on the point.
					if(sql_class.mission_type == 0){
						GUI.skin = customSkin;	
						GUI.skin.label.normal.background = lineAnchorRed;
						GUI.skin.label.border = new RectOffset(0,0,0,0);
						GUI.Label(new Rect(SetGridPoint(1, 1).x - gridSpacing/2, SetGridPoint(1, 1).y - gridSpacing/2, gridSpacing, gridSpacing),"");
						GUI.skin.label.normal.background = lineAnchorGreen;
						GUI.Label(new Rect(SetGridPoint(gridVerNum/2, 1).x - gridSpacing/2, SetGridPoint(gridVerNum/2, 1).y - gridSpacing/2, gridSpacing, gridSpacing),"");
						GUI.skin.label.normal.background = lineAnchorYellow;
						if(sql_class.missionCurrentNum == 14 && sql_class.trainingCurrentNum == 3)
							GUI.Label(new Rect(SetGridPoint(1, gridHorNum/2).x - gridSpacing/2, SetGridPoint(1, gridHorNum/2 + 1).y - gridSpacing/2, gridSpacing, gridSpacing),"");
						else
							GUI.Label(new Rect(SetGridPoint(1, gridHorNum/2).x - gridSpacing/2, SetGridPoint(1, gridHorNum/2).y - gridSpacing/2, gridSpacing, gridSpacing),"");
					}
				}
				else {
					// Before the last exercise, ASSESSMENT and NEXT sit side by side; on the last
					// one only a centred ASSESSMENT is offered.
					if(sql_class.trainingCurrentNum != sql_class.missionMaxNum) {
						if(GUI.Button(new Rect(s_w/2 - s_w*0.145f, s_h*0.79f, s_w*0.14f, s_h*0.08f), sql_class.getText("ASSESSMENT"))) {
							sql_class.buttonSound.Play();
							if(hideMission)
								missionClass.ShowModeling(false);
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							missionClass.CheckReport(true);			
							// SetOutLine runs after CheckReport so the margins and texture follow
							// whatever showReport state that call leaves.
							SetOutLine();		
						}
						if(GUI.Button(new Rect(s_w/2 + s_w*0.005f, s_h*0.79f, s_w*0.14f, s_h*0.08f), sql_class.getText("NEXT"))) {
							sql_class.buttonSound.Play();
							if(hideMission)
								missionClass.ShowModeling(false);
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							missionClass.CheckReport(false);			
							CheckNextMission();
						}
					}
					else {
						if(GUI.Button(new Rect(s_w/2 - s_w*0.07f, s_h*0.78f, s_w*0.14f, s_h*0.08f), sql_class.getText("ASSESSMENT"))) {
							sql_class.buttonSound.Play();
							if(hideMission)
								missionClass.ShowModeling(false);
							sql_class.buttonEnable = false;
							Invoke("buttonOn", 0.5f);
							missionClass.CheckReport(true);			
							SetOutLine();		
						}
					}
				}
			}
	}
	
	/// <summary>
	/// Invoked by its name as a string 0.5 s after each button press; renaming it breaks those
	/// Invoke calls.
	/// </summary>
	void buttonOn(){
		sql_class.buttonEnable = true;
	}
	
	/// <summary>
	/// Types 0 and 4 reset the drawn lines and load the "menu_end" scene after the last exercise;
	/// other types call CheckReport(true) there instead.
	/// </summary>
	public void CheckNextMission() {
		if(sql_class.mission_type == 0 || sql_class.mission_type == 4){
			if(sql_class.trainingCurrentNum != sql_class.missionMaxNum) {
				sql_class.trainingCurrentNum ++;
				missionClass.ResetLine(0);
				reportClass.ResetReportLine();
				// Draw_Grid adds lines only if showGrid is false, for example after the report
				// view has deleted the grid.
				Draw_Grid();
				reportClass.LoadReportDB(true,true);
				SetOutLine();		
				// Assigned after SetOutLine so this texture replaces any reportBG that SetOutLine
				// picked.
				bgImage.texture = missionBGBox;
			}
			else {
				Application.LoadLevel("menu_end");
			}
			showReportLine = false;
		}
		else if(sql_class.mission_type == 2){
			// Measurement state is cleared before advancing or reporting, so the next exercise
			// shows CHECK again.
			missionClass.measureResultShow = false;
			missionClass.measureClick = -1;
			if(sql_class.trainingCurrentNum != sql_class.missionMaxNum) {
				sql_class.trainingCurrentNum ++;
				missionClass.LoadMeasureData();			
				SetOutLine();		
				bgImage.texture = missionFillBG;
			}
			else {
				missionClass.CheckReport(true);
			}
		}
		else {
			if(sql_class.trainingCurrentNum != sql_class.missionMaxNum) {
				sql_class.trainingCurrentNum ++;
				SetOutLine();		
				bgImage.texture = missionBG;
			}			
			else {
				missionClass.CheckReport(true);
			}
		}		
	}
	
	/// <summary>
	/// Vertical lines run from y = gridBottomMargin to s_h - gridTopMargin, which is 237.6 to 810
	/// at 1080 high; horizontal lines span the grid width.
	/// </summary>
	void Draw_Grid() {
		if(!showGrid) {
			if(sql_class.mission_type == 4){
				gridVerNum = 48;
				gridHorNum = 36;
			}
		
			if(sql_class.mission_type == 0 || sql_class.mission_type == 4){
				for(int i = 0  ; i < gridVerNum ; i ++)
				{
					linePoints[0] = new Vector2(gridLeftMargin + (s_w - gridLeftMargin - gridRightMargin)/(gridVerNum - 1) * i , gridBottomMargin);	
					linePoints[1] = new Vector2(gridLeftMargin + (s_w - gridLeftMargin - gridRightMargin)/(gridVerNum - 1) * i , s_h - gridTopMargin);	
					gridline[index] = new VectorLine("GridLine" + index, linePoints, gridColor, null, gridWidth);
					gridline[index].Draw();
					index ++;
				}
				
				for(int i = 0  ; i < gridHorNum ; i ++)
				{
					linePoints[0] = new Vector2(gridLeftMargin, gridBottomMargin + (s_h - gridBottomMargin - gridTopMargin)/(gridHorNum - 1) * i);	
					linePoints[1] = new Vector2(gridLeftMargin + (s_w - gridLeftMargin - gridRightMargin), gridBottomMargin + (s_h - gridBottomMargin - gridTopMargin)/(gridHorNum - 1) * i);	
					gridline[index] = new VectorLine("GridLine" + index, linePoints, gridColor, null, gridWidth);
					gridline[index].Draw();
					index ++;
				}
			}
			// Set even when no lines were built for other mission types, so later calls do nothing
			// until Delete_Grid.
			showGrid = true;
		}
	}

	/// <summary>
	/// Returns a GUI position with y measured down from the top; at 1920x1080 columns are 883.2/23
	/// = 38.4 px apart and rows 572.4/17 ≈ 33.67 px, so (1,1) maps to about (844.8, 808.73).
	/// </summary>
	public Vector2 SetGridPoint(int gridX, int gridY) {
		Vector2 returnPosition = new Vector2 (gridLeftMargin + (s_w - gridLeftMargin - gridRightMargin)/(gridVerNum - 1) * gridX, s_h - gridBottomMargin - (s_h - gridBottomMargin - gridTopMargin)/(gridHorNum-1) * gridY);
		return returnPosition;
	}
	
	/// <summary>
	/// Uses the same x as SetGridPoint, but y is measured up from gridBottomMargin like Draw_Grid's
	/// lines; fractional grid coordinates pass through unrounded.
	/// </summary>
	public Vector2 SetMousePoint(Vector2 vectorPoint) {
		Vector2 returnPosition = new Vector2 (gridLeftMargin + (s_w - gridLeftMargin - gridRightMargin)/(gridVerNum - 1) * vectorPoint.x, gridBottomMargin  + (s_h - gridBottomMargin - gridTopMargin)/(gridHorNum-1) * vectorPoint.y);
		return returnPosition;
	}
	
	/// <summary>
	/// Inverse of SetMousePoint that rounds each axis to a whole index; a fraction of exactly .5
	/// rounds down, so x = 864 at 1920 wide gives 57.6/38.4 = 1.5, which becomes 1.
	/// </summary>
	public Vector2 ReturnGridPoint(Vector2 vectorPoint) {
		Vector2 returnPosition;
		returnPosition.x = (vectorPoint.x - gridLeftMargin) / ((s_w - gridLeftMargin - gridRightMargin)/(gridVerNum - 1) );
		returnPosition.y = (vectorPoint.y - gridBottomMargin) / ((s_h - gridBottomMargin - gridTopMargin)/(gridHorNum-1) );
		
		// For negative values the remainder is negative, so the cast truncates toward zero: -0.7
		// becomes 0 and -1.6 becomes -1.
		if(returnPosition.x %1 > 0.5)
			returnPosition.x = (int)(returnPosition.x + 1);
		else
			returnPosition.x = (int)(returnPosition.x);
			
		if(returnPosition.y %1 > 0.5)
			returnPosition.y = (int)(returnPosition.y + 1);
		else
			returnPosition.y = (int)(returnPosition.y);
		return returnPosition;
	}
	
	/// <summary>
	/// Resetting index and showGrid lets the next Draw_Grid rebuild the grid from slot 0.
	/// </summary>
	void Delete_Grid() {
		for (int i = 0; i < index; i++) {
				VectorLine.Destroy(ref gridline[i]);
		}
		index = 0;
		showGrid = false;
	}		
	
	/// <summary>
	/// Destroys all five entries of line on every call.
	/// </summary>
	void Delete_Line() {
		for (int i = 0; i < 5; i++) {
				VectorLine.Destroy(ref line[i]);
		}
	}		
	
	/// <summary>
	/// Draws only the grid, and only for mission types 0 and 4.
	/// </summary>
	void Draw_Text() {
		if(sql_class.mission_type == 0 || sql_class.mission_type == 4){
			Draw_Grid ();
		}
	}
}
