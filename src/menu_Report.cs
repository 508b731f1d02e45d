/*
 * Loads a mission's reference lines from a text resource, draws them with VectorLine, matches each
 * user-drawn line against that text, and shows and stores the scored result. Start finds the
 * ReportController on the "SQLConnection" object and, for mission type 0, draws the guide lines
 * from MissionDB. LoadReportDB must run before CompareDB and DrawReportPoint, because it fills
 * reportDBstr and reportLineNum. Drawn lines fill the line array from slot index upward until
 * ResetReportLine destroys them. Each of the three scoring methods fills the private counters and
 * score array, copies them onto the controller and calls DBConnection(2), and OnGUI renders them
 * while showReport is true.
 */
using UnityEngine;
using System;
using System.IO;

public class menu_Report : MonoBehaviour
{
	
	/// <summary>
	/// Screen size is read again at the top of every OnGUI call, so the layout follows resolution
	/// changes. index is the next free slot in line and is shared by DrawReportLine and both reset
	/// methods.
	/// </summary>
	private int index = 0,s_w = Screen.width,s_h = Screen.height;
	
	/// <summary>
	/// Holds the whole reference text, with carriage returns removed and a newline added at each
	/// end. CompareDB searches it, so it stays null until LoadReportDB has read a file.
	/// </summary>
	private string reportDBstr;
	
	private ReportController sql_class;
	
	/// <summary>
	/// Number of lines in the last file LoadReportDB read. DrawReportPoint compares the drawn count
	/// against it and divides by it.
	/// </summary>
	public int reportLineNum = 0;
	
	/// <summary>
	/// Indexed by the second field of each reference line.
	/// </summary>
	public Material[] lineMatArray = new Material[4];
	/// <summary>
	/// DrawReportLine writes slot index and then advances it. ResetReportLine destroys the slots
	/// below index.
	/// </summary>
	private VectorLine[] line = new VectorLine[500];
	private VectorLine[] gridline = new VectorLine[50];
	
	public bool	showReport = false;
	
	public GUISkin customSkin;
	public Texture2D reportBG,scoreBG;
	
	private string _sDateStr,_sTimeStr,_eTimeStr,_tTimeStr;
	private int _tTime = 0,_tLineNum = 0;
	private int _pFail = 0,_wFail = 0,_mFail = 0;
	/// <summary>
	/// score[0] is the time penalty, score[1] to score[4] are the other penalties, and score[5] is
	/// the total that is shown and stored.
	/// </summary>
	private int[] score = new int[6];
	
	
	private menu_template templateClass;
	private make_Mission missionClass;
	
	//렌더링 영역 조절을 위한 변수
	private float leftmargin,topmagin,colwidth,colheight;
	/// <summary>
	/// Indexed by the first field of each reference line. The drawn width is three times the entry,
	/// so field 4 gives 3 and field 0 gives 0.75.
	/// </summary>
	private float[] widthfloat = new float[] {0.25f,0.35f,0.5f,0.7f,1f,1.4f,2f};

	void Start(){
		try{
			// When the object or its component is absent, this line or the next throws, and the
			// catch loads the main scene instead of running with no controller.
			sql_class = GameObject.Find("SQLConnection").GetComponent<ReportController>();
			
			sql_class.buttonEnable=true;
		}
		catch{
			Application.LoadLevel("main");
			return;
		}
		templateClass = GetComponent<menu_template>();
		missionClass = GetComponent<make_Mission>();
		
		SetOutLine();
		
		index = 0; 
		reportLineNum = 0;
		// Must come after the controller lookup, because it reads mission_type and the mission and
		// training numbers from the controller.
		MakeMissionLine();
	}
	
	void SetOutLine()
	{
		// Table geometry is four columns of 17% screen width starting 14% in. At 1920x1080,
		// leftmargin is 268.8, colwidth 326.4, topmagin 302.4 and colheight 64.8.
		leftmargin = s_w*0.14f;
		topmagin = s_h*0.28f;
		colwidth = s_w*0.17f;
		colheight = s_h*0.06f;
	}


	// Update is called once per frame
	void Update () {
	}
	

	/** 
	 * 리포트 화면을 보여준다.
	 **/
	void OnGUI(){
		s_w = Screen.width;
		s_h = Screen.height;
		SetOutLine();
		
		// A click clears buttonEnable and buttonOn sets it again 0.5 s later. In between every
		// control is greyed out, which blocks double clicks.
		GUI.enabled = sql_class.buttonEnable;
		
		// While the report is hidden nothing is drawn, and ResetReportGridLine runs each frame.
		if(!showReport){
			ResetReportGridLine ();
			return;
		}
			
		
		
		GUI.skin = customSkin;
		GUI.skin.label.fontSize = (int)(s_w*0.015f);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.label.normal.background = null;
		
		GUI.skin.button.alignment = TextAnchor.MiddleRight;
		GUI.skin.button.padding = new RectOffset(0,(int)(s_w*0.025f),0,0);
		if(sql_class.language =="ko"){
			GUI.skin.button.fontSize = (int)(s_w*0.03f);
		}else{
			GUI.skin.button.fontSize = (int)(s_w*0.025f);
		}

		GUI.skin.button.normal.textColor = new Color(0.2f,0.2f,0.2f,1f);
		GUI.skin.button.hover.textColor = new Color(0.2f,0.2f,0.2f,1f);
		GUI.skin.button.fontStyle = FontStyle.Bold;
		GUI.skin.button.contentOffset=new Vector2(s_w*0.004f,-s_w*0.004f);
		
		// For mission type 0, confirming hides the report and hands control to menu_template to
		// move on. Types 1 to 3 end in the menu_end scene instead.
		if(sql_class.mission_type == 0){
			if(GUI.Button (new Rect(s_w-s_w*0.22f,s_h*0.78f,s_w*0.13f,s_h*0.11f),sql_class.getText("CONFIRM"))){
				sql_class.buttonSound.Play();
				sql_class.buttonEnable=false;
				Invoke("buttonOn",0.5f);
				
				showReport=false;
				
				templateClass.CheckNextMission();
			}
		}
		else if (sql_class.mission_type == 1 || sql_class.mission_type == 2 || sql_class.mission_type == 3) {
			if(GUI.Button (new Rect(s_w-s_w*0.22f,s_h*0.78f,s_w*0.13f,s_h*0.11f),sql_class.getText("CONFIRM"))){
				sql_class.buttonSound.Play();
				Invoke("buttonOn",0.5f);
				Application.LoadLevel("menu_end");
			}
		}
		
		//information 테이블
		GUI.Label (new Rect(leftmargin,topmagin,colwidth*4,colheight), sql_class.getText("INFORMATION"));
		// Header cells use reportBG and value cells clear the background. Each cell sits at
		// leftmargin plus k colwidths and topmagin plus n colheights.
		GUI.skin.label.normal.background = reportBG;
		
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label (new Rect(leftmargin,topmagin+colheight,colwidth,colheight),sql_class.getText("TRAINNIG_NUM"));
		if(sql_class.mission_type ==0)
		{
			GUI.Label (new Rect(leftmargin+colwidth,topmagin+colheight,colwidth,colheight),sql_class.getText("EXERCISE_NUM"));
		}else{
			GUI.Label (new Rect(leftmargin+colwidth,topmagin+colheight,colwidth,colheight),sql_class.getText("NUM_EXERCISE"));		
		}
		
		GUI.Label (new Rect(leftmargin+colwidth*2,topmagin+colheight,colwidth,colheight),sql_class.getText("DATE_EXERCISE"));
		GUI.Label (new Rect(leftmargin+colwidth*3,topmagin+colheight,colwidth,colheight),sql_class.getText("TIME_EXERCISE"));
		
		GUI.skin.label.normal.background = null;
		GUI.Label (new Rect(leftmargin,topmagin+colheight*2,colwidth,colheight),sql_class.mission0String);
		GUI.Label (new Rect(leftmargin+colwidth,topmagin+colheight*2,colwidth,colheight),sql_class.trainingCurrentNum+"");
		GUI.Label (new Rect(leftmargin+colwidth*2,topmagin+colheight*2,colwidth,colheight),_sDateStr);
		GUI.Label (new Rect(leftmargin+colwidth*3,topmagin+colheight*2,colwidth,colheight),_sTimeStr);
		GUI.skin.label.normal.background = null;
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		
		//result 테이블
		GUI.Label (new Rect(leftmargin,topmagin+colheight*3,colwidth*4,colheight),sql_class.getText("RESULT_EXERCISE"));
		
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.skin.label.normal.background = reportBG;
		
		// Type 0 shows eight fields in four columns over rows 4 to 7. Other types fit five columns
		// of four-fifths colwidth into the same total width, on rows 4.5 and 5.5.
		if(sql_class.mission_type == 0)
		{ 
			GUI.Label (new Rect(leftmargin,topmagin+colheight*4,colwidth,colheight),sql_class.getText("DURATION_EXERCISE"));

			GUI.Label (new Rect(leftmargin+colwidth,topmagin+colheight*4,colwidth,colheight),sql_class.getText("EXCEEDED"));
			GUI.Label (new Rect(leftmargin+colwidth*2,topmagin+colheight*4,colwidth,colheight),sql_class.getText("NUM_COMPLETE"));
			GUI.Label (new Rect(leftmargin+colwidth*3,topmagin+colheight*4,colwidth,colheight),sql_class.getText("NUM_CORRECT"));
		
			GUI.skin.label.normal.background = null;
			GUI.Label (new Rect(leftmargin,topmagin+colheight*5,colwidth,colheight), _tTimeStr);
			GUI.Label (new Rect(leftmargin+colwidth,topmagin+colheight*5,colwidth,colheight),_tTime+ " ("+score[0]+sql_class.getText("POINT")+")");
			GUI.Label (new Rect(leftmargin+colwidth*2,topmagin+colheight*5,colwidth,colheight),_tLineNum+" ("+score[1]+sql_class.getText("POINT")+")");
			// The reference line count, shown without points.
			GUI.Label (new Rect(leftmargin+colwidth*3,topmagin+colheight*5,colwidth,colheight),reportLineNum+"");
			
			GUI.skin.label.normal.background = reportBG;
			GUI.Label (new Rect(leftmargin,topmagin+colheight*6,colwidth,colheight),sql_class.getText("NUM_WRONG"));
			GUI.Label (new Rect(leftmargin+colwidth,topmagin+colheight*6,colwidth,colheight),sql_class.getText("NUM_THICKNESS"));
			GUI.Label (new Rect(leftmargin+colwidth*2,topmagin+colheight*6,colwidth,colheight),sql_class.getText("NUM_TYPE"));
			GUI.skin.label.normal.background = scoreBG;
			GUI.Label (new Rect(leftmargin+colwidth*3,topmagin+colheight*6,colwidth,colheight),sql_class.getText("SCORE"));
			
			GUI.skin.label.normal.background = null;
			GUI.Label (new Rect(leftmargin,topmagin+colheight*7,colwidth,colheight),_pFail + " ("+score[2]+sql_class.getText("POINT")+")");
			GUI.Label (new Rect(leftmargin+colwidth,topmagin+colheight*7,colwidth,colheight),_wFail + " ("+score[3]+sql_class.getText("POINT")+")");
			GUI.Label (new Rect(leftmargin+colwidth*2,topmagin+colheight*7,colwidth,colheight),_mFail + " ("+score[4]+sql_class.getText("POINT")+")");
			GUI.Label (new Rect(leftmargin+colwidth*3,topmagin+colheight*7,colwidth,colheight),score[5]+sql_class.getText("POINT"));
		}else{
			GUI.Label (new Rect(leftmargin,topmagin+colheight*4.5f,colwidth*4/5f,colheight),sql_class.getText("DURATION_EXERCISE"));
			
			GUI.Label (new Rect(leftmargin+colwidth*4/5f,topmagin+colheight*4.5f,colwidth*4/5f,colheight),sql_class.getText("EXCEEDED"));
			GUI.Label (new Rect(leftmargin+colwidth*4/5f*2,topmagin+colheight*4.5f,colwidth*4/5f,colheight),sql_class.getText("NUM_CORRECT"));
			GUI.Label (new Rect(leftmargin+colwidth*4/5f*3,topmagin+colheight*4.5f,colwidth*4/5f,colheight),sql_class.getText("NUM_WRONG"));
			GUI.skin.label.normal.background = scoreBG;
			GUI.Label (new Rect(leftmargin+colwidth*4/5f*4,topmagin+colheight*4.5f,colwidth*4/5f,colheight),sql_class.getText("SCORE"));
			
			GUI.skin.label.normal.background = null;
			GUI.Label (new Rect(leftmargin,topmagin+colheight*5.5f,colwidth*4/5f,colheight), _tTimeStr);
			GUI.Label (new Rect(leftmargin+colwidth*4/5f,topmagin+colheight*5.5f,colwidth*4/5f,colheight),_tTime+ " ("+score[0]+sql_class.getText("POINT")+")");
			// In this layout _pFail sits under the NUM_CORRECT header and _wFail under NUM_WRONG,
			// with score[1] beside the latter.
			GUI.Label (new Rect(leftmargin+colwidth*4/5f*2,topmagin+colheight*5.5f,colwidth*4/5f,colheight),_pFail+"");
			GUI.Label (new Rect(leftmargin+colwidth*4/5f*3,topmagin+colheight*5.5f,colwidth*4/5f,colheight),_wFail+" ("+score[1]+sql_class.getText("POINT")+")");
			GUI.skin.label.normal.background = null;
			GUI.Label (new Rect(leftmargin+colwidth*4/5f*4,topmagin+colheight*5.5f,colwidth*4/5f,colheight),score[5]+sql_class.getText("POINT"));
		}
	}
	
	/**
	 * 각 과제 시작시 가이드라인 그려준다.
	 */
	void MakeMissionLine(){
		// Only mission type 0 shows guide lines. With both flags true, the MissionDB file is
		// loaded and every line is drawn in black.
		if(sql_class.mission_type == 0){
			LoadReportDB(true,true);
		}
	}
	
	/// <summary>
	/// Target of the delayed Invoke calls that enable the GUI again.
	/// </summary>
	private void buttonOn(){
		sql_class.buttonEnable=true;
	}

	public void LoadReportDB(bool showLine, bool isMissionLine){
		TextAsset t;
		
		string filepath="";
		// Paths take the form MissionDB/<mission>/mission_<training> or
		// ReportDB/<mission>/<training>. Resources.Load resolves them inside a Resources folder,
		// without a file extension.
		if(isMissionLine){
			filepath = "MissionDB/" +  sql_class.missionCurrentNum +"/mission_"+sql_class.trainingCurrentNum;
		}else {
			 filepath = "ReportDB/" +  sql_class.missionCurrentNum +"/"+sql_class.trainingCurrentNum;
		}
		
		t = (TextAsset)Resources.Load(filepath, typeof(TextAsset));
		
		// A missing mission file leaves reportLineNum and reportDBstr as they were and draws
		// nothing.
		if(isMissionLine && t == null){
			return;
		}
		
		StringReader r = new StringReader(t.text);
		
		reportLineNum = 0;
		if(r == null){ return;  }
		
		// The full text is kept for CompareDB, each line between newlines so that a match there
		// takes whole numbers, then the text is read again line by line to draw and count.
		reportDBstr = "\n" + r.ReadToEnd().Replace("\r", "") + "\n";
		
		// A second reader is needed because ReadToEnd left the first one at the end of the text.
		r = new StringReader(t.text);
		
		while(true)
		{
			string line = r.ReadLine();
			if(line==null){ break; }
			string[] strarr = line.Split(' ');
			
			// Every line read is counted, whether or not it is drawn.
			reportLineNum ++;
			
			if(showLine){
				DrawReportLine(strarr,isMissionLine);
			}
		} 
		r.Close();
	}
	
	public void DrawReportLine(string[] strarr,bool isMissionLine)
	{
		// reportArray has 61 points, enough for an ellipse or a 60-segment curve. A straight line
		// uses only the two end points.
		Vector2[] reportArray = new Vector2[61],bezierArray = new Vector2[4],vectorArray = new Vector2[2];
		
		// Each line holds seven space-separated numbers: width index, material index, shape type,
		// then x and y of two points. SetMousePoint maps each point before drawing.
		int width=Int32.Parse(strarr[0]),mat=Int32.Parse(strarr[1]),type=Int32.Parse(strarr[2]);
		vectorArray[0].x = float.Parse(strarr[3]);
		vectorArray[0].y = float.Parse(strarr[4]);

		vectorArray[0] = templateClass.SetMousePoint(vectorArray[0]);
		
		vectorArray[1].x = float.Parse(strarr[5]);
		vectorArray[1].y = float.Parse(strarr[6]);
		
		vectorArray[1] = templateClass.SetMousePoint(vectorArray[1]);
		

		
		if(type == 0)
		{
			//일자
			line[index] = new VectorLine("ReportLine"+index,vectorArray,lineMatArray[mat],3*(widthfloat[width]),LineType.Continuous);
		}
		else if(type == 1)
		{
			//타원
			line[index] = new VectorLine("ReportLine"+index,reportArray,lineMatArray[mat],3*(widthfloat[width]),LineType.Continuous);
			// The centre is the midpoint of the two points, and the radii are half the signed x
			// and y differences. The two points are therefore opposite corners of the ellipse's
			// bounding box.
			line[index].MakeEllipse((vectorArray[0] + vectorArray[1])/2, (vectorArray[0].x-vectorArray[1].x)/2, (vectorArray[0].y-vectorArray[1].y)/2);					
		}
		else if(type == 2)
		{
			//아래로
			line[index] = new VectorLine("ReportLine"+index,reportArray,lineMatArray[mat],3*(widthfloat[width]),LineType.Continuous);
			// The four points passed to MakeCurve, in this order, are (x0,y0), (x0,y0+1.34dy),
			// (x1,y0) and (x1,y0+1.34dy), with dy = y1-y0. For points (0,0) and (10,10) that gives
			// (0,0), (0,13.4), (10,0) and (10,13.4).
			bezierArray[0]=vectorArray[0];
			bezierArray[1].x = vectorArray[0].x;
			bezierArray[1].y = vectorArray[0].y + ((vectorArray[1].y-vectorArray[0].y)*1.34f);
			bezierArray[2].x = vectorArray[1].x;
			bezierArray[2].y = vectorArray[0].y;
			bezierArray[3].x = vectorArray[1].x;
			bezierArray[3].y = vectorArray[0].y +((vectorArray[1].y-vectorArray[0].y)*1.34f);
			line[index].MakeCurve(bezierArray[0], bezierArray[1], bezierArray[2], bezierArray[3], 60);
		}
		else if(type == 3)
		{
			//오른쪽으로
			line[index] = new VectorLine("ReportLine"+index,reportArray,lineMatArray[mat],3*(widthfloat[width]),LineType.Continuous);
			// Same construction with the axes swapped: (x0,y0), (x0+1.34dx,y0), (x0,y1) and
			// (x0+1.34dx,y1), with dx = x1-x0.
			bezierArray[0]=vectorArray[0];
			bezierArray[1].x = vectorArray[0].x + ((vectorArray[1].x-vectorArray[0].x)*1.34f);
			bezierArray[1].y = vectorArray[0].y;
			bezierArray[2].x = vectorArray[0].x;
			bezierArray[2].y = vectorArray[1].y;
			bezierArray[3].x = vectorArray[0].x +((vectorArray[1].x-vectorArray[0].x)*1.34f);
			bezierArray[3].y = vectorArray[1].y;
			line[index].MakeCurve(bezierArray[0], bezierArray[1], bezierArray[2], bezierArray[3], 60);
		}
		else if(type == 4)
		{
			//위로
			line[index] = new VectorLine("ReportLine"+index,reportArray,lineMatArray[mat],3*(widthfloat[width]),LineType.Continuous);
			// The points are (x0,y0), (x0,y0-0.34dy), (x1,y1) and (x0-0.34dx,y1). For (0,0) and
			// (10,10) that gives (0,0), (0,-3.4), (10,10) and (-3.4,10).
			bezierArray[0]=vectorArray[0];
			bezierArray[1].x = vectorArray[0].x;
			bezierArray[1].y = vectorArray[0].y - ((vectorArray[1].y-vectorArray[0].y)*0.34f);
			bezierArray[2].x = vectorArray[1].x;
			bezierArray[2].y = vectorArray[1].y;
			bezierArray[3].x = vectorArray[0].x - ((vectorArray[1].x-vectorArray[0].x)*0.34f);
			bezierArray[3].y = vectorArray[1].y;
			line[index].MakeCurve(bezierArray[0], bezierArray[1], bezierArray[2], bezierArray[3], 60);
		}
		// Guide lines from MissionDB are black and report lines are red.
		if(isMissionLine){
			line[index].SetColor(Color.black); 
		}else{
			line[index].SetColor(Color.red);
		}
		
		line[index].Draw();
		line[index].SetTextureScale(10f, 0.5f);
		// index advances only after the line is drawn, so it counts the lines that ResetReportLine
		// must destroy.
		index ++;
	}
	
	
	public void ResetReportLine(){
		// Destroys only the slots below index, then reuses the array from slot 0 and asks
		// make_Mission to clear its own lines with argument 1.
		for(int i=0; i<index; i++){
			VectorLine.Destroy(ref line[i]);
		}
		index=0;
		missionClass.ResetLine(1);
	}
	
	public void ResetReportGridLine(){
		// Returns at once when the first grid slot is empty. Otherwise it destroys all 50 slots
		// and resets index.
		if(gridline[0]==null){
			return;
		}else{
			for(int i=0; i<50; i++){
				VectorLine.Destroy(ref gridline[i]);
			}
		}
		index = 0;
	}
	
	/// <summary>
	/// 각 줄에 대한 비교
	/// </summary>

	public int CompareDB(int iwidth,int imat,int itype,Vector2 vectorArray0 ,Vector2 vectorArray1){
		// Both points are snapped by ReturnGridPoint before matching, so nearby drawn points
		// compare equal to the same stored grid value.
		vectorArray0 = templateClass.ReturnGridPoint(vectorArray0);
		vectorArray1 = templateClass.ReturnGridPoint(vectorArray1);
		
		// Grid points are cast to int so the text matches the space-separated integers stored in
		// the reference file. Each pattern ends at a line's end and starts after a newline (whole
		// line) or a space (last fields), so a number never matches part of another.
		string originstr = (int)vectorArray0.x+" "+(int)vectorArray0.y+" "+(int)vectorArray1.x+" "+(int)vectorArray1.y+"\n";
		// The same points in reverse order, so a line drawn from either end matches.
		string recorrectstr = (int)vectorArray1.x+" "+(int)vectorArray1.y+" "+(int)vectorArray0.x+" "+(int)vectorArray0.y+"\n";

		// 0 means no match, 1 means all fields match, 2 means all but width match, and 3 means
		// only type and points match. The checks run from strictest to loosest, so the best match
		// wins.
		int result = 0;
		// For types 1 and 3 the y values may also be swapped between the points, matching the
		// other diagonal of the same box. For (2,3) and (5,7) the extra forms are "2 7 5 3" and "5
		// 3 2 7".
		if(itype==3 || itype==1){
			string yreverseorigin = (int)vectorArray0.x+" "+(int)vectorArray1.y+" "+(int)vectorArray1.x+" "+(int)vectorArray0.y+"\n";
			string yrereverseorigin  = (int)vectorArray1.x+" "+(int)vectorArray0.y+" "+(int)vectorArray0.x+" "+(int)vectorArray1.y+"\n";
			if(reportDBstr.Contains("\n"+iwidth+" "+imat+" "+itype+" "+originstr) || reportDBstr.Contains("\n"+iwidth+" "+imat+" "+itype+" "+recorrectstr) || reportDBstr.Contains("\n"+iwidth+" "+imat+" "+itype+" "+yreverseorigin) || reportDBstr.Contains("\n"+iwidth+" "+imat+" "+itype+" "+yrereverseorigin)){
				result = 1;
			}else if(reportDBstr.Contains(" "+imat+" "+itype+" " + originstr) || reportDBstr.Contains(" "+imat+" "+itype+" " + recorrectstr) || reportDBstr.Contains(" "+imat+" "+itype+" "+yreverseorigin) || reportDBstr.Contains(" "+imat+" "+itype+" "+yrereverseorigin)){
				result = 2;
			}else if(reportDBstr.Contains(" "+itype+" "+originstr) || reportDBstr.Contains(" "+itype+" "+recorrectstr) || reportDBstr.Contains(" "+itype+" "+yreverseorigin) || reportDBstr.Contains(" "+itype+" "+yrereverseorigin)){
				result = 3;
			}
		}else{
			if(reportDBstr.Contains("\n"+iwidth+" "+imat+" "+itype+" "+originstr) || reportDBstr.Contains("\n"+iwidth+" "+imat+" "+itype+" "+recorrectstr)){
				result = 1;
			}else if(reportDBstr.Contains(" "+imat+" "+itype+" " + originstr) || reportDBstr.Contains(" "+imat+" "+itype+" " + recorrectstr)){
				result = 2;
			}else if(reportDBstr.Contains(" "+itype+" "+originstr) || reportDBstr.Contains(" "+itype+" "+recorrectstr)){
				result = 3;
			}
		}
		
		return result;
	}

	public void DrawReportPoint(bool show,string sDateTimeStr,string sDateStr,string sTimeStr,string eTimeStr,string tTimeStr,double tTime,int tLineNum,int allPass,int wFail,int mFail){
		
		// Counters and scores are cleared first, so nothing carries over from an earlier report.
		reset_data();
		
		showReport=show;
		
		if(showReport){
			// Showing the report removes the drawn lines first.
			ResetReportLine();
			
		}
		
		_sDateStr=sDateStr;
		_sTimeStr=sTimeStr;
		_eTimeStr=eTimeStr;
		_tTimeStr=tTimeStr;
		
		// The first 30 whole units of tTime/60 are free. tTime 2000 gives 33.3, cast to 33, so
		// _tTime is 3 and score[0] is -15.
		if(tTime/60 < 30){
			_tTime = 0;
		}else{
			_tTime = (int)(tTime/60) - 30;
		}
		
		
		_tLineNum = tLineNum;

		// Counts lines that neither passed nor fall under wFail or mFail. 12 drawn with allPass 8,
		// wFail 1 and mFail 1 gives _pFail 2.
		_pFail = _tLineNum - (allPass + wFail + mFail);
		_wFail = wFail;
		_mFail = mFail;
	
		score[0] = -(_tTime*5);
		// Three points for each line drawn above or below the reference count, so 12 against 10
		// gives -6.
		score[1] = - (Math.Abs (_tLineNum-reportLineNum))*3;
		score[2] = -(_pFail)*3;
		score[3] = -(_wFail)*3;
		score[4] = -(_mFail)*3;
		// Each mistake penalty is capped at -100. The time penalty, score[0], is left out of this
		// check.
		for(int i=1 ; i<5 ; i++){
			if(score[i]<-100){
				score[i]=-100;
			}
		}
		// Continuing the example: 100-15-6-6-3-3 = 67.
		score[5] = 100+score[0]+score[1]+score[2]+score[3]+score[4];
		// The total drops to 0 if it is negative, if the drawn count is under 80 percent of the
		// reference count by integer division, or if mistakes reach the reference count. Here
		// 12*100/10 = 120 and 4 < 10, so 67 stands.
		if(score[5]<0 || _tLineNum*100/reportLineNum < 80 || reportLineNum <= _pFail+_wFail+_mFail){
			score[5] = 0;
		}
		
		// The controller receives start, end and duration text, the counts and the score, and
		// DBConnection(2) is then called.
		sql_class.stime = sDateTimeStr;
		sql_class.etime = 	_eTimeStr;
		sql_class.ttime = 		_tTimeStr;
		sql_class.timeNum = _tTime;
		sql_class.tlineNum = _tLineNum;
		sql_class.vlineNum = reportLineNum;
		
		sql_class.pNum = _pFail;
		sql_class.wNum = _wFail;
		sql_class.mNum = _mFail;
		sql_class.valueNum = score[5];
		
		sql_class.DBConnection(2);
	}

	
	public void SelectMissionShowReport(string sDateTimeStr,string sDateStr,string sTimeStr,string eTimeStr,string tTimeStr,double tTime){
		
		reset_data();
		
		showReport=true;
		

		_sDateStr=sDateStr;
		_sTimeStr=sTimeStr;
		_eTimeStr=eTimeStr;
		_tTimeStr=tTimeStr;
		// The allowance here is 20. tTime 1500 gives 25, so _tTime is 5 and score[0] is -25.
		if(tTime/60 < 20){
			_tTime = 0;
		}else{
			_tTime = (int)(tTime/60) - 20;
		}
		
		// One entry per answer in make_Mission: true counts into _pFail, false into _wFail.
		_tLineNum = missionClass.selectResult.Length;
		
		for(int i = 0 ; i < _tLineNum ; i ++){
			if(missionClass.selectResult[i]){
				_pFail++;
			}else{
				_wFail++;
			}
		}
		
		score[0] = -(_tTime*5);
		// Ten points per false entry. Three false entries with _tTime 5 give 100-25-30 = 45.
		score[1] = -(_wFail)*10;
		score[5] = 100+score[0]+score[1];
		if(score[5]<0){
			score[5] = 0;
		}
		
		sql_class.stime = sDateTimeStr;
		sql_class.etime = 	_eTimeStr;
		sql_class.ttime = 		_tTimeStr;
		sql_class.timeNum = _tTime;
		sql_class.tlineNum = _tLineNum;
		// vlineNum gets whatever count the last LoadReportDB left.
		sql_class.vlineNum = reportLineNum;
		sql_class.pNum = _pFail;
		sql_class.wNum = _wFail;
		sql_class.mNum = _mFail;
		sql_class.valueNum = score[5];
		
		sql_class.DBConnection(2);
	}
	
	public void FillMissionShowReport(string sDateTimeStr,string sDateStr,string sTimeStr,string eTimeStr,string tTimeStr,double tTime,int passNum,int failNum){
		reset_data();
		
		showReport=true;

		_sDateStr=sDateStr;
		_sTimeStr=sTimeStr;
		_eTimeStr=eTimeStr;
		_tTimeStr=tTimeStr;
		if(tTime/60 < 20){
			_tTime = 0;
		}else{
			_tTime = (int)(tTime/60) - 20;
		}
		
		// Three points per fail. passNum 8, failNum 4 and _tTime 0 give 100-12 = 88.
		_tLineNum = passNum + failNum;
		_pFail = passNum;
		_wFail = failNum;
		
		score[0] = -(_tTime*5);
		score[1] = - failNum*3;
		score[5] = 100+score[0]+score[1];
		if(score[5]<0){
			score[5] = 0;
		}
		
		sql_class.stime = sDateTimeStr;
		sql_class.etime = 	_eTimeStr;
		sql_class.ttime = 		_tTimeStr;
		sql_class.timeNum = _tTime;
		sql_class.tlineNum = _tLineNum;
		sql_class.vlineNum = reportLineNum;
		sql_class.pNum = _pFail;
		sql_class.wNum = _wFail;
		sql_class.mNum = _mFail;
		sql_class.valueNum = score[5];
		
		sql_class.DBConnection(2);
	}
	
	public void reset_data(){
		 // The reset is needed because SelectMissionShowReport adds to _pFail and _wFail rather
		 // than assigning them. _tTime, _tLineNum and the strings are not cleared here, because
		 // every caller overwrites them.
		 _pFail = 0;_wFail = 0;_mFail = 0;
		 score[0] = 0;
		score[1] = 0;
		score[2] = 0;
		score[3] = 0;
		score[4] = 0;
		score[5] = 0;
	}
}
