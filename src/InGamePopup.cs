/*
 * Show places the object at the position and writes the message, in the given colour, into its
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGamePopup : MonoBehaviour
{
	public void Show(Vector3 position, Color color, string message, int type)
	{
		transform.position = position;
		Text text = GetComponent<Text>();
		text.color = color;
		text.text = message;
	}
}
