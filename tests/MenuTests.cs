/*
 * Checks the MainMenuNew scene. Menus are looked up by name and compared through their CanvasGroup
 * alpha, so 1 means shown and 0 hidden. Program.Screen gives a text dump of the on-screen fields.
 * Money, XP and level checks read both the header texts and the PlayerPrefs totals, which differ
 * while a count-up is still running.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void AnEmptySaveGetsDefaultsShownInTheHeaderOverTheMainMenu()
    {
        // An empty save yields 1000 cash, 100 gold, level 1 and 0 of 100 XP, shown on screen and
        // also written to PlayerPrefs. Level2_Completed is stored as the string false.
        Load("MainMenuNew");
        string screen = Program.Screen();
        foreach (string line in new[] { "cashTxt: 1000", "goldTxt: 100", "lvlTxt: 1", "xpText: 0/100", "MainMenu: visible, alpha 1" })
        {
            Assert.Contains(line, screen);
        }
        Assert.Equal(1000, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(100, PlayerPrefs.GetInt("total_gold"));
        Assert.Equal(0, PlayerPrefs.GetInt("curr_xp"));
        Assert.Equal("false", PlayerPrefs.GetString("Level2_Completed"));
        Assert.Contains("ShowBanner", log.ToString());
    }

    [Fact]
    public void CompletedLevelsOpenTheStoreWithItsTutorialThenTheMainMenu()
    {
        Seed();
        Load("GamePlay");
        // After level 1 is completed, the menu opens on the store with its tutorial popup half a
        // second in. After DisableTutorialPopUp, the popup stays off on later loads.
        Find<GamePlayController>().LevelCompleted();
        // GameStatus is deleted before each menu load, since Play.Results shows that a stored
        // status brings up the results screen.
        PlayerPrefs.DeleteKey("GameStatus");
        Load("MainMenuNew");
        Run(0.5f);
        Assert.Equal(1, Alpha("StorePage"));
        Assert.True(Find<GameController>().TutorialGuidePopUp.activeSelf);
        Find<GameController>().DisableTutorialPopUp();
        Load("MainMenuNew");
        Assert.False(Find<GameController>().TutorialGuidePopUp.activeSelf);

        Load("GamePlay");
        // A second completion marks Level2_Completed, and this time the menu opens on MainMenu
        // with the store hidden.
        Find<GamePlayController>().LevelCompleted();
        Assert.Equal("true", PlayerPrefs.GetString("Level2_Completed"));
        PlayerPrefs.DeleteKey("GameStatus");
        Load("MainMenuNew");
        Run(0.5f);
        Assert.Equal(1, Alpha("MainMenu"));
        Assert.Equal(0, Alpha("StorePage"));
    }

    [Fact]
    public void UnlockAllShowsFromPlayerLevelThreeUntilBought()
    {
        Load("MainMenuNew");
        // UnlockAll is hidden at player level 1 and shown once curr_lvl is 3. It is hidden again
        // once UnlockAll holds Secessfull.
        Assert.False(Find<GameController>().UnlockAllButton.activeSelf);
        PlayerPrefs.SetInt("curr_lvl", 3);
        Load("MainMenuNew");
        Assert.True(Find<GameController>().UnlockAllButton.activeSelf);
        PlayerPrefs.SetString("UnlockAll", "Secessfull");
        Load("MainMenuNew");
        Assert.False(Find<GameController>().UnlockAllButton.activeSelf);
    }

    [Fact]
    public void OpenMenuFadesOverFramesAndShowsTheMenusModel()
    {
        Load("MainMenuNew");
        Do("GameController.OpenMenu:StorePage");
        // Right after OpenMenu both alphas lie between 0.1 and 0.9, so the fade is mid-way. By 0.2
        // seconds (12 frames) it is done, and the weapons model stands in place of the hero model.
        Assert.InRange(Alpha("StorePage"), 0.1f, 0.9f);
        Assert.InRange(Alpha("MainMenu"), 0.1f, 0.9f);
        Run(0.2f);
        Assert.Equal(1, Alpha("StorePage"));
        Assert.Equal(0, Alpha("MainMenu"));
        Assert.NotNull(GameObject.Find("weapons"));
        Assert.Null(GameObject.Find("Army_hero_without_rig"));
        // OpenTask switches tabs with no fade, and each screen opened logs its SetEvent line.
        Do("GameController.OpenTask:daily_tasks");
        Assert.Equal(1, Alpha("daily_tasks"));
        Assert.Equal(0, Alpha("achievements"));
        Assert.Contains("SetEvent GunStore Screen", log.ToString());
        Assert.Contains("SetEvent Daily Task Screen", log.ToString());
    }

    /// <summary>
    /// Each row gives a menu and where Back leads from it: the store returns to mission selection,
    /// the skin page to the store, and the rest to the main menu.
    /// </summary>
    [Theory]
    [InlineData("MissionSelection", "MainMenu")]
    [InlineData("Tasks", "MainMenu")]
    [InlineData("StorePage", "MissionSelection")]
    [InlineData("SkinPage", "StorePage")]
    [InlineData("MoreGames", "MainMenu")]
    [InlineData("Settings", "MainMenu")]
    public void BackFollowsEachMenusRoute(string menu, string back)
    {
        Load("MainMenuNew");
        Do("GameController.OpenMenu:" + menu, "wait:0.5", "GameController.Back", "wait:0.5");
        Assert.Equal(1, Alpha(back));
        Assert.Equal(0, Alpha(menu));
    }

    [Fact]
    public void EscapeGoesBackAndOnTheMainMenuAsksOnceToExit()
    {
        Load("MainMenuNew");
        // Escape acts as Back from Settings, and on the main menu it opens the Exit dialog
        // instead.
        Do("GameController.OpenMenu:Settings", "wait:0.5", "key:Escape", "wait:0.5");
        Assert.Equal(1, Alpha("MainMenu"));
        Do("key:Escape");
        Assert.Equal("Do you want to exit?", GameObject.Find("Exit").GetComponent<DialogBox>().message.text);
        // A further Escape and a Back while the dialog is up still leave one DialogBox, and
        // OnExitScreen is logged.
        Do("key:Escape", "GameController.Back");
        Assert.Single(Object.FindObjectsOfType<DialogBox>());
        Assert.Contains("OnExitScreen", log.ToString());
    }

    [Fact]
    public void CashAndGoldCountUpOverFramesThenStoreTheTotal()
    {
        Load("MainMenuNew");
        GameController menu = Find<GameController>();
        // After one frame both shown values are up by 10 while the stored totals are unchanged.
        // After a second the counts finish and 1250 and 130 are stored.
        menu.UpdateCash(250);
        menu.UpdateGold(30);
        Run(1 / 60f);
        Assert.Equal("1010", menu.cashTxt.text);
        Assert.Equal("110", menu.goldTxt.text);
        Assert.Equal(1000, PlayerPrefs.GetInt("total_cash"));
        Run(1);
        Assert.Equal(1250, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(130, PlayerPrefs.GetInt("total_gold"));
        Assert.Equal("130", menu.goldTxt.text);
        // Calls made in a row add up: 100 and 50 take cash from 1250 to 1400, and 5 twice takes
        // gold from 130 to 140.
        menu.UpdateCash(100);
        menu.UpdateCash(50);
        menu.UpdateGold(5);
        menu.UpdateGold(5);
        Run(1);
        Assert.Equal(1400, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(140, PlayerPrefs.GetInt("total_gold"));
        // UpdateLevel(1) raises level 1 to 2 and shows Level 2 Up.
        menu.UpdateLevel(1);
        Assert.Equal("Level 2 Up", menu.callback.text);
        Assert.Equal("2", menu.lvlTxt.text);
        menu.UpdateScore(40);
        Assert.Equal("40", menu.scoreTxt.text);
        menu.freeCashButton();
        Assert.NotNull(GameObject.Find("FreeCash"));
    }

    /// <summary>
    /// For 120 XP, 100 reach level 2 and 20 remain of the 200 needed next. For 350 XP, 100 and then
    /// 200 reach level 3, and 50 remain of 300.
    /// </summary>
    [Theory]
    [InlineData(120, 2, "20/200")]
    [InlineData(350, 3, "50/300")]
    public void XpCarriesTheSurplusOverEachLevelUp(int xp, int level, string shown)
    {
        Load("MainMenuNew");
        GameController menu = Find<GameController>();
        menu.UpdateXP(xp);
        Assert.Equal(level, PlayerPrefs.GetInt("curr_lvl"));
        Assert.Equal(level.ToString(), menu.lvlTxt.text);
        Assert.Equal(shown, menu.xpText.text);
    }

    [Fact]
    public void BuyingRefusesACostAboveTheBalance()
    {
        Load("MainMenuNew");
        GameController menu = Find<GameController>();
        // A cost one above the balance is refused, both 1001 against 1000 cash and 101 against 100
        // gold. Spending exactly 100 gold is allowed, leaving gold at 0 and cash untouched.
        Assert.False(menu.buyFromCash(1001));
        Assert.False(menu.buyFromGold(101));
        Assert.True(menu.buyFromGold(100));
        Assert.Equal("0", menu.goldTxt.text);
        Assert.Equal(1000, PlayerPrefs.GetInt("total_cash"));
    }

    [Fact]
    public void TheStoreShowsAGunsStatsAndSellsItForCash()
    {
        Load("MainMenuNew");
        // One press right from the first gun selects the AK-74, the second of five. Buying it at
        // 600 leaves 400 cash, stores gun_1 as 1, and shows equipped with the select button.
        Do("StoreMangerDirect.RightSelectionPressed");
        StoreMangerDirect store = Find<StoreMangerDirect>();
        Assert.Equal("AK-74", store.GunNameText.text);
        Assert.Equal("\t\t\tPrice  :600", store.gunPriceText.text);
        Assert.Equal("50%", store.FireRateText.text);
        Assert.Equal(0.45f, store.DamageFiller.fillAmount, 3);
        Assert.Equal("Buy", store.priceText.text);
        Assert.False(store.SelectButton.activeSelf);
        Assert.Equal(new[] { false, true, false, false, false }, store.WeaponArray.Select(gun => gun.activeSelf));
        Do("StoreMangerDirect.OnBuyClick");
        Assert.Equal(400, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(1, PlayerPrefs.GetInt("gun_1"));
        Assert.Equal("equipped", store.priceText.text);
        Assert.True(store.SelectButton.activeSelf);
    }

    [Fact]
    public void TheStoreStopsAtEitherEndAndInAppPurchasesAnswerUnpaid()
    {
        Load("MainMenuNew");
        StoreMangerDirect store = Find<StoreMangerDirect>();
        // Pressing left at the first gun stays on the M16 and hides the left arrow. Five presses
        // right stop at the Dragunov, the last of five, with the right arrow hidden.
        store.LeftSelectionPressed();
        Assert.Equal("M16", store.CurrentGunName);
        Assert.False(store.leftArrow.activeSelf);
        for (int i = 0; i < 5; i++)
        {
            store.RightSelectionPressed();
        }
        Assert.Equal("Dragunov", store.CurrentGunName);
        Assert.False(store.rightArrow.activeSelf);
        // Buying the Dragunov leaves Buy shown. Buying the gun to its left logs gun_3 as not paid.
        // Neither gun_3 nor gun_4 is stored, and cash stays at 1000.
        store.OnBuyClick();
        Assert.Equal("Buy", store.priceText.text);
        store.LeftSelectionPressed();
        store.OnBuyClick();
        Assert.Equal(0, PlayerPrefs.GetInt("gun_3") + PlayerPrefs.GetInt("gun_4"));
        Assert.Equal(1000, PlayerPrefs.GetInt("total_cash"));
        Assert.Contains("Purchase_NonConsumable gun_3: not paid", log.ToString());
    }
}
