/*
 * Runs the orbot and skin shop. On a fresh entry it spawns the spinner, fits the camera's field of
 * view and places the active robot on the platform kept in _skinDetails. Update rebuilds the robot
 * model whenever the spinner's robot changes, starts a spin on a touch in the left area, and turns
 * gamepad input into skin or robot requests. The use button or action control unlocks the shown
 * robot, then its skin, or equips it and goes back. If coins are short, a purchase popup opens
 * that returns here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using Scripts.Menu;
using Data;
using Highscores;
using UnityEngine;
using Utils;
using com.beltelor.TLPLib.Functional;


namespace Menu.Screens {
	class OrbotSkins: Orbots {
		public new const string TITLE="Orbots";

		/// <summary>
		/// Each key is a skin number. After a skin unlock, its achievement is granted when
		/// checkIfSkinsUnlocked holds with that key for every robot from 1 through Robots.count.
		/// </summary>
		public static readonly Dictionary<int, Achievement> skinAchievements = new Dictionary<int, Achievement> {
			{3, Achievement.Purchase2SkinsEach}, {Robots.skins, Achievement.PurchaseEverySkin}
		};

		public static readonly Lazy<Texture> _teleportTexture=F.lazy(() => Resources.Load<Texture>("teleportIconOrbots")); //Global, enought for one instancce.

		//Textures and co
		static TextureDetails gpInfo, btnUse;
		static TextureDetails lockedT, currencyTexture;
		static Rect unlockTextRect;
		static GUIStyle descriptionText;


		public OrbotSkins(ScreenBase returnScreen, Vector3 originCameraRotation) : base(TITLE, returnScreen, originCameraRotation) {
		}


		public static Texture teleportTexture => _teleportTexture.get;

		/// <summary>
		/// startingRobot and startingSkin record the selection at entry, so useClick reports
		/// analytics only when it changed; currentRobot is the robot whose model is on the
		/// platform.
		/// </summary>
		int currentRobot, startingRobot, startingSkin;

		/// <summary>
		/// Reuses a spinner handed over by another screen, so OnEnter shows its buttons instead of
		/// spawning a new one.
		/// </summary>
		public OrbotSkins(GameObject ballPicker, ScreenBase previous) : base(TITLE, previous) {
			this.ballPicker=ballPicker;
			currentRobot=_skinDetails.spinnedRobot;
			startingRobot=GeneralInfo.activeRobot;
			startingSkin=GeneralInfo.activeBall[startingRobot];
		}

		public override void OnEnter() {
			base.OnEnter();
			loadResources();
			if(ballPicker==null) {
				// Spawned at the camera, then parented to set its position in camera space, turned
				// 180° around Y, and unparented so it stays put when the camera moves.
				ballPicker=(GameObject)UnityEngine.Object.Instantiate(Resources.Load("bSpinner"), Camera.main.transform.position, Quaternion.identity);
				ballPicker.transform.parent=Camera.main.transform;
				ballPicker.transform.localPosition=new Vector3(1.6f, -1.15f, 4f);
				ballPicker.transform.Rotate(new Vector3(0, 180f, 0));
				ballPicker.transform.parent=null;

				// Worked examples: ratio 1 gives 80, which is clamped to 60, result 60. Ratio 2
				// gives 40, which is raised to 45, then 60-15*9/15 = 51.
				int ratio = Screen.width/Screen.height;
				float fov = (80f/ratio);
				fov=Mathf.Min(fov, 60f); //higher limit
				fov=Mathf.Max(fov, 45f); //lower limit
				fov=60-(60-fov)*9/15; //fix over correction

				Camera.main.fieldOfView=fov; //Done the adjusting

				// The prefab name is robot_no plus the robot number; the model is placed on the
				// platform, turned 90° and lifted 0.5 units.
				_skinDetails.robot=(GameObject)UnityEngine.Object.Instantiate(Resources.Load("robot_no"+GeneralInfo.activeRobot), _skinDetails.platform.transform.position, _skinDetails.platform.transform.rotation);
				_skinDetails.robot.animation.Play("idleShop");
				_skinDetails.robot.transform.parent=_skinDetails.platform.transform;
				_skinDetails.robot.transform.Rotate(new Vector3(0, 90, 0));
				_skinDetails.robot.transform.localPosition+=new Vector3(0, 0.5f, 0);

				// A fresh entry resets the baseline to the active robot and its skin.
				startingRobot=currentRobot=_skinDetails.spinnedRobot=GeneralInfo.activeRobot;
				startingSkin=GeneralInfo.activeBall[startingRobot];
			} else { //Came from back, let's show buttons
				showBallPickerButtons();
			}
		}

		public override void Update() {
			base.Update();
			handleInput();

			// When the spinner changes spinnedRobot, the old model is destroyed and the new one is
			// built the same way as in OnEnter.
			if(currentRobot != _skinDetails.spinnedRobot) {
				UnityEngine.Object.Destroy(_skinDetails.robot);
				_skinDetails.robot=(GameObject)UnityEngine.Object.Instantiate(Resources.Load("robot_no"+_skinDetails.spinnedRobot), _skinDetails.platform.transform.position, _skinDetails.platform.transform.rotation);
				_skinDetails.robot.animation.Play("idleShop");
				_skinDetails.robot.transform.parent=_skinDetails.platform.transform;
				_skinDetails.robot.transform.Rotate(new Vector3(0, 90, 0));
				_skinDetails.robot.transform.localPosition+=new Vector3(0, 0.5f, 0);
				currentRobot=_skinDetails.spinnedRobot;
			}

			if(!Utils.Device.gamepad) {
				if(Input.GetMouseButtonDown(0) || Utils.Controls.touchBegan) {
					// Desktop reads the mouse; other devices read the first touch.
					Vector2 mousePos = new Vector2((Utils.Device.isDesktop ? Input.mousePosition.x : Input.touches[0].position.x),
						(Utils.Device.isDesktop ? Input.mousePosition.y : Input.touches[0].position.y));
					// Only a press inside the left area starts a spin: at 1920 by 1080 that means
					// x from 320 to about 914 and y from 216 to 864.
					if(mousePos.x<Screen.width/2.1f && mousePos.x>Screen.width/6 && mousePos.y>Screen.height*0.2f && mousePos.y<Screen.height*0.8f) {
						spinningRobot=true;
					}
				}
			}
		}

		void useClick() {
			int robot = _skinDetails.spinnedRobot, skin = _skinDetails.spinnedBall[robot];
			// Robot lock is checked before skin lock, so a locked robot's skin cannot be bought
			// until the robot itself is unlocked.
			if(_skinDetails.robotLocked) {
				if(!GeneralInfo.unlockRobot(robot)) {
					int neededCoins = GeneralInfo.coinsNeededForRobotUnlock(robot);
					Analytics.instance.get.design.unlockRobotBuyZetiumPopup(robot, neededCoins);
					// The popup gets this screen as previous, so No comes back here and BuyCoins
					// is built with this screen.
					menu.screen=NotEnoughCoinsPopup.getCorrectPopup(this, neededCoins, "unlock this orbot");
				} else {
					Analytics.instance.get.design.unlockRobotSuccess(robot);
					Highscores.Highscores.Instance.achieve(new AchievementUnlockRobot(robot));
					_skinDetails.robotLocked=false;
				}
			} else if(_skinDetails.skinLocked) {
				if(!GeneralInfo.unlockSkin(robot, skin)) {
					int neededCoins = GeneralInfo.coinsNeededForSkinUnlock(skin);
					Analytics.instance.get.design.unlockSkinBuyCoinsPopup(robot, skin, neededCoins);
					menu.screen=NotEnoughCoinsPopup.getCorrectPopup(this, neededCoins, "unlock this skin");
				} else {
					_skinDetails.skinLocked=false;
					Analytics.instance.get.design.unlockSkinSuccess(robot, skin);

					//Do we need to give an achievement?
					foreach(var pair in skinAchievements.Where(pair => Enumerable.Range(1, Robots.count).All(r => GeneralInfo.checkIfSkinsUnlocked(r, pair.Key)))) {
						// Every mapped achievement whose condition now holds is granted, so one
						// unlock can fire several.
						Highscores.Highscores.Instance.achieve(pair.Value);
					}
				}
			} else {
				// Robot and skin are both unlocked: equip them, report analytics only if the pair
				// differs from the one active at entry, and leave.
				GeneralInfo.setActiveBall(robot, skin);
				if(robot!=startingRobot || skin!=startingSkin) { Analytics.instance.get.design.robotUsed(robot, skin); }
				goBack();
			}
		}


		public override void OnGUI() {
			//Draw unlock stuff
			base.OnGUI();
			if(_skinDetails.skinLocked || _skinDetails.robotLocked) {
				GUI.DrawTexture(lockedT.position, lockedT.texture);
				// Shows the skin price when the skin is locked, otherwise the robot price.
				OGUI.DrawOutline(unlockTextRect, (_skinDetails.skinLocked ? GeneralInfo.getSkinPrice(_skinDetails.spinnedBall[_skinDetails.spinnedRobot]) : GeneralInfo.getRobotPrice(_skinDetails.spinnedRobot))+" to unlock", MenuAssets.Instance.lblStyle, Color.black);
				currencyTexture.texture();
			}

			//Draw the button
			if(btnUse.button(_skinDetails.skinLocked || _skinDetails.robotLocked)) { useClick(); }

			//Robot info
			int lives = Robots.extraLives(_skinDetails.spinnedRobot);
			// The name and teleporter charge count appear only for a locked robot; the charge icon
			// at the top right is always drawn.
			if(_skinDetails.robotLocked) { OGUI.DrawOutline(new Rect(Screen.width/2, Screen.height*0.2f, Screen.width*0.4f, Screen.height*0.4f), Robots.name(_skinDetails.spinnedRobot)+" Orbot\n\n\nTeleporter charges: "+lives, descriptionText, Color.black); }

			LevelRun.drawTeleport(new Rect(Screen.width*0.98f-Screen.height*0.18f, Screen.height*0.055f, Screen.height*0.15f, Screen.height*0.1f), teleportTexture, "x"+lives);
			if(Utils.Device.gamepad) { gpInfo.texture(); }
		}

		/**
		 * GAMEPAD INPUT
		 */
		void handleInput() {
			handleGamestickInput();
		}

		void handleGamestickInput() {
			handleGamestickDPad();
			handleGamestickButtons();
		}

		void handleGamestickDPad() {
			// Skin selection is ignored while the robot is locked.
			if(_skinDetails.robotLocked) { return; }

			// Skins are numbered from 1 and stepped as a grid three wide. Right and left move by 1
			// within 1..Robots.skins; down and up move by 3. For example, skin 5 down requests 8,
			// while skin 7 down or skin 2 up does nothing. Only one direction counts per frame,
			// and the result goes to gsSelectSkin rather than spinnedBall.
			if(Controls.genericRightPressed) {
				if(_skinDetails.spinnedBall[_skinDetails.spinnedRobot]<Robots.skins) {
					_skinDetails.gsSelectSkin=_skinDetails.spinnedBall[_skinDetails.spinnedRobot]+1;
				}
			} else if(Controls.genericLeftPressed) {
				if(_skinDetails.spinnedBall[_skinDetails.spinnedRobot]>1) {
					_skinDetails.gsSelectSkin=_skinDetails.spinnedBall[_skinDetails.spinnedRobot]-1;
				}
			} else if(Controls.genericDownPressed) {
				if(_skinDetails.spinnedBall[_skinDetails.spinnedRobot]<7) {
					_skinDetails.gsSelectSkin=_skinDetails.spinnedBall[_skinDetails.spinnedRobot]+3;
				}
			} else if(Controls.genericUpPressed) {
				if(_skinDetails.spinnedBall[_skinDetails.spinnedRobot]>3) {
					_skinDetails.gsSelectSkin=_skinDetails.spinnedBall[_skinDetails.spinnedRobot]-3;
				}
			}
		}

		void handleGamestickButtons() {
			if(Controls.btnRightShoulder) { //                    R1
				// Shoulders request the next or previous robot within 1..Robots.count through
				// gsSelectRobot.
				if(_skinDetails.spinnedRobot<Robots.count) {
					_skinDetails.gsSelectRobot=_skinDetails.spinnedRobot+1;
				}
			} else if(Controls.btnLeftShoulder) { //                    L1
				if(_skinDetails.spinnedRobot>1) {
					_skinDetails.gsSelectRobot=_skinDetails.spinnedRobot-1;
				}
			}
			if(Controls.actionPressed) { //              BLUE BTN
				useClick();
			}
		}

		void loadResources() {
			//Setup whatever texture you need
			float height = Screen.height*0.15f, width = height*(Utils.Device.gamepad ? 3 : 3);
			// At 1080 px tall the button is 162 by 486, with its corner inset 3% of screen height
			// from the right and 2.3% from the bottom.
			btnUse=new TextureDetails(new Rect(Screen.width-width-Screen.height*0.03f, Screen.height-Screen.height*0.023f-height, width, height),
				Asset.tDevspec("buttons/btn_{0}use"), Asset.tDevspec("buttons/btn_{0}unlock"));

			height=Screen.height*0.35f;
			// Keeps the lock image at 243:349. At 35% of a 1080 px height it is 378 tall and about
			// 263 wide, placed one and a half widths left of centre.
			width=(height*243)/349;
			lockedT=new TextureDetails(new Rect(Screen.width/2-width*1.5f, Screen.height*0.3f, width, height), Resources.Load("locked") as Texture);

			descriptionText=MenuAssets.Instance.getFontStyle(TextAnchor.MiddleCenter);
			// Font size is 4% of screen height, which is 43 at 1080 px.
			descriptionText.fontSize=Mathf.RoundToInt(Screen.height*0.04f);
			descriptionText.wordWrap=true;

			height=width=Screen.height*0.06f;
			// The coin icon is a 6% square at screen centre, 70% down, with the price text just to
			// its right.
			currencyTexture=new TextureDetails(new Rect(Screen.width/2f, Screen.height*0.7f, width, height), Asset.texture("coin1"));
			unlockTextRect=new Rect(Screen.width/1.9f+width*1.1f, Screen.height*0.7f, Screen.width*0.3f, height);

			if(Utils.Device.gamepad) {
				height=Screen.height*0.1f;
				// Keeps the gamepad info image at 574:175.
				width=(height*574)/175;
				if(Utils.Device.gamepad) { gpInfo=new TextureDetails(new Rect(Screen.width/2-width/2, Screen.height*0.85f, width, height), Asset.tDevspec("notes/{0}info_7")); }
			}
		}
	}
}
