using UnityEngine;

/// <summary>
/// The state that outlives a scene: the options and the progress of each location, loaded from
/// PlayerPrefs under the keys that MainMenu and MainControl save them with, and what the menu hands
/// on to the stages.
/// </summary>
public class DATA {
	
	public static DATA gd = new DATA();
	
	// Stored inverted: 0 or unset is on.
	public bool optMusicOn = PlayerPrefs.GetInt("optMusicOn") == 0;
	public int optControlType = PlayerPrefs.GetInt("optControlType");
	public int optSteerPos = PlayerPrefs.GetInt("optSteerPos", 1);
	public int optSteerRate = PlayerPrefs.GetInt("optSteerRate", 2);
	public int optSteerReturn = PlayerPrefs.GetInt("optSteerReturn", 2);
	
	public string levelToLoad;
	public string lvlCar;
	public int lvlLocation;
	public int currLevel;
	public int[] lastLvlN = new int[3];
	
	// Floats, so that the ratio of ads shown to menu openings is not cut to a whole number.
	public float menuAS;
	public float menuLC;
	
	public DATA() {
		for(int i = 0; i < lastLvlN.Length; i++)
		{
			lastLvlN[i] = PlayerPrefs.GetInt("lastLvlN" + i);
		}
	}
}
