/*
 * Keeps progress and car state in static fields; Gold, Fuel and Durability raise their change
 * event on every set, even to the same value. LoadData and SaveData copy the progress fields to
 * and from PlayerPrefs, while Fuel, Durability, their maximums and the per-car list are not saved.
 * The static fields outlive any replacement of instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's progress and the running car's state, shared by the menu and the game scene.
/// </summary>
public class PlayerData
{
	public static PlayerData instance = new PlayerData();

	public static event System.Action GoldChanged;
	public static event System.Action FuelChanged;
	public static event System.Action DurabilityChanged;

	public static GameRegime GameRegime;
	public static float MaxFuel;
	public static float MaxDurability;
	public static int steeringType = 1;
	public static int tutorialCompleted;
	public static int tutorialCompletedTimber;
	public static int tutorialCompletedTow;
	public static int missionLevel = 1;
	public static int highestLevel = 1;

	private static int gold;
	private static float fuel;
	private static float durability;

	public bool goToUpgradeMenuFlag;
	public CarType currentCar;
	/// <summary>
	/// One entry for each CarType value, so GetCarOfType always finds one.
	/// </summary>
	private readonly List<PlayerCar> cars = System.Enum.GetValues<CarType>().Select(type => new PlayerCar { type = type }).ToList();

	public static int Gold
	{
		get { return gold; }
		set
		{
			gold = value;
			GoldChanged?.Invoke();
		}
	}

	public static float Fuel
	{
		get { return fuel; }
		set
		{
			fuel = value;
			FuelChanged?.Invoke();
		}
	}

	public static float Durability
	{
		get { return durability; }
		set
		{
			durability = value;
			DurabilityChanged?.Invoke();
		}
	}

	public PlayerCar GetCurrentCar()
	{
		return GetCarOfType(currentCar);
	}

	public PlayerCar GetCarOfType(CarType type)
	{
		return cars.First(car => car.type == type);
	}

	public void LoadData()
	{
		// Set through the property, so GoldChanged fires on load. Missing keys give 0, or 1 for
		// both levels and steeringType.
		Gold = PlayerPrefs.GetInt("gold");
		missionLevel = PlayerPrefs.GetInt("missionLevel", 1);
		highestLevel = PlayerPrefs.GetInt("highestLevel", 1);
		steeringType = PlayerPrefs.GetInt("steeringType", 1);
		tutorialCompleted = PlayerPrefs.GetInt("tutorialCompleted");
		tutorialCompletedTimber = PlayerPrefs.GetInt("tutorialCompletedTimber");
		tutorialCompletedTow = PlayerPrefs.GetInt("tutorialCompletedTow");
		// The saved int is cast without a check; when absent it gives 0, which is UAZ.
		currentCar = (CarType)PlayerPrefs.GetInt("currentCar");
	}

	public void SaveData()
	{
		PlayerPrefs.SetInt("gold", Gold);
		PlayerPrefs.SetInt("missionLevel", missionLevel);
		PlayerPrefs.SetInt("highestLevel", highestLevel);
		PlayerPrefs.SetInt("steeringType", steeringType);
		PlayerPrefs.SetInt("tutorialCompleted", tutorialCompleted);
		PlayerPrefs.SetInt("tutorialCompletedTimber", tutorialCompletedTimber);
		PlayerPrefs.SetInt("tutorialCompletedTow", tutorialCompletedTow);
		PlayerPrefs.SetInt("currentCar", (int)currentCar);
		// Only here do the values reach storage.
		PlayerPrefs.Save();
	}

	public void TutorialCompleted()
	{
		// Sets the static flag only; it is kept after the next SaveData.
		tutorialCompleted = 1;
	}

	public void TutorialCompletedTimber()
	{
		tutorialCompletedTimber = 1;
	}

	public void TutorialCompletedTow()
	{
		tutorialCompletedTow = 1;
	}
}
