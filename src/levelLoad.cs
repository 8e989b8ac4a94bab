using UnityEngine;

/// <summary>
/// The "levelload" scene's script: loads the scene that DATA.gd.levelToLoad asks for.
/// </summary>
public class levelLoad : MonoBehaviour {
	
	void Start () {
		Application.LoadLevel(DATA.gd.levelToLoad);
	}
}
