using UnityEngine;

public class FPSDisplay : MonoBehaviour {
	
	float deltaTime = 0.0f;
	float msec;
	float fps;
	string text;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// An exponential moving average with 10% weight on the new frame, to smooth the readout.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		msec = deltaTime * 1000.0f;
		fps = 1.0f / deltaTime;
		
		text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	}
	
	void OnGUI ()
	{
		Rect rect = new Rect(10, 10, 100, 20);
		GUI.Label(rect, text);
	}
}
