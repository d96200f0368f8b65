/*
 * Lets a level scene be played on its own. When no menu exists, it reads the world and level from
 * the scene name and loads the Main scene additively. On the next frame it initializes the menu
 * with them.
 */
using System;
using System.Text.RegularExpressions;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Logger;
using Menu;
using UnityEngine;
using Object = UnityEngine.Object;

public class LevelTester : MonoBehaviour {
	static readonly Regex LevelRegex = new Regex(@"Level(\d+)_(\d+)");

	[SerializeField] int players = 1;
	[SerializeField] int lives = 99;

	void Start() {
		// if menu already exists, we don't need level tester
		if (MenuBehaviour.menu != null) {
			Object.Destroy(this);
			return;
		}
		// parse level and world
		var match = LevelRegex.Match(Application.loadedLevelName);
		if (!match.Success) {
			Log.error(string.Format("Cannot get level info from level name '{0}'", Application.loadedLevelName));
			return;
		}
		// World numbers in scene names are one-based, so Level3_7 gives world 2 and level 7.
		var world = Convert.ToInt32(match.Groups[1].Value) - 1;
		var level = Convert.ToInt32(match.Groups[2].Value);
		Application.LoadLevelAdditive("Main");

		ASync.NextFrame(() => {
			GeneralInfo.selectedWorld = world;
			MenuBehaviour.initializeMenuHack(world, level, players, lives);
		});
	}
}
