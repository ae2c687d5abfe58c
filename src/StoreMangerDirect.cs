/*
 * Runs a weapon store screen. The arrow buttons step through WeaponArray, show only the chosen gun
 * and fill its price and stats from GunStoreController. CurrentGunStatus then shows a buy or
 * equipped state from PlayerPrefs flags named gun_ plus the index. OnBuyClick pays with stored
 * cash for three named guns and records ownership by calling Instance_OnItemPurchased directly.
 * Otherwise it subscribes that handler to IntegrationManager and starts an in-app purchase, and
 * the handler unsubscribes itself. The purchase ID, the event name and the refreshed status all
 * come from the shared weaponArrayIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreMangerDirect : MonoBehaviour
{

    public GameObject leftArrow, rightArrow;
    public string CurrentGunName;
    public int CurrentGunIndex;
    public GameObject HideBuyButton,SelectButton;
    /// <summary>
    /// Starts at 0, the first gun; both arrow methods clamp it into the array range.
    /// </summary>
    int weaponArrayIndex;
    public GameObject[] WeaponArray;
    public Text FireRateText, DamageText, CapacitText, RangeText;
	public Image DamageFiller,FireRateFiller,CapacityFiller,RangeFiller;
	public Text RemainingTimeText;
	public Text GunNameText;
	public Text gunPriceText;
	[HideInInspector]
	public string SelectedGunName = string.Empty;
	public Text priceText;

    // Use this for initialization
    void Start()
    {
        priceText.text = "equipped";
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void LeftSelectionPressed()
    {

        rightArrow.SetActive(true);
        weaponArrayIndex--;
        // Clamping keeps the index at 0 when left is pressed on the first gun, so it reselects
        // that gun instead of wrapping.
        weaponArrayIndex = Mathf.Clamp(weaponArrayIndex, 0, WeaponArray.Length - 1);

        CurrentGunName = WeaponArray[weaponArrayIndex].gameObject.name;
        CurrentGunIndex = weaponArrayIndex;


        UpdateCurrentGunUI(CurrentGunName);
        // The left arrow hides at the first gun, and any left press shows the right arrow again.
        if (weaponArrayIndex == 0)
        {
            leftArrow.SetActive (false);
        }
		CurrentGunStatus (weaponArrayIndex);
    }

    public void RightSelectionPressed()
    {
        leftArrow.SetActive(true);
        weaponArrayIndex++;
        weaponArrayIndex = Mathf.Clamp(weaponArrayIndex, 0, WeaponArray.Length - 1);

        CurrentGunName = WeaponArray[weaponArrayIndex].gameObject.name;
        CurrentGunIndex = weaponArrayIndex;


        UpdateCurrentGunUI(CurrentGunName);

        if (weaponArrayIndex == WeaponArray.Length - 1)
        {
			rightArrow.SetActive (false);
        }
		CurrentGunStatus (weaponArrayIndex);

	}

	void UpdateCurrentGunUI(string GunName) {

		print (CurrentGunName);
		// Every gun is switched off and the one whose name equals GunName is switched back on, so
		// a gun is shown only when its name matches exactly.
		foreach (GameObject gun in WeaponArray) {

			gun.SetActive (false);
			if (gun.gameObject.name.Equals (GunName)) {
				gun.SetActive (true);
			}
		}

        CurrentGunName = GunName;
		gunPriceText.text = "\t\t\tPrice  :" + GunStoreController.Instance.GetGunPrice(GunName).ToString();

		float fireRate = GunStoreController.Instance.GetGunFireRate (GunName);
		float damage = GunStoreController.Instance.GetGunDamage (GunName);
		float capacity = GunStoreController.Instance.GetGunCapcity (GunName);
		float range = GunStoreController.Instance.GetGunRange (GunName);

        GunNameText.text = GunName ;
		FireRateText.text = fireRate + "%";
		DamageText.text = damage + "%";
		CapacitText.text = capacity + "%";
		RangeText.text = range + "%";

		// Stats are percentages, so 75 shows as "75%" and fills its bar to 0.75.
		FireRateFiller.fillAmount = fireRate / 100;
		DamageFiller.fillAmount = damage / 100;
		CapacityFiller.fillAmount = capacity / 100;
		RangeFiller.fillAmount = range / 100;

	}
		
	#region For IAPS_Use Only

    public void OnBuyClick()
    {
		int gunprice = GunStoreController.Instance.GetGunPrice(CurrentGunName);
        print("Gun Price"+ gunprice);
        print("Gun name" + CurrentGunName);
        print("Total Cash"+gunprice +"+ <= "+ PlayerPrefs.GetInt("total_cash"));

        // Only AK-74, AK-101 and AK-102 can be bought with stored cash, and each first checks its
        // price against total_cash.
        if (gunprice <= PlayerPrefs.GetInt("total_cash") && CurrentGunName == "AK-74")
        {
            if (CurrentGunName == "AK-74")
            {
                print(" im in gun purcased");

                // The ownership flag is written before buyFromCash is called, and the product ID
                // comes from the current index, not from the gun name.
                Instance_OnItemPurchased(true, "gun_" + weaponArrayIndex);

              
                    GameController.Instance.buyFromCash(gunprice);


                print("Item Being Purchase Gun_" + weaponArrayIndex);
                CurrentGunStatus(1);
               
            }
        }
        else if (gunprice <= PlayerPrefs.GetInt("total_cash") && CurrentGunName == "AK-101")
        {
                print(" im in lanbenex");

            if (CurrentGunName == "AK-101")
            {

                Instance_OnItemPurchased(true, "gun_" + weaponArrayIndex);

             
                    GameController.Instance.buyFromCash(gunprice);




                print("Item Being Purchase Gun_" + weaponArrayIndex);

                CurrentGunStatus(2);

            }
        }
        else if (gunprice <= PlayerPrefs.GetInt("total_cash") && CurrentGunName == "AK-102")
        {
            print(" im in lanbenex");

            if (CurrentGunName == "AK-102")
            {
                Instance_OnItemPurchased(true, "gun_" + weaponArrayIndex);

               
                    GameController.Instance.buyFromCash(gunprice);
                



                print("Item Being Purchase Gun_" + weaponArrayIndex);

                CurrentGunStatus(3);

            }
        }
        else if (IntegrationManager.Instance)
        {
            IntegrationManager.Instance.OnItemPurchased += new IntegrationManager.OnInappItemPurchase(Instance_OnItemPurchased);
            IntegrationManager.Instance.Purchase_NonConsumable("gun_" + weaponArrayIndex);
        }

    }

    private void Instance_OnItemPurchased(bool _result, string _productID)
    {
        // Only gun_1 to gun_4 with a true result set a flag; any other ID or a false result still
        // logs the event and refreshes the status.
        if (_productID == "gun_1" && _result)
        {
            PlayerPrefs.SetInt("gun_1", 1);
        }
        else if (_productID == "gun_2" && _result)
        {
            PlayerPrefs.SetInt("gun_2", 1);
        }
        else if (_productID == "gun_3" && _result)
        {
            PlayerPrefs.SetInt("gun_3", 1);
        }
        else if (_productID == "gun_4" && _result)
        {
            PlayerPrefs.SetInt("gun_4", 1);
        }

        // The event name uses the current index, e.g. index 2 gives "Gun2Purchased".
        IntegrationManager.Instance.SetEvent("Gun"+ weaponArrayIndex + "Purchased");
		CurrentGunStatus (weaponArrayIndex);
        // A new delegate still removes the earlier one, because delegates compare equal by target
        // and method.
        IntegrationManager.Instance.OnItemPurchased -= new IntegrationManager.OnInappItemPurchase(Instance_OnItemPurchased);
    }
		
	#endregion

	/// <summary>
	/// Index 0 never shows "Buy". Indices 1 to 4 show "Buy" and hide select when unowned, and show
	/// select when owned. Other indices change nothing.
	/// </summary>
	public void CurrentGunStatus(int index) {
        switch (index)
        {
            case 0:

                                // Index 0 shows equipped only while its flag is 0; when the flag
                                // is set, the texts and button stay as they were.
                                if (PlayerPrefs.GetInt("gun_" + index) == 0 && index == 0)
                {
                    
                    priceText.text = "equipped";
                    SelectButton.SetActive(true);
                }
                break;

            case 1:

                // A flag of 0, which is also what PlayerPrefs returns for a missing key, means
                // unowned; the index check repeats the case label.
                if (PlayerPrefs.GetInt("gun_" + index) == 0 && index == 1)
                {
                    priceText.text = "Buy";
                    SelectButton.SetActive(false);
                }
                else
                {
                    priceText.text = "equipped";
                    SelectButton.SetActive(true);
                }
                break;
            case 2:

                if (PlayerPrefs.GetInt("gun_" + index) == 0 && index == 2)
                {
                    priceText.text = "Buy";
                    SelectButton.SetActive(false);
                }
                else
                {
                    priceText.text = "equipped";
                    SelectButton.SetActive(true);
                }
                break;
            case 3:

                if (PlayerPrefs.GetInt("gun_" + index) == 0 && index == 3)
                {
                    priceText.text = "Buy";
                    SelectButton.SetActive(false);
                }
                else
                {
                    priceText.text = "equipped";
                    SelectButton.SetActive(true);
                }
                break;
            case 4:

                // Reads the fixed key gun_4, the same key the other cases build from the index.
                if (PlayerPrefs.GetInt("gun_4") == 0 && index == 4)
                {
                    priceText.text = "Buy";
                    SelectButton.SetActive(false);
                }
                else
                {
                    priceText.text = "equipped";
                    SelectButton.SetActive(true);
                }
                break;
        }
            
	}
}
