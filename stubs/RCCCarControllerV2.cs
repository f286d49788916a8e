// Stand-in for the third-party car controller and its camera: the fields that the game sets and
// reads, and the engine switch; no physics. The host sets speed while it drives the car.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public bool engineRunning = true;
	public float speed;
	public bool steeringWheelControl = true;
	public bool useAccelerometerForSteer;
	public bool automaticGear = true;
	public float engineTorque = 1500f;
	public float maxspeed = 180f;
	public bool reverseGear;
	public int currentGear;
	public bool diffLock;

	public void KillOrStartEngine() => engineRunning = !engineRunning;
}

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;
}
