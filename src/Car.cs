using UnityEngine;

/// <summary>
/// The car's own script: the crash, the finish and the reset points, and the car's sound.
/// </summary>
public class Car : MonoBehaviour {
	
	public bool isCrashed;
	
	private Vector3 resetPos;
	private Quaternion resetRot;
	
	void Start () {
		resetPos = transform.position;
		resetRot = transform.rotation;
	}
	
	// The run goes while none of the stage's flags is set.
	bool running() {
		return !MainControl.START && !MainControl.PAUSE && !MainControl.END && !MainControl.FAIL;
	}
	
	void Update () {
		// On its roof: the car's up points downward.
		if(running() && transform.up.y < 0)
		{
			isCrashed = true;
			MainControl.FAIL = true;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "resetPoint")
		{
			resetPos = other.transform.position;
			resetRot = other.transform.rotation;
		}
		else if(other.tag == "finish" && running())
		{
			MainControl.END = true;
			MainControl.mc.Finished();
		}
	}
	
	// Back at the last reset point passed, or the starting place before any, upright and still.
	public void resetCar() {
		transform.position = resetPos;
		transform.rotation = resetRot;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
	
	public void audioPause() {
		audio.Pause();
	}
	
	public void audioUnPause() {
		audio.UnPause();
	}
	
	// The opening panel's Play: starts the sound when nothing was playing yet.
	public void audioUnPause2() {
		if(!audio.isPlaying)
		{
			audio.Play();
		}
	}
}
