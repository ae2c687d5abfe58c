/*
 * Runs the menu scene: it keeps player cash, gold, XP, level and score in PlayerPrefs, shows them
 * in header text and bars, and switches between menu screens. Start fills in missing prefs, reads
 * the XP table entry for the stored level from the PlayerLevels resource, refreshes the header,
 * then picks a first screen from the stored progress flags. OpenMenu chooses which CanvasGroup
 * fades in and which fades out, and Update runs those fades along with the cash and gold counters
 * that UpdateCash and UpdateGold start. setHeaderUI adds to a stored value before redrawing it, so
 * passing zero only refreshes the display.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System.Xml;
using System;
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Later instances leave it pointing at that first one.
    /// </summary>
    public static GameController Instance;
    /// <summary>
    /// Receives the "Level N Up" message built by UpdateLevel.
    /// </summary>
    public Text callback;
    public GameObject popup;
    public GameObject FreeCash;

    [Space(10)]
    [Header("	UI Level & XP ")]
    public Text lvlTxt;
    /// <summary>
    /// Copy of curr_lvl, refreshed only by the "lvl" branch of setHeaderUI.
    /// </summary>
    public int currentLvl;


    public Text xpText;
    public int currentXp;
    /// <summary>
    /// Copied from xpNeeded on each XP refresh.
    /// </summary>
    public int nextTargetXp;
    /// <summary>
    /// Filled to currentXp / nextTargetXp; for example, 30 of 120 gives 0.25.
    /// </summary>
    public Image xpBar;

    [Space(10)]
    [Header("	UI Energy ")]
    public int currentEnergy;
    public int TotalEnergy;
    public Image energyBar;

    [Space(10)]
    [Header("	UI Assets ")]
    public Text goldTxt;
    public Text cashTxt, scoreTxt;

    [Space(10)]
    [Header("	UI Menues ")]
    public GameObject GameUp;
    public GameObject GameOver;
    /// <summary>
    /// OpenTask matches these by GameObject name.
    /// </summary>
    public GameObject[] Tasks;
    /// <summary>
    /// Matched by GameObject name. The menu whose CanvasGroup alpha is exactly 1 counts as the
    /// visible one for Back and Escape.
    /// </summary>
    public GameObject[] Menues;
    public Text UserName;
    /// <summary>
    /// Enable3dObjects hides all of these and then activates the ones whose name matches the menu.
    /// </summary>
    public GameObject[] ObjectsOnCanvas;

    public GameObject TutorialGuidePopUp;
    public GameObject UnlockAllButton;

    /// <summary>
    /// readingXmlData fills xpNeeded and levelNo from the entry for the stored level. Both keep
    /// their old values when no entry matches.
    /// </summary>
    public int xpNeeded;
    public int levelNo;
    void checkFileExists(string file)
    {
        if (File.Exists(getPath(file) + ".xml"))
        {
            readingXmlData(File.ReadAllText(getPath(file) + ".xml"));
        }

    }
    string getPath(string name)
    {
        // No separator is added, so a name such as "/levels" is needed to put the file inside the
        // folder.
        return Application.persistentDataPath + name;
    }
    void readingXmlData(string file)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(file);
        // Takes the last node under the document's last top-level node. Each of its children is
        // one level entry.
        XmlNode _node = doc.LastChild.LastChild;

        for (int k = _node.ChildNodes.Count, i = 0; i < k; i++)
        {
            XmlNode _itemNode = _node.ChildNodes.Item(i);
            // Picks the entry named after the stored level; level 3 looks for <xp_3>. The level is
            // read at call time, so setHeaderUI raises curr_lvl before it reloads the table.
            if (_itemNode.Name.Equals("xp_" + PlayerPrefs.GetInt("curr_lvl").ToString()))
            {
                for (int o = 0; o < _itemNode.ChildNodes.Count; o++)
                {
                    XmlNode _childNode = _itemNode.ChildNodes.Item(o);
                    if (_childNode.Name == "xp_need")
                    {
                        // int.Parse throws if the text is not a whole number, which ends the read.
                        xpNeeded = int.Parse(_childNode.InnerText);
                    }
                    else if (_childNode.Name == "player_level")
                    {
                        levelNo = int.Parse(_childNode.InnerText);
                    }
                }
            }


        }
    }

    string GetiPhoneDocumentsPath()
    {
        // Drops the last five characters of dataPath (the "/Data" suffix on iOS), then the last
        // folder, and appends /Documents. For example, /a/b/App.app/Data becomes /a/b/App.app,
        // then /a/b/Documents.
        string _path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        _path = _path.Substring(0, _path.LastIndexOf('/'));
        return _path + "/Documents";
    }




    public void freeCashButton()
    {
        GameObject go = Instantiate(FreeCash);
        // worldPositionStays is false, so the prefab keeps its own RectTransform layout under this
        // object.
        go.GetComponent<RectTransform>().SetParent(transform, false);
        go.name = "FreeCash";
    }



    /* Start - Set Default Values in PlayerPrefs */
    void setDefaultGamePrefs()
    {
        // Each key is written only when it is absent, so saved progress is kept. A first run
        // starts with 100 gold, 1000 cash, 10 of 10 energy, 0 XP and level 1. player_score is not
        // set here; GetInt returns 0 for it until it is first written.
        if (!PlayerPrefs.HasKey("hunt"))
        {
            PlayerPrefs.SetInt("hunt", 0);
        }

        if (!PlayerPrefs.HasKey("total_gold"))
        {
            PlayerPrefs.SetInt("total_gold", 100);
        }

        if (!PlayerPrefs.HasKey("total_cash"))
        {
            PlayerPrefs.SetInt("total_cash", 1000);
        }
        if (!PlayerPrefs.HasKey("total_energy"))
        {
            PlayerPrefs.SetInt("total_energy", 10);
        }
        if (!PlayerPrefs.HasKey("curr_energy"))
        {
            PlayerPrefs.SetInt("curr_energy", 10);
        }
        if (!PlayerPrefs.HasKey("curr_xp"))
        {
            PlayerPrefs.SetInt("curr_xp", 0);
        }

        if (!PlayerPrefs.HasKey("curr_lvl"))
        {
            PlayerPrefs.SetInt("curr_lvl", 1);
        }
    }
    /* Set Header UI */
    private void setHeaderUI(string type, int value)
    {
        // The type string picks one branch, and any other string does nothing. The value is added
        // to the stored key before the text is redrawn.
        if (type == "lvl")
        {
            PlayerPrefs.SetInt("curr_lvl", PlayerPrefs.GetInt("curr_lvl") + value);
            currentLvl = PlayerPrefs.GetInt("curr_lvl");
            lvlTxt.text = currentLvl.ToString();
        }
        if (type == "xp")
        {
            PlayerPrefs.SetInt("curr_xp", PlayerPrefs.GetInt("curr_xp") + value);
            currentXp = PlayerPrefs.GetInt("curr_xp");
            // xpNeeded holds the need for the level that was last loaded from the table.
            nextTargetXp = xpNeeded;
            xpText.text = currentXp.ToString() + "/" + nextTargetXp.ToString();
            xpBar.fillAmount = (float)currentXp / nextTargetXp;
            // Example: the need is 100, 80 is stored and 50 arrives, giving 130. The 30 left over
            // is kept, the level goes up by one, and the table is read again for the new level.
            if (currentXp >= nextTargetXp)
            {
                int remainingXpNext = currentXp - nextTargetXp;
                PlayerPrefs.SetInt("curr_xp", remainingXpNext);
                currentXp = PlayerPrefs.GetInt("curr_xp");
                // The level is raised first, so that the reload below finds the next level's
                // entry.
                setHeaderUI("lvl", 1);
                // xp & level up increamented
                TextAsset textAsset = Resources.Load("CustomData/PlayerLevels") as TextAsset;
                // The bundled resource is read again, not the persistent-data file.
                readingXmlData(textAsset.text);

                //get new target next lvl required xp from data base
                nextTargetXp = xpNeeded;
                xpText.text = currentXp.ToString() + "/" + nextTargetXp.ToString();
                xpBar.fillAmount = (float)currentXp / nextTargetXp;
                // Against the new level's need, this levels up again if the carried XP meets it.
                setHeaderUI("xp", 0);
            }
        }
        if (type == "gold")
        {
            PlayerPrefs.SetInt("total_gold", PlayerPrefs.GetInt("total_gold") + value);
            goldTxt.text = PlayerPrefs.GetInt("total_gold").ToString();
        }
        if (type == "cash")
        {
            PlayerPrefs.SetInt("total_cash", PlayerPrefs.GetInt("total_cash") + value);
            cashTxt.text = PlayerPrefs.GetInt("total_cash").ToString();
        }
        if (type == "score")
        {
            // The score has no header bar. It is only summed and shown.
            PlayerPrefs.SetInt("player_score", PlayerPrefs.GetInt("player_score") + value);
            scoreTxt.text = PlayerPrefs.GetInt("player_score").ToString();
        }
    }

    void Awake()
    {
        // Awake runs before any Start, so other objects' Start methods can use Instance.
        if (!Instance)
        {
            Instance = this;
        }
    }

    void Start()
    {

        // Defaults must exist before the table is read, because readingXmlData looks up curr_lvl.
        // The table must be loaded before the header, so the XP refresh uses the right need.
        setDefaultGamePrefs();
        TextAsset textAsset = Resources.Load("CustomData/PlayerLevels") as TextAsset;
        readingXmlData(textAsset.text);

        // An empty name matches no named task panel, so all task panels are hidden.
        OpenTask(string.Empty);
        /* Set Header UI */
        setHeaderUI("cash", 0);
        setHeaderUI("gold", 0);
        // Refreshing with 0 can still level up if the stored XP already meets the need.
        setHeaderUI("xp", 0);
        setHeaderUI("lvl", 0);
        setHeaderUI("score", 0);
        /* Set Header UI Done */

        if (PlayerPrefs.GetString("GameStatus").Equals("GameUp"))
        {
            // Returning from play: SetInitialReference picks the menu underneath, then the result
            // panel is placed on top.
            SetInitialReference();
            GameObject go = Instantiate(GameUp);
            go.name = "GameUp Menu";
            go.transform.SetParent(gameObject.transform, false);
        }
        else if (PlayerPrefs.GetString("GameStatus").Equals("GameOver"))
        {
            SetInitialReference();
            GameObject go = Instantiate(GameOver);
            go.name = "GameUp Menu";
            go.transform.SetParent(gameObject.transform, false);
        }
        else
        {
            // A first visit, or one still marked "NotSet", opens the main menu. Otherwise the
            // store opens until Level2_Completed is "true".
            if (!PlayerPrefs.HasKey("Level_Completed") ||
                            PlayerPrefs.GetString("Level_Completed").Equals("NotSet"))
            {
                // Both flags are set, so later visits take one of the other branches.
                PlayerPrefs.SetString("Level_Completed", "NotSet");
                PlayerPrefs.SetString("Level2_Completed", "false");
                OpenMenu("MainMenu");
            }
            else if (!PlayerPrefs.GetString("Level2_Completed").Equals("true"))
            {
                OpenMenu("StorePage");
                if(!PlayerPrefs.HasKey("Tutorial_Guide_PopUp"))
                {
                    // The tutorial shows on each start until DisableTutorialPopUp writes its key.
                    TutorialGuidePopUp.SetActive(true);
                }
            }
            else
            {
                OpenMenu("MainMenu");

            }
        }
        // With vSyncCount at 0, the frame rate follows Application.targetFrameRate instead of the
        // display refresh.
        QualitySettings.vSyncCount = 0;
        if (IntegrationManager.Instance)
        {
            IntegrationManager.Instance.ShowBanner();
        }
        // levelNo comes from the table entry for the level stored at start. For example, a
        // player_level of 3 shows the button.
        if (levelNo >= 3)
        {
            UnlockAllButton.SetActive(true);
        }
        else
        {
            UnlockAllButton.SetActive(false);
        }

        // Only this exact stored string hides the button. Any other value keeps the choice made
        // from the level.
        if (PlayerPrefs.GetString("UnlockAll").Equals("Secessfull"))
        {
            UnlockAllButton.SetActive(false);
        }
    }

    public void DisableTutorialPopUp()
    {
        // Any value makes HasKey true. The stored string itself is never read back.
        PlayerPrefs.SetString("Tutorial_Guide_PopUp", "Set");
        TutorialGuidePopUp.SetActive(false);
    }


    /// <summary>
    /// Follows the same choice as the fallback in Start, except that a player past Level2 lands on
    /// MissionSelection instead of MainMenu.
    /// </summary>
    private void SetInitialReference()
    {
        if (!PlayerPrefs.HasKey("Level_Completed") ||
                          PlayerPrefs.GetString("Level_Completed").Equals("NotSet"))
        {
            PlayerPrefs.SetString("Level_Completed", "NotSet");
            PlayerPrefs.SetString("Level2_Completed", "false");
            OpenMenu("MainMenu");
        }
        else if (!PlayerPrefs.GetString("Level2_Completed").Equals("true"))
        {
            OpenMenu("StorePage");
            if (!PlayerPrefs.HasKey("Tutorial_Guide_PopUp"))
            {
                TutorialGuidePopUp.SetActive(true);
            }
        }
        else
        {
            OpenMenu("MissionSelection");

        }


    }

    void OnEnable()
    {
        // The effects start stopped. Only UpdateCash and UpdateGold play them.
        CashEffect.Stop();
        GoldEffect.Stop();
    }
    // A scene load (collectReward) can end a counter early; what it was adding is stored all the same.
    void OnDisable()
    {
        if (isCashUpdated)
        {
            // cashValue holds the sum of all pending increments, so the stored total gets the full
            // amount even if the display stopped short.
            setHeaderUI("cash", cashValue);
        }
        if (isGoldUpdated)
        {
            setHeaderUI("gold", goldValue);
        }
    }
    void Update()
    {
        // Escape also reports the Android back button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while a PopUp or Loading object exists.
            if (!FindObjectOfType<PopUp>())
            {
                if (!FindObjectOfType<Loading>())
                {
                    // Routes like Back: the first fully visible menu in the array decides where to
                    // go, and the loop then stops.
                    foreach (GameObject obj in Menues)
                    {
                        if (obj.GetComponent<CanvasGroup>().alpha == 1)
                        {
                            if (obj.name == "MainMenu")
                            {
                                // Finding an object named "Exit" stops a second exit dialog from
                                // opening.
                                if (!GameObject.Find("Exit"))
                                {
                                    if (!FindObjectOfType<Loading>())
                                    {
                                        GameObject go = Instantiate(popup);
                                        go.name = "Exit";
                                        go.GetComponent<RectTransform>().SetParent(transform, false);
                                        go.GetComponent<DialogBox>().SetPopUpDetails("Exit", "Quit", "Yes", "No", "Do you want to exit?");
                                        if (IntegrationManager.Instance)
                                            IntegrationManager.Instance.OnExitScreen();
                                    }
                                }
                                break;
                            }
                            else if (obj.name == "MissionSelection")
                            {
                                OpenMenu("MainMenu");
                                break;
                            }
                            else if (obj.name == "Tasks")
                            {
                                OpenMenu("MainMenu");
                                break;
                            }
                            else if (obj.name == "StorePage")
                            {
                                OpenMenu("MissionSelection");
                                break;
                            }
                            else if (obj.name == "SkinPage")
                            {
                                OpenMenu("StorePage");
                                break;
                            }
                            else if (obj.name == "MoreGames")
                            {
                                OpenMenu("MainMenu");
                                break;
                            }
                            else if (obj.name == "Settings")
                            {
                                OpenMenu("MainMenu");
                                break;
                            }
                        }
                    }
                }
            }
        }

        // The cash and gold counters climb 10 per frame, since any frame time passes 0.0001s. The
        // stored total changes once, when the display reaches the target.
        if (isCounter)
        {
            timerCash += Time.deltaTime;
            timerGold += Time.deltaTime;
            if (isCashUpdated)
            {
                if (timerCash >= 0.0001f)
                {
                    timerCash = 0;
                    // Steps of 10 can overshoot. Going from 1000 to 1025 shows 1000, 1010, 1020,
                    // 1030 and then stops, and setHeaderUI then redraws the exact stored 1025.
                    cashCurrent += 10;
                    cashTxt.color = Color.cyan;

                    cashTxt.text = cashCurrent.ToString();

                }
                if (cashCurrent >= cashTarget)
                {
                    isCashUpdated = false;
                    setHeaderUI("cash", cashValue);

                    cashTxt.color = Color.white;



                    // Cleared so the next UpdateCash starts from the stored total with nothing
                    // pending.
                    cashTarget = 0;
                    cashValue = 0;
                    CashEffect.Stop();
                }
            }
            if (isGoldUpdated)
            {
                if (timerGold >= 0.0001f)
                {
                    timerGold = 0;
                    // Gold counts the same way as cash, in steps of 10, with the same overshoot.
                    goldCurrent += 10;
                    goldTxt.color = Color.cyan;

                    goldTxt.text = goldCurrent.ToString();

                }
                if (goldCurrent >= goldTarget)
                {
                    isGoldUpdated = false;
                    setHeaderUI("gold", goldValue);

                    goldTxt.color = Color.white;



                    // Cleared so the next UpdateGold starts from the stored total with nothing
                    // pending.
                    goldTarget = 0;
                    goldValue = 0;
                    GoldEffect.Stop();
                }
            }
        }

        //*********** Alpha Lerp System between Screens
        if (currentAlphaObj)
        {
            if (currentAlphaObj.alpha != nextTargetAlpha)
            {
                // Moves 10 alpha units per second, so a full fade takes 0.1 s. MoveTowards lands
                // exactly on the target, so the inequality check stops changing the alpha once the
                // fade is done.
                currentAlphaObj.alpha = Mathf.MoveTowards(currentAlphaObj.alpha, nextTargetAlpha, Time.deltaTime * 10f);
            }
        }
        if (preAlphaObj)
        {
            if (preAlphaObj.alpha != preTargetAlpha)
            {
                preAlphaObj.alpha = Mathf.MoveTowards(preAlphaObj.alpha, preTargetAlpha, Time.deltaTime * 10f);
            }
        }
    }
    /// <summary>
    /// Sends an analytics event only for the two named panels. It then shows the panel with the
    /// matching name and hides every other one.
    /// </summary>
    public void OpenTask(string name)
    {
        if (name.Equals("daily_tasks"))
        {
            IntegrationManager.Instance.SetEvent("Daily Task Screen");
        }
        else if (name.Equals("achievements"))
        {
            IntegrationManager.Instance.SetEvent("Game Achevements Screen");
        }
        foreach (GameObject obj in Tasks)
        {
            if (obj.name == name)
            {
                CanvasGroup cg = obj.GetComponent<CanvasGroup>();
                cg.alpha = 1;
                cg.interactable = true;
                cg.blocksRaycasts = true;
            }
            else
            {
                CanvasGroup cg = obj.GetComponent<CanvasGroup>();
                cg.alpha = 0;
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
        }
    }

    public void OpenMenu(string name)
    {
        // Each event is sent only when an IntegrationManager exists. Menus that are not listed
        // send no event.
        if (IntegrationManager.Instance)
        {
            if (name.Equals("MainMenu"))
            {
                IntegrationManager.Instance.SetEvent("Home Screen");
            }
            else if (name.Equals("MissionSelection"))
            {
                IntegrationManager.Instance.SetEvent("MissionSelectionScreen");
            }
            else if (name.Equals("SkinPage"))
            {
                IntegrationManager.Instance.SetEvent("Skin Screen");
            }
            else if (name.Equals("StorePage"))
            {
                IntegrationManager.Instance.SetEvent("GunStore Screen");
            }
            else if (name.Equals("Settings"))
            {
                IntegrationManager.Instance.SetEvent("settings Screen");
            }
            else if (name.Equals("MoreGames"))
            {
                IntegrationManager.Instance.SetEvent("MoreGames Screen");
            }
        }
        // The 3D preview is swapped before the CanvasGroups start to change.
        Enable3dObjects(name);
        foreach (GameObject obj in Menues)
        {
            if (obj.name == name)
            {
                CanvasGroup cgFor = obj.GetComponent<CanvasGroup>();
                // There is a single fade-in slot, so opening another menu mid-fade replaces the
                // one being faded in.
                currentAlphaObj = cgFor;
                nextTargetAlpha = 1;
                // A menu opened again while it fades out stops fading out.
                if (preAlphaObj == cgFor)
                {
                    preAlphaObj = null;
                }
                cgFor.interactable = true;
                cgFor.blocksRaycasts = true;
            }
            else
            {
                // A fully visible menu fades out; one only part-way faded is hidden at once.
                if (obj.GetComponent<CanvasGroup>().alpha == 1)
                {
                    CanvasGroup cgFor = obj.GetComponent<CanvasGroup>();
                    // There is a single fade-out slot. A later fully visible menu in the array
                    // replaces an earlier one.
                    preAlphaObj = cgFor;
                    preTargetAlpha = 0;
                    cgFor.interactable = false;
                    cgFor.blocksRaycasts = false;
                }
                else
                {
                    CanvasGroup cgFor = obj.GetComponent<CanvasGroup>();
                    cgFor.alpha = 0;
                    cgFor.interactable = false;
                    cgFor.blocksRaycasts = false;
                }
            }
        }
    }

    void DisablAll()
    {
        for (int x = 0; x < ObjectsOnCanvas.Length; x++)
        {
            ObjectsOnCanvas[x].SetActive(false);
        }
    }

    void Enable3dObjects(string Menu)
    {
        // Menus without a case look up "F_k". If no object has that name, every object stays
        // hidden.
        DisablAll();
        string objname;
        switch (Menu)
        {
            case "MainMenu":
                objname = "Army_hero_without_rig";
                break;
            case "StorePage":
                objname = "weapons";
                break;
            case "SkinPage":
                objname = "GunSkined";
                break;
            default:
                objname = "F_k";
                break;
        }

        for (int x = 0; x < ObjectsOnCanvas.Length; x++)
        {
            if ((ObjectsOnCanvas[x].gameObject.name).Equals(objname))
            {
                ObjectsOnCanvas[x].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same routing as Escape in Update, but without the PopUp check and the outer Loading check.
    /// </summary>
    public void Back()
    {
        foreach (GameObject obj in Menues)
        {
            if (obj.GetComponent<CanvasGroup>().alpha == 1)
            {
                if (obj.name == "MainMenu")
                {
                    if (!GameObject.Find("Exit"))
                    {
                        if (!FindObjectOfType<Loading>())
                        {
                            GameObject go = Instantiate(popup);
                            go.name = "Exit";
                            go.GetComponent<RectTransform>().SetParent(transform, false);
                            go.GetComponent<DialogBox>().SetPopUpDetails("Exit", "Quit", "Yes", "No", "Do you want to exit?");
                            if (IntegrationManager.Instance)
                                IntegrationManager.Instance.OnExitScreen();
                        }
                    }
                    break;
                }
                else if (obj.name == "MissionSelection")
                {
                    OpenMenu("MainMenu");
                    break;
                }
                else if (obj.name == "Tasks")
                {
                    OpenMenu("MainMenu");
                    break;
                }
                else if (obj.name == "StorePage")
                {
                    OpenMenu("MissionSelection");
                    break;
                }
                else if (obj.name == "SkinPage")
                {
                    OpenMenu("StorePage");
                    break;
                }
                else if (obj.name == "MoreGames")
                {
                    OpenMenu("MainMenu");
                    break;
                }
                else if (obj.name == "Settings")
                {
                    OpenMenu("MainMenu");
                    break;
                }
            }
        }
    }

    /* Start - Particle Effect For Coin and Ruby Increment */

    bool isCounter;
    float timerCash, timerGold;
    public ParticleSystem CashEffect, GoldEffect;

    public float timeToReachfrom;
    public float timeToReach;
    public float timeToReachDefault = 2f;
    public bool isReached;
    public bool isOnDefault;
    public bool goToDefault;
    public string CurrentMenuName = string.Empty;
    public Transform CameraLookMenu;
    public GameObject[] cameraViewPoint;
    CanvasGroup currentAlphaObj;
    CanvasGroup preAlphaObj;
    float nextTargetAlpha;
    float preTargetAlpha;

    public Transform CameraDefaultaPos;

    /// <summary>
    /// Target is where the display should end, Current is the number shown, and Value is the
    /// pending sum not yet stored.
    /// </summary>
    int cashTarget, cashCurrent, cashValue;
    int goldTarget, goldCurrent, goldValue;
    int xpTarget, xpCurrent, xpValue;
    int lvlTarget, lvlCurrent, lvlValue;
    bool isCashUpdated;
    bool isGoldUpdated;
    bool isXpUpdated;
    bool isLevelUpdated;
    /* Function to Update values in particle effects.
    * Input is the actual increment in value, which will be required to added to gold and ruby respectively.
    * calculate the prev value of gold and ruby, and targeted value after particle effect.
    * start the particle effects.
    * */
    public void UpdateCash(int inc)
    {
        // Example: 1000 is stored and 0 is pending. inc 50 sets the target to 1050 and the pending
        // sum to 50. A second call with 20 during the count restarts the display at 1000, with a
        // target of 1070 and 70 pending.
        isCounter = true;
        cashCurrent = PlayerPrefs.GetInt("total_cash");
        cashTarget = PlayerPrefs.GetInt("total_cash") + cashValue + inc;
        isCashUpdated = true;
        cashValue += inc;
        CashEffect.Play();
    }
    public void UpdateGold(int inc)
    {
        isCounter = true;
        goldCurrent = PlayerPrefs.GetInt("total_gold");
        // Same bookkeeping as UpdateCash, using the gold keys and fields.
        goldTarget = PlayerPrefs.GetInt("total_gold") + goldValue + inc;
        goldValue += inc;
        isGoldUpdated = true;
        GoldEffect.Play();
    }

    public void UpdateEnergy(int inc)
    {

    }
    public void UpdateXP(int inc)
    {
        // Goes through the XP branch, so a large inc can raise several levels in a row.
        setHeaderUI("xp", inc);
    }
    /// <summary>
    /// inc is added to the stored level; the message shows the new level.
    /// </summary>
    public void UpdateLevel(int inc)
    {
        // The message is built before the level is added. With 4 stored and inc 1, it reads "Level
        // 5 Up".
        callback.text = "Level " + (PlayerPrefs.GetInt("curr_lvl") + inc) + " Up";
        setHeaderUI("lvl", inc);
    }
    public void UpdateScore(int inc)
    {
        setHeaderUI("score", inc);
    }
    /* End */

    /* Start - Buy Features Section */
    public bool buyFromCash(int cost)
    {
        // Checks only the stored cash. Amounts still counting up in cashValue cannot be spent yet.
        if (cost <= PlayerPrefs.GetInt("total_cash"))
        {
            PlayerPrefs.SetInt("total_cash", PlayerPrefs.GetInt("total_cash") - cost);
            print("Nowwwww Total Cash" + PlayerPrefs.GetInt("total_cash"));
            // The total is already written, so setHeaderUI is called with 0 only to redraw it.
            setHeaderUI("cash", 0);

            return true;
        }
        return false;
    }

    public bool buyFromGold(int cost)
    {
        // Same check as buyFromCash, against stored gold; returns false and changes nothing when
        // the gold is short.
        if (cost <= PlayerPrefs.GetInt("total_gold"))
        {
            PlayerPrefs.SetInt("total_gold", PlayerPrefs.GetInt("total_gold") - cost);
            setHeaderUI("gold", 0);
            return true;
        }
        return false;
    }
}
