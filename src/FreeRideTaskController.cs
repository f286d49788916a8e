using System.Linq;
using UnityEngine;

/// <summary>
/// The free ride's tasks, one per car type; the garage's current car picks the task.
/// </summary>
public class FreeRideTaskController : MonoBehaviour
{
	public Task[] tasks;

	public Task CurrentTask { get; private set; }

	public event System.Action TaskCompleted;

	public void Init()
	{
		CurrentTask = tasks.First(task => task.carType == PlayerData.instance.GetCurrentCar().type);
	}

	public void CompleteTask()
	{
		TaskCompleted?.Invoke();
	}
}
