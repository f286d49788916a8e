using UnityEngine;

/// <summary>
/// The scene's missions, one per level from 1.
/// </summary>
public class TaskController : MonoBehaviour
{
	public Task[] tasks;
	public Task currentTask;
	public GameObject gameGUI;

	public event System.Action MissionCompleted;

	public void Init()
	{
		currentTask = tasks[PlayerData.missionLevel - 1];
	}

	public void AddGold(int gold)
	{
		PlayerData.Gold += gold;
	}

	public void CompleteMission()
	{
		MissionCompleted?.Invoke();
	}
}
