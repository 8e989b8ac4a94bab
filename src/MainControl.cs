/*
 * Runs one stage. It spawns the car picked in the menu and keeps the game in a START, PAUSE, END
 * or FAIL state through four static flags. It also keeps the stage clock, draws the IMGUI clock
 * and panels, and saves results. Time.timeScale follows the state: 0 from Start and while paused,
 * 0.8 while driving. Every exit sets DATA.gd.levelToLoad and then loads the "levelload" scene.
 * Finished writes best times and progress to PlayerPrefs and sets endMsg, which the END panel
 * shows.
 */
using UnityEngine;

public class MainControl : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so it already refers to this scene's instance when any Start runs.
	/// </summary>
	public static MainControl mc;
	/// <summary>
	/// Stage number, used to build the scene names "level" + level and "freeroam" + level and the
	/// PlayerPrefs keys.
	/// </summary>
	public int level;
	public string levelType;
	public Car carScript;
	
	public Texture messageBoard;
	public Texture timeBoard;
	public Texture boostBtn;
	public Texture playBtn;
	public Texture closeBtn;
	public Texture replayBtn;
	public Texture nextBtn;
	public Texture resetBtn;
	
	/// <summary>
	/// Elapsed driving time in real seconds, counted only while no flag is set; Finished saves it.
	/// </summary>
	public float gameTime; //float
	
	private int minutes;
	private float seconds;
	private string secondsDisp;
	
	/// <summary>
	/// These are static, so they keep their values across scene loads until Start resets them. Each
	/// panel in OnGUI is drawn from them.
	/// </summary>
	public static bool START;
	public static bool PAUSE;
	public static bool END;
	public static bool FAIL;
	
	public GUIStyle msgBgStyle; //bg for opening message
	public GUIStyle msgBtnStyle;
	public GUIStyle hudTime;
	public GUIStyle timeBoardSt;
	public GUIStyle textStyle;
	
	public string endMsg;
	
	public int rpCount;
	
	public Transform carSpawnPoint;
	
	void Awake()
	{
		mc = this;
		// The car chosen in the menu, made at the spawn point as the menu makes its preview.
		GameObject car = Instantiate(Resources.Load("Cars/" + DATA.gd.lvlCar, typeof(GameObject)), carSpawnPoint.position, carSpawnPoint.rotation) as GameObject;
		carScript = car.GetComponent<Car>();
	}
	
	// Use this for initialization
	void Start () {
		START = true;
		PAUSE = false;
		END = false;
		FAIL = false;
		
		// Physics and Time.deltaTime stay frozen until the play button sets the scale to 0.8.
		Time.timeScale = 0;
		
		gameTime = 0;
		minutes = 0;
		secondsDisp = "00.0";
		endMsg = "Stage complete, good job";
		
		rpCount = 0;
		
		// Font sizes follow screen width with integer division: at 1280 pixels wide, the message
		// text is 32 and the clock 25.
		textStyle.fontSize = Screen.width/40; //for messages
		hudTime.fontSize = Screen.width/50;
		
		GameObject[] rp = GameObject.FindGameObjectsWithTag("resetPoint");
		foreach(GameObject r in rp)
		{
			// One is added per element, so rpCount ends equal to rp.Length.
			rpCount++;
		}
		
		if(DATA.gd.optMusicOn)
		{
			audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetKeyDown(KeyCode.Escape) && !START && !END)
		{
			// Escape pauses only when neither START nor END is set, the rule by which the pause
			// panel is drawn.
			PAUSE = true;
			Time.timeScale = 0;
			carScript.audioPause();
		}
		
		if(!PAUSE && !END && !START && !FAIL)
		{
			// Time.deltaTime is already scaled by timeScale 0.8, so the 1.25 factor makes the clock
			// advance in real seconds.
			gameTime += (Time.deltaTime * 1.25f); //floats FOR HUD
			// The cast binds to gameTime before the division, so this gives whole minutes. For
			// example, 125.47 gives 2 minutes, and the next lines turn the remaining 5.47 into
			// 5.5.
			minutes = (int)gameTime/60;
			seconds = gameTime % 60;
			seconds = Mathf.Round(seconds * 10)/10;
			// 59.97 rounds to 60.0, which carries into the next minute.
			if(seconds >= 60)
			{
				minutes++;
				seconds = 0;
			}
			// Padding builds the ss.s part: 5.5 becomes "05.5", and 7.0, which ToString prints as
			// "7", becomes "07" and then "07.0".
			secondsDisp = seconds.ToString();
			if(seconds < 10)
			{
				secondsDisp = "0" + secondsDisp;
			}
			if((seconds%1) == 0)
			{
				secondsDisp = secondsDisp + ".0";
			}
		}
	}
	
	//HUD on screen
	void OnGUI() {
		
		//reset car
		if(GUI.Button( new Rect(40 , 45 , Screen.width/15, Screen.width/15), resetBtn, msgBtnStyle)&& 
		!PAUSE && !END && !START && !FAIL && !carScript.isCrashed){
			// The button is drawn in every state, but it resets the car only during play and only
			// while carScript.isCrashed is false.
			carScript.resetCar();
		}
		
		// Free levels have no timer, so the board and the time label are skipped.
		if(levelType != "free")
		{
			//TIME
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height/12));
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
				GUILayout.Box(timeBoard, timeBoardSt, GUILayout.Width(Screen.width/6));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.EndArea();
			
			
			
			// This area is shorter than the board's and centred the same way, so the time text
			// sits over the board image drawn just before it.
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height/16));
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
				GUILayout.Label (minutes +":"+ secondsDisp, hudTime);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		
		
		//BEGINING PANEL
		if(START){
			GUILayout.BeginArea(new Rect(Screen.width/2 - Screen.width/4.4f, Screen.height/6, Screen.width/2.2f, Screen.width/3), msgBgStyle);
			GUILayout.FlexibleSpace();
			if(levelType == "soccer"){
				GUILayout.Box("Push the ball through the obstacle course to finish", textStyle);
			}
			else if(levelType == "free"){
				GUILayout.Box("Have fun", textStyle);
			}
			else{
				GUILayout.Box("Complete the obstacle course as quick as you can", textStyle);
			}
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(20);
			//play level
			if(GUILayout.Button (playBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				// 0.8 is the driving scale that the 1.25 factor in Update undoes.
				Time.timeScale = 0.8f;
				START = false;
				carScript.audioUnPause();
				carScript.audioUnPause2();
			}
			GUILayout.FlexibleSpace();
			//GO TO MENU
			if(GUILayout.Button (closeBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				// The destination goes in DATA.gd.levelToLoad, and the "levelload" scene is
				// loaded.
				DATA.gd.levelToLoad = "menu";
				Application.LoadLevel("levelload");
			}
			GUILayout.Space(20);
			GUILayout.EndHorizontal();
			GUILayout.Space(20);
			GUILayout.EndArea();
		}
		
		//paused
		if(PAUSE && !START && !END){
			GUILayout.BeginArea(new Rect(Screen.width/2 - Screen.width/4.4f, Screen.height/6, Screen.width/2.2f, Screen.width/3), msgBgStyle);
			GUILayout.FlexibleSpace();
			
			GUILayout.Box("Game paused", textStyle);
			
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(20);
			//play level
			if(GUILayout.Button (playBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				Time.timeScale = 0.8f;
				PAUSE = false;
				carScript.audioUnPause();
			}
			GUILayout.FlexibleSpace();
			//LOAD MENU
			if(GUILayout.Button (closeBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				DATA.gd.levelToLoad = "menu";
				Application.LoadLevel("levelload");
			}
			GUILayout.Space(20);
			GUILayout.EndHorizontal();
			GUILayout.Space(20);
			GUILayout.EndArea();
		}
		
		//level end
		if(END){
			GUILayout.BeginArea(new Rect(Screen.width/2 - Screen.width/4.4f, Screen.height/6, Screen.width/2.2f, Screen.width/3), msgBgStyle);
			GUILayout.FlexibleSpace();
			
			GUILayout.Box(endMsg, textStyle);
			
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(20);
			//restart level
			if(GUILayout.Button (replayBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				DATA.gd.levelToLoad = "level" + level;
				Application.LoadLevel("levelload");
			}
			GUILayout.FlexibleSpace();
			//start next level if available
			if(level < 15){
				if(GUILayout.Button (nextBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
					DATA.gd.levelToLoad = "level" + (level+1);
					// currLevel moves with the stage number, so the next Finished updates progress
					// for the new stage.
					DATA.gd.currLevel++;
					Application.LoadLevel("levelload");
				}
			}
			GUILayout.FlexibleSpace();
			//LOAD MENU
			if(GUILayout.Button (closeBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				DATA.gd.levelToLoad = "menu";
				Application.LoadLevel("levelload");
			}
			GUILayout.Space(20);
			GUILayout.EndHorizontal();
			GUILayout.Space(20);
			GUILayout.EndArea();
		}
		
		//player crashed
		if(FAIL){
			GUILayout.BeginArea(new Rect(Screen.width/2 - Screen.width/4.4f, Screen.height/6, Screen.width/2.2f, Screen.width/3), msgBgStyle);
			GUILayout.FlexibleSpace();
			
			GUILayout.Box("You have crashed", textStyle);
			
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(20);
			//restart level
			if(GUILayout.Button (replayBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				// Free levels restart their free-roam scene; the others restart the numbered
				// stage.
				if(levelType == "free"){
					DATA.gd.levelToLoad = "freeroam" + level;
					Application.LoadLevel("levelload");
				}
				else{
					DATA.gd.levelToLoad = "level" + level;
					Application.LoadLevel("levelload");
				}
			}
			GUILayout.FlexibleSpace();
			//LOAD MENU
			if(GUILayout.Button (closeBtn, msgBtnStyle, GUILayout.Width(Screen.width/12), GUILayout.Height(Screen.width/12))){
				DATA.gd.levelToLoad = "menu";
				Application.LoadLevel("levelload");
			}
			GUILayout.Space(20);
			GUILayout.EndHorizontal();
			GUILayout.Space(20);
			GUILayout.EndArea();
		}
	}
	
	public void Finished()
	{
		// A missing key reads as 0. When this stage is above the highest one recorded, it becomes
		// the highest and its time is stored outright. Otherwise, the stored time is replaced only
		// by a lower one.
		if(PlayerPrefs.GetInt("lastLvl") < level)
		{
			PlayerPrefs.SetInt("lastLvl", level);
			PlayerPrefs.SetFloat("lvlTime"+level, gameTime);
		}
		else
		{
			if(gameTime < PlayerPrefs.GetFloat("lvlTime"+level))
			{
				PlayerPrefs.SetFloat("lvlTime"+level, gameTime);
			}
		}
		
		// The location's progress is raised to the stage just played, which opens the next one.
		if(DATA.gd.lastLvlN[DATA.gd.lvlLocation] < DATA.gd.currLevel)
		{
			DATA.gd.lastLvlN[DATA.gd.lvlLocation] = DATA.gd.currLevel;
			PlayerPrefs.SetInt("lastLvlN" + DATA.gd.lvlLocation, DATA.gd.currLevel);
		}
		
		// A stored 0, which is also what a missing key reads as, means there is no record yet, so
		// the first finish always counts as a record. After that, only a faster time does, and
		// otherwise endMsg keeps its default from Start.
		if(PlayerPrefs.GetFloat("timeL" + level) == 0)
		{
			PlayerPrefs.SetFloat("timeL" + level, gameTime);
			endMsg = "New stage record";
		}
		else if(PlayerPrefs.GetFloat("timeL" + level) > gameTime)
		{
			PlayerPrefs.SetFloat("timeL" + level, gameTime);
			endMsg = "New stage record";
		}
		
		
		if(!Application.isEditor)
		{
			// With integer bounds the upper one is excluded, giving 1 to 10, so 8, 9 and 10 pass:
			// a 3 in 10 chance. menuAS counts the ads shown, and MainMenu.Start compares it with
			// the menu-load count.
			if(Random.Range(1, 11) > 7)
			{
				if(AppLovin.HasPreloadedInterstitial())
				{
					AppLovin.ShowInterstitial();
					DATA.gd.menuAS++;
				}
			}
		}
		
	}
}
