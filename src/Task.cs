using UnityEngine;

/// <summary>
/// A mission or a free-ride task: the car it is for, where that car starts (may be empty) and the
/// reward.
/// </summary>
[System.Serializable]
public class Task
{
	public CarType carType;
	public Transform startPosition;
	public int reward;
}
