/*
 * Calls GameManager.GameOver when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
			GameManager.instance.GameOver();
	}
}
