/*
 * Show activates the screen and writes the reward into its Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{
	public void Show(int reward)
	{
		gameObject.SetActive(true);
		GetComponent<Text>().text = reward.ToString();
	}
}
