/*
 * Checks the results screen, GameUp, that the menu shows after a GamePlay scene. It is reached
 * either by finishing a level or through Play.Results, which seeds a status, a score, a bonus and
 * rewards. Collecting, continuing and the doubling video are checked against the cash, gold and
 * score stored in PlayerPrefs, counted from the empty save's 1000 cash and 100 gold.
 */
using UnityEngine;
using Xunit;

public class ResultsTests : Play
{
    [Fact]
    public void AWonLevelIsTalliedAndCollectingCreditsItsRewards()
    {
        StartLevel();
        PlayerPrefs.SetInt("CashReward", 200);
        PlayerPrefs.SetInt("GoldReward", 20);
        PlayerPrefs.SetInt("XpReward", 30);
        Find<GamePlayController>().addScoreBonus(300, 50);
        // Two deaths clear wave 0, the one-second wait lets wave 1 appear, and three more deaths
        // finish it. Fifteen seconds later the menu shows score 300, bonus 50 and cash reward 200,
        // with the 30 XP already shown as 30/100.
        Do("uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie", "wait:1", "uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie", "uh_LevelManager.EnemyDie");
        Run(15);
        Assert.Equal("MainMenuNew", Application.loadedLevelName);
        GameUp results = Find<GameUp>();
        Assert.Equal("300", results.ScoreTxt.text);
        Assert.Equal("50", results.BonusRewardCash.text);
        Assert.Equal("200", results.LevelRewardCash.text);
        Assert.True(results.CollectButtton.activeSelf && results.DoubleRewardBtn.activeSelf);
        Assert.Equal("30/100", Find<GameController>().xpText.text);
        // Collecting adds the rewards, 1000 + 200 cash and 100 + 20 gold, stores the score of 300,
        // and removes the reward and status keys.
        Do("GameUp.collectReward", "wait:0.1");
        Assert.Equal(1200, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(120, PlayerPrefs.GetInt("total_gold"));
        Assert.Equal(300, PlayerPrefs.GetInt("player_score"));
        Assert.False(PlayerPrefs.HasKey("CashReward") || PlayerPrefs.HasKey("GameStatus"));
        Assert.Contains("cashTxt: 1200", Program.Screen());
    }

    [Fact]
    public void ALostLevelTalliesScoreAndBonusAndContinueCreditsTheBonus()
    {
        GameUp results = Results("GameOver");
        Run(3.5f);
        Assert.True(results.ScoreObject.activeSelf && results.BonusObject.activeSelf && results.ContinueBtn.activeSelf);
        Assert.Equal("300", results.ScoreTxt.text);
        Assert.NotNull(results.GetComponent<GameOver>());
        Assert.Contains("OnGameFailed", log.ToString());
        // Continue after a loss credits only the bonus, 1000 + 50, and the results screen then
        // reads as destroyed.
        results.Continue();
        Run(1);
        Assert.Equal(1050, PlayerPrefs.GetInt("total_cash"));
        Assert.False(results);
    }

    [Fact]
    public void AFinishedVideoDoublesTheRewardsShownAndCollected()
    {
        GameUp results = Results("GameUp");
        // A finished video doubles what is collected: 200 becomes 400 cash, 20 becomes 40 gold and
        // the score of 300 becomes 600.
        results.doublerewardBtn();
        Run(0.1f);
        Assert.Equal("congrats! reward has been doubled.", results.messageBox.GetComponent<MessageBoxSady>().message.text);
        Assert.Equal("40", results.LevelRewardGold.text);
        results.collectReward();
        Run(0.1f);
        Assert.Equal(1400, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(140, PlayerPrefs.GetInt("total_gold"));
        Assert.Equal(600, PlayerPrefs.GetInt("player_score"));
    }

    [Fact]
    public void AnUnfinishedVideoSaysItFailedAndDoublesNothing()
    {
        GameUp results = Results("GameUp");
        // A skipped video shows the failure text, and collecting then gives the plain total of
        // 1200.
        IntegrationManager.Instance.videoResult = RewardVideoResults.Skipped;
        results.doublerewardBtn();
        Run(0.1f);
        Assert.Equal("failed! Video is not avilable.", results.messageBox.GetComponent<MessageBoxSady>().message.text);
        results.collectReward();
        Run(0.1f);
        Assert.Equal(1200, PlayerPrefs.GetInt("total_cash"));
    }

    [Fact]
    public void TheThirdVisitOffersTheReviewPopup()
    {
        // ReviewCount starts at 1, so the first Continue shows no popup. The second shows the
        // review popup and resets the count to 0.
        PlayerPrefs.SetInt("ReviewCount", 1);
        Results("GameOver");
        Run(0.1f);
        Find<GameUp>().Continue();
        Assert.Null(Find<PopUp>());
        Results("GameOver");
        Run(0.1f);
        Find<GameUp>().Continue();
        Assert.Equal("Do you like the game?", Find<PopUp>().title.text);
        Assert.Equal("review", Find<PopUp>().action);
        Assert.Equal(0, PlayerPrefs.GetInt("ReviewCount"));
    }

    [Fact]
    public void CollectingAfterTheTwentiethLevelGoesStraightBackToPlay()
    {
        // At level 20, collecting loads GamePlay instead of staying in the menu.
        GameUp results = Results("GameUp", 20);
        Run(1.5f);
        results.collectReward();
        Run(0.1f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
    }
}
