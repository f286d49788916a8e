/*
 * Tree marker shown only to timber harvester drivers; its mesh hides once a collider named with
 * "hand" touches it.
 */
using UnityEngine;

public class HighlightTree : MonoBehaviour
{
	private MeshRenderer mesh;
	private void OnEnable()
	{
		mesh = gameObject.GetComponent<MeshRenderer>();
	}

	private void Start()
	{
		if (GameManager.instance.playerCar.type != CarType.TimberHarvester)
		{
			gameObject.SetActive(false);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.name.Contains("hand"))
		{
			mesh.enabled = false;
		}
	}
}
