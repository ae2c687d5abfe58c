using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the host afresh, on an empty save, with the example's scenes; log holds what the
/// game and the IntegrationManager printed.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter log = new StringWriter();

    protected Play()
    {
        Scenes.Register();
        Host.Reset(Path.Combine(Path.GetTempPath(), "fps-tests", Guid.NewGuid().ToString("N")));
        GamePlayController.isOver = false;
        Console.SetOut(log);
    }

    protected static void Load(string scene)
    {
        Host.Load(scene);
        Host.Run(1);
    }

    protected static void Run(float seconds) => Host.Run((int)Math.Round(seconds * 60f));

    protected static void Do(params string[] steps) => Array.ForEach(steps, Program.Do);

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static float Alpha(string menu) => GameObject.Find(menu).GetComponent<CanvasGroup>().alpha;

    /// <summary>
    /// Season S1 of the series at the given level; time 0 leaves GPTime unset.
    /// </summary>
    protected static void Seed(string series = "Primary", int level = 1, int comp = 2, float time = 60f)
    {
        PlayerPrefs.SetString("GPSeason", "S1");
        PlayerPrefs.SetString("GPSeries", series);
        PlayerPrefs.SetInt("S1" + series + "_Level", level);
        PlayerPrefs.SetInt("S1" + series + "_LevelComp", comp);
        if (time > 0f)
        {
            PlayerPrefs.SetFloat("GPTime", time);
        }
    }

    protected static uh_LevelManager StartLevel()
    {
        Seed();
        Load("GamePlay");
        Do("GunSelectionScript.SelectGun:AK-74");
        return Find<uh_LevelManager>();
    }

    /// <summary>
    /// The results screen in the menu, after a GamePlay scene of the same run, with a score of 300,
    /// a bonus of 50 and rewards of 200 cash, 20 gold and 30 XP.
    /// </summary>
    protected static GameUp Results(string status, int level = 1)
    {
        Seed(level: level);
        Load("GamePlay");
        PlayerPrefs.SetString("GameStatus", status);
        PlayerPrefs.SetInt("PlayerGameScore", 300);
        PlayerPrefs.SetInt("LevelBonus", 50);
        PlayerPrefs.SetInt("CashReward", 200);
        PlayerPrefs.SetInt("GoldReward", 20);
        PlayerPrefs.SetInt("XpReward", 30);
        Load("MainMenuNew");
        return Find<GameUp>();
    }
}
