/*
 * xUnit tests that build the scene through GameScene.Load and check the game's behaviour from
 * GameManager's fields, PlayerData and PlayerPrefs. The constructor resets saved values,
 * PlayerData.instance and timeScale before each test. PlayerData's static fields and any
 * Console.SetOut carry over, so each test loads (which reloads the saved fields) or sets what it
 * relies on. Positions follow GameScene's layout, for example the level 1 UAZ starting at (10, 0,
 * 100).
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	public GameTests()
	{
		// Clears the stored keys so LoadData reads defaults: gold 0, level 1 and UAZ.
		PlayerPrefs.DeleteAll();
		// A fresh instance resets the per-car maximums and currentCar; static fields are left as
		// they were.
		PlayerData.instance = new PlayerData();
		Time.timeScale = 1f;
	}

	private static GameManager Mission(string level)
	{
		return GameScene.Load(GameRegime.Mission, level);
	}

	private static RCCCarControllerV2 Car(GameManager manager)
	{
		return manager.playerTransform.GetComponent<RCCCarControllerV2>();
	}

	[Fact]
	public void MissionStartsWithTheTaskCarAtItsStart()
	{
		// Level 3 takes tasks[2]: car (3 - 1) % 5 = 2, which is TimberHarvester, with a start at
		// (30, 0, 100) since 3 is odd.
		GameManager manager = Mission("3");
		Assert.Equal(CarType.TimberHarvester, manager.playerCar.type);
		Assert.Single(manager.cars, car => car.view.activeSelf);
		Assert.True(manager.commonGUI.activeSelf && manager.timberTruckCarGUI.activeSelf && !manager.towCarGUI.activeSelf && manager.tutorialHarvester.activeSelf);
		Assert.Equal(manager.taskController.currentTask.startPosition.position, manager.playerTransform.position);
		Assert.Equal(manager.playerTransform, Object.FindObjectOfType<RCCCarCamera>().playerCar);
		Assert.Equal(3, Object.FindObjectsOfType<HighlightTree>().Length);
	}

	[Fact]
	public void MissionWithoutStartOrHeadlightsKeepsThePlacedCarAndWarns()
	{
		// Captures the console to read the warning; the redirection stays for later tests.
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		GameManager manager = Mission("2");
		// Level 2 is even, so it has no start, and the KRAZ stays where GameScene put it, at 20 on
		// x.
		Assert.Equal(new Vector3(20f, 0f, 0f), manager.playerTransform.position);
		Assert.Contains("no headlights", log.ToString());
		Assert.True(manager.tutorialCommon.activeSelf);
		// Trees are expected hidden when the task's car is not the harvester; FindObjectsOfType
		// finds only active ones.
		Assert.Empty(Object.FindObjectsOfType<HighlightTree>());
	}

	[Fact]
	public void ZeroMaximumsFallBackToHundred()
	{
		PlayerData.instance.GetCarOfType(CarType.UAZ).MAXTANKVOLUME = 0f;
		PlayerData.instance.GetCarOfType(CarType.UAZ).MAXDURABILITY = 0f;
		GameManager manager = Mission("1");
		Assert.Equal((100f, 100f, 1f), (PlayerData.MaxFuel, PlayerData.MaxDurability, manager.fuelSlider.value));
	}

	[Fact]
	public void FreeRideShowsEveryCarWithOnlyThePlayersControllerOn()
	{
		GameManager manager = GameScene.Load(GameRegime.Free, "TowTruck");
		Assert.All(manager.cars, car => Assert.Equal((true, car == manager.playerCar), (car.view.activeSelf, car.GetComponent<RCCCarControllerV2>().enabled)));
		// Of the tow truck's Exhaust and three Dirt objects, only Dirt0 and Dirt1 are expected
		// active, and every particle object of the UAZ is expected inactive.
		Assert.Equal(new[] { "Dirt0", "Dirt1" }, manager.playerCar.view.GetComponentsInChildren<ParticleSystem>().Select(p => p.name));
		Assert.Empty(manager.cars[0].view.GetComponentsInChildren<ParticleSystem>());
	}

	[Fact]
	public void DrivingBurnsFuelMovesTheMarkAndClearsFogUnlessPaused()
	{
		GameManager manager = Mission("2");
		// The KRAZ moves from (20, 0, 0) to (20, 0, 100). Fog piece 2 at (0, 0, 80) ends 28.3
		// away, under the radius of 50, so it clears; piece 4 at (0, 0, 160) is never nearer than
		// 63.2.
		GameScene.Drive(10f);
		Assert.Equal(manager.playerTransform.position + Vector3.up * 50f, manager.playerMark.transform.position);
		Assert.True(!manager.fogOfWar.pieces[2].activeSelf && manager.fogOfWar.pieces[4].activeSelf);
		// Pause sets timeScale to 0, so the next Drive moves nothing.
		manager.Pause();
		Vector3 stopped = manager.playerTransform.position;
		GameScene.Drive(5f);
		Assert.Equal(stopped, manager.playerTransform.position);
		Assert.Equal(0.98f, manager.fuelSlider.value, 3);
	}

	[Fact]
	public void EngineStopsUnderTwoPercentFuelAndStartsAtTwo()
	{
		GameManager manager = Mission("1");
		// Two percent of the maximum of 100: 1.9 stops the engine and 2 starts it.
		PlayerData.Fuel = 1.9f;
		Assert.False(Car(manager).engineRunning);
		Assert.Equal("YOU OUT OF FUEL\n CALL RESCUE", manager.popupInfo.GetComponent<Text>().text);
		PlayerData.Fuel = 2f;
		Assert.True(Car(manager).engineRunning);
	}

	[Fact]
	public void EngineStopsUnderEightPercentDurabilityAndStartsOnlyWhenRepaired()
	{
		GameManager manager = Mission("1");
		// Eight percent is the line, and new fuel alone must not restart a broken car.
		PlayerData.Durability = 7.9f;
		Assert.Equal("YOU BROKE\n CALL RESCUE", manager.popupInfo.GetComponent<Text>().text);
		PlayerData.Fuel = 50f;
		Assert.False(Car(manager).engineRunning);
		PlayerData.Durability = 8f;
		Assert.True(Car(manager).engineRunning);
	}

	[Fact]
	public void RescueGoesToTheNearestPointUnlessLowOnFuelOrBroken()
	{
		GameManager manager = Mission("1");
		// From (10, 0, 100), the camp at (0, 0, 300) is 200.2 away, nearer than the fuel station
		// (214.7) or the garage (232.6). With fuel under 6 the car goes to the fuel station even
		// while broken, and when only broken, it goes to the garage.
		PlayerData.Fuel = 6f;
		manager.RescueButton();
		Assert.Equal(manager.resPoints[2].position, manager.playerTransform.position);
		PlayerData.Fuel = 5.9f;
		PlayerData.Durability = 5f;
		manager.RescueButton();
		Assert.Equal(manager.resPoints[1].position, manager.playerTransform.position);
		PlayerData.Fuel = 50f;
		manager.RescueButton();
		Assert.Equal(manager.resPoints[0].position, manager.playerTransform.position);
	}

	[Fact]
	public void MissionWonPaysUnlocksSavesAndShowsTheWinMenu()
	{
		// A first scene's text, kept to check that once that scene is destroyed, it no longer
		// follows gold changes.
		Text stale = Mission("1").moneyText;
		GameManager manager = Mission("1");
		manager.taskController.CompleteMission();
		Assert.True(GameObject.Find("win").GetComponent<AudioSource>().isPlaying);
		Assert.Equal((0f, "100", "100"), (Time.timeScale, manager.moneyText.text, manager.winMenu.GetComponent<Text>().text));
		// Winning level 1 with highest level 1 unlocks level 2, and both values are saved.
		Assert.Equal((2, 100), (PlayerPrefs.GetInt("highestLevel"), PlayerPrefs.GetInt("gold")));
		Assert.False(manager.commonGUI.activeSelf || manager.taskController.gameGUI.activeSelf);
		Assert.Equal("0", stale.text);
	}

	[Fact]
	public void WinBelowTheHighestLevelOrAtThirtyUnlocksNothing()
	{
		// Set before Load so LoadData reads it; level 1 is below 5, and 30 is the last level.
		PlayerPrefs.SetInt("highestLevel", 5);
		Mission("1").taskController.CompleteMission();
		Assert.Equal(5, PlayerData.highestLevel);
		PlayerPrefs.SetInt("highestLevel", 30);
		Mission("30").taskController.CompleteMission();
		Assert.Equal(30, PlayerData.highestLevel);
	}

	[Fact]
	public void FreeRideTaskDonePaysAndShowsTheCompletionMenu()
	{
		// LoggingTruck has index 3, so its task pays 50 + 10 * 3 = 80.
		GameManager manager = GameScene.Load(GameRegime.Free, "LoggingTruck");
		manager.freeRideTaskController.CompleteTask();
		Assert.True(GameObject.Find("win").GetComponent<AudioSource>().isPlaying);
		Assert.Equal((0f, 80, "80"), (Time.timeScale, PlayerData.Gold, manager.taskCompletionMenu.GetComponent<Text>().text));
	}

	[Fact]
	public void OnlyThePlayersCarEndsTheGame()
	{
		GameManager manager = Mission("1");
		bool lost = false;
		manager.YouLose += () => lost = true;
		GameObject zone = GameObject.Find("GameOverZone");
		// A bot's collider must not end the game; the player car's must.
		zone.SendMessage("OnTriggerEnter", GameObject.Find("Bot1").GetComponent<Collider>());
		Assert.False(lost);
		zone.SendMessage("OnTriggerEnter", manager.playerCar.GetComponent<Collider>());
		Assert.True(lost && manager.lose_screen.activeSelf && !manager.commonGUI.activeSelf && GameObject.Find("fail").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeAndSceneChangesResumeItAndAskForTheirScene()
	{
		GameManager manager = Mission("1");
		manager.Pause();
		Assert.Equal(0f, Time.timeScale);
		// Restart and Menu ask for their scene and set timeScale back to 1; NextLevel is expected
		// to save level 2 and LoadLast level 1.
		manager.Restart();
		Assert.Equal(("game", 1f), (SceneManager.requestedScene, Time.timeScale));
		manager.Pause();
		manager.Menu();
		Assert.Equal(("menu", 1f), (SceneManager.requestedScene, Time.timeScale));
		manager.NextLevel();
		Assert.Equal(2, PlayerPrefs.GetInt("missionLevel"));
		manager.Pause();
		manager.LoadLast();
		Assert.Equal((1, 1f), (PlayerPrefs.GetInt("missionLevel"), Time.timeScale));
		manager.UpgradeFlag();
		Assert.True(PlayerData.instance.goToUpgradeMenuFlag);
	}

	[Fact]
	public void SteeringTypeSetsTheControllerAndAnOtherValueLeavesIt()
	{
		GameManager manager = Mission("1");
		manager.SetStereringType(2);
		// 5 matches no steering type, so the controller keeps type 2's settings, yet 5 is still
		// saved.
		manager.SetStereringType(5);
		Assert.True(Car(manager).useAccelerometerForSteer && !Car(manager).steeringWheelControl);
		Assert.Equal(5, PlayerPrefs.GetInt("steeringType"));
	}

	[Fact]
	public void LightsStepOffNearFarOffWithTheirSprite()
	{
		GameManager manager = Mission("1");
		// Level 1's UAZ has headlights, and each press is expected to switch the matching GUI
		// sprite.
		HeadLights lights = manager.playerCar.GetComponentInChildren<HeadLights>();
		manager.ChangeLight();
		Assert.True(manager.lightNear.activeSelf && lights.nearLights.activeSelf && !manager.lightOff.activeSelf);
		manager.ChangeLight();
		Assert.True(manager.lightFar.activeSelf && lights.farLights.activeSelf && !lights.nearLights.activeSelf);
		manager.ChangeLight();
		Assert.True(manager.lightOff.activeSelf && !lights.farLights.activeSelf);
	}

	[Fact]
	public void LowGearDoublesTorqueHalvesSpeedAndTogglesBack()
	{
		GameManager manager = Mission("1");
		RCCCarControllerV2 car = Car(manager);
		car.currentGear = 2;
		// From gear 2, low gear doubles torque from 1500 to 3000, halves max speed from 180 to 90,
		// goes manual and picks gear 0, or gear 1 when reversing.
		manager.LowGear();
		Assert.Equal((3000f, 90f, false, 0, true), (car.engineTorque, car.maxspeed, car.automaticGear, car.currentGear, manager.lowOnButton.activeSelf));
		manager.LowGear();
		Assert.Equal((1500f, 180f, true, true), (car.engineTorque, car.maxspeed, car.automaticGear, manager.lowOffButton.activeSelf));
		car.reverseGear = true;
		car.currentGear = 1;
		manager.LowGear();
		Assert.Equal(1, car.currentGear);
	}

	[Fact]
	public void DiffLockTogglesWithManualGearing()
	{
		GameManager manager = Mission("1");
		manager.DiffLock();
		Assert.True(Car(manager).diffLock && !Car(manager).automaticGear && manager.diffLockOnButton.activeSelf);
		manager.DiffLock();
		Assert.True(!Car(manager).diffLock && Car(manager).automaticGear && manager.diffLockOffButton.activeSelf);
	}

	[Fact]
	public void InteractionButtonsRunTheirActionThenHideAndSave()
	{
		GameManager manager = Mission("1");
		int ran = 0;
		manager.SetFuelInteractionButton(true, "Refuel", () => ran++, false, true);
		manager.SetRepairInteractionButton(true, "Repair", () => ran++);
		Button fuel = manager.interactionButtonGO.GetComponent<Button>();
		// The fuel button is expected to come up not interactable, with its sub-text shown.
		Assert.True(manager.interactionSubTextGO.activeSelf && !fuel.interactable);
		Assert.Equal("Refuel", fuel.transform.GetComponentInChildren<Text>().text);
		PlayerData.Gold = 7;
		// Invoked directly, so the click runs even though interactable is false.
		fuel.onClick.Invoke();
		manager.interactionRepairButtonGO.GetComponent<Button>().onClick.Invoke();
		Assert.Equal((2, 7, false), (ran, PlayerPrefs.GetInt("gold"), manager.interactionButtonGO.activeSelf || manager.interactionRepairButtonGO.activeSelf));
	}

	[Fact]
	public void PopupShowsTheTextInWhiteRaisedAlongTheCarsUpAxis()
	{
		Mission("1").Popup("hello");
		Text popup = Object.FindObjectOfType<InGamePopup>().GetComponent<Text>();
		Assert.Equal(("hello", Color.white), (popup.text, popup.color));
		// The start is turned 30° about x, so the car's up axis is (0, 0.866, 0.5); 0.2 along it
		// from (10, 0, 100) gives (10, 0.1732, 100.1).
		Assert.True(Vector3.Distance(new Vector3(10f, 0.1732f, 100.1f), popup.transform.position) < 0.001f);
	}

	[Fact]
	public void ProgressAndCompletedTutorialsAreSavedAndNotShownAgain()
	{
		GameManager manager = Mission("3");
		manager.SetStereringType(3);
		manager.taskController.AddGold(500);
		manager.TutorialCompleted();
		manager.TutorialCompletedTimber();
		manager.TutorialCompletedTow();
		// Zeroes the statics so the reload can only get the values back from PlayerPrefs, where
		// the calls above must have put them.
		PlayerData.tutorialCompleted = PlayerData.tutorialCompletedTimber = PlayerData.tutorialCompletedTow = PlayerData.steeringType = PlayerData.Gold = 0;
		manager = Mission("3");
		Assert.False(manager.tutorialHarvester.activeSelf);
		Assert.Contains("gold=500", System.IO.File.ReadAllText("PlayerPrefs.txt"));
		Assert.Equal((1, 1, 1, 3, 500), (PlayerData.tutorialCompleted, PlayerData.tutorialCompletedTimber, PlayerData.tutorialCompletedTow, PlayerData.steeringType, PlayerData.Gold));
	}

	[Fact]
	public void OnlyTheCranesHandClearsATree()
	{
		Mission("3");
		GameObject tree = GameObject.Find("Tree1");
		tree.SendMessage("OnTriggerEnter", GameObject.Find("Bot1").GetComponent<Collider>());
		Assert.True(tree.GetComponent<MeshRenderer>().enabled);
		// Only the harvester's "hand" collider turns the tree's mesh off.
		tree.SendMessage("OnTriggerEnter", GameObject.Find("hand").GetComponent<Collider>());
		Assert.False(tree.GetComponent<MeshRenderer>().enabled);
	}

}
