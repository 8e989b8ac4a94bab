/*
 * Drives the main menu. Panels switch through setMenuPanel, which keeps a stack of panel indices
 * for going back. Stage buttons are locked or opened from saved progress, a car preview is spawned
 * for the car choice, and options are changed and saved to PlayerPrefs. Choices reach the game
 * through DATA.gd: lvlLocation and currLevel from the stage menu, levelToLoad from the stage or
 * free-roam pick, and lvlCar from the preview's name in loadGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {
	
	public GameObject[] uiPanels;
	public GameObject[] optRRGroup;
	/// <summary>
	/// Panel indices from the first panel up; the top one is on screen.
	/// </summary>
	public Stack<int> menuMap = new Stack<int>();
	
	public Text txtMusic;
	public Text txtControlType;
	public Text txtSteerPos;
	public Text txtSteerRate;
	public Text txtReturnRate;
	
	public GameObject[] btnLevel; // old free roam 
	public GameObject[] btnLevelN;
	public Sprite btnLocked;
	public Sprite btnOpen;
	
	public GameObject[] rrElements;
	
	public GameObject pnlAdvert;
	
	
	public GameObject btnAd1;
	public GameObject btnAd2;
	
	public GameObject btnB1;
	public GameObject btnB2;
	public GameObject btnB3;
	public GameObject btnB4;
	
	public Transform carSpawnPoint;
	public GameObject cmc;
	private string[] cars;
	private int carSel;
	
	// Use this for initialization
	void Start () {
		if(!Application.isEditor)
		{
			AppLovin.SetHasUserConsent ("false");  
		}
		
		setMenuPanel(0);
		
		
		if(DATA.gd.optMusicOn)
		{
			audio.Play();
		}
		else
		{
			audio.Stop();
		}
		
		showBanner();
		if(!Application.isEditor)
		{
			DATA.gd.menuLC++;
			// menuLC counts menu loads outside the editor, and menuAS counts interstitials shown.
			// An ad is tried only while their quotient is below 0.31.
			if((DATA.gd.menuAS/DATA.gd.menuLC) < 0.31)
			{
				// Unity Ads is tried first, then a preloaded AppLovin ad, which is preloaded again
				// after showing. If neither is ready, AppLovin just preloads.
				if (Advertisement.IsReady()){
					myUAds.instance.showInterstitial();
					DATA.gd.menuAS+= 1;
				}
				else if(AppLovin.HasPreloadedInterstitial())
				{
					AppLovin.ShowInterstitial();
					AppLovin.PreloadInterstitial();
					DATA.gd.menuAS+= 1;
				}
				else{
					AppLovin.PreloadInterstitial();
				}
			}
		}
		
		DATA.gd.lvlCar = "RW1_1-5";
		// Time.timeScale is global and survives scene loads, and a stage leaves it at 0 or 0.8.
		Time.timeScale = 1;
	}
	
	public void setMenuPanel(int num) { //button clicks
		// A negative number means back. The current panel is popped and the one beneath is shown
		// without being pushed again, for example [0, 9] shows panel 0. Pop and Peek throw on an
		// empty stack, so back needs at least two entries.
		if(num < 0){
			menuMap.Pop();
			num = menuMap.Peek();
		}
		else{
			menuMap.Push(num);
		}
		foreach(GameObject o in uiPanels){
			
			o.SetActive(false);
		}
		uiPanels[num].SetActive(true);
		if(num == 0){
			showBanner();
		}
	}
	
	public void exitGame() { //menu
		Application.Quit();
	}
	
	public void loadFreeLvl(string ln) { //menu
		DATA.gd.levelToLoad = ln;
		Application.LoadLevel("levelload");
	}
	
	public void loadStageLvl(int n) { //menu (OLD)
		// n is 1-based and lastLvl holds the highest stage finished, so a lastLvl of 2 allows
		// stages 1 to 3.
		if((n -1) <= PlayerPrefs.GetInt("lastLvl"))
		{
			DATA.gd.levelToLoad = "level" + n;
			Application.LoadLevel("levelload");
		}
	}
	
	public void prepareLvlMenu() //to disable free roam lvls
	{
		int lvlUnlocked = PlayerPrefs.GetInt("lastLvl");
		for(int i = 0; i < 15; i++) //only one menu so far
		{
			if(i > lvlUnlocked)
			{
				btnLevel[i].GetComponentInChildren<Image>().sprite = btnLocked;
				btnLevel[i].GetComponentInChildren<Text>().text = string.Empty;
			}
		}
	}
	
	public void prepareLvlMenuN()
	{
		// Every button is hidden and disabled first, so only as many reappear as the location has
		// stages.
		foreach(GameObject o in btnLevelN)
		{
			o.GetComponent<Button>().interactable = false;
			o.SetActive(false);
		}
	}
		
	public void setLocationStages(int setLoc) //menu: sort stages / ev running land
	{
		prepareLvlMenuN();
		 
		DATA.gd.lvlLocation = setLoc;
		gameData.gd.genLevelData();
		
		int btnNum = 0;
		
		// btnLevelN needs at least as many entries as levelsM1. Button btnNum is stage btnNum + 1
		// and is open while btnNum is at most lastLvlN[setLoc]. Finished sets that value to the
		// stage just done, so finishing stage 3 opens the button labelled 4.
		foreach(level l in gameData.gd.levelsM1)
		{
			btnLevelN[btnNum].SetActive(true);
			if(btnNum > DATA.gd.lastLvlN[setLoc])
			{
				btnLevelN[btnNum].GetComponentInChildren<Image>().sprite = btnLocked;
				btnLevelN[btnNum].GetComponentInChildren<Text>().text = string.Empty;
				btnLevelN[btnNum].GetComponent<Button>().interactable = false;
			}
			else
			{
				btnLevelN[btnNum].GetComponentInChildren<Image>().sprite = btnOpen;
				btnLevelN[btnNum].GetComponentInChildren<Text>().text = (btnNum + 1 ) + "";
				btnLevelN[btnNum].GetComponent<Button>().interactable = true;
			}
			btnNum++;
		}
	}
	
	
	public void selectLevelN(int n) //menu
	{
		// Only an open stage sets levelToLoad and opens the car menu.
		if((n -1) <= DATA.gd.lastLvlN[DATA.gd.lvlLocation] )
		{
			DATA.gd.currLevel = n;
			// levelsM1 is indexed from 0, while n and currLevel count from 1.
			DATA.gd.levelToLoad = gameData.gd.levelsM1[n-1].sceneName;
			loadCarMenu();
		}
	}
	
	public void selectLevelFree(string ln) //menu
	{
		DATA.gd.levelToLoad = ln;
		loadCarMenu();
	}
	
	public void loadCarMenu()
	{
		carSpawn(0);
		setMenuPanel(9);
	}
	
	public void cleanCarMenu()
	{
		Destroy(cmc);
	}
	
	public void carSpawn(int step)  //menu
	{
		cars =  gameData.gd.carClassA;
		// carSel is a field, so the last pick stays between visits, and clamping stops it at
		// either end of carClassA.
		carSel = Mathf.Clamp(carSel + step, 0, cars.Length -1);
		// The three branches do the same work; any other step moves carSel without replacing the
		// preview.
		if(step == 0){ //new car
			Destroy(cmc);
			cmc = Instantiate(Resources.Load("Cars/" + cars[carSel], typeof(GameObject)), carSpawnPoint.position, carSpawnPoint.rotation) as GameObject;
			// Instantiate adds "(Clone)" to the name, so the prefab name is restored for loadGame
			// to pass on as lvlCar.
			cmc.name = cars[carSel];
			cmc.GetComponent<Rigidbody>().isKinematic = true;
			cmc.GetComponent<carDriver>().enabled = false;
			cmc.AddComponent<rotateMenuCar>();
		}
		else if(step == 1){
			Destroy(cmc);
			cmc = Instantiate(Resources.Load("Cars/" + cars[carSel], typeof(GameObject)), carSpawnPoint.position, carSpawnPoint.rotation) as GameObject;
			cmc.name = cars[carSel];
			cmc.GetComponent<Rigidbody>().isKinematic = true;
			cmc.GetComponent<carDriver>().enabled = false;
			cmc.AddComponent<rotateMenuCar>();
		}
		else if(step == -1){
			Destroy(cmc);
			cmc = Instantiate(Resources.Load("Cars/" + cars[carSel], typeof(GameObject)), carSpawnPoint.position, carSpawnPoint.rotation) as GameObject;
			cmc.name = cars[carSel];
			cmc.GetComponent<Rigidbody>().isKinematic = true;
			cmc.GetComponent<carDriver>().enabled = false;
			cmc.AddComponent<rotateMenuCar>();
		}
	}
	
	
	public void loadGame() // menu(carsel)
	{
		// levelToLoad was already set by selectLevelN or selectLevelFree.
		DATA.gd.lvlCar = cmc.name;
		Destroy(cmc);
		Application.LoadLevel("levelload");
	}
	
	public void prepareOptMenu()
	{
		// Control type 0 shows as Touch and 1 as Tilt; optRRGroup and rrElements are visible only
		// for 0.
		if(DATA.gd.optControlType == 0)
		{
			foreach(GameObject ro in optRRGroup)
			{
				ro.SetActive(true);
			}
		}
		else
		{
			foreach(GameObject ro in optRRGroup)
			{
				ro.SetActive(false);
			}
		}
		
		//menu options
		if(DATA.gd.optMusicOn)
		{
			txtMusic.text = "ON";
		}
		else
		{
			txtMusic.text = "OFF";
		}
		
		if(DATA.gd.optSteerPos == 2)
		{
			txtSteerPos.text = "Left";
		}
		else
		{
			txtSteerPos.text = "Right";
		}
		
		if(DATA.gd.optSteerRate == 1)
		{
			txtSteerRate.text = "Low";
		}
		else if(DATA.gd.optSteerRate == 2)
		{
			txtSteerRate.text = "Normal";
		}
		else
		{
			txtSteerRate.text = "High";
		}
		
		if(DATA.gd.optSteerReturn == 1)
		{
			txtReturnRate.text = "Slow";
		}
		else if(DATA.gd.optSteerReturn == 2)
		{
			txtReturnRate.text = "Normal";
		}
		else
		{
			txtReturnRate.text = "Fast";
		}
		
		if(DATA.gd.optControlType == 0)
		{
			txtControlType.text = "Touch";
			foreach(GameObject e in rrElements)
			{
				e.SetActive(true);
			}
		}
		else
		{
			txtControlType.text = "Tilt";
			foreach(GameObject e in rrElements)
			{
				e.SetActive(false);
			}
		}
	}
	
	public void setMusic()
	{
		if(DATA.gd.optMusicOn)
		{
			DATA.gd.optMusicOn = false;
			audio.Stop();
			// The stored value is 1 when music is turned off and 0 when it is turned on.
			PlayerPrefs.SetInt("optMusicOn", 1);
			txtMusic.text = "OFF";
		}
		else
		{
			DATA.gd.optMusicOn = true;
			audio.Play();
			PlayerPrefs.SetInt("optMusicOn", 0);
			txtMusic.text = "ON";
		}
	}
	
	public void setControlType(int step)
	{
		// Each setter adds the button's step and clamps the result, so repeated presses stop at
		// the range ends. The ranges are 0 to 1 for control type, 1 to 2 for steer position, and 1
		// to 3 for both rates. It then saves the value and refreshes the labels.
		DATA.gd.optControlType = Mathf.Clamp(DATA.gd.optControlType + step, 0, 1);
		PlayerPrefs.SetInt("optControlType", DATA.gd.optControlType);
		
		prepareOptMenu();
	}
	
	public void setSteerPos(int step)
	{
		DATA.gd.optSteerPos = Mathf.Clamp(DATA.gd.optSteerPos + step, 1, 2);
		PlayerPrefs.SetInt("optSteerPos", DATA.gd.optSteerPos);
		
		prepareOptMenu();
	}
	
	public void setSteerRate(int step)
	{
		DATA.gd.optSteerRate = Mathf.Clamp(DATA.gd.optSteerRate + step, 1, 3);
		PlayerPrefs.SetInt("optSteerRate", DATA.gd.optSteerRate);
		
		prepareOptMenu();
	}
	
	public void setReturnRate(int step)
	{
		DATA.gd.optSteerReturn = Mathf.Clamp(DATA.gd.optSteerReturn + step, 1, 3);
		PlayerPrefs.SetInt("optSteerReturn", DATA.gd.optSteerReturn);
		
		prepareOptMenu();
	}
	
	public void clickBanner(string url)
	{
		Application.OpenURL(url);
	}
	
	public void showBanner()
	{
		// All four are hidden first, so exactly one is visible after each call.
		btnB1.SetActive(false);
		btnB2.SetActive(false);
		btnB3.SetActive(false);
		btnB4.SetActive(false);
		
		// Range(0, 100) yields 0 to 99, so the weights are B1 40%, B2 20%, B3 20% and B4 20%.
		int subNum = UnityEngine.Random.Range(0, 100);
		if(subNum < 40)
		{
			btnB1.SetActive(true);
		}
		else if(subNum < 60)
		{
			btnB2.SetActive(true);
		}
		else if(subNum < 80)
		{
			btnB3.SetActive(true);
		}
		else
		{
			btnB4.SetActive(true);
		}
	}
}
