/*
 * Runs the game from the console: it builds the scene from the arguments, then reads one command
 * per line from standard input, runs it and prints the whole state afterwards. A failing command
 * prints its error and the loop goes on. After each command, a requested scene is handled: "menu"
 * ends the program, and "game" rebuilds the scene, which needs the YouLose handler attached again
 * to the new GameManager.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: loads the scene and runs the commands of standard input, printing the state.
/// </summary>
public static class Program
{
	private static GameManager manager;

	public static void Main(string[] args)
	{
		// For example, "free TowTruck" starts the free ride in the tow truck, while "mission 3"
		// (or any other first word) starts the missions at level 3. Without a second word, the
		// saved choice stays.
		manager = GameScene.Load(args.Length > 0 && args[0] == "free" ? GameRegime.Free : GameRegime.Mission, args.Length > 1 ? args[1] : null);
		manager.YouLose += () => Console.WriteLine("YouLose raised");
		PrintState();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A blank line leaves no words, so words[0] throws and is reported like any other
			// error.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				// Methods invoked by reflection wrap their exception in TargetInvocationException,
				// whose inner message is the useful one.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			// Checked after every command, failed or not, since a command such as Restart or Menu
			// may ask for a scene.
			if (SceneManager.requestedScene == "menu")
			{
				Console.WriteLine("The menu scene was asked for; it is not part of this code.");
				return;
			}
			if (SceneManager.requestedScene == "game")
			{
				Console.WriteLine("The game scene was asked for: it is loaded again.");
				// Cleared so the next command does not load the scene again.
				SceneManager.requestedScene = null;
				manager = GameScene.Load();
				manager.YouLose += () => Console.WriteLine("YouLose raised");
			}
			PrintState();
		}
	}

	private static void Run(string[] words)
	{
		switch (words[0])
		{
			case "drive":
				GameScene.Drive(float.Parse(words[1]));
				break;
			case "fuel":
				// Goes through the property so FuelChanged is raised.
				PlayerData.Fuel = float.Parse(words[1]);
				break;
			case "durability":
				PlayerData.Durability = float.Parse(words[1]);
				break;
			case "complete":
				if (PlayerData.GameRegime == GameRegime.Mission)
				{
					manager.taskController.CompleteMission();
				}
				else
				{
					manager.freeRideTaskController.CompleteTask();
				}
				break;
			case "enter":
				// Find sees only active objects. For example, "enter GameOverZone Bot1" sends the
				// zone Bot1's collider.
				GameObject trigger = GameObject.Find(words[1]);
				Collider collider = GameObject.Find(words[2])?.GetComponent<Collider>();
				if (trigger == null || collider == null)
				{
					Console.WriteLine("no shown trigger " + words[1] + " or collider " + words[2]);
					break;
				}
				trigger.SendMessage("OnTriggerEnter", collider);
				break;
			case "click":
				Button button = GameObject.Find(words[1]).GetComponent<Button>();
				// A button that is not interactable ignores the click; a name that is not found
				// throws.
				if (button.interactable)
				{
					button.onClick.Invoke();
				}
				break;
			default:
				// Only public methods are found, and an overloaded name throws
				// AmbiguousMatchException.
				MethodInfo method = typeof(GameManager).GetMethod(words[0]) ?? throw new ArgumentException("no command " + words[0]);
				int next = 1;
				// Each UnityAction parameter gets a printing action and uses no word, while the
				// others take the next words in order, converted by Convert.ChangeType. For
				// example, "SetRepairInteractionButton true Repair" fills the bool and the string.
				// When words run out, the parameter's default value is used.
				object[] arguments = method.GetParameters().Select(parameter => parameter.ParameterType == typeof(UnityAction)
					? (UnityAction)(() => Console.WriteLine("the station's action ran"))
					: next < words.Length ? Convert.ChangeType(words[next++], parameter.ParameterType) : parameter.DefaultValue).ToArray();
				method.Invoke(manager, arguments);
				break;
		}
	}

	private static void PrintState()
	{
		RCCCarControllerV2 car = manager.playerTransform.GetComponent<RCCCarControllerV2>();
		Console.WriteLine($"{PlayerData.GameRegime}, level {PlayerData.missionLevel} of {PlayerData.highestLevel}, car {manager.playerCar.type}, gold {PlayerData.Gold}, time scale {Time.timeScale}");
		Console.WriteLine($"fuel {PlayerData.Fuel}/{PlayerData.MaxFuel}, durability {PlayerData.Durability}/{PlayerData.MaxDurability}, engine {(car.engineRunning ? "on" : "off")}, torque {car.engineTorque}, max speed {car.maxspeed}, gear {car.currentGear}, automatic {car.automaticGear}, diff lock {car.diffLock}, steering wheel {car.steeringWheelControl}, accelerometer {car.useAccelerometerForSteer}");
		Console.WriteLine($"car at {manager.playerTransform.position}, mark at {manager.playerMark.transform.position}, camera on {GameScene.root.GetComponentsInChildren<RCCCarCamera>()[0].playerCar.name}");
		Console.WriteLine("cars: " + string.Join(", ", manager.cars.Where(c => c.view.activeSelf).Select(c => $"{c.type} (controller {(c.GetComponent<RCCCarControllerV2>().enabled ? "on" : "off")}, particles {string.Join(" ", c.view.GetComponentsInChildren<ParticleSystem>().Select(p => p.name))})")));
		// Skip(1) drops the canvas's own Transform, which GetComponentsInChildren lists first;
		// inactive objects and everything under them are left out.
		Console.WriteLine("GUI: " + string.Join(", ", GameScene.canvas.gameObject.GetComponentsInChildren<Transform>().Skip(1).Select(Describe)));
		Console.WriteLine("fog left: " + manager.fogOfWar.pieces.Count(piece => piece.activeSelf) + ", trees: " + string.Join(" ", GameScene.root.GetComponentsInChildren<HighlightTree>().Select(tree => tree.name + (tree.GetComponent<MeshRenderer>().enabled ? "" : " (mesh off)"))));
		// Lists the sources whose isPlaying is set, meaning the sounds played since the scene was
		// built.
		Console.WriteLine("sounds played: " + string.Join(" ", GameScene.root.GetComponentsInChildren<AudioSource>().Where(source => source.isPlaying).Select(source => source.name)));
	}

	private static string Describe(Transform shown)
	{
		Text text = shown.GetComponent<Text>();
		Slider slider = shown.GetComponent<Slider>();
		Button button = shown.GetComponent<Button>();
		// For example: "fuelSlider 0.98", a button marked not interactable, or a popup with its
		// position.
		return shown.name + (text != null ? $" \"{text.text}\"" : "") + (slider != null ? " " + slider.value : "")
			+ (button != null && !button.interactable ? " (not interactable)" : "") + (shown.GetComponent<InGamePopup>() != null ? " at " + shown.position : "");
	}
}
