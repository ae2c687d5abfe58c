/*
 * Runs one gameplay session. Awake reads the level, target count and time limit from PlayerPrefs,
 * but the countdown in Update only runs after the gun selection event calls GameStart. A session
 * ends through PlayerDead or the timer running out (OnGameOver), or through LevelCompleted
 * (OnGameUp). Both coroutines set the static isOver flag, show a popup with stars and a typed
 * message picked by level, then load the main menu. Score and bonus build up in fields and are
 * copied to PlayerPrefs. Pausing sets isPause, which freezes the timer, and sets timeScale to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.AI;

public class GamePlayController : MonoBehaviour {

	public int level;
	public int size;

	public AudioClip click;

	/// <summary>
	/// Awake only assigns this when no instance is set yet, so the first controller to wake keeps
	/// it.
	/// </summary>
	public static GamePlayController Instance = null;

	public AudioClip[] HeadShot;

	//Pause Menu
	public GameObject pauseMenu;
	//End

	//Player
	public NavMeshAgent agent;

	//Enemies
	public int chiefs;
	public int rangers;
	public int commandors;
	public int soldiers;
	//End

	public float time;
	public AudioSource Musics;
	public GameObject PopObj;
	public GameObject ObjectivePanel;

	/// <summary>
	/// Gates the countdown in Update. GameStart sets it, and PlayerDead, timeout and OnGameUp clear
	/// it.
	/// </summary>
	private bool isGameStarted;
	public Text GameTimerTxt;


	//Press Object
	public int total_target;
	private bool isLoading;

	public GameObject LoadingObj;
	//End Press Object

	//HUD
	public GameObject ControllerObj;
	public Text hitText;
	public Text targetText;
	public Text scoreTxt;
	public Image blacky;
	/// <summary>
	/// Set by pauseButtonsAction or by the end-of-game branch of showLoadingBar. The "paused"
	/// branch calls Equals on it, so it must be set before that branch runs.
	/// </summary>
	private string action;
	//End

	public static bool isOver;
	private int targetKilled;
	private bool isTimeUp;

	public Text progressTxt;

	private int targetKilledShotgun;

	public Text GrenateText;
	public GameObject GrenateButton ;


	public GameObject MissionStatusPopUp;

	public string[] MissionCompleteMsg;
	public string[] MissionFailedMsg;

	public GameObject[] StarsActive;

	public Text LevelStatusText;
	public Text LevelStatusMsg;

	private AudioSource LevelAudio;
	private AudioSource LevelStatusTypeWrite;

	public AudioClip[] LevelStatusAudios;
	public AudioClip LevelSound;
	public AudioClip typeWriteAudio;

	public GunSelectionScript ref_GunSelectionScript;
	public FPSPlayer ref_FPSPlayer;
	private int myScore;
	private int myBonus;

	public GameObject CanvasObj;
	public bool isPause;

	/// <summary>
	/// For example, 3 shows "3 Enemies left".
	/// </summary>
	public void UpdatePressText (int value)
	{
		this.progressTxt.text = value + " Enemies left";
	}

	public void PlayerDead() {
		// Clearing the flag stops Update's countdown, so the timeout cannot start a second
		// OnGameOver.
		this.isGameStarted = false;
		StartCoroutine (OnGameOver ());
	}

	void Awake()
	{
		if (!Instance) {
			Instance = this;
		}

		// A separate source for the typewriter sound lets its isPlaying check track only that
		// clip, not the level sounds.
		LevelAudio = gameObject.AddComponent<AudioSource> ();
		LevelStatusTypeWrite = gameObject.AddComponent<AudioSource> ();

		// Preferences are stored as the strings "True" or other values. Any value other than
		// "True" stops the music.
		if (PlayerPrefs.GetString ("Musics").Equals ("True")) {

			Musics.Play ();	
		} else {
			Musics.Stop ();
		}


		if (ref_GunSelectionScript == null) {
			ref_GunSelectionScript = FindObjectOfType<GunSelectionScript> ();
		}

		// Fades the black overlay out almost at once when the scene starts.
		blacky.CrossFadeAlpha (0, 0.01f, true);

		isPause = false;
		hitText.CrossFadeAlpha (0, 1.0f, true);

		// The key is GPSeason + GPSeries + "_Level". Subtracting one gives a zero-based index into
		// the message arrays, so a stored 3 reads entries at index 2.
		level = PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level") - 1;

		if (IntegrationManager.Instance) {
			IntegrationManager.Instance.UpdateAnalytics ("Game Play Screen");
		}

		total_target = PlayerPrefs.GetInt ("GP" + PlayerPrefs.GetString ("GPTarget"));

		// Resets the session bonus so addBonus and addScoreBonus start from zero.
		PlayerPrefs.SetInt ("LevelBonus", 0);

		// timeScale is global and Hud sets it to 0 when pausing, so it is restored here on every
		// scene start.
		Time.timeScale = 1;
		time = PlayerPrefs.GetFloat ("GPTime");

		// When no positive time limit is stored, the session falls back to level index 0 and 90
		// seconds.
		if (time <= 0) {
			this.level = 0;
			time = 90;		
		}

		UpdateGrenateText ();
		if (ref_FPSPlayer == null) {
			ref_FPSPlayer = FindObjectOfType<FPSPlayer> ();
		}
	}

	void OnEnable() {
		// Awake runs before OnEnable, so the FindObjectOfType fallback has already filled
		// ref_GunSelectionScript. It must not be null here.
		ref_GunSelectionScript.GunSelectionClicked += GameStart;
	}

	void OnDisable() {
		ref_GunSelectionScript.GunSelectionClicked -= GameStart;
	}

	public void HideBanner()
	{
		if (IntegrationManager.Instance) {
			IntegrationManager.Instance.HideBanner ();
		}

	}


	void GameStart() {
		isGameStarted = true;
	}

	public void UpdateGrenateText () {
	}

	void Update() {

		// While paused, the timer does not count down and the end check does not run.
		if (isPause) {
			return;
		}
		if (this.isGameStarted && !isOver)
		{
			this.time -= Time.deltaTime;
			// For example, time 125.4 gives MINUTES 2, HOURS 0 and SECONDS 5. The format then
			// shows "00:2:05".
			int MINUTES = Mathf.FloorToInt ((time) / 60);
			int HOURS = Mathf.FloorToInt((MINUTES) / 60f);

			int SECONDS = Mathf.FloorToInt((time) - MINUTES * 60);

			GameTimerTxt.text = string.Format("{00:00}:{01:0}:{02:00}",HOURS,MINUTES,SECONDS);

			// The game ends once less than one second is left. It clamps to 0 and clears
			// isGameStarted so the coroutine starts only once.
			if (this.time < 1)
			{
				this.time = 0;
				this.isGameStarted = false;
				StartCoroutine (OnGameOver ());
			}
		}
			
	}

	public void addBonus (int value) {
		// Adds to both the field and the stored LevelBonus. addScoreBonus later overwrites
		// LevelBonus with myBonus, which already includes these values.
		myBonus = myBonus + value;
		PlayerPrefs.SetInt ("LevelBonus", PlayerPrefs.GetInt ("LevelBonus") + value);
	}

	public void getHitPoint(string name) {
		// Each call fades the label in and starts its own fade-out coroutine, so overlapping hits
		// can fade it out early.
		hitText.text = name + " Shot";
		hitText.CrossFadeAlpha(1, 0.2f, true);
		StartCoroutine(delayed());
	}

	IEnumerator delayed() {
		// WaitForSeconds uses scaled time, so with timeScale 0 the fade-out waits until the game
		// resumes.
		yield return new WaitForSeconds(2);
		hitText.CrossFadeAlpha(0, 0.2f, true);
	}

	public void getHitScore(int score) {
		scoreTxt.text = score.ToString ();
	}

	/// <summary>
	/// PlayerGameScore receives the running score and LevelBonus the running bonus, which
	/// addBonus adds to as well.
	/// </summary>
	public void addScoreBonus(int score, int bonus) {
		// For example, myScore 100 and a call with (50, 10) gives 150, which is shown and saved.
		myScore = myScore + score;
		myBonus = myBonus + bonus;
		scoreTxt.text = myScore.ToString ();
		PlayerPrefs.SetInt ("PlayerGameScore", myScore);
		PlayerPrefs.SetInt ("LevelBonus", myBonus);
	}

	/// <summary>
	/// Runs the failure sequence in order: stop the music, play the fail clip, slide in the popup,
	/// scale in the title, light stars, type the message, then return to the main menu.
	/// </summary>
	public IEnumerator OnGameOver()
	{
		PlayerPrefs.SetString ("GameStatus", "GameOver");
		isOver = true;
		// A failed daily mission is marked not done.
		if (PlayerPrefs.GetString ("GPSeries") == "Daily") {
			GameConstants.setDailyMission ("NotDone");
		}

		Musics.Stop ();
		Musics.volume = 1.0f;
		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			// Index 1 is the clip used on failure and index 0 on success in OnGameUp.
			Musics.PlayOneShot (LevelStatusAudios [1]);
		}

		LevelStatusText.gameObject.SetActive (false);
		LevelStatusMsg.gameObject.SetActive (false);

		yield return new WaitForSeconds (1);

		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			LevelAudio.PlayOneShot (this.LevelSound);
		}

		MissionStatusPopUp.SetActive (true);
		LeanTween.move (MissionStatusPopUp.GetComponent<RectTransform> (), Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);

		yield return new WaitForSeconds (1);

		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			LevelAudio.PlayOneShot (this.LevelSound);
		}

		// The title starts at double size and tweens down to normal size, which gives a pop-in
		// effect.
		LevelStatusText.transform.localScale = Vector3.one * 2;
		LevelStatusText.gameObject.SetActive (true);
		LevelStatusText.text = "Game Over";
		LeanTween.scale (LevelStatusText.gameObject, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBack);

		int randomStars = Random.Range (0, this.StarsActive.Length - 1);
		int j = 0;
		while (randomStars > 0) {
			StarsActive [j].SetActive (true);
			LeanTween.move (StarsActive [j].GetComponent<RectTransform> (), Vector3.zero, 0.5f).setEase (LeanTweenType.easeInOutBack);
			if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
				LevelAudio.PlayOneShot (this.LevelSound);
			}
			yield return new WaitForSeconds (0.5f);
			randomStars--;
			j++;
		}

		LevelStatusMsg.gameObject.SetActive (true);
		// Appends one character every 0.02 seconds. The typing sound restarts only after the
		// previous clip ends. MissionFailedMsg needs an entry at the level index.
		foreach (char letter in MissionFailedMsg [this.level]) {
			LevelStatusMsg.text += letter;
			if (!(LevelStatusTypeWrite.isPlaying) && (PlayerPrefs.GetString ("Sounds").Equals ("True"))) {
				LevelStatusTypeWrite.PlayOneShot (this.typeWriteAudio);
			}
			yield return new WaitForSeconds (0.02f);
		}
		yield return new WaitForSeconds (2);
		showLoadingBar ("gameover");
	}


	/// <summary>
	/// The first completion sets Level_Completed. A later completion while it is "true" sets
	/// Level2_Completed as well.
	/// </summary>
	public void LevelCompleted() {
		if (!PlayerPrefs.HasKey ("Level_Completed") || PlayerPrefs.GetString ("Level_Completed").Equals ("NotSet")) {
			PlayerPrefs.SetString ("Level_Completed", "true");
		} else if (PlayerPrefs.GetString ("Level_Completed").Equals ("true")) {
			PlayerPrefs.SetString ("Level2_Completed", "true");
		}
		StartCoroutine (OnGameUp ());
	}

	IEnumerator OnGameUp()
	{
		isOver = true;
		PlayerPrefs.SetString ("GameStatus", "GameUp");
		isGameStarted = false;

		LevelStatusText.gameObject.SetActive (false);
		LevelStatusMsg.gameObject.SetActive (false);


		Musics.Stop ();
		Musics.volume = 1.0f;
		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			Musics.PlayOneShot (LevelStatusAudios [0]);
		}

		yield return new WaitForSeconds (1);

		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			LevelAudio.PlayOneShot (this.LevelSound);
		}

		MissionStatusPopUp.SetActive (true);
		LeanTween.move (MissionStatusPopUp.GetComponent<RectTransform> (), Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);

		yield return new WaitForSeconds (1);

		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			LevelAudio.PlayOneShot (this.LevelSound);
		}

		LevelStatusText.transform.localScale = Vector3.one * 2;
		LevelStatusText.gameObject.SetActive (true);
		LevelStatusText.text = "Mission Complete";
		LeanTween.scale (LevelStatusText.gameObject, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBack);
		LevelStatusMsg.gameObject.SetActive (true);

		// Stars come from the remaining hit points. For example, 120 gives 3, 75 gives 2 and 50
		// gives 1.
		float health = ref_FPSPlayer.hitPoints;

		int earnedStars = 0;

		if (health > 100) {
			earnedStars = 3;
		} else if (health > 50) {
			earnedStars = 2;
		} else {
			earnedStars = 1;
		}

		int j = 0;
		while (earnedStars > 0) {
			StarsActive [j].SetActive (true);
			LeanTween.move (StarsActive [j].GetComponent<RectTransform> (), Vector3.zero, 0.5f).setEase (LeanTweenType.easeInOutBack);
			if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
				LevelAudio.PlayOneShot (this.LevelSound);
			}
			yield return new WaitForSeconds (0.5f);
			earnedStars--;
			j++;
		}

		// Same typewriter effect as the failure path, using the success message for this level
		// index.
		foreach (char c in MissionCompleteMsg[this.level]) {
			LevelStatusMsg.text += c;
			if (!(LevelStatusTypeWrite.isPlaying) && (PlayerPrefs.GetString ("Sounds").Equals ("True"))) {
				LevelStatusTypeWrite.PlayOneShot (this.typeWriteAudio);
			}
			yield return new WaitForSeconds (0.02f);
		}
		yield return new WaitForSeconds (2);

		// Progression advances _LevelComp by one only when it is exactly one above _Level, meaning
		// the newest unlocked level was just cleared. For example, Level 3 with LevelComp 4
		// becomes 5, while replaying an older level leaves it as it is.
		if (PlayerPrefs.GetString ("GPSeries") == "Daily") {
			GameConstants.setDailyMission ("Done");
			// Saves the completion moment as DateTime.ToBinary text, plus a 24-hour (86400 s)
			// remaining time.
			PlayerPrefs.SetString ("DailyMissionTime", System.DateTime.Now.ToBinary ().ToString ());
			PlayerPrefs.SetFloat ("DailyMissionRemainingTime", 86400);
			// Daily levels advance below 5. At 5 or above, _LevelComp is set to 2. Support uses 15
			// in the same way.
			if (PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level") < 5) {
				if (PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level") == 1) {
					PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp", PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") + 1);
				}
			} else {
				PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp", 2);
			}
		} else if (PlayerPrefs.GetString ("GPSeries") == "Support" ) {
			GameConstants.setGameContracts ();
			if (PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level") < 15) {
				if (PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level") == 1) {
					PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp", PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") + 1);
				}
			} else {
				PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp", 2);
			}
		} else if (PlayerPrefs.GetString ("GPSeries") == "Primary" && PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level") < 20 && PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level") == 1) {
			PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp", PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") + 1);
		}
		yield return new WaitForSeconds (2);
		showLoadingBar("gameup");
	}

	/// <summary>
	/// "paused" creates the loading prefab under the canvas and passes it a scene name based on
	/// action. "gameover" and "gameup" load the main menu directly. Every path that acts adds this
	/// scene's play time to Timer, and other strings do nothing.
	/// </summary>
	public void showLoadingBar(string gameStatus) {
		if (gameStatus.Equals ("paused")) {
			GameObject myloading = Instantiate (LoadingObj);
			myloading.name = "Loading...";
			if (action.Equals ("replay")) {

				PlayerPrefs.SetFloat ("Timer", PlayerPrefs.GetFloat ("Timer") + Time.timeSinceLevelLoad);
				// Replay reloads the scene that is currently loaded.
				myloading.GetComponent<Loading_> ().levelName (Application.loadedLevelName);
			} else if (action.Equals ("main")) {
				PlayerPrefs.SetFloat ("Timer", PlayerPrefs.GetFloat ("Timer") + Time.timeSinceLevelLoad);
				myloading.GetComponent<Loading_> ().levelName ("MainMenuNew");
				// Leaving to the menu clears GameStatus, which the end coroutines set to GameOver
				// or GameUp.
				PlayerPrefs.SetString ("GameStatus", "NONE");
			}
			myloading.gameObject.transform.SetParent (CanvasObj.transform, false);
		} else if (gameStatus.Equals ("gameover") || gameStatus.Equals ("gameup")) {
			action = gameStatus;

			PlayerPrefs.SetFloat ("Timer", PlayerPrefs.GetFloat ("Timer") + Time.timeSinceLevelLoad);
			UnityEngine.SceneManagement.SceneManager.LoadScene ("MainMenuNew");		
		}
	}

	/// <summary>
	/// Only "replay" and "main" change anything. Other types just play the click.
	/// </summary>
	public void pauseButtonsAction (string type) {
		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			GetComponent<AudioSource> ().PlayOneShot (click);
		}
		if (type.Equals ("replay")) {
			action = type;
			showLoadingBar ("paused");
		} else if (type.Equals ("main")) {
			action = type;
			showLoadingBar ("paused");
		}
	}

	public void HeadShoot() {
		if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			// The integer Random.Range excludes 8, so it picks indices 0 to 7, and HeadShot needs
			// at least eight clips.
			GetComponent<AudioSource> ().PlayOneShot (HeadShot [Random.Range (0, 8)]);
		}
	}

	public void setPauseStatus(bool status) {
		isPause = status;
	}

	public bool getPauseStatus () {
		return isPause;
	}

	/// <summary>
	/// Only "pause" is handled. It sets isPause before freezing time with timeScale 0, then places
	/// the menu under the canvas.
	/// </summary>
	public void Hud(string name) {
		if (name.Equals ("pause")) {
			if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
				GetComponent<AudioSource> ().PlayOneShot (click);
			}

			isPause = true;
			GameObject mypauseMenu = Instantiate (pauseMenu);
			Time.timeScale = 0;
			mypauseMenu.transform.SetParent (CanvasObj.transform, false);
			mypauseMenu.name = "PauseMenu";

			if (IntegrationManager.Instance) {
				IntegrationManager.Instance.OnGamePause ();
			}
		}
	}


}
