// The host's part of the three scenes: each is built as its scene file would hold it (inactive, wired,
// then activated; prefabs under an inactive holder), with only what the game's scripts look up or use.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    /// <summary>
    /// The store's guns: 0 is the starting gun, 1 to 3 sell for cash, 4 only in-app.
    /// </summary>
    public static readonly string[] Guns = { "M16", "AK-74", "AK-101", "AK-102", "Dragunov" };

    /// <summary>
    /// Registers each builder under the scene name Program passes to Host.Load as its first
    /// argument, so all three must be registered before any load.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("MainMenuNew", MainMenuNew);
        Host.AddScene("GamePlay", GamePlay);
        Host.AddScene("SlowMotion", SlowMotion);
    }

    public static void MainMenuNew()
    {
        // The root stays inactive until the builder's last line, so no component under it wakes
        // while its fields are still being set.
        GameObject scene = Obj("MainMenuNew", null, false);
        Obj("IntegrationManager", scene).AddComponent<IntegrationManager>();
        // Anything under this inactive holder stays hidden and asleep even when itself active,
        // which keeps prefab-like objects out of the live scene.
        GameObject prefabs = Obj("Prefabs", scene, false);
        GameObject canvas = Obj("Canvas", scene);
        GameController menu = canvas.AddComponent<GameController>();
        menu.popup = Obj("popup", prefabs);
        // Fill works per component, so PopUp and DialogBox each make their own title and message
        // children, and the popup ends up with two children of each of those names.
        Fill(menu.popup.AddComponent<PopUp>());
        Fill(menu.popup.AddComponent<DialogBox>());
        menu.FreeCash = Obj("FreeCash", prefabs);
        // Both result screens are GameUp objects made by Results; only GameOver also gets a
        // GameOver component.
        menu.GameUp = Results(prefabs, "GameUp");
        menu.GameOver = Results(prefabs, "GameOver");
        menu.GameOver.AddComponent<GameOver>();
        // The order fixes the indices used below: 2 is Tasks, which holds the task tabs, and 3 is
        // StorePage, which gets the store.
        menu.Menues = new[] { "MainMenu", "MissionSelection", "Tasks", "StorePage", "SkinPage", "MoreGames", "Settings" }
            .Select(name => Panel(canvas, name)).ToArray();
        menu.Tasks = new[] { "daily_tasks", "achievements" }.Select(name => Panel(menu.Menues[2], name)).ToArray();
        // Index 1, weapons, becomes the parent of the five gun models made below.
        menu.ObjectsOnCanvas = new[] { "Army_hero_without_rig", "weapons", "GunSkined" }.Select(name => Obj(name, scene)).ToArray();
        menu.TutorialGuidePopUp = Label(Obj("TutorialGuidePopUp", canvas, false), "Pick a better gun here, then play.");
        menu.UnlockAllButton = Label(Obj("UnlockAllButton", canvas), "Unlock all");
        // Fill has to follow the fields set above, because it only fills fields that are still
        // null.
        Fill(menu);

        GunStoreController prices = Obj("GunStoreController", scene).AddComponent<GunStoreController>();
        // Every stat but capacity rises with the index; for AK-101 (i = 2) that gives price 900,
        // fire rate 60, damage 60, capacity 50 and range 65.
        prices.Guns = Guns.Select((name, i) => new GunStoreController.Gun
        {
            Name = name, Price = new[] { 0, 600, 900, 1200, 5000 }[i],
            FireRate = 40 + 10 * i, Damage = 30 + 15 * i, Capacity = 60 - 5 * i, Range = 35 + 15 * i
        }).ToArray();
        StoreMangerDirect store = menu.Menues[3].AddComponent<StoreMangerDirect>();
        store.WeaponArray = Guns.Select((name, i) => Obj(name, menu.ObjectsOnCanvas[1], i == 0)).ToArray();
        // Fill returns the component, so the leftArrow child it just made is hidden straight away,
        // while only gun 0 is shown.
        Fill(store).leftArrow.SetActive(false);
        Obj("ButtonClickActions", scene).AddComponent<ButtonClickActions>();
        scene.SetActive(true);
    }

    /// <summary>
    /// Builds a result screen under the prefabs holder: a GameUp with an inactive message box, and
    /// its texts moved under their panels.
    /// </summary>
    static GameObject Results(GameObject prefabs, string name)
    {
        GameUp results = Obj(name, prefabs).AddComponent<GameUp>();
        results.messageBox = Obj("messageBox", results.gameObject, false);
        Fill(results.messageBox.AddComponent<MessageBoxSady>());
        Fill(results);
        // These moves must follow Fill, which creates ScoreTxt and the rest as direct children;
        // afterwards Screen prints paths such as Prefabs/GameUp/ScoreObject/ScoreTxt.
        results.ScoreTxt.transform.SetParent(results.ScoreObject.transform, false);
        results.BonusRewardCash.transform.SetParent(results.BonusObject.transform, false);
        results.LevelRewardCash.transform.SetParent(results.RewardPanel.transform, false);
        results.LevelRewardGold.transform.SetParent(results.RewardPanel.transform, false);
        return results.gameObject;
    }

    public static void GamePlay()
    {
        GameObject scene = Obj("GamePlay", null, false);
        Obj("IntegrationManager", scene).AddComponent<IntegrationManager>();
        GameObject prefabs = Obj("Prefabs", scene, false);
        GameObject canvas = Obj("Canvas", scene);

        GameObject player = Obj("Player", scene);
        player.tag = "Player";
        // The agent starts disabled; InputControl.SetPlayerDest reaches it through
        // FPSPlayer.Instance, which this FPSPlayer becomes on waking if no other has.
        player.AddComponent<NavMeshAgent>().enabled = false;
        FPSPlayer fps = player.AddComponent<FPSPlayer>();
        fps.hitPoints = 100;
        PlayerWeapons weapons = Obj("PlayerWeapons", player).AddComponent<PlayerWeapons>();
        // The guns are inactive children of PlayerWeapons; GetNextGunNumber wraps round them, so
        // with index 2 equipped it gives (2 + 1) % 3 = 0, M16.
        weapons.weaponOrder = Guns.Take(3).Select(name => Obj(name, weapons.gameObject, false)).ToArray();

        GunSelectionScript selection = Obj("GunSelection", canvas).AddComponent<GunSelectionScript>();
        InputControl input = Obj("InputControl", scene).AddComponent<InputControl>();
        // Its ref_GunSelectionScript is left null, so only SetInitailReferences fills it, through
        // FindObjectOfType.
        input.playerWeapons = weapons;
        MainMenu loader = input.gameObject.AddComponent<MainMenu>();
        loader.playerWeapons = weapons;
        DemoScript indicators = Obj("OffScreenIndicator", canvas).AddComponent<DemoScript>();

        GamePlayController game = canvas.AddComponent<GamePlayController>();
        // Both sit under the inactive holder, so Screen, which lists only active Texts, does not
        // print their labels while they stay there.
        game.pauseMenu = Label(Obj("PauseMenu", prefabs), "Paused");
        game.LoadingObj = Label(Obj("Loading", prefabs), "Loading...");
        game.LoadingObj.AddComponent<Loading_>();
        game.CanvasObj = canvas;
        game.MissionStatusPopUp = Obj("MissionStatusPopUp", canvas, false);
        game.StarsActive = Enumerable.Range(1, 3).Select(i => Obj("Star" + i, game.MissionStatusPopUp, false)).ToArray();
        game.LevelStatusText = Obj("LevelStatusText", game.MissionStatusPopUp).AddComponent<Text>();
        game.LevelStatusMsg = Obj("LevelStatusMsg", game.MissionStatusPopUp).AddComponent<Text>();
        // Two messages each, as many as the levels in TotalLevel below.
        game.MissionCompleteMsg = new[] { "The hostages are free.", "The depot is ours." };
        game.MissionFailedMsg = new[] { "The hostages were lost.", "The depot still stands." };
        game.HeadShot = Clips(8);
        game.LevelStatusAudios = Clips(2);
        game.ref_GunSelectionScript = selection;
        game.ref_FPSPlayer = fps;
        Fill(game);

        uh_LevelManager levels = Obj("LevelManager", scene).AddComponent<uh_LevelManager>();
        levels.offScreenIndicatorDemo = indicators;
        levels.playerObject = levels.Player = player;
        levels.playerWeapons = weapons;
        levels.ref_InputControl = input;
        levels.ref_GamePlayController = game;
        levels.ref_GunSelectionScript = selection;
        // Level 1 has waves of 2 and 3 enemies, level 2 waves of 3 and 2.
        levels.TotalLevel = new[] { Level(scene, 0, 2, 3), Level(scene, 1, 3, 2) };

        InGameController controls = Obj("InGameController", canvas).AddComponent<InGameController>();
        controls.inputcontroller = input;
        controls.menucontroller = loader;
        controls.playerweapons = weapons;
        // CameraControl and VisibleBody are both empty components on the player.
        controls.cameraconroller = player.AddComponent<CameraControl>();
        controls.visiblebody = player.AddComponent<VisibleBody>();
        controls.ref_GunSelectionScript = selection;
        controls.AirStrikePrefab = Obj("AirStrike", prefabs);
        // From this offset the strike starts 40 above and 80 behind its target, about 89.4 away,
        // so at its default speed of 40 it arrives in about 2.2 seconds of scaled time.
        controls.AirStrikePrefab.AddComponent<air_strike_movement>().startOffset = new Vector3(0f, 40f, -80f);
        controls.AirStrikePopUp = Label(Obj("AirStrikePopUp", canvas, false), "No air strikes left. Watch a video for two more?");
        controls.CanvasObject = canvas;
        Fill(controls);
        scene.SetActive(true);
    }

    /// <summary>
    /// A level of waves with the given numbers of enemies; the player moves to each wave's point,
    /// except for the first wave of the first level.
    /// </summary>
    static uh_LevelManager.Levels Level(GameObject scene, int index, params int[] waves)
    {
        // Level(scene, 1, 3, 2) gives Level2 at x 100 with Wave1 of 3 enemies and Wave2 of 2,
        // points at local z 20 and 40, and PlayerCanMove {1, 1}; the first level's is {0, 1}.
        GameObject level = Obj("Level" + (index + 1), scene, false);
        level.transform.position = new Vector3(100f * index, 0f, 0f);
        return new uh_LevelManager.Levels
        {
            LevelName = level.name,
            Level = new uh_LevelManager.LevelSteps
            {
                CurrentLevel = level,
                PlayerStartingPoint = Point(level, "Start", Vector3.zero),
                Enemies = waves.Select((count, wave) =>
                {
                    // Wave objects are active but inherit the level's inactive state, so their
                    // enemies stay asleep until the level object is activated.
                    GameObject enemies = Obj("Wave" + (wave + 1), level);
                    for (int i = 1; i <= count; i++)
                    {
                        Obj("Enemy" + i, enemies).AddComponent<TerroristController>();
                    }
                    return enemies;
                }).ToArray(),
                PlayerCanMove = waves.Select((count, wave) => wave == 0 ? index : 1).ToArray(),
                PlayerPosition = waves.Select((count, wave) => Point(level, "Point" + (wave + 1), new Vector3(0f, 0f, 20f * (wave + 1)))).ToArray()
            }
        };
    }

    public static void SlowMotion()
    {
        GameObject scene = Obj("SlowMotion", null, false);
        Obj("IntegrationManager", scene).AddComponent<IntegrationManager>();
        GameObject prefabs = Obj("Prefabs", scene, false);
        // The bullet's viewpoints are its children at local positions, so they move with it.
        SlomoBullet bullet = Obj("Bullet", prefabs).AddComponent<SlomoBullet>();
        bullet.StartSetupPoint = Point(bullet.gameObject, "StartSetupPoint", new Vector3(0.5f, 0.2f, -2f));
        // The point names match each camera step's Name below, in the same order.
        bullet.followPoint = new[]
        {
            Point(bullet.gameObject, "Behind", new Vector3(0.3f, 0.2f, -1.5f)),
            Point(bullet.gameObject, "Side", new Vector3(1.5f, 0.3f, 0f)),
            Point(bullet.gameObject, "Ahead", new Vector3(0.5f, 0.2f, 3f))
        };
        ParticleSystem sparks = Obj("Sparks", prefabs).AddComponent<ParticleSystem>();
        GameObject target = Obj("Target", scene);
        target.transform.position = new Vector3(0f, 0f, 60f);

        GameObject camera = Obj("SlowMotionCamera", scene);
        camera.tag = "MainCamera";
        camera.AddComponent<DepthOfField>();
        camera.AddComponent<MotionBlur>();
        SlowMotionEffect effect = camera.AddComponent<SlowMotionEffect>();
        effect.myCam = camera.AddComponent<Camera>();
        effect.Bullet = bullet.gameObject;
        effect.ActionTime = 3f;
        effect.cameraViewAfterHit = new Vector3(0f, 0f, -4f);
        effect.tempTarget = Point(target, "FocusPoint", Vector3.up);
        // Percentage rises 20, 50, 90 down the list, and each step's field of view is narrower
        // than the one before.
        effect.StepsOfCamera = new[]
        {
            new SlowMotionEffect.CameraSteps { Name = "Behind", Percentage = 20, ScaleOfTime = 0.5f, CameraFOV = 50, isBlurEffect = true },
            new SlowMotionEffect.CameraSteps { Name = "Side", Percentage = 50, ScaleOfTime = 1.5f, CameraFOV = 40, isFocusEffect = true, particles = sparks, isParticles = true },
            new SlowMotionEffect.CameraSteps { Name = "Ahead", Percentage = 90, ScaleOfTime = 2.5f, CameraFOV = 30, isFocusEffect = true }
        };
        // Activated before MakeAction, so the effect and bullet have woken before the shot starts.
        scene.SetActive(true);
        // The sniper's shot, from the origin straight at the target.
        effect.MakeAction(target, 60f, target.transform.position, Vector3.zero, new Vector3(0f, 0f, 1f));
    }

    /// <summary>
    /// Every object gets a RectTransform so UI components fit anywhere; a null parent makes a root,
    /// and false keeps local rather than world coordinates.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent?.transform, false);
        go.SetActive(active);
        return go;
    }

    static GameObject Panel(GameObject parent, string name)
    {
        GameObject panel = Obj(name, parent);
        // Screen lists only CanvasGroups with alpha above 0, so at start only MainMenu shows as
        // visible.
        panel.AddComponent<CanvasGroup>().alpha = name == "MainMenu" ? 1 : 0;
        return panel;
    }

    static GameObject Label(GameObject panel, string text)
    {
        // Returns the panel, not the Text; a label then prints as, say, Prefabs/PauseMenu/Text:
        // Paused.
        Obj("Text", panel).AddComponent<Text>().text = text;
        return panel;
    }

    static Transform Point(GameObject parent, string name, Vector3 localPosition)
    {
        Transform point = Obj(name, parent).transform;
        point.localPosition = localPosition;
        return point;
    }

    static AudioClip[] Clips(int count)
    {
        return Enumerable.Range(1, count).Select(i => new AudioClip { name = "clip" + i, length = 0.2f }).ToArray();
    }

    /// <summary>
    /// Only fields of exactly these types, besides GameObject and AudioClip, get something from
    /// Fill; arrays and subclasses are skipped.
    /// </summary>
    static readonly Type[] Widgets = { typeof(Text), typeof(Image), typeof(Button), typeof(CanvasGroup), typeof(ParticleSystem), typeof(AudioSource) };

    /// <summary>
    /// Fills the component's unset UI fields, GameObjects and clips with children named after the
    /// fields.
    /// </summary>
    static T Fill<T>(T component) where T : Component
    {
        // Only public instance fields that are null now are touched, so anything wired before the
        // call is kept; strings, numbers and arrays are never set.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(component) == null))
        {
            if (field.FieldType == typeof(GameObject))
            {
                // Each new child is active and named after its field, which is the name Screen
                // prints in its path.
                field.SetValue(component, Obj(field.Name, component.gameObject));
            }
            else if (Widgets.Contains(field.FieldType))
            {
                field.SetValue(component, Obj(field.Name, component.gameObject).AddComponent(field.FieldType));
            }
            else if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(component, new AudioClip { name = field.Name, length = 0.2f });
            }
        }
        return component;
    }
}
