/*
 * Runs the in-game air strike and weapon loading. The air strike count is kept in PlayerPrefs
 * under "TotalAirStrike" and is set to 2 the first time Awake runs. Firing spends one strike and
 * spawns the strike prefab aimed at the player, or at the main camera if there is no player. When
 * no strikes are left, the game pauses behind a popup, where a finished rewarded video refills the
 * count. When the gun selection raises GunSelectionClicked, the chosen gun name is matched to its
 * index in weaponOrder, and then a coroutine loads and equips the weapons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InGameController : MonoBehaviour {

	public static InGameController Instance;

	public InputControl inputcontroller;
	public MainMenu menucontroller;
	public PlayerWeapons playerweapons;
	public CameraControl cameraconroller;
	public VisibleBody visiblebody;
	public GunSelectionScript ref_GunSelectionScript;

	// Air Strike
	public GameObject AirStrikePrefab;
    public GameObject AirStrikePopUp;
    public Text AirStrikeText;
    public Text AirStrikeCount;
    public Button AirStrikeButton;
    public GameObject CanvasObject;

    int WeaponIndex = 1;

    public void FireAirStrike()
    {
        int totalstrikes = PlayerPrefs.GetInt("TotalAirStrike");
        if (totalstrikes > 0)
        {
            AirStrikeButton.interactable = false;
            // Cancels any earlier re-enable timer, so only the latest 3-second cooldown turns the
            // button back on.
            CancelInvoke();
            Invoke("EnableAirStrikeButton", 3);
            totalstrikes--;
            PlayerPrefs.SetInt("TotalAirStrike", totalstrikes);
            AirStrikeCount.text = totalstrikes.ToString();
            Transform targetTransform = null;

            // The Player-tagged object is the target when it exists, and the main camera is the
            // fallback.
            if (GameObject.FindGameObjectWithTag("Player") != null)
            {
                targetTransform = GameObject.FindGameObjectWithTag("Player").transform;
            }
            else
            {
                if (Camera.main != null)
                {
                    targetTransform = Camera.main.transform;
                }
            }

            GameObject _strike = Instantiate(AirStrikePrefab, targetTransform.position, targetTransform.rotation);
            _strike.transform.LookAt(targetTransform);
            _strike.GetComponent<air_strike_movement>().StartAirStrike(targetTransform);
        }
        else
        {
            AirStrikePopUp.SetActive(true);
            // Setting the time scale to 0 pauses the game until CloseAirStrikePop sets it back to
            // 1.
            Time.timeScale = 0;
        }
    }

    void EnableAirStrikeButton()
    {
        AirStrikeButton.interactable = true;
    }

    public void CloseAirStrikePop()
    {
        Time.timeScale = 1;
        AirStrikeCount.text = PlayerPrefs.GetInt("TotalAirStrike").ToString();
        AirStrikePopUp.SetActive(false);
    }

    public void WatchVideo()
    {
        if (IntegrationManager.Instance)
        {
            IntegrationManager.Instance.ShowRewardedVideo(RewardType.AirStrike, 2);
            // The handler removes itself after one callback, so each video gets exactly one
            // subscription.
            IntegrationManager.Instance.OnRewardedVideoCallBack += OnRewardedVideoCallBack;
        }
    }
    
    private void OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
    {
       
            if (_rewardType == RewardType.AirStrike && _result == RewardVideoResults.Finished)
            {
                // This replaces the stored count with the reward value rather than adding to it.
                // From WatchVideo the value is 2, so the count becomes 2.
                PlayerPrefs.SetInt("TotalAirStrike", _valueOfReward);

                InGameController.FindObjectOfType<InGameController>().CloseAirStrikePop();
                Time.timeScale = 1;
            }
            // Unsubscribes whatever the result, including skipped or failed videos.
            IntegrationManager.Instance.OnRewardedVideoCallBack -= OnRewardedVideoCallBack;
       
    }

  

    void Awake()
    {
        // Only the first instance is kept as the static reference.
        if (!Instance)
        {
            InGameController.Instance = this;
        }

        if (!PlayerPrefs.HasKey("TotalAirStrike"))
        {
            PlayerPrefs.SetInt("TotalAirStrike", 2);
        }
        AirStrikeCount.text = PlayerPrefs.GetInt("TotalAirStrike").ToString();

        SetInitialRefernce();
    }

	/// <summary>
	/// Runs from Awake, so the reference is set before OnEnable subscribes to it.
	/// </summary>
	void SetInitialRefernce () {
        if(ref_GunSelectionScript == null)
            ref_GunSelectionScript = GunSelectionScript.FindObjectOfType<GunSelectionScript>();
    }

    void LoadAll()
    {
        inputcontroller.SetInitailReferences();
        UpdateWeaponIndex();
		StartCoroutine(GunLoadatStart());
    }

    void OnEnable()
    {
        ref_GunSelectionScript.GunSelectionClicked += LoadAll;
    }

    void OnDisable()
    {
        ref_GunSelectionScript.GunSelectionClicked -= LoadAll;
    }

    void UpdateWeaponIndex()
    {  
        // If several weapons match, the last one wins. If none match, WeaponIndex keeps its
        // previous value, which starts at 1.
        for(int i = 0 ;i < playerweapons.weaponOrder.Length;i++)
        {
            if(playerweapons.weaponOrder[i].gameObject.name.Equals(inputcontroller.GetGunName()))
            {
                WeaponIndex = i;
                print("found");
            }
        }
    }

	IEnumerator GunLoadatStart()
	{
		// Waits 0.5 s before loading and equipping the weapons, then another 1.5 s before
		// RemoveAllWeapons.
		yield return new WaitForSeconds(0.5f);
		menucontroller.LoadAllWeapon();
		inputcontroller.ChangeWeapon(WeaponIndex);
        yield return new WaitForSeconds(1.5f);
        inputcontroller.RemoveAllWeapons();
	}

	void InputControlls()
	{
	}

	public void ChangeWeapon()
	{
		// Uses the same name-to-index matching as UpdateWeaponIndex, but for the next gun.
		string GunName = inputcontroller.GetNextGunNumber();
		print("GunName "+GunName);
			 for(int i = 0 ;i < playerweapons.weaponOrder.Length;i++)
		        {
		            if(playerweapons.weaponOrder[i].gameObject.name.Equals(GunName))
		            {
		                WeaponIndex = i;
		                print("found");
		            }
		        }
			inputcontroller.ChangeWeapon(WeaponIndex);
	}
}
