/*
 * Each ChangeLight call steps OFF, NEAR, FAR, then OFF again, showing only the matching light
 * object and returning the new state.
 */
using UnityEngine;

public class HeadLights : MonoBehaviour
{
	public GameObject nearLights;
	public GameObject farLights;
	private LightStates state;

	public LightStates ChangeLight()
	{
		state = (LightStates)(((int)state + 1) % 3);
		nearLights.SetActive(state == LightStates.NEAR);
		farLights.SetActive(state == LightStates.FAR);
		return state;
	}
}
