/*
 * Init activates each object in bots.
 */
using UnityEngine;

public class BotController : MonoBehaviour
{
	public GameObject[] bots;

	public void Init()
	{
		foreach (GameObject bot in bots)
		{
			bot.SetActive(true);
		}
	}
}
