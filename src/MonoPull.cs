using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Object pool of its children, told apart by name.
/// </summary>
public class MonoPull : MonoBehaviour
{
	private List<GameObject> pooled;

	public void Init()
	{
		pooled = Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).gameObject).ToList();
		foreach (GameObject pooledObject in pooled)
		{
			pooledObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hands out a hidden object of that name where there is one, else a shown one.
	/// </summary>
	public GameObject Pop(string name)
	{
		GameObject pooledObject = pooled.Where(o => o.name == name).OrderBy(o => o.activeSelf).First();
		pooledObject.SetActive(true);
		return pooledObject;
	}
}
