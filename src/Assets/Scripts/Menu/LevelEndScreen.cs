/*
 * Shared base for end-of-level screens. On entry it adds the time bonus, moves the main camera,
 * and puts a platform carrying the active robot model in front of it as a child of the camera.
 * Subclasses call drawCommonLevelEndStuff from their drawing code to slide the score rows in one
 * after another. Meanwhile Update swings the platform back and forth and starts the win or lose
 * animation once. Camera layer 10, switched on in OnEnter, is switched off again in OnExit.
 */
using System;
using Data;
using Highscores;
using Menu;
using Menu.Screens;
using InGameScreen = Menu.InGameScreen;
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Menu
{
  internal abstract class LevelEndScreen : InGameScreen
  {
    /// <summary>
    /// Sign of the platform swing. It starts negative and rot starts at 60, so the first Update
    /// flips it and the swing begins by decreasing rot.
    /// </summary>
    private int dirFwd = -1;

    GameObject robot;
    protected GameObject platform;

    /// <summary>
    /// Current swing angle, which Update keeps moving between about 0 and 60 degrees.
    /// </summary>
    private float rot = 60f;
    protected GameObject endScreenRoot;

    protected static Color blueish = new Color(0.12f, 0.57f, 0.86f);

    /// <summary>
    /// push is static and computed once from Screen.width when the class is initialized. It is how
    /// far a score row travels: Screen.width / leftDiv + push equals Screen.width, so a row offset
    /// by one full push sits at the right screen edge.
    /// </summary>
    protected static float leftDiv = 2.3f,
                           topDiv = 4f,
                             push = Screen.width - Screen.width / leftDiv,
                         textShiftSpeed = 2.5f;
    private bool endAnimationStarted;
    private readonly bool won;

    protected LevelEndScreen(ScreenBase previous, GameMode gameMode, bool won = false)
      : base(previous, gameMode, false, false, false)
    {
      this.won = won;
    }

    public override void OnEnter()
    {
      base.OnEnter();
      // The bonus falls linearly from 10000 at a time of zero to 0 at twice secondsToFinish, is
      // clamped at 0 beyond that, and is 0 on a loss. Example: secondsToFinish 60 and levelTime 30
      // give 10000 * 90 / 120 = 7500.
      LevelState.pointsForTime = won ? Mathf.Max(0, Mathf.FloorToInt(10000 * (LevelState.secondsToFinish * 2 - LevelState.levelTime) / (LevelState.secondsToFinish * 2))) : 0;
      // Points now include the bonus, which is why the "Points" row subtracts it again.
      LevelState.points += LevelState.pointsForTime;
      var cam = Camera.main;

      cam.transform.position = new Vector3(-30, 3, 0);
      cam.transform.eulerAngles = new Vector3(0, 1, 0);
      // Turns on rendering of layer 10 for the end-screen objects; OnExit clears the same bit.
      cam.cullingMask |= 1 << 10;

      endScreenRoot = (GameObject)Object.Instantiate(Resources.Load("platform"), Camera.main.transform.position, Quaternion.identity);
      endScreenRoot.tag = GeneralInfo.TAG_WORLD;
      // Parenting to the camera and then setting a local position keeps the platform at a fixed
      // spot in view.
      endScreenRoot.transform.parent = Camera.main.transform;
      endScreenRoot.transform.localPosition = new Vector3(1.6f, -1.15f, 4);
      endScreenRoot.transform.Rotate(new Vector3(0, 180, 0));
      endScreenRoot.name = "Platform";
      // The robot goes on the inner platform object exposed by EndStateRotate, not on the root, so
      // Update's rotation of platform turns the robot with it.
      platform = endScreenRoot.GetComponent<EndStateRotate>().platform;
      robot  = (GameObject)Object.Instantiate(Resources.Load("robot_no" + GeneralInfo.activeRobot), platform.transform.position, platform.transform.rotation);
      // The material path is built from the active robot number and that robot's entry in
      // activeBall.
      robot.GetComponent<robotRenderer>().rendererGameObject.renderer.material = Resources.Load("BallMats/robotNr" + GeneralInfo.activeRobot + "SciFi" + GeneralInfo.activeBall[GeneralInfo.activeRobot]) as Material;
      robot.animation.Play("idleShop");
      robot.transform.parent = platform.transform;
      robot.transform.Rotate(new Vector3(0,90,0));
      robot.transform.localPosition += new Vector3(0,0.5f,0);
      
      platform.transform.Rotate(new Vector3(0,-90,0));

    }

    public override void OnExit(ScreenBase newScreen)
    {
      base.OnExit(newScreen);
      Camera.main.cullingMask &= ~(1 << 10);
    }

    /// <summary>
    ///   Vykreslí spoločnú časť pre vsetky ending screeny (score)
    /// </summary>
    /// <param name="phaseTime">Čas, ktorý prebehol od zobrazenia</param>
    /// <returns>vráti true ak je časový interval pre vykresľovanie skončený</returns>
    /// <remarks>Skrol sa nastavuje na phaseTime - reálny časový faktor</remarks>
    protected bool drawCommonLevelEndStuff(float phaseTime)
    {
      // Row k (1 to 5) is offset by max(0, k - phaseTime) * push, so it starts at the right edge
      // and slides into place during second k of phaseTime. At phaseTime 1.5, row 1 is in place,
      // row 2 is halfway, and rows 3 to 5 are still off screen.
      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 1 - phaseTime) * push, Screen.height / topDiv, Screen.width / 2.2f, Screen.height / 20), "Points", leftStyle, Color.black);
      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 1 - phaseTime) * push, Screen.height / topDiv, Screen.width / 2.2f, Screen.height / 20), (LevelState.points - LevelState.pointsForTime).ToString(), rightStyle, Color.black);

      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 2 - phaseTime) * push, Screen.height / topDiv + Screen.height / 15, Screen.width / 2.2f, Screen.height / 20), "Time bonus", leftStyle, Color.black);
      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 2 - phaseTime) * push, Screen.height / topDiv + Screen.height / 15, Screen.width / 2.2f, Screen.height / 20), LevelState.pointsForTime.ToString(), rightStyle, Color.black);

      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 3 - phaseTime) * push, Screen.height / topDiv + Screen.height * 2 / 15, Screen.width / 2.2f, Screen.height / 20), "Coins", leftStyle, Color.black);
      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 3 - phaseTime) * push, Screen.height / topDiv + Screen.height * 2 / 15, Screen.width / 2.2f, Screen.height / 20), LevelState.coinsCollected.ToString(), rightStyle, Color.black);

      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 4 - phaseTime) * push, Screen.height / topDiv + Screen.height * 3 / 15, Screen.width / 2.2f, Screen.height / 20), "Keys", leftStyle, Color.black);
      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 4 - phaseTime) * push, Screen.height / topDiv + Screen.height * 3 / 15, Screen.width / 2.2f, Screen.height / 20), LevelState.keysCollected.ToString(), rightStyle, Color.black);

      // The "Total" label has no offset, so it shows in place from the first frame.
      OGUI.DrawOutline(new Rect(Screen.width / leftDiv, Screen.height / topDiv + Screen.height * 4.1f / 15f, Screen.width / 2.2f, Screen.height / 20), "Total", titleStyle,
                       blueish);
      OGUI.DrawOutline(new Rect(Screen.width / leftDiv + Mathf.Max(0, 5 - phaseTime) * push, Screen.height / topDiv + Screen.height * 5 / 15f, Screen.width / 2.2f, Screen.height / 20), LevelState.points.ToString(), centerStyle, Color.black);

      // True once every row has finished sliding in.
      return phaseTime > 5;
    }

    public override void Update()
    {
      base.Update();
      // dirFwd below zero makes the step positive, so rot rises and reverses at 60; otherwise it
      // falls and reverses at 0. This gives a swing of 10 degrees per second over a 60-degree
      // range.
      if (dirFwd < 0)
      {
        if (rot >= 60)
          dirFwd = dirFwd * -1;
      }
      else if (rot <= 0)
        dirFwd = dirFwd * -1;
      var rotationStep = (Time.deltaTime * -10f) * dirFwd;
      rot += rotationStep;
	    platform.transform.Rotate(new Vector3(0, rotationStep, 0));
      // The cross-fade is started only on the first Update of this screen instance.
      if (!endAnimationStarted)
      {
        robot.animation.CrossFade(won ? "win" : "lose");
        endAnimationStarted = true;
      }
    }
  }
}
