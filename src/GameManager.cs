/*
 * Runs one play session in the game scene. Awake initialises the pool and task controllers, then
 * activates the player's car for the current regime (Mission or Free). Start loads saved data,
 * seeds fuel and durability from the car's saved record, and subscribes to PlayerData's static
 * change events. Those events update the HUD sliders and run the engine checks, which stop the
 * engine when fuel falls below 2% or durability below 8% and restart it once both recover. Win,
 * loss and scene changes go through Pause and Play, which set the global time scale. UI buttons
 * call the public methods for lights, low gear, diff lock, steering and rescue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	private const int PAYFORREPAIR = 250;
	private const int PAYFORFUEL = 250;

	/// <summary>
	/// Assigned first thing in Awake, so other components can use it from their own Start onward.
	/// </summary>
	public static GameManager instance;

	public BotController botController;
	public MonoPull pull;
	[Tooltip("Mission regime win menu")]
	public WinScreen winMenu;
	[Tooltip("FreeRide regime win menu")]
	public WinScreen taskCompletionMenu;
	public TaskController taskController;
	public FreeRideTaskController freeRideTaskController;
	public Text moneyText;
	public GameObject lose_screen;
	public GameObject lostLogMessage;
	public TextManager textManager;
	public TextManager textManagerCareerRegime;

#region Tutorial
	[Header("Tutorials")]
	public GameObject tutorialCommon;
	public GameObject tutorialHarvester;
	public GameObject tutorialTow;
#endregion Tutorial
#region GUI
	[Header("GUIs")]
	[Tooltip("Shared between all cars GUI")]
	public GameObject commonGUI;
	[Tooltip("Shared between all cars car GUI")]
	public GameObject commonCarGUI;

	[Tooltip("Timber Truck GUI")]
	public GameObject timberTruckCraneGUI;
	public GameObject timberTruckCarGUI;
	
	[Tooltip("Tow truck GUI")]
	public GameObject towGUI;
	public GameObject towCarGUI;
	
	[Tooltip("Logging truck GUI")]
	public GameObject loggingTruckGUI;
	public GameObject loggingTruckCarGUI;

	public Button loggingTruckSwitchButton;

	public GameObject interactionButtonGO;
	public GameObject interactionSubTextGO;
	
	private Button interactionButton;
	private Text interactionButtonText;
	
	public GameObject interactionRepairButtonGO;
	public GameObject interactionRepairSubTextGO;
	private Button interactionRepairButton;
	private Text interactionRepairButtonText;
	
#endregion GUI
	
	public FogOfWar fogOfWar;

	public Slider fuelSlider;
	public Slider breakingSlider;

	[Header("Player Car Settings")]
	public PopupInfo popupInfo;
	public bool inDirt;
	public Image DirtImage;

	public AudioSource MudAudioSource;
	public AudioSource SplashAudioSource;
	public AudioSource treeBreak;

	public Transform playerTransform;
	/// <summary>
	/// Every selectable car in the scene; ChooseCar picks the player's one by CarType, and Linq
	/// First throws if no entry matches.
	/// </summary>
	public CarView[] cars;
	public CarView playerCar;
	/// <summary>
	/// RescueButton sends a broken car to index 0 and a car out of fuel to index 1, so at least two
	/// points are needed.
	/// </summary>
	public Transform[] resPoints;

	public GameObject playerMark;
	public GameObject lightOff, lightNear, lightFar;
	private HeadLights playerHeadLights;
	public GameObject lowOnButton, lowOffButton;
	private bool lowGear;
	public GameObject diffLockOnButton, diffLockOffButton;
	public WinchLogic winch;
	public bool rain;
	
	private bool diffLock;
	
	/// <summary>
	/// Raised by GameOver after the lose screen is shown.
	/// </summary>
	public event System.Action YouLose;

	private RCCCarControllerV2 playerRCC;
	
	// Player Car Info
	private PlayerCar currentPlayerCarInfo;

	private void Awake()
	{
		instance = this;
		pull.Init();
		taskController.Init();
		freeRideTaskController.Init();
		// ChooseCar reads taskController.currentTask, so the task controller has to be initialised
		// before it; botController is initialised only after the player car is in place.
		ChooseCar();
		botController.Init();
	}
 
	private void Start()
	{	
		GMHZ_Show.Instance.ShowNow();
		
		// Only one completion path is wired, matching the regime: mission completion opens
		// winMenu, free-ride task completion opens taskCompletionMenu.
		if ((taskController != null) && PlayerData.GameRegime == GameRegime.Mission)
		{
			taskController.MissionCompleted += this.ShowWinMenu;
		}
		else if ((taskController != null) && (freeRideTaskController != null) && PlayerData.GameRegime == GameRegime.Free)
		{
			freeRideTaskController.TaskCompleted += this.ShowTaskCompletionMenu;
		}

		// Loaded before gold, steering type and car records are read below.
		PlayerData.instance.LoadData();

		moneyText.text = PlayerData.Gold.ToString();
		PlayerData.GoldChanged += GoldGUIChange;

		// Applies the saved steering mode to the chosen car's controller; this call also saves
		// data.
		SetStereringType(PlayerData.steeringType);
		CheckTutorialCompletion(playerCar.type);
		StartCoroutine(MovePlayerMark());
		StartCoroutine(StartGame());

		interactionButton = interactionButtonGO.GetComponent<Button>();
		interactionButtonText = interactionButtonGO.transform.GetChild(0).GetComponent<Text>();
		interactionRepairButton = interactionRepairButtonGO.GetComponent<Button>();
		interactionRepairButtonText = interactionRepairButtonGO.transform.GetChild(0).GetComponent<Text>();

		currentPlayerCarInfo = PlayerData.instance.GetCurrentCar();

		if (PlayerData.GameRegime == GameRegime.Mission)
		{
			currentPlayerCarInfo = PlayerData.instance.GetCarOfType(GameManager.instance.taskController.currentTask.carType);
		}

		PlayerData.Fuel = currentPlayerCarInfo.tankVolume;
		PlayerData.MaxFuel = currentPlayerCarInfo.MAXTANKVOLUME;
		// A zero maximum would make every Fuel / MaxFuel ratio divide by zero, so 100 is used
		// instead.
		if (PlayerData.MaxFuel == 0f)
		{
			PlayerData.MaxFuel = 100f;
		}
		StartCoroutine(ConsumeFuel());
		PlayerData.FuelChanged += FuelGUIChange;
		PlayerData.FuelChanged += this.CheckForEmptyPetrolTank;

		FuelGUIChange();

		CheckForEmptyPetrolTank();

		PlayerData.Durability = currentPlayerCarInfo.durability;
		PlayerData.MaxDurability = currentPlayerCarInfo.MAXDURABILITY;
		if (PlayerData.MaxDurability == 0f)
		{
			PlayerData.MaxDurability = 100f;
		}
		PlayerData.DurabilityChanged += DurabilityGUIChange;
		PlayerData.DurabilityChanged += this.CheckIfCarBroken;

		DurabilityGUIChange();
		
		SetFuelInteractionButton(false, string.Empty, null, true);

		playerRCC = instance.playerTransform.GetComponent<RCCCarControllerV2>();
		
		PlayerData.instance.SaveData();		
		
		fogOfWar.Init();
	}

	/// <summary>
	/// The PlayerData events are static and outlive this scene, so handlers are removed here to
	/// avoid calls into a destroyed manager after a reload.
	/// </summary>
	private void OnDisable()
	{
		PlayerData.GoldChanged -= GoldGUIChange;
		PlayerData.FuelChanged -= FuelGUIChange;
		PlayerData.FuelChanged -= this.CheckForEmptyPetrolTank;
		PlayerData.DurabilityChanged -= DurabilityGUIChange;
		PlayerData.DurabilityChanged -= this.CheckIfCarBroken;
	}

	private void GoldGUIChange()
	{
		if (moneyText != null)
		{
			moneyText.text = PlayerData.Gold.ToString();
		}
	}

	/// <summary>
	/// Runs on every fuel change. Below 2% of the tank a running engine is stopped and the rescue
	/// popup shown, e.g. MaxFuel 100 and Fuel 1.9 gives 0.019. Otherwise a stopped engine is
	/// started again, but only if durability is also at or above 8%, so refuelling cannot restart a
	/// broken car.
	/// </summary>
	private void CheckForEmptyPetrolTank()
	{
		if (playerRCC == null)
		{
			return;
		}

		if ((PlayerData.Fuel / PlayerData.MaxFuel) < 0.02f)
		{
			bool hasEnoughGold = false;
			
			if (PlayerData.Gold >= PAYFORFUEL)
			{
				hasEnoughGold = true;
			}

			if (playerRCC.engineRunning) 
			{
				playerRCC.KillOrStartEngine();
				popupInfo.Show("YOU OUT OF FUEL\n CALL RESCUE");
			}
		}
		else if ((PlayerData.Durability / PlayerData.MaxDurability) >= 0.08f &&
			(PlayerData.Fuel / PlayerData.MaxFuel) >= 0.02f && !playerRCC.engineRunning)
		{
			playerRCC.KillOrStartEngine();
		}
	}
	
	/// <summary>
	/// Durability counterpart of CheckForEmptyPetrolTank: below 8%, e.g. Durability 7.5 of 100, a
	/// running engine is stopped; a repaired car restarts only if fuel is also at or above 2%.
	/// </summary>
	private void CheckIfCarBroken()
	{
		if (playerRCC == null)
		{
			return;
		}

		if ((PlayerData.Durability / PlayerData.MaxDurability) < 0.08f)
		{
			bool hasEnoughGold = false;
			
			if (PlayerData.Gold >= PAYFORREPAIR)
			{
				hasEnoughGold = true;
			}

			if (playerRCC.engineRunning) 
			{
				playerRCC.KillOrStartEngine();
				popupInfo.Show("YOU BROKE\n CALL RESCUE");
			}
		}
		else if ((PlayerData.Durability / PlayerData.MaxDurability) >= 0.08f && 
			(PlayerData.Fuel / PlayerData.MaxFuel) >= 0.02f && !playerRCC.engineRunning)
		{
			playerRCC.KillOrStartEngine();
		}
	}

	private void FuelGUIChange()
	{
		fuelSlider.value = PlayerData.Fuel / PlayerData.MaxFuel;
	}

	private void DurabilityGUIChange()
	{
		breakingSlider.value = PlayerData.Durability / PlayerData.MaxDurability;
	}
	
	/// <summary>
	/// Burns 0.2 fuel per second while the engine runs and the car moves faster than 0.1, so a
	/// 100-unit tank lasts 500 seconds of driving. WaitForSeconds uses scaled time, so no fuel is
	/// used while paused.
	/// </summary>
	private IEnumerator ConsumeFuel()
	{
		WaitForSeconds wfs = new WaitForSeconds(1f);

		while (true)
		{
			if (playerRCC != null)
			{
				if (playerRCC.engineRunning && playerRCC.speed > 0.1f)
				{
					PlayerData.Fuel -= 0.2f;
				}
			}

			yield return wfs;
		}
	}

	/// <summary>
	/// Reconfigures the shared fuel button. Earlier listeners are cleared so each call fully
	/// replaces the handler. When shown, a second listener added after the action hides the button
	/// and saves data once the action has run.
	/// </summary>
	public void SetFuelInteractionButton(bool setActive, string text, UnityEngine.Events.UnityAction action, bool interactable = true, bool setActiveSubtext = false)
	{
		interactionSubTextGO.SetActive(setActiveSubtext);
		interactionButtonGO.SetActive(setActive);
		interactionButton.interactable = interactable;
		interactionButtonText.text = text;
		interactionButton.onClick.RemoveAllListeners();
		interactionButton.onClick.AddListener(action);
		if (setActive)
		{
			interactionButton.onClick.AddListener(delegate()
			{
				interactionButtonGO.SetActive(false);
				PlayerData.instance.SaveData();
			});
		}
	}

	/// <summary>
	/// Same contract as SetFuelInteractionButton, applied to the repair button.
	/// </summary>
	public void SetRepairInteractionButton(bool setActive, string text, UnityEngine.Events.UnityAction action, bool interactable = true, bool setActiveSubtext = false)
	{
		interactionRepairSubTextGO.SetActive(setActiveSubtext);
		interactionRepairButtonGO.SetActive(setActive);
		interactionRepairButton.interactable = interactable;
		interactionRepairButtonText.text = text;
		interactionRepairButton.onClick.RemoveAllListeners();
		interactionRepairButton.onClick.AddListener(action);
		if (setActive)
		{
			interactionRepairButton.onClick.AddListener(delegate ()
			{
				interactionRepairButtonGO.SetActive(false);
				PlayerData.instance.SaveData();
			});
		}
	}

	/// <summary>
	/// Unpauses the game one second after Start.
	/// </summary>
	private IEnumerator StartGame()
	{
		yield return new WaitForSeconds(1f);
		this.Play();
	}
	
	/// <summary>
	/// Keeps the map marker 50 units above the player and matching its rotation, refreshed once per
	/// second rather than every frame.
	/// </summary>
	private IEnumerator MovePlayerMark()
	{
		WaitForSeconds wfs = new WaitForSeconds(1f);

		while (true)
		{
			playerMark.transform.position = playerTransform.position + Vector3.up * 50f;
			playerMark.transform.rotation = playerTransform.rotation;
			yield return wfs;
		}
	}

	public void TurnOffCarsGUI()
	{
		timberTruckCraneGUI.SetActive(false);
		timberTruckCarGUI.SetActive(false);
		towGUI.SetActive(false);
		towCarGUI.SetActive(false);
		loggingTruckCarGUI.SetActive(false);
		loggingTruckGUI.SetActive(false);
	}

	/// <summary>
	/// In Mission regime every car is hidden and only the task's car is shown. In Free regime all
	/// cars stay visible as scenery, with controllers and particles off, except the player's car,
	/// which is re-enabled below.
	/// </summary>
	private void ChooseCar()
	{
		this.TurnOffCarsGUI();

		if (PlayerData.GameRegime == GameRegime.Mission)
		{
			foreach (CarView car in cars)
			{
				car.view.SetActive(false);
			}
			
			playerCar = cars.First(car => car.type == this.taskController.currentTask.carType);
		}
		else if (PlayerData.GameRegime == GameRegime.Free)
		{
			playerCar = cars.First(car => car.type == PlayerData.instance.GetCurrentCar().type);
			foreach (CarView car in cars)
			{
				car.view.SetActive(true);
				car.view.GetComponent<RCCCarControllerV2>().enabled = false;
				foreach (ParticleSystem particles in car.view.GetComponentsInChildren<ParticleSystem>())
				{
					particles.gameObject.SetActive(false);
				}
			}
			
		}
		
		playerCar.view.SetActive(true);
		playerCar.view.GetComponent<RCCCarControllerV2>().enabled = true;
		foreach (ParticleSystem particles in playerCar.view.GetComponentsInChildren<ParticleSystem>())
		{
			particles.gameObject.SetActive(true);
		}
		
		// Every child of DirtParticles except the last one is switched on; inDirt starts false.
		Transform dirtParticles = playerCar.transform.FindChild("DirtParticles");
		for (int i = 0; i < (dirtParticles.childCount - 1); i++)
		{
			dirtParticles.GetChild(i).gameObject.SetActive(true);
		}
		instance.inDirt = false;
		playerTransform = playerCar.transform;
		// Points the scene's chase camera at the chosen car.
		FindObjectOfType<RCCCarCamera>().playerCar = playerTransform;
		playerHeadLights = playerCar.GetComponentInChildren<HeadLights>();
		if (playerHeadLights == null)
		{
			Debug.LogWarning("There's no headlights on player's car");
		}

		commonGUI.SetActive(true);
		commonCarGUI.SetActive(true);

		this.SetActiveIndividualGUI();

		// Mission tasks can supply a start pose; free ride keeps the car where it stands in the
		// scene.
		if (this.taskController.currentTask.startPosition != null && PlayerData.GameRegime == GameRegime.Mission)
		{
			instance.playerTransform.position = this.taskController.currentTask.startPosition.position;
			instance.playerTransform.rotation = this.taskController.currentTask.startPosition.rotation;
		}
	}
	
	/// <summary>
	/// Car types not listed here, such as UAZ or KRAZ, get only the common GUI.
	/// </summary>
	public void SetActiveIndividualGUI()
	{
		switch (this.playerCar.type)
		{
			case CarType.TimberHarvester:
				this.timberTruckCarGUI.SetActive(true);
			break;
			case CarType.LoggingTruck:
				this.loggingTruckCarGUI.SetActive(true);
			break;
			case CarType.TowTruck:
				this.towCarGUI.SetActive(true);
			break;
		}	
	}

	/// <summary>
	/// Shows at most one tutorial, chosen by car type, and only while that tutorial's PlayerData
	/// flag is still 0.
	/// </summary>
	private void CheckTutorialCompletion(CarType car)
	{
		if (PlayerData.tutorialCompleted == 0 && (car == CarType.UAZ || car == CarType.KRAZ))
		{
			tutorialCommon.SetActive(true);
		}
		else if (PlayerData.tutorialCompletedTimber == 0 && car == CarType.TimberHarvester)
		{
			tutorialHarvester.SetActive(true);
		}
		else if (PlayerData.tutorialCompletedTow == 0 && car == CarType.TowTruck)
		{
		   tutorialTow.SetActive(true);
		}	
	}

	public void TutorialCompleted()
	{
		PlayerData.instance.TutorialCompleted();
		PlayerData.instance.SaveData();
	}
	
	public void TutorialCompletedTimber()
	{
		PlayerData.instance.TutorialCompletedTimber();
		PlayerData.instance.SaveData();
	}

	public void TutorialCompletedTow()
	{
		PlayerData.instance.TutorialCompletedTow();
		PlayerData.instance.SaveData();
	}

	private void ShowWinMenu()
	{
		this.TurnOffCarsGUI();

		AudioManager.instance.PlaySound("win");
		
		// Started before Pause; the coroutine counts unscaled time, so it still runs while the
		// game is frozen.
		StartCoroutine(this.InvokeAdOnLevelEnded());

		Pause();

		// Unlocks the next level only when the player finishes their highest unlocked level and it
		// is below 30. For example, missionLevel 5 with highestLevel 5 raises highestLevel to 6,
		// while replaying level 3 changes nothing.
		if (PlayerData.missionLevel == PlayerData.highestLevel && PlayerData.missionLevel < 30)
		{
			PlayerData.highestLevel++;
		}
		
		taskController.AddGold(this.taskController.currentTask.reward);

		PlayerData.instance.SaveData();

		taskController.gameGUI.SetActive(false);

		winMenu.Show(this.taskController.currentTask.reward);
		towGUI.SetActive(false);
		towCarGUI.SetActive(false);
		instance.commonGUI.SetActive(false);

		PlayerData.instance.SaveData();
	}

	private void ShowTaskCompletionMenu()
	{
		AudioManager.instance.PlaySound("win");
		
		StartCoroutine(this.InvokeAdOnLevelEnded());

		Pause();

		// Free-ride rewards go through the mission task controller's AddGold as well.
		taskController.AddGold(this.freeRideTaskController.CurrentTask.reward);

		PlayerData.instance.SaveData();

		taskCompletionMenu.Show(this.freeRideTaskController.CurrentTask.reward);
	}

	/// <summary>
	/// Called when the player enters a GameOver trigger: freezes time, swaps the HUD for the lose
	/// screen, notifies YouLose subscribers and plays the fail sound.
	/// </summary>
	public void GameOver()
	{
		Pause();

		taskController.gameGUI.SetActive(false);
		towGUI.SetActive(false);
		instance.commonGUI.SetActive(false);

		lose_screen.SetActive(true);
		TurnOffCarsGUI();

		if (YouLose != null)
		{
			YouLose();
		}
		AudioManager.instance.PlaySound("fail");
		StartCoroutine(InvokeAdOnLevelEnded());
	}
	
	/// <summary>
	/// Waits two real seconds using unscaled delta time, so it advances even with timeScale at 0.
	/// </summary>
	private IEnumerator InvokeAdOnLevelEnded()
	{
		float timeElapsed = 0f;

		while (timeElapsed < 2f)
		{
			timeElapsed += Time.unscaledDeltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Time.timeScale is global and stays set across scene loads, which is why each scene-loading
	/// method below calls Play first.
	/// </summary>
	public void Pause()
	{
		Time.timeScale = 0f;
	}

	public void Play()
	{
		Time.timeScale = 1f;
	}

	public void Restart()
	{
		this.Play();
		SceneManager.LoadScene("game");
	}

	public void Menu()
	{
		this.Play();
		SceneManager.LoadScene("menu");
	}

	public void NextLevel()
	{
		this.Play();
		
		// Moves on one level from the current one, whether or not it is the highest unlocked
		// level.
		PlayerData.missionLevel++;
		PlayerData.instance.SaveData();
		
		SceneManager.LoadScene("game");
	}

	[ContextMenu("LoadHigest")]
	public void LoadLast()
	{
		this.Play();
		PlayerData.missionLevel = PlayerData.highestLevel;
		PlayerData.instance.SaveData();
		SceneManager.LoadScene("game");
	}

	/// <summary>
	/// Modes: 1 uses the on-screen wheel, 2 the accelerometer, 3 neither. Any other value leaves
	/// the controller as it is but is still stored.
	/// </summary>
	public void SetStereringType(int i)
	{
		PlayerData.steeringType = i;
		RCCCarControllerV2 rcc = instance.playerTransform.GetComponent<RCCCarControllerV2>();
		if (PlayerData.steeringType == 1)
		{
			rcc.steeringWheelControl = true;
			rcc.useAccelerometerForSteer = false;
		}
		if (PlayerData.steeringType == 2)
		{
			rcc.steeringWheelControl = false;
			rcc.useAccelerometerForSteer = true;
		}
		if (PlayerData.steeringType == 3)
		{
			rcc.useAccelerometerForSteer = false;
			rcc.steeringWheelControl = false;
		}
		// A failed save only logs, so changing steering cannot throw into the UI.
		try
		{
			PlayerData.instance.SaveData();
		}
		catch (System.Exception)
		{
			Debug.Log("SaveException");
		}
	}

	/// <summary>
	/// Takes a pooled popup object, places it at the player and shifts it 0.2 up along the player's
	/// own local axis.
	/// </summary>
	public void Popup(string message)
	{
		InGamePopup pop = pull.Pop("Popup").GetComponent<InGamePopup>();
		pop.Show(playerTransform.position, Color.white, message, 0);
		pop.transform.Translate(0, 0.2f, 0, playerTransform);
	}

	/// <summary>
	/// Teleports to the nearest reset point unless the car is stranded. Fuel under 6% sends it to
	/// resPoints[1], which takes priority over durability under 8%, which sends it to resPoints[0].
	/// </summary>
	public void RescueButton()
	{
		Transform closest = GetClosestResetPoint();
		if (PlayerData.Fuel / PlayerData.MaxFuel < 0.06f)
		{
			closest = instance.resPoints[1];
		}
		else if (PlayerData.Durability / PlayerData.MaxDurability < 0.08f)
		{
			closest = instance.resPoints[0];
		}
		playerTransform.position = closest.position;
		playerTransform.rotation = closest.rotation;
	}
	
	/// <summary>
	/// Linear scan by straight-line distance; returns null if resPoints is empty.
	/// </summary>
	private Transform GetClosestResetPoint()
	{
		Transform result = null;
		float distance = Mathf.Infinity;
		Vector3 position = playerTransform.position;
		foreach (Transform point in instance.resPoints)
		{
			float curDistance = Vector3.Distance(point.position, position);
			if (curDistance < distance)
			{
				result = point;
				distance = curDistance;
			}
		}
		return result;
	}

	/// <summary>
	/// HeadLights.ChangeLight returns the new state, and that state picks which icon is shown.
	/// </summary>
	public void ChangeLight()
	{
		ShowSprite(playerHeadLights.ChangeLight());
	}

	/// <summary>
	/// All three icons are hidden first, so exactly one is visible for a known state.
	/// </summary>
	private void ShowSprite(LightStates ls)
	{
		lightOff.SetActive(false);
		lightNear.SetActive(false);
		lightFar.SetActive(false);
		switch (ls)
		{
		case LightStates.OFF:
			lightOff.SetActive(true);
			break;
		case LightStates.NEAR:
			lightNear.SetActive(true);
			break;
		case LightStates.FAR:
			lightFar.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Toggles low gear. Engaging it doubles torque and halves top speed, e.g. torque 400 and max
	/// speed 100 become 800 and 50. It also switches to manual gearing and drops to gear 0 unless
	/// reversing. Disengaging applies the inverse and restores automatic gearing.
	/// </summary>
	public void LowGear()
	{
		if (instance.lowGear)
		{
			lowOnButton.SetActive(false);
			lowOffButton.SetActive(true);
		}
		else
		{
			lowOnButton.SetActive(true);
			lowOffButton.SetActive(false);
		}
		RCCCarControllerV2 rcc = playerTransform.GetComponent<RCCCarControllerV2>();
		if (lowGear)
		{
			rcc.automaticGear = true;
			rcc.engineTorque = rcc.engineTorque / 2f;
			rcc.maxspeed = rcc.maxspeed * 2f;
			lowGear = false;
		}
		else
		{
			if (!rcc.reverseGear)
			{
				rcc.currentGear = 0;
			}
			rcc.automaticGear = false;
			rcc.engineTorque = rcc.engineTorque * 2f;
			rcc.maxspeed = rcc.maxspeed / 2f;
			lowGear = true;
		}
	}

	/// <summary>
	/// Toggles the differential lock; the button icons swap first from the old state. Locking also
	/// turns automatic gearing off, and unlocking turns it back on.
	/// </summary>
	public void DiffLock()
	{
		if (instance.diffLock)
		{
			diffLockOnButton.SetActive(false);
			diffLockOffButton.SetActive(true);
		}
		else
		{
			diffLockOnButton.SetActive(true);
			diffLockOffButton.SetActive(false);
		}
		RCCCarControllerV2 rcc = playerTransform.GetComponent<RCCCarControllerV2>();
		if (diffLock)
		{
			rcc.automaticGear = true;
			rcc.diffLock = false;
			diffLock = false;
		}
		else
		{
			rcc.automaticGear = false;
			rcc.diffLock = true;
			diffLock = true;
		}
	}

	/// <summary>
	/// Sets the flag, then loads the menu scene.
	/// </summary>
	public void UpgradeFlag()
	{
		PlayerData.instance.goToUpgradeMenuFlag = true;
		SceneManager.LoadScene("menu");
	}
}
