/*
 * Init starts a loop that, once a second, deactivates each fog piece closer than radius to the
 * player's car; cleared pieces stay hidden.
 */
using System.Collections;
using UnityEngine;

public class FogOfWar : MonoBehaviour
{
	public GameObject[] pieces;
	public float radius = 50f;

	public void Init()
	{
		StartCoroutine(Clear());
	}

	private IEnumerator Clear()
	{
		WaitForSeconds wfs = new WaitForSeconds(1f);

		while (true)
		{
			foreach (GameObject piece in pieces)
			{
				if (Vector3.Distance(piece.transform.position, GameManager.instance.playerTransform.position) < radius)
				{
					piece.SetActive(false);
				}
			}
			yield return wfs;
		}
	}
}
