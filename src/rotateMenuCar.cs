using UnityEngine;

/// <summary>
/// Turns the preview car about its vertical axis on the display stand.
/// </summary>
public class rotateMenuCar : MonoBehaviour {
	
	public float speed = 30f; // degrees per second
	
	void Update () {
		transform.Rotate(0, speed * Time.deltaTime, 0);
	}
}
