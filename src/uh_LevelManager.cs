/*
 * Runs a wave-based level. Awake reads the saved level number and places the player at that
 * level's start point. When the gun selection event fires, every enemy group is hidden and its
 * children are counted as enemies, and then the first group is shown. Each EnemyDie call lowers
 * the counters. Clearing a group schedules StartNextStep, which shows the next group, may send the
 * player along the navmesh and alerts enemies after a delay. Once deaths reach the total enemy
 * count, the level is reported complete.
 */
using UnityEngine;
using UnityEngine.UI;


public class uh_LevelManager : MonoBehaviour {

	public static uh_LevelManager Instance;
	public DemoScript offScreenIndicatorDemo;
	public GameObject playerObject;
	public int currentLevel;

	private GameObject emptyPosition;

	public bool isToActiveThis;
	public PlayerWeapons playerWeapons;
	public Levels[] TotalLevel;
	public GameObject Player;
	public InputControl ref_InputControl;
	public int CurrentStep;
	public int totalLevelStep;
	public int TotalEnemyForCurrentStep;
	public int totalEnemy;
	public int totalEnemyDie;
	private int enemyLeft;

	public GamePlayController ref_GamePlayController;
	public GunSelectionScript ref_GunSelectionScript;

	void Awake () {
		// emptyPosition holds the same object as playerObject, so moving it below moves the player
		// object itself.
		emptyPosition = playerObject;
		if (!Instance)
			Instance = this;

		if (ref_GamePlayController == null)
		{
			ref_GamePlayController = FindObjectOfType<GamePlayController>();
		}

		if (ref_GunSelectionScript == null)
		{
			ref_GunSelectionScript = FindObjectOfType<GunSelectionScript>();
		}

		isToActiveThis =false;
		// The key is GPSeason plus GPSeries plus "_Level", and the stored value is 1-based, so a
		// saved 1 selects TotalLevel[0].
		currentLevel= PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason")+PlayerPrefs.GetString("GPSeries")+"_Level")-1;
		print("Level Number"+ currentLevel);
		emptyPosition.transform.position=TotalLevel[currentLevel].Level.PlayerStartingPoint.position;
		emptyPosition.transform.localRotation=TotalLevel[currentLevel].Level.PlayerStartingPoint.localRotation;
	}



	void OnEnable()
	{
		// ref_GunSelectionScript has already been resolved in Awake, which runs before OnEnable on
		// the same object.
		ref_GunSelectionScript.GunSelectionClicked += SetInitialReference;
	}

	void OnDisable()
	{
		ref_GunSelectionScript.GunSelectionClicked -= SetInitialReference;
	}

	void SetInitialReference()
	{
		FPSPlayer.Instance.emp = emptyPosition;

		totalEnemyDie = 0;
		totalLevelStep = 0;
		totalEnemy = 0;
		CurrentStep = 0;
		print("Cureent level=" + currentLevel);

		// Each Enemies entry is one step, so totalLevelStep ends equal to Enemies.Length.
		foreach (GameObject item in TotalLevel[currentLevel].Level.Enemies) {
			item.SetActive (false);
			totalLevelStep++;
		}
		for (int i = 0; i < (TotalLevel[currentLevel].Level.Enemies.Length); i++) {
			// Enemies are the direct children of each step object; steps with 3 and 2 children
			// give totalEnemy 5.
			totalEnemy += TotalLevel[currentLevel].Level.Enemies [i].transform.childCount;
		}
		print ("total Enemies" + totalEnemy);

		TotalEnemyForCurrentStep = TotalLevel[currentLevel].Level.Enemies [CurrentStep].transform.childCount;

		TotalLevel [currentLevel].Level.CurrentLevel.SetActive (true);
		TotalLevel [currentLevel].Level.Enemies [CurrentStep].SetActive (true);
		print ("total Steps" + TotalLevel [currentLevel].Level.CurrentLevel);

		// A value of 1 enables the NavMeshAgent, and any other value leaves it unchanged.
		if (TotalLevel [currentLevel].Level.PlayerCanMove [CurrentStep] == 1) {

			Player.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;

		}

		enemyLeft = totalEnemy;
		ref_GamePlayController.UpdatePressText(enemyLeft);
		// The destination is set three seconds later through WaitForWeaponToLoad, not here.
		Invoke("WaitForWeaponToLoad", 3);

		TerroristController[] terrorists = FindObjectsOfType<TerroristController>();

		if (terrorists != null)
		{
			foreach (var item  in terrorists)
			{
				offScreenIndicatorDemo.AddTargetEnemy(item.gameObject);
			}
		}
	}

	public void WaitForWeaponToLoad()
	{

		if (TotalLevel[currentLevel].Level.PlayerCanMove [CurrentStep] == 1) {
			ref_InputControl.SetPlayerDest (TotalLevel [currentLevel].Level.PlayerPosition [CurrentStep]);
		}
	}

	public void AlertEnemeies()
	{
		TerroristController[] terrorists = FindObjectsOfType<TerroristController>();

		foreach (TerroristController item  in terrorists) {
			item.getAlert();
		}

	}


	public void EnemyDie()
	{

		totalEnemyDie++;
		// enemyLeft starts at totalEnemy and drives the on-screen count.
		enemyLeft--;
		ref_GamePlayController.UpdatePressText(enemyLeft);

		if (totalEnemyDie >= totalEnemy) {// if all enemies dies 

			ref_GamePlayController.UpdatePressText(0);

			ref_GamePlayController.LevelCompleted();

		} else {  //this enemy is end for this step
			
			TotalEnemyForCurrentStep--;
			// Only an exact 0 schedules the next step, and CancelInvoke keeps at most one
			// StartNextStep pending.
			if (TotalEnemyForCurrentStep == 0) {
				CancelInvoke("StartNextStep");
				Invoke ("StartNextStep", 0.5f);
			}
		}
	}

	public void RemoveEnemy(GameObject enemy)
	{
		offScreenIndicatorDemo.RemoveTargetEnemy(enemy);
	}

	void Update(){

		// Pressing N advances the step whether or not enemies remain.
		if (Input.GetKeyDown (KeyCode.N)) {
			print ("StartNext");
			StartNextStep ();
		}
	}

	public void StartNextStep(){
		CurrentStep++;


		// Past the last step no group is shown, but the indicator targets are still refreshed
		// below.
		if (CurrentStep < totalLevelStep) {
			
			// Adds the new step's children to what remains, usually 0, so 0 + 4 gives 4.
			TotalEnemyForCurrentStep += TotalLevel [currentLevel].Level.Enemies [CurrentStep].transform.childCount;

			TotalLevel [currentLevel].Level.Enemies [CurrentStep].SetActive (true);

			if (TotalLevel [currentLevel].Level.PlayerCanMove [CurrentStep] == 1) {

				Player.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;

				ref_InputControl.SetPlayerDest (TotalLevel [currentLevel].Level.PlayerPosition [CurrentStep]);

			}

			Invoke ("AlertEnemeies", 2f);



		}

		TerroristController[] terrorists = FindObjectsOfType<TerroristController>();
		if (terrorists != null)
		{
			foreach (var item  in terrorists)
			{
				offScreenIndicatorDemo.AddTargetEnemy(item.gameObject);
			}
		}

	}

	[System.Serializable]
	public class Levels
	{
		public string LevelName;
		public LevelSteps Level;
	}

	[System.Serializable]
	public class LevelSteps
	{
		public GameObject CurrentLevel;
		public Transform PlayerStartingPoint;
		public GameObject[] Enemies;

		[Header("Player Can Move in Give Wave or not..!! Zero for Stay 1 for Move to Next Point")]
		public int[] PlayerCanMove;
		/// <summary>
		/// Indexed by step, in parallel with PlayerCanMove.
		/// </summary>
		public Transform[] PlayerPosition;

	}
}
