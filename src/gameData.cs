using System.Collections.Generic;

/// <summary>
/// The game's tables: the car prefabs under Resources "Cars/" and the stages of each location.
/// </summary>
public class gameData {
	
	public static gameData gd = new gameData();
	
	public string[] carClassA = { "RW1_1-5", "RW1_2-5", "RW1_3-5" };
	public List<level> levelsM1 = new List<level>();
	
	// The scenes of the stages, five for each location.
	string[][] locationStages = {
		new string[] { "level1", "level2", "level3", "level4", "level5" },
		new string[] { "level6", "level7", "level8", "level9", "level10" },
		new string[] { "level11", "level12", "level13", "level14", "level15" },
	};
	
	public void genLevelData() {
		levelsM1 = new List<level>();
		foreach(string s in locationStages[DATA.gd.lvlLocation])
		{
			levelsM1.Add(new level { sceneName = s });
		}
	}
}
