/*
 * Base for loading screens. Construction clears checkpoint snapshots, sends analytics data and
 * caches the loading image. Entry destroys world, player and light objects, then defers
 * onLoadingTextureRendered by one frame so the image is drawn first. Subclasses do their loading
 * in that callback and may call cleanup.
 */
using System;
using System.Linq;
using Analytics;
using Data;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;

namespace Menu.Screens {
	abstract class Loading : ScreenBase {
		static Texture loadingTexture;
		static Rect loadingRect;
		readonly bool toMenu;

		protected Loading(Menu menu, bool toMenu) : base(menu) {
			this.toMenu=toMenu;
			Checkpoint.clearSnapshots();
			Analytics.instance.get.sendData();
			prepareAssets();
		}

		public override void OnEnter() {
			base.OnEnter();
			foreach(var a in new[] { GeneralInfo.TAG_WORLD, GeneralInfo.TAG_PLAYER, GeneralInfo.TAG_LIGHTS }.SelectMany(tag => GameObject.FindGameObjectsWithTag(tag))) {
				UnityEngine.Object.Destroy(a);
			}
			ASync.NextFrame(onLoadingTextureRendered);
		}

		void prepareAssets() {
			if(loadingTexture==null) {
				// Keeps the image's 1024:342 proportion at full width, using integer math: 1920
				// wide gives 641. The rect is static and computed only once.
				float height = Screen.width*342/1024;
				loadingRect=new Rect(0, Screen.height/2-height/2, Screen.width, height);
				loadingTexture=Resources.Load("loading_screen") as Texture;
			}
		}

		public override void OnGUI() {
			base.OnGUI();
			GUI.DrawTexture(loadingRect, loadingTexture);
		}

		protected virtual void onLoadingTextureRendered() {
			Camera.main.GetComponent<MuteMusic>().switchGameMode(toMenu);
		}

		protected static void cleanup() {
			// Collecting first drops managed references, so UnloadUnusedAssets can release the
			// assets they held.
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}
	}
}
