using UnityEngine;

/// <summary>
/// Anti-roll bar: pushes down the wheel that is more compressed and up the other, in proportion to
/// the difference in suspension travel.
/// </summary>
public class AR_bar : MonoBehaviour {
	
	public WheelController WheelL;
	public WheelController WheelR;
	
	private Rigidbody RB;
	public float AntiRoll = 5000f;
	// Use this for initialization
	void Start () {
		RB = gameObject.GetComponent<Rigidbody>();
	}
	
	// FixedUpdate is called once per physics step, so the forces do not depend on the frame rate
	void FixedUpdate () {
		
		WheelController.WheelHit hit;
		// An airborne wheel counts as fully extended, with travel 1.
		float travelL = 1.0f;
		float travelR = 1.0f;
		
		bool groundedL = WheelL.GetGroundHit(out hit);
		if(groundedL){
			// Gives the fraction of spring extension, from hit depth minus wheel radius.
			travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.springLength;
		}
		
		bool groundedR = WheelR.GetGroundHit(out hit);
		if(groundedR){
			travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.springLength;
		}
		
		float antiRollForce = (travelL - travelR) * AntiRoll;
		
		if(groundedL){
			RB.AddForceAtPosition(WheelL.transform.up * -antiRollForce,WheelL.transform.position);
		}
		if(groundedR){
			RB.AddForceAtPosition(WheelR.transform.up * antiRollForce,WheelR.transform.position);
		}
	}
}
