/*
 * Drives the GamePlay scene through Play's helpers. Seed writes the season, series, level,
 * completed count and clock into PlayerPrefs, and Load builds the scene and runs one frame. Run
 * advances whole frames at 60 a second, so Run(0.5f) is 30 frames. Do passes steps written as
 * Type.Method, Type.Method:argument, key:Name or wait:seconds to Program.Do. StartLevel seeds
 * level 1 with a completed count of 2, loads the scene and picks the AK-74, after which the first
 * wave is running. The assertions read HUD texts, active flags and the PlayerPrefs keys the game
 * writes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class GamePlayTests : Play
{
    [Fact]
    public void ALevelWaitsForAGunThenStartsItsFirstWave()
    {
        // Seeds Primary level 2 with a completed count of 3 and the default GPTime of 60 seconds.
        Seed(level: 2, comp: 3);
        Load("GamePlay");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal("(100.00, 0.00, 0.00)", player.transform.position.ToString());
        Run(2);
        GamePlayController game = Find<GamePlayController>();
        // Two seconds in, with no gun chosen, the timer and progress texts are both still empty,
        // so the level holds until SelectGun.
        Assert.Equal("", game.GameTimerTxt.text + game.progressTxt.text);
        Do("GunSelectionScript.SelectGun:AK-101");
        // Choosing a gun starts the level with five enemies counted in all: two in wave 0 and
        // three in wave 1, as the next two tests show.
        Assert.Equal("5 Enemies left", game.progressTxt.text);
        Assert.Equal(3, Find<DemoScript>().targets.Count);
        PlayerWeapons weapons = Find<PlayerWeapons>();
        Run(0.5f);
        Assert.True(weapons.weaponOrder[2].activeSelf);
        // By three seconds after the choice, the third slot is the only active weapon and the
        // clock, counting down from the seeded 60, reads 00:0:56.
        Run(2.5f);
        Assert.Equal(new[] { false, false, true }, weapons.weaponOrder.Select(w => w.activeSelf));
        Assert.Equal("00:0:56", game.GameTimerTxt.text);
        // The agent is sent 20 units along z from the start at (100, 0, 0), and one second later
        // the player has moved between 1 and 5 units along z.
        Assert.Equal("(100.00, 0.00, 20.00)", player.GetComponent<NavMeshAgent>().destination.ToString());
        Run(1);
        Assert.InRange(player.transform.position.z, 1f, 5f);
    }

    [Fact]
    public void EachDeathCountsDownAndAClearedWaveBringsTheNext()
    {
        uh_LevelManager levels = StartLevel();
        GamePlayController game = Find<GamePlayController>();
        // Two deaths clear wave 0's two enemies, leaving the three of wave 1.
        Do("uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie");
        Assert.Equal("3 Enemies left", game.progressTxt.text);
        GameObject wave = levels.TotalLevel[0].Level.Enemies[1];
        Assert.False(wave.activeSelf);
        // Wave 1 switches on only after half a second (30 frames), and the player's agent then
        // heads to (0, 0, 40).
        Run(0.5f);
        Assert.True(wave.activeSelf);
        Assert.Equal("(0.00, 0.00, 40.00)", GameObject.FindGameObjectWithTag("Player").GetComponent<NavMeshAgent>().destination.ToString());
        Assert.Equal(5, Find<DemoScript>().targets.Count);
        // Wave 1's enemies start unalerted, and two seconds later every one of them is alerted.
        Assert.DoesNotContain(Object.FindObjectsOfType<TerroristController>(), enemy => enemy.isAlerted);
        Run(2);
        Assert.All(Object.FindObjectsOfType<TerroristController>(), enemy => Assert.True(enemy.isAlerted));
        // Three more deaths end wave 1, and after a three-second wait the status text reads
        // Mission Complete.
        Do("uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie", "wait:3");
        Assert.Equal("0 Enemies left", game.progressTxt.text);
        Assert.Equal("Mission Complete", game.LevelStatusText.text);
    }

    [Fact]
    public void TheNKeySkipsAWaveAndItsEnemiesAddToThoseLeft()
    {
        uh_LevelManager levels = StartLevel();
        // One death leaves one of wave 0's two enemies. Pressing N then moves to step 1, whose
        // count of 4 is that one plus wave 1's three, and switches wave 1 on at once.
        levels.EnemyDie();
        Do("key:N");
        Assert.Equal(1, levels.CurrentStep);
        Assert.Equal(4, levels.TotalEnemyForCurrentStep);
        Assert.True(levels.TotalLevel[0].Level.Enemies[1].activeSelf);
    }

    [Fact]
    public void ACompletedLevelGivesStarsTypesItsMessageUnlocksTheNextAndLeaves()
    {
        StartLevel();
        // Five deaths end both waves, and by the time the steps return the completion flag and the
        // GameUp status are already stored.
        Do("uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie");
        Assert.Equal("true", PlayerPrefs.GetString("Level_Completed"));
        Assert.Equal("GameUp", PlayerPrefs.GetString("GameStatus"));
        // At 4.5 seconds the panel shows two of three stars and the completed count is still the
        // seeded 2. It rises to 3 by 6.5 seconds, and by 8 seconds the main menu has loaded.
        Run(4.5f);
        GamePlayController game = Find<GamePlayController>();
        Assert.Equal("Mission Complete", game.LevelStatusText.text);
        Assert.Equal("The hostages are free.", game.LevelStatusMsg.text);
        Assert.Equal(new[] { true, true, false }, game.StarsActive.Select(star => star.activeSelf));
        Assert.Equal(2, PlayerPrefs.GetInt("S1Primary_LevelComp"));
        Run(2);
        Assert.Equal(3, PlayerPrefs.GetInt("S1Primary_LevelComp"));
        Run(1.5f);
        Assert.Equal("MainMenuNew", Application.loadedLevelName);
    }

    /// <summary>
    /// Hit points at completion set the star count: 120 gives three, 80 gives two and 30 gives one.
    /// Only these three values are pinned.
    /// </summary>
    [Theory]
    [InlineData(120, 3)]
    [InlineData(80, 2)]
    [InlineData(30, 1)]
    public void StarsFollowThePlayersHitPoints(float hitPoints, int stars)
    {
        Seed();
        Load("GamePlay");
        Find<FPSPlayer>().hitPoints = hitPoints;
        Find<GamePlayController>().LevelCompleted();
        Run(4);
        Assert.Equal(stars, Find<GamePlayController>().StarsActive.Count(star => star.activeSelf));
    }

    /// <summary>
    /// Primary level 3 with a count of 4 goes to 5, and Daily level 2 with 3 goes to 4, each level
    /// being one below its count. Primary level 1 with 4 stays at 4, and Support level 15 with 9
    /// drops to 2. A time of 0 leaves GPTime unset.
    /// </summary>
    [Theory]
    [InlineData("Primary", 3, 4, 5)]
    [InlineData("Primary", 1, 4, 4)]
    [InlineData("Support", 15, 9, 2)]
    [InlineData("Daily", 2, 3, 4)]
    public void TheNextLevelUnlocksOnlyFromTheNewestAndPastTheCapGoesBackToTwo(string series, int level, int comp, int unlocked)
    {
        Seed(series, level, comp, 0f);
        Load("GamePlay");
        Find<GamePlayController>().LevelCompleted();
        Run(6.5f);
        Assert.Equal(unlocked, PlayerPrefs.GetInt("S1" + series + "_LevelComp"));
        // Only Support adds a contract, and only Daily stores Done with 86400 seconds (one day)
        // remaining. The other series leave both keys at their defaults.
        Assert.Equal(series == "Support" ? 1 : 0, PlayerPrefs.GetInt("GameContracts"));
        Assert.Equal(series == "Daily" ? "Done" : "", PlayerPrefs.GetString("DailyMission"));
        Assert.Equal(series == "Daily" ? 86400f : 0f, PlayerPrefs.GetFloat("DailyMissionRemainingTime"));
    }

    [Fact]
    public void TheClockRunningOutEndsInGameOverWithTheFailureMessage()
    {
        // A Daily level with a 3-second clock has stored GameOver and a NotDone daily mission
        // within 2.5 seconds of the gun being chosen.
        Seed("Daily", time: 3f);
        Load("GamePlay");
        Do("GunSelectionScript.SelectGun:AK-74", "wait:2.5");
        Assert.Equal("GameOver", PlayerPrefs.GetString("GameStatus"));
        Assert.Equal("NotDone", PlayerPrefs.GetString("DailyMission"));
        Run(4);
        GamePlayController game = Find<GamePlayController>();
        Assert.Equal("Game Over", game.LevelStatusText.text);
        Assert.Equal("The hostages were lost.", game.LevelStatusMsg.text);
        // A lost level lights zero or one star, and the menu loads 5.5 seconds after the steps.
        Assert.InRange(game.StarsActive.Count(star => star.activeSelf), 0, 1);
        Run(1.5f);
        Assert.Equal("MainMenuNew", Application.loadedLevelName);
    }

    [Fact]
    public void ADeadPlayerEndsTheLevelAndStopsTheClock()
    {
        StartLevel();
        GamePlayController game = Find<GamePlayController>();
        Run(1);
        // PlayerDead freezes the timer text, which is unchanged two seconds later, and stores
        // GameOver.
        game.PlayerDead();
        string clock = game.GameTimerTxt.text;
        Run(2);
        Assert.Equal(clock, game.GameTimerTxt.text);
        Assert.Equal("GameOver", PlayerPrefs.GetString("GameStatus"));
    }

    [Fact]
    public void WithoutAStoredTimeTheClockRunsFromNinetySeconds()
    {
        // With GPTime unset the clock starts at 90. Half a second later 89.5 remain, shown as
        // 00:1:29, which is one minute and 29 whole seconds.
        Seed(time: 0f);
        Load("GamePlay");
        Do("GunSelectionScript.SelectGun:AK-74", "wait:0.5");
        Assert.Equal("00:1:29", Find<GamePlayController>().GameTimerTxt.text);
    }

    [Fact]
    public void PauseStopsTimeAndItsButtonsReplayOrLeaveThroughTheLoadingScreen()
    {
        StartLevel();
        GamePlayController game = Find<GamePlayController>();
        // Pausing sets timeScale to 0, opens PauseMenu and logs OnGamePause. With time stopped,
        // the timer text holds through a second of frames.
        Do("GamePlayController.Hud:pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseMenu"));
        Assert.Contains("OnGamePause", log.ToString());
        string clock = game.GameTimerTxt.text;
        Run(1);
        Assert.Equal(clock, game.GameTimerTxt.text);
        // Replay goes through a Loading object, and within 0.1 seconds GamePlay is loaded again
        // with timeScale back at 1 and no PauseMenu. The main button does the same for
        // MainMenuNew.
        game.pauseButtonsAction("replay");
        Assert.NotNull(Object.FindObjectOfType<Loading>());
        Run(0.1f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenu"));
        Do("GamePlayController.Hud:pause", "GamePlayController.pauseButtonsAction:main", "wait:0.1");
        Assert.Equal("MainMenuNew", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheHudShowsAndFadesHitsAndKeepsScoreAndBonus()
    {
        // Sounds is stored as the string True before the scene loads, and the HeadShoot check at
        // the end runs under that setting.
        PlayerPrefs.SetString("Sounds", "True");
        StartLevel();
        GamePlayController game = Find<GamePlayController>();
        // The head hit shows Head Shot at full alpha 0.3 seconds later and has faded to 0 by 2.3
        // seconds.
        game.getHitPoint("Head");
        Run(0.3f);
        Assert.Equal("Head Shot", game.hitText.text);
        Assert.Equal(1f, game.hitText.alpha);
        Run(2);
        Assert.Equal(0f, game.hitText.alpha);
        // The score adds 100 and 50 to make 150, while the bonus adds 10, 7 and 5 to make 22. Both
        // totals are also written to PlayerPrefs.
        game.addScoreBonus(100, 10);
        game.addBonus(7);
        game.addScoreBonus(50, 5);
        Assert.Equal("150", game.scoreTxt.text);
        Assert.Equal(150, PlayerPrefs.GetInt("PlayerGameScore"));
        Assert.Equal(22, PlayerPrefs.GetInt("LevelBonus"));
        // getHitScore shows its own argument, 80, in place of the running 150.
        game.getHitScore(80);
        Assert.Equal("80", game.scoreTxt.text);
        AudioSource source = game.GetComponent<AudioSource>();
        Assert.False(source.isPlaying);
        game.HeadShoot();
        Assert.True(source.isPlaying);
        game.HideBanner();
        Assert.Contains("HideBanner", log.ToString());
    }

    [Fact]
    public void AnAirStrikeSpendsOneAndFliesToThePlayer()
    {
        StartLevel();
        InGameController controls = Find<InGameController>();
        // Firing from the default stock leaves one strike and disables the button. The spawned
        // strike closes 35 to 45 units on the player in its first second.
        Do("InGameController.FireAirStrike");
        Assert.Equal("1", controls.AirStrikeCount.text);
        Assert.False(controls.AirStrikeButton.interactable);
        air_strike_movement strike = Find<air_strike_movement>();
        Vector3 player = GameObject.FindGameObjectWithTag("Player").transform.position;
        float distance = Vector3.Distance(strike.transform.position, player);
        Run(1);
        Assert.InRange(Vector3.Distance(strike.transform.position, player), distance - 45f, distance - 35f);
        // Three seconds after firing, the button works again and the strike object reads as false,
        // as a destroyed object does.
        Run(2);
        Assert.True(controls.AirStrikeButton.interactable);
        Assert.False(strike);
    }

    [Fact]
    public void WithNoStrikesLeftThePopupStopsTimeUntilClosedOrAVideoRefills()
    {
        // With a stock of 0, FireAirStrike opens the popup and stops time, and closing the popup
        // restores timeScale 1.
        PlayerPrefs.SetInt("TotalAirStrike", 0);
        StartLevel();
        InGameController controls = Find<InGameController>();
        controls.FireAirStrike();
        Assert.True(controls.AirStrikePopUp.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        controls.CloseAirStrikePop();
        Assert.Equal(1f, Time.timeScale);
        controls.FireAirStrike();
        // Watching the video from the reopened popup refills the stock to 2 within 0.1 seconds,
        // restores time and hides the popup.
        controls.WatchVideo();
        Run(0.1f);
        Assert.Equal("2", controls.AirStrikeCount.text);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(controls.AirStrikePopUp.activeSelf);
    }

    [Fact]
    public void ChangeWeaponEquipsTheNextWeaponAndWraps()
    {
        StartLevel();
        Run(2.1f);
        PlayerWeapons weapons = Find<PlayerWeapons>();
        // With the AK-74 drawn, one press leaves the third slot active and the next press wraps to
        // the first.
        Do("InGameController.ChangeWeapon");
        Assert.Equal(new[] { false, false, true }, weapons.weaponOrder.Select(w => w.activeSelf));
        Do("InGameController.ChangeWeapon");
        Assert.Equal(new[] { true, false, false }, weapons.weaponOrder.Select(w => w.activeSelf));
    }
}
