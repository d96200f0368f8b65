/*
 * Menu screen for endless mode with a paged Facebook score list and a GO button. Scores live in a
 * reactive reference that is seeded with five generated entries. They are replaced when the app's
 * scores are fetched, either on entering while logged in or after a successful login. Drawing
 * shows the score list when logged in, otherwise a login button, or an error label if the Facebook
 * wrapper is not initialized.
 */
using System;
using UnityEngine;
using Scripts.Menu;
using Utils;
using utils;
using Facebook;
using Utils.Facebook;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;


namespace Menu.Screens {
    class EndlessMenuScreen : ScreenWithParent
    {
        readonly CommonGUI commonGui;
        private readonly IRxRef<Option<GameFBScores>> scores;
        /// <summary>
        /// Index of the first score shown. Pages move by five, and only the backward step is
        /// clamped at 0.
        /// </summary>
        private int scoreWindowIndex = 0;

        public EndlessMenuScreen(ScreenBase previous) : base(previous) {
            commonGui = new CommonGUI(this);

            FBApp app = new FBApp("app-id", "app-name");
            const string myId = "MY ID";
            // The seed has five users named "id 0" to "id 4", except index 3, which carries myId.
            // Scores are idx*30+20, giving 20, 50, 80, 110 and 140.
            var fakeScores = GameFBScores.apply(myId, F.listFill(5, idx => new FBScore(new FBUser(idx == 3 ? myId : "id "+ idx, "name "+ idx), app, idx * 30 + 20)));
            scores = RxRef.a(F.some(fakeScores));
        }

        public override void OnEnter() {
                base.OnEnter();
                commonGui.OnEnter();
                if(FB.IsLoggedIn) fetchFBFriends();
        }
        
        public override void OnGUI() {
            base.OnGUI();
            commonGui.OnGUI();

            if (FB.IsLoggedIn) FBLoggedInGUI();
            else FBNotLoggedInGUI();

            // GO builds an EndlessGameMode from the current scores and the robot's extra lives,
            // then deactivates the InitialObjects object.
            if (GUI.Button(rpRect(0.9f, 0.95f, 0.7f, 0.75f), "GO")) {
                var egm = new EndlessGameMode(scores, GeneralInfo.extraLivesForCurrentRobot);

                GameObject.Find("InitialObjects").SetActive(false);
            }
        }

        private void FBLoggedInGUI() {
            scores.value.voidFold(
                () => { },
                s => {
                    // Draws up to five rows starting at scoreWindowIndex, each 10% of the screen
                    // height apart, with the picture on the left and the name and score stacked
                    // beside it. Rows past the end of the list draw nothing because get yields an
                    // empty option there.
                    for (int i = scoreWindowIndex; i < scoreWindowIndex + 5; i++) {
                        s.scores.get(i).each(score => {
                            Rect pictureRect = rRect(0.1f, 0.2f + 0.1f * (i - scoreWindowIndex), 0.1f, 0.1f);
                            // A missing or not-yet-loaded picture is shown as a "no img" button
                            // instead.
                            score.user.picture.get.value.flatMap(a => a.value).voidFold(
                                () => GUI.Button(pictureRect, "no img"),
                                texture => GUI.DrawTexture(pictureRect, texture, ScaleMode.ScaleAndCrop)
                            );
                            GUI.Label(rRect(0.25f, 0.2f + 0.1f * (i - scoreWindowIndex), 0.15f, 0.05f), score.user.name);
                            GUI.Label(rRect(0.25f, 0.25f + 0.1f * (i - scoreWindowIndex), 0.15f, 0.05f), score.score.ToString());
                        });
                    }
                    if (GUI.Button(rpRect(0.1f, 0.2f, 0.7f, 0.75f), "<")) {
                        scoreWindowIndex = Math.Max(0, scoreWindowIndex - 5);
                    }
                    if (GUI.Button(rpRect(0.2f, 0.3f, 0.7f, 0.75f), ">")) {
                        scoreWindowIndex += 5;
                    }
                }
            );
        }

        private void FBNotLoggedInGUI() {
            Rect r = rpRect(0.1f, 0.3f, 0.2f, 0.3f);
            if(GameFB.i.isInitialized) {
                if (GUI.Button(r, "FB LOGIN")) {
                    // Friends are fetched only when the login result has no error.
                    FacebookDelegate loginCallback = delegate(FBResult result) {
                        if (result.Error == null) {
                            fetchFBFriends();
                        }
                    };

                    FB.Login("", loginCallback);
                }
            } else {
                OGUI.DrawOutline(r, "FB FAIL", MenuAssets.Instance.lblLargerStyle, Color.black);
            }
        }

        private void fetchFBFriends() {
            // Requests the app's scores and, when fromResult yields a list, replaces the scores
            // using the current user id as the own-entry marker. If fromResult yields nothing, the
            // previous scores stay.
            FB.API(FB.AppId + "/scores", HttpMethod.GET, delegate(FBResult result) {
                FBScore.fromResult(result).each(fetched => {
                    scores.value = F.some(GameFBScores.apply(FB.UserId, fetched));
                });
            });
        }
    }
}
