using System;
using System.Collections;
using System.Collections.Generic;
using com.beltelor.TLPGame;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;


using Analytics;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Logger;
using Menu;
using Menu.Screens;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace Menu {
    /// <summary>
    /// This is the main menu handling class, it handles the various screens and button actions.
    /// </summary>
    public class Menu {
        public const string ANDROID_PUBLIC_KEY =
            "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        ScreenBase _screen;
        readonly MonoBehaviour behaviour;

        /// <summary>
        /// In-app purchasing starts only when asked for, using the key above.
        /// </summary>
        public Menu(MonoBehaviour behaviour, bool initializeIAP) {
            this.behaviour = behaviour;
            if (initializeIAP) IAP.init(ANDROID_PUBLIC_KEY);
        }

        public ScreenBase screen {
            get { return _screen; }
            // The old screen's OnExit gets the new screen before the swap, so it can act on its
            // successor; InGameScreen keeps banners hidden this way. Setting this before
            // initialize calls OnExit on null and throws.
            set {
                _screen.OnExit(value);
                _screen = value;
                _screen.OnEnter();
            }
        }

        /// <summary>
        /// Inits the menu by first screen.
        /// </summary>
        /// <param name='initialScreen'>
        /// Initial screen.
        /// </param>
        /// <exception cref='Exception'>
        /// Is thrown when the menu is already initialized.
        /// </exception>
        public void initialize(ScreenBase initialScreen) {
            // initialize may run only once. After that, screens change only through the screen
            // setter.
            if (_screen != null) throw new Exception("Already initialized!");
            _screen = initialScreen;
            _screen.OnEnter();
        }

        public Coroutine StartCoroutine(IEnumerator coroutine) {
            return new Coroutine(behaviour, coroutine);
        }

        /// <summary>
        /// These forward to the current screen and need initialize to have run first.
        /// </summary>
        public void OnGUI() {
            screen.OnGUI();
        }

        /// <summary>
        /// call the update method on the gui.
        /// </summary>
        public void Update() {
            screen.Update();
        }

        /// <summary>
        /// Calls the FixedUpdate method on the gui.
        /// </summary>
        public void FixedUpdate() {
            screen.FixedUpdate();
        }
    }
}
