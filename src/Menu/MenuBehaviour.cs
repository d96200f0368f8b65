/*
 * Persistent Unity component that drives the single static Menu. Start sets global state and,
 * unless the game was started from a level, creates the menu with a splash screen and records
 * launch events. Update, FixedUpdate and OnGUI then forward each frame to the menu.
 * initializeMenuHack builds a screen chain that leads straight into a level.
 */
using System;
using Analytics;
using utils;
using Highscores;
using Menu.Screens;
using UnityEngine;
using Utils;
using Data;
using InControl;
using Object = UnityEngine.Object;

namespace Menu
{
  public class MenuBehaviour : MonoBehaviour
  {
    private const string GAME_LAUNCHED = "game_launched";

    public static Menu menu {
      get;
      private set;
    }

    public void Start()
    {
      // Keeps the device screen from dimming or sleeping while the game runs.
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
      useGUILayout = false;
      // Survives scene loads, so the menu keeps running across levels.
      DontDestroyOnLoad(gameObject);
      Time.timeScale = 1f;
      GeneralInfo.prepare();
      if (!GeneralInfo.StartedFromLevel)
      {
        checkIfNotInitialized();
        menu = new Menu(this, true);
        menu.initialize((new SplashScreen(menu)));
        Debug.Log(Loom.Current);
        Debug.Log(Highscores.Highscores.Instance);

        GameFB.i.init();

        var design = instance.get.design;
        design.gameLaunched();
        // The saved flag makes gameLaunchedFirstTime fire only on the first launch on this device.
        if (PlayerPrefs.GetInt(GAME_LAUNCHED, 0) == 0)
        {
          PlayerPrefsExts.SetIntAndSave(GAME_LAUNCHED, 1);
          design.gameLaunchedFirstTime();
        }
      }

      // Connects to highscores unless running on a gamestick or a login is already registered.
      if (!Device.isGamestick)
      {
        if (Highscores.Highscores.Instance.loginRegistered == false)
        {
          Highscores.Highscores.Instance.connect();
        }
      }
    }

    public void Update()
    {
      menu.Update();
    }

    public void FixedUpdate()
    {
      menu.FixedUpdate();
    }

    public void OnGUI()
    {
      menu.OnGUI();
    }

    private static void checkIfNotInitialized()
    {
      // Throws if the menu already exists, so the static menu is created only once.
      if (menu != null)
        throw new Exception("Menu is already initialized!");
    }

    public void OnApplicationPause(bool pauseStatus)
    {
      // Pausing ends the analytics session and resuming starts a new one.
      if(pauseStatus)
        Analytics.instance.get.endSession();
      else
        Analytics.instance.get.startSession();
    }

    public void OnApplicationQuit()
    {
      Analytics.instance.get.endSession();
    }

    private static void addTestInputManager()
    {
      var obj = new GameObject("Test Input Manager");
      obj.AddComponent<TestInputManager>();
    }

    /// <summary>
    /// Marks the game as started from a level, then builds world selection, level selection and
    /// level start, passing each one as the previous screen of the next. It reads menu.screen, so
    /// menu must already exist.
    /// </summary>
    public static void initializeMenuHack(int world, int level, int players, int lives)
    {
      GeneralInfo.StartedFromLevel = true;
      var worldSelection = new WorldSelection(menu.screen, players);
      var levelSelection = new LevelSelection(worldSelection, world, players);
      var resources = RegularLoading.initializeScene(players, world); 
      menu.screen = new LevelStart(levelSelection, resources, new LevelGameMode(players, world, level, lives));
    }
  }
}
