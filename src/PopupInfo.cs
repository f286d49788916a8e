/*
 * Show activates the object and writes the message into its Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupInfo : MonoBehaviour
{
	public void Show(string message)
	{
		gameObject.SetActive(true);
		GetComponent<Text>().text = message;
	}
}
