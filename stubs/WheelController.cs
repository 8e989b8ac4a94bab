// Stand-in for the Wheel Controller 3D asset's WheelController: the ground contact only, cast from
// the wheel along its -up for radius + springLength against the ground plane y = 0.
using UnityEngine;

public class WheelController : MonoBehaviour {
	public float radius;
	public float springLength;

	public struct WheelHit { public Vector3 point; }

	public bool GetGroundHit(out WheelHit hit) {
		Vector3 from = transform.position, down = transform.up * -1;
		float distance = down.y < 0 ? from.y / -down.y : -1;
		hit = new WheelHit { point = from + down * distance };
		return distance >= 0 && distance <= radius + springLength;
	}
}
