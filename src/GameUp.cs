/*
 * Shows the end-of-level screen from results that gameplay stored in PlayerPrefs. Start reads
 * "GameStatus" and runs one of two coroutines: a win sequence, which also starts the XP bar fill
 * in Update, or a loss sequence. Each sequence pops panels into view and counts the numbers up.
 * Rewarded-video callbacks can raise the counter multiplier. collectReward or Continue then pays
 * out through GameController, and reset clears the stored keys and destroys this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class GameUp : MonoBehaviour {
	public GameObject Title;
	public GameObject ScoreObject;
	public GameObject BonusObject;
	public GameObject RewardPanel;
	public GameObject ContinueBtn;
	public GameObject DoubleRewardBtn;

	public GameController GameC;
	public Text LevelRewardCash;
	public Text LevelRewardGold;
	public Text BonusRewardCash;
	public Text XPReward;
	public Text XPNeededTxt;

	public Text LvLTxt;
	public Text ScoreTxt;
	public int cashreward;
	public int goldreward;
	public int bonus;
	public int xp;
	public int score;
	private string series;
	public Image xpBar;
	public GameObject CollectButtton;
	public ParticleSystem  LvLParticles;
	/// <summary>
	/// XP value the bar currently shows; Update raises it by one per step until it reaches
	/// targetXp.
	/// </summary>
	public int xpBoost;
	public int targetXp;
	/// <summary>
	/// Set by Start on a win; while true, Update animates the XP bar.
	/// </summary>
	bool isBoost;

	public GameObject messageBox;

	public AudioSource audioSource;
	public AudioSource audioSource2;
	public AudioClip LevelTitle;
	public AudioClip hitSound;
	public AudioClip TypeWriteSound;
    ButtonClickActions ref_ButtonClickActions;

	/// <summary>
	/// Values already counted up on screen. They are kept as fields so each count-up loop can
	/// compare against its target and stop when they match.
	/// </summary>
	int totalScore;
	int totalBonus;
	int TotalCashReward;
	/// <summary>
	/// Float accumulator that the count-up loops share. Each loop casts it to int for display, so
	/// it must restart at 0 before a new count begins.
	/// </summary>
	float tempVal;

	/// <summary>
	/// Stops the level-up particles, including child systems, so they only play when Update reaches
	/// nextTargetXp. Also caches the ButtonClickActions that collectReward needs on level 19.
	/// </summary>
	void OnEnable() 
		{
		if (LvLParticles != null) 
			{
			LvLParticles.Stop(true);
		}

        ref_ButtonClickActions = FindObjectOfType<ButtonClickActions>();

    }

	/// <summary>
	/// Win sequence. It hides every element, then reveals title, score, bonus, reward panel,
	/// Continue and double-reward in that order, about half a second apart, counting up each number
	/// before the next element appears.
	/// </summary>
	public IEnumerator ShowMissionComplete(int score, int bonus, int RewardCash)
	{
		Title.SetActive(false);
		ScoreObject.SetActive(false);
		BonusObject.SetActive(false);
		RewardPanel.SetActive(false);
		ContinueBtn.SetActive(false);
		DoubleRewardBtn.SetActive(false);

		yield return new WaitForSeconds(1.0f);
		
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(LevelTitle);
		}
	
		
		// Each element starts at twice its size and eases to 1 over 0.5 s; easeOutBack overshoots
		// slightly before it settles.
		Title.transform.localScale=Vector3.one*2.0f;
		Title.SetActive(true);
		LeanTween.scale(Title, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(hitSound);
		}

		yield return new WaitForSeconds(0.5f);

		ScoreObject.transform.localScale=Vector3.one*2.0f;
		ScoreObject.SetActive(true);
		LeanTween.scale(ScoreObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);


		
		// MoveTowards moves at 700 units per second and clamps at the target, so the int cast
		// eventually equals score and the loop ends. At 60 fps that is about 11.7 per frame, so
		// 1000 takes about 1.4 s.
		while (totalScore != score) 
		{
			// The typewriter click plays on the second source whenever the first source is silent,
			// so it never overlaps the title or hit sounds.
			if (!audioSource.isPlaying && PlayerPrefs.GetString("Sounds").Equals("True"))
			{
				audioSource2.PlayOneShot(TypeWriteSound);
			}
			tempVal = Mathf.MoveTowards(tempVal, score, 700 * Time.deltaTime);
			totalScore = (int)tempVal;
			ScoreTxt.text = totalScore.ToString();
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(hitSound);
		}
		BonusObject.transform.localScale=Vector3.one*2.0f;
		BonusObject.SetActive(true);
		LeanTween.scale(BonusObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);



		// tempVal still holds the final score, so it is zeroed to make the bonus count from 0.
		tempVal = 0f;
		while (totalBonus != bonus)
		{
			if (!audioSource.isPlaying && PlayerPrefs.GetString("Sounds").Equals("True"))
			{
				audioSource2.PlayOneShot(TypeWriteSound);
			}
			tempVal = Mathf.MoveTowards(tempVal, bonus, 700 * Time.deltaTime);
			totalBonus = (int)tempVal;
			BonusRewardCash.text = totalBonus.ToString();
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(hitSound);
		}
		RewardPanel.transform.localScale=Vector3.one*2.0f;
		RewardPanel.SetActive(true);
		LeanTween.scale(RewardPanel, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);


		tempVal = 0.0f;
		while (TotalCashReward != RewardCash) 
		{
			if (!audioSource.isPlaying && PlayerPrefs.GetString("Sounds").Equals("True"))
			{
				audioSource2.PlayOneShot(TypeWriteSound);
			}
			tempVal = Mathf.MoveTowards(tempVal, RewardCash, 700 * Time.deltaTime);
			TotalCashReward = (int)tempVal;
			LevelRewardCash.text = TotalCashReward.ToString();
			yield return null;
		}

		
		yield return new WaitForSeconds(0.5f);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(hitSound);
		}
		ContinueBtn.transform.localScale=Vector3.one*2.0f;
		ContinueBtn.SetActive(true);
		LeanTween.scale(ContinueBtn, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);


		yield return new WaitForSeconds(0.5f);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(hitSound);
		}
		DoubleRewardBtn.transform.localScale=Vector3.one*2.0f;
		DoubleRewardBtn.SetActive(true);
		LeanTween.scale(DoubleRewardBtn, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);

		yield return new WaitForSeconds(1.0f);

		// Without an IntegrationManager the sequence ends here, and no pop-ups or completion
		// report are sent.
		if (IntegrationManager.Instance)
		{
			// The remove-ads offer appears only on level indices 0, 4, 6, 9, 11 and 14.
			if (uh_LevelManager.Instance.currentLevel == 0 || uh_LevelManager.Instance.currentLevel == 4 || uh_LevelManager.Instance.currentLevel == 6 || uh_LevelManager.Instance.currentLevel == 9 || uh_LevelManager.Instance.currentLevel == 11 || uh_LevelManager.Instance.currentLevel == 14)
			{
				IntegrationManager.Instance.ShowRemoveAdsPopUp();
			}
			// The rate-us prompt appears on every odd level index, for example 1, 3 and 5.
			if (uh_LevelManager.Instance.currentLevel % 2 == 1)
			{
				IntegrationManager.Instance.ShowRateUsPopUp();
			}
			IntegrationManager.Instance.OnGameCompleted();
		}
		yield return null;
	}

	/// <summary>
	/// Loss sequence. It is the same reveal pattern without the reward panel or double-reward
	/// button, with a 0.2 s pause before Continue, and it reports OnGameFailed.
	/// </summary>
	public IEnumerator GameOver(int score, int bonus)
	{
		Title.SetActive(false);
		ScoreObject.SetActive(false);
		BonusObject.SetActive(false);
		ContinueBtn.SetActive(false);

		yield return new WaitForSeconds(0.5f);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(LevelTitle);
		}
		

		Title.transform.localScale = Vector3.one * 2.0f;
		Title.SetActive(true);
		LeanTween.scale(Title, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);

		yield return new WaitForSeconds(0.5f);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(hitSound);
		}
		ScoreObject.transform.localScale = Vector3.one * 2.0f;
		ScoreObject.SetActive(true);
		LeanTween.scale(ScoreObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);

		while (totalScore != score)
		{
			if (!audioSource.isPlaying && PlayerPrefs.GetString("Sounds").Equals("True"))
			{
				audioSource2.PlayOneShot(TypeWriteSound);
			}
			tempVal = Mathf.MoveTowards(tempVal, score, 700 * Time.deltaTime);
			totalScore = (int)tempVal;
			ScoreTxt.text = totalScore.ToString();
			yield return null;
		}
		// Unlike the win sequence, the bonus appears right after the score finishes counting, with
		// no pause.
		BonusObject.transform.localScale = Vector3.one * 2.0f;
		BonusObject.SetActive(true);
		LeanTween.scale(BonusObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);



		tempVal = 0;
		while (totalBonus != bonus)
		{
			if (!audioSource.isPlaying && PlayerPrefs.GetString("Sounds").Equals("True"))
			{
				audioSource2.PlayOneShot(TypeWriteSound);
			}
			tempVal = Mathf.MoveTowards(tempVal, bonus, 700 * Time.deltaTime);
			totalBonus = (int)tempVal;
			BonusRewardCash.text = totalBonus.ToString();
			yield return null;
		}



		yield return new WaitForSeconds(0.2f);
		if (PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			audioSource.PlayOneShot(hitSound);
		}
		ContinueBtn.transform.localScale = Vector3.one * 2.0f;
		ContinueBtn.SetActive(true);
		LeanTween.scale(ContinueBtn, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);



	

		yield return new WaitForSeconds(1.0f);
		if (IntegrationManager.Instance)
		{
			if (uh_LevelManager.Instance.currentLevel == 0 || uh_LevelManager.Instance.currentLevel == 4 || uh_LevelManager.Instance.currentLevel == 6 || uh_LevelManager.Instance.currentLevel == 9 || uh_LevelManager.Instance.currentLevel == 11 || uh_LevelManager.Instance.currentLevel == 14)
			{
				IntegrationManager.Instance.ShowRemoveAdsPopUp();
			}
			IntegrationManager.Instance.OnGameFailed();
		}
		yield return null;

	}

	/// <summary>
	/// The review keys get defaults on first run. ReviewCount rises once per visit to this screen,
	/// and reset uses it to decide when to ask for a review.
	/// </summary>
	void Start () 
	{

		if (!PlayerPrefs.HasKey("Review"))
		{
			PlayerPrefs.SetString("Review", "NotDone");
		}

		if (!PlayerPrefs.HasKey("ReviewCount"))
		{
			PlayerPrefs.SetInt("ReviewCount", 0);
		}

		GameC = FindObjectOfType<GameController>();
		// "GameUp" means the level was won and "GameOver" means it was lost. Any other value
		// leaves the screen without animation.
		if (PlayerPrefs.GetString("GameStatus").Equals("GameUp"))
		{

			StartCoroutine(ShowMissionComplete(PlayerPrefs.GetInt("PlayerGameScore"), PlayerPrefs.GetInt("LevelBonus"), PlayerPrefs.GetInt("CashReward")));
			// XP is credited to GameController immediately, while the bar only animates toward
			// targetXp.
			GameC.UpdateXP(PlayerPrefs.GetInt("XpReward"));
			isBoost = true;
			targetXp = PlayerPrefs.GetInt("XpReward");

			// Shows the earned XP against nextTargetXp, for example "40/100", until Update
			// replaces it.
			XPNeededTxt.text = PlayerPrefs.GetInt("XpReward").ToString() + "/" + GameC.nextTargetXp.ToString();

			CollectButtton.SetActive(false);


		}
		else if (PlayerPrefs.GetString("GameStatus").Equals("GameOver"))
		{
			// The texts are filled at once and then overwritten as the count-up animates from 0.
			BonusRewardCash.text = PlayerPrefs.GetInt("LevelBonus").ToString();
			ScoreTxt.text = PlayerPrefs.GetInt("PlayerGameScore").ToString();
			StartCoroutine(GameOver(PlayerPrefs.GetInt("PlayerGameScore"), PlayerPrefs.GetInt("LevelBonus")));
		}

		PlayerPrefs.SetInt("ReviewCount", PlayerPrefs.GetInt("ReviewCount")+1);
		
	}

	/// <summary>
	/// counter multiplies the displayed rewards and the collected ones; it starts at 1 and goes up
	/// by 1 for each finished rewarded video.
	/// </summary>
	float timer;
	int counter = 1;
	void Update ()
	{
		if (isBoost) 
			{
			timer += Time.deltaTime;
			// timer is not reset, so the first step waits 0.5 s and after that xpBoost rises by
			// one each frame.
			if (timer >= 0.5f) 
				{
				xpBoost += 1;
				// The fill fraction is xpBoost over nextTargetXp, for example 40/100 gives 0.4.
				xpBar.fillAmount = xpBoost * 1.0f / GameC.nextTargetXp;

				XPReward.text = "LvL "+ GameC.currentLvl.ToString();
				XPNeededTxt.text = xpBoost.ToString() + "/" + GameC.nextTargetXp
					.ToString();


				// Reaching nextTargetXp fills the bar and plays the level-up particles. The
				// targetXp check below still runs in the same frame.
				if (xpBoost >= GameC.nextTargetXp) 
					{
					xpBar.fillAmount = 1f;
					isBoost = false;
					LvLParticles.Play(true);
					XPReward.text = "LvL "+ GameC.currentLvl.ToString();
				}



				// Clamps at the earned XP, stops the animation and reveals the collect button.
				if (xpBoost >= targetXp) 
					{
						xpBoost = targetXp;
					isBoost = false;
					CollectButtton.SetActive(true);
				}
			}
		}

		
	}

	/// <summary>
	/// Pays cash, gold and score times counter, then clears state. Level 19 starts play through
	/// ButtonClickActions; every other level returns to "MainMenuNew".
	/// </summary>
	public void collectReward()
	{
		// counter doubles what a finished rewarded video promised.
		GameC.UpdateCash(PlayerPrefs.GetInt("CashReward")*counter);
		GameC.UpdateGold(PlayerPrefs.GetInt("GoldReward")*counter);
		GameC.UpdateScore(PlayerPrefs.GetInt("PlayerGameScore")*counter);
		GamePlayController.isOver = false;
		reset();

		if (uh_LevelManager.Instance.currentLevel == 19)
		{
			ref_ButtonClickActions.PlaGame();
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenuNew");
		}

		
	}

	/// <summary>
	/// Handles a rewarded-video outcome given as "failed", "completed" or "incomplete". Only
	/// "completed" raises counter and redraws the four reward texts at the new multiple, for
	/// example 50 cash becomes 100 after one video.
	/// </summary>
	public void doubleReward(string msg)
	{
		messageBox.SetActive(true);

		if (msg.Equals("failed"))
		{
			messageBox.GetComponent<MessageBoxSady>().UpdateMessage("failed! Video is not avilable.");
		}
		else if (msg.Equals("completed"))
		{
			messageBox.GetComponent<MessageBoxSady>().UpdateMessage("congrats! reward has been doubled.");
			counter++;
			LevelRewardCash.text = (PlayerPrefs.GetInt("CashReward") * counter).ToString();
			LevelRewardGold.text= (PlayerPrefs.GetInt("GoldReward") * counter).ToString();
		BonusRewardCash.text = (PlayerPrefs.GetInt("LevelBonus") * counter).ToString();
		ScoreTxt.text = (PlayerPrefs.GetInt("PlayerGameScore") * counter).ToString();
		}
		else if (msg.Equals("incomplete"))
		{
			messageBox.GetComponent<MessageBoxSady>().UpdateMessage("Interupted! reward can't be doubled");
		}
	}

	/// <summary>
	/// The handler is attached just before the video is requested, so only this request's result
	/// reaches it. 100 is passed as the reward value.
	/// </summary>
	public void doublerewardBtn()
	{
		if (IntegrationManager.Instance)
		{
			IntegrationManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
			IntegrationManager.Instance.ShowRewardedVideo(RewardType.DoubleReward, 100);
		}
	}

	/// <summary>
	/// Any result other than a finished DoubleReward video is reported as "failed".
	/// </summary>
	private void Instance_OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
	{
		if (_rewardType == RewardType.DoubleReward && _result == RewardVideoResults.Finished)
		{
			doubleReward("completed");
		}
		else
		{
			doubleReward("failed");
		}
		
		// The handler detaches itself, so each button press produces one message and raises
		// counter at most once.
		IntegrationManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
	}

	/// <summary>
	/// Adds LevelBonus as cash and the score once each, with no multiplier, then clears state
	/// without loading a scene.
	/// </summary>
	public void Continue()
	{
		GameC.UpdateCash(PlayerPrefs.GetInt("LevelBonus"));
		GameC.UpdateScore(PlayerPrefs.GetInt("PlayerGameScore"));
		GamePlayController.isOver = false;
		reset();
	}

	/// <summary>
	/// Broadcasts the record update before the result keys are deleted. It then clears them so the
	/// next visit does not replay this result, and may show the review pop-up under
	/// GameController's object.
	/// </summary>
	void reset()
	{
		updateAchAndTasks();

		PlayerPrefs.DeleteKey("CashReward");
		PlayerPrefs.DeleteKey("GoldReward");
		PlayerPrefs.DeleteKey("LevelBonus");
		PlayerPrefs.DeleteKey("GameStatus");
		PlayerPrefs.DeleteKey("XpReward");
		PlayerPrefs.DeleteKey("PlayerGameScore");
		
		// The review pop-up appears only while "Review" is "NotDone" and at least three visits
		// have been counted. The count then returns to 0.
		if (PlayerPrefs.GetString("Review") == "NotDone" && PlayerPrefs.GetInt("ReviewCount") > 2)
		{
			GameObject popup = Instantiate(GameC.popup);
			popup.GetComponent<PopUp>().setPopUp("Do you like the game?", "Please take a minute of your time to Review our game on the Google Playstore!", "REVIEW", "review");
			popup.gameObject.transform.SetParent(GameC.gameObject.transform, false);
			PlayerPrefs.SetInt("ReviewCount", 0);
		}
		// Destroying this object also stops any of its running coroutines and Update.
		Destroy(gameObject);
	}

	void updateAchAndTasks()
	{
		// With RequireReceiver, Unity logs an error if no component under GameController's object
		// handles UpdateRecords.
		GameC.gameObject.BroadcastMessage("UpdateRecords", SendMessageOptions.RequireReceiver);
	}
}
