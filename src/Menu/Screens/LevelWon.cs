/*
 * Runs the level-complete screen. On entry it turns the level's points into one to three stars,
 * records the highscore, unlocks the next level, stores the stars and reports analytics. Each GUI
 * pass then draws the shared end-screen panel, a Next button, blinking record badges and the star
 * models. Update runs three chained half-second timers whose flags tell OnGUI when to spawn each
 * star. Next, by button or by the action control, either moves on to the next world or loads the
 * following level.
 */
using System;
using Analytics;
using Analytics.Data;
using Assets.Scripts.Menu;
using Data;
using Highscores;
using UnityEngine;
using Utils;
using com.beltelor.LORVARELGame;
using Level = Analytics.Data.Level;

namespace Menu.Screens {
	class LevelWon: LevelEndScreen {
		/// <summary>
		/// Each flag is cleared once its star object is spawned, so a star is instantiated at most
		/// once while OnGUI keeps running.
		/// </summary>
		bool noStar1 = true, noStar2=true, noStar3=true;
		/// <summary>
		/// Only star1t starts armed. When a timer reaches zero, Update sets its flag and arms the
		/// next one at 0.5 s, so stars fire about 0.5, 1.0 and 1.5 s after timeForStars turns true;
		/// -1 means not yet armed.
		/// </summary>
		float star1t=0.5f, star2t=-1, star3t=-1;
		bool star1e, star2e, star3e, timeForStars;
		TextureDetails btnNext;
		Texture tBestTime, tNewRecord;
		readonly LevelGameMode lgm;
		int currentStars;
		bool bonusCoinsAwarded;
		RegisterResult highscoreResult;
		/// <summary>
		/// Holds realtimeSinceStartup at entry; the time elapsed since then drives the slide-in of
		/// the end-screen text.
		/// </summary>
		float loadedTime;

		/// <summary>
		/// Passes true to the base end screen and builds the Next button from the current screen
		/// size.
		/// </summary>
		public LevelWon(ScreenBase previous, LevelGameMode lgm) : base(previous, lgm, true) {
			this.lgm=lgm;
			if(btnNext==null) { loadResources(); }
		}

		public override void OnEnter() {
			base.OnEnter();
			// Example: with silver at 100 and gold at 200, 150 points gives 2 stars; points at or
			// above gold give 3.
			if(LevelState.points < LevelState.pointsForSilver) currentStars=1;
			else if(LevelState.points<LevelState.pointsForGold) currentStars=2;
			else currentStars=3;
			highscoreResult=Highscores.Highscores.Instance.register(lgm, LevelState.points, LevelState.levelTime);
			// Unlocks level+1 unconditionally; doNext handles the world's last level separately.
			GeneralInfo.unlockLevel(lgm.world, lgm.level+1);
			Level levelData = new Level(lgm);
			bonusCoinsAwarded=GeneralInfo.setStarsAndCheckForAward(levelData, currentStars);

			if(GeneralInfo.checkMasteryAchievement(lgm.world)) {
				Highscores.Highscores.Instance.achieve(new AchievementMastery(lgm.world));
			}

			Analytics.instance.get.design.levelFinished(levelData, currentStars);
			GeneralInfo.checkWorldUnlock();
			// Taken after the bookkeeping above, so the text animation is timed from entry.
			loadedTime=Time.realtimeSinceStartup;
			// Registers a callback that shows an interstitial ad when the ads handle succeeds.
			com.beltelor.TLPGame.TLPGame.instance.ads.onSuccess(ads => ads.showInterstitial());
		}

		protected override void pauseAction() { doRetry(); }


		public override void OnGUI() {
			base.OnGUI();
			if(TextureDetailsExtensions.button(btnNext)) { doNext(); }
			OGUI.DrawOutline(new Rect(Screen.width/leftDiv, Screen.height/topDiv-Screen.height/16, Screen.width/2.2f, Screen.height/20), "Level completed!", titleStyle, blueish);

			// The result gates the star timers in Update.
			timeForStars = drawCommonLevelEndStuff((Time.realtimeSinceStartup-loadedTime)*textShiftSpeed);

			// Instantiates the star prefab under endScreenRoot so it belongs to the end screen's
			// object tree.
			Fn<Vector3, GameObject> spawnStar = (Vector3 pos) => {
				GameObject star = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("star"), pos, Quaternion.identity);
				star.transform.parent = endScreenRoot.transform;
				return star;
			};

			// With three stars, the first star sits in the middle at x -29.1 with mainHack set on
			// its inner rotator, and the later two sit at -29.6 and -28.6. Two stars flank -29.1
			// at -29.35 and -28.85; a single star is centred.
			if(currentStars == 3) {
				if(star2e && noStar2) {
					var star = spawnStar(new Vector3(-29.6f, 2.3f, 3f));
					star.transform.Rotate(new Vector3(270f,0,0));
					noStar2=false;
				}

				if(star3e && noStar3) {
					var star = spawnStar(new Vector3(-28.6f, 2.3f, 3f));
					star.transform.Rotate(new Vector3(270f,0,0));
					noStar3=false;
				}

				if(star1e && noStar1) {
					GameObject star = spawnStar(new Vector3(-29.1f, 2.3f, 3f));
					star.GetComponent<Appear>().insideStar.GetComponent<rotateOnY>().mainHack=true;
					star.transform.Rotate(new Vector3(270f,0,0));
					noStar1=false;
				}
			} else if(currentStars == 2) {
				if(star1e && noStar1) {
					GameObject star = spawnStar(new Vector3(-29.35f, 2.3f, 3f));
					star.GetComponent<Appear>().insideStar.GetComponent<rotateOnY>().mainHack=true;
					star.transform.Rotate(new Vector3(270f,0,0));
					noStar1=false;
				}

				if(star2e && noStar2) {
					var star = spawnStar(new Vector3(-28.85f, 2.3f, 3f));
					star.transform.Rotate(new Vector3(270f,0,0));
					noStar2=false;
				}
			} else {
				if(star1e && noStar1) {
					GameObject star = spawnStar(new Vector3(-29.1f, 2.3f, 3f));
					star.GetComponent<Appear>().insideStar.GetComponent<rotateOnY>().mainHack=true;
					star.transform.Rotate(new Vector3(270f,0,0));
					noStar1=false;
				}
			}

			// Blinks in half-second steps: at Time.time 1.3, 2.6 floors to 2, which is even, so
			// the badges show; at 1.7 it floors to 3 and they hide.
			if(Mathf.FloorToInt(Time.time*2)%2 == 0) {
				// The coin text starts 5.5 times push to the right of leftDiv and slides in as
				// elapsed time times textShiftSpeed reaches 5.5.
				if(bonusCoinsAwarded) { OGUI.DrawOutline(new Rect(Screen.width/leftDiv+Mathf.Max(0, 5.5f-(Time.realtimeSinceStartup-loadedTime)*textShiftSpeed)*push, Screen.height/3.3f+Screen.height*0.5f, Screen.width/2.2f, Screen.height/20), $"{GeneralInfo.COINS_FOR_ZETIUM} coins awarded!", centerStyleMin, Color.black); }
				if(highscoreResult.isBetterTime) {
					// Badge textures load lazily, the first time each badge is needed.
					if(tBestTime==null) { tBestTime=Resources.Load("bestTime") as Texture; }
					GUI.DrawTexture(new Rect(Screen.width/(leftDiv*0.55f), Screen.height/3.5f+Screen.height*3f/15f, Screen.height*0.15f, Screen.height*0.15f), tBestTime);
				}
				if(highscoreResult.isBetterScore) {
					if(tNewRecord==null) { tNewRecord=Resources.Load("newRecord") as Texture; }
					GUI.DrawTexture(new Rect(Screen.width/leftDiv, Screen.height/3.5f+Screen.height*3f/15f, Screen.height*0.15f, Screen.height*0.15f), tNewRecord);
				}
			}


		}

		public override void Update() {
			base.Update();
			// The action control does the same as the Next button.
			if(Utils.Controls.actionPressed) { doNext(); }
			if(timeForStars) {
				if(star1t > 0) {
					star1t-=Time.deltaTime;
					if(star1t <= 0) { star1e=true; star2t=0.5f; }
				}

				if(star2t > 0) {
					star2t-=Time.deltaTime;
					if(star2t <= 0) { star2e=true; star3t=0.5f; }
				}

				if(star3t > 0) {
					star3t-=Time.deltaTime;
					if(star3t <= 0) { star3e=true; }
				}
			}
		}

		void doNext() {
			// For levels above LEVEL_PER_WORLD_COUNT this does nothing.
			if(lgm.level <= GeneralInfo.LEVEL_PER_WORLD_COUNT) {
				if(lgm.level==GeneralInfo.LEVEL_PER_WORLD_COUNT) { //Oh noes we just finnished an world, let's update the unlocked world!
					// Last level of the world: previous must be a LevelSelection here, otherwise
					// the cast throws InvalidCastException.
					GeneralInfo.selectedWorld++;
					((LevelSelection)previous).nextWorldUnlocked();
				} else {
					Analytics.instance.get.design.levelNextClicked(new Level(lgm));
					LevelGameMode newLgm = lgm.nextLevel(lgm.level+1);
					// Loads the next level's scene behind a loading screen, then builds its
					// LevelStart with the same previous screen.
					menu.screen=new RegularLoading(menu, gr => new LevelStart(previous, gr, newLgm, GeneralInfo.controls), new SceneLoadPreset(newLgm));
				}
			}
		}

		void loadResources() {
			// Height is 15% of the screen height (16% on gamepad) and width is three times that.
			// At 1080 px tall that gives 162 by 486, right-aligned with a 3% margin at 83% down.
			float height = Screen.height*(Utils.Device.gamepad ? 0.16f : 0.15f), width = height*(Utils.Device.gamepad ? 3 : 3);
			btnNext=new TextureDetails(new Rect(Screen.width-Screen.height*0.03f-width, Screen.height*0.83f, width, height), Asset.tDevspec("buttons/btn_{0}next"));
		}
	}
}
