using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the sounds of its children's AudioSources by their objects' names.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	private void Awake()
	{
		instance = this;
	}

	public void PlaySound(string name)
	{
		gameObject.GetComponentsInChildren<AudioSource>().First(source => source.name == name).Play();
	}
}
