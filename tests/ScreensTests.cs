/*
 * Drives the Stage scene's overlay screens through the shared Play harness: each test starts a
 * stage, types host commands (waits, clicks, taps) and reads back time scale, UtilTouch flags,
 * PlayerPrefs keys, scene names and the sprites the dialogs show. Which dialog is up is told by
 * the texture name of its message image, and whether play has resumed is judged by three checks
 * taken together. Advertisement is set to report a given result before the click that shows the
 * ad, and Close ends the ad, so a test can check state while the ad is still up.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Stage scene's screens: tutorial, hints and rewarded ads, dialogs, clear and failure, the interstitial.</summary>
    public class ScreensTests
    {
        private const string Dialog = "SystemDialogCanvas/BackgroundImage/";
        private const string Hints = "HintCanvas/BackgroundImage/";

        /// <summary>
        /// The tests tell one system dialog from another by this texture name, for example
        /// ViewHint, OffLine, ItemsOver or Restart.
        /// </summary>
        private static string Message { get { return Play.Get<Image>(Dialog + "MessageImage").sprite.texture.name; } }

        /// <summary>
        /// Play counts as running only when time runs at scale 1, touches are on with no dialog
        /// open, and the hint button is enabled. Passing false expects all three to be off, so a
        /// half-resumed state fails either way.
        /// </summary>
        private static void AssertPlaying(bool playing)
        {
            Assert.Equal(playing ? 1f : 0f, Time.timeScale);
            Assert.Equal(playing, UtilTouch.isEnabled && !UtilTouch.isDialogView);
            Assert.Equal(playing, Play.Get<Button>("UICanvas/HintButton").enabled);
        }

        [Fact]
        public void TheFirstPlayTutorialRunsToItsOKButtonWhichStartsPlay()
        {
            // The seen flag is left unset, so stage 1 opens on the tutorial: after 2.5 s its
            // background is up and touches stay off.
            var play = new Play(1, tutorialSeen: false).Run("wait 2.5");
            Assert.NotNull(Play.Find("TutorialCanvas/Background"));
            Assert.False(UtilTouch.isEnabled);
            // At 28 s in, the OK button is still not there, so it is clicked only after a further
            // 1.5 s.
            play.Run("wait 25.5");
            Assert.Null(Play.Find("TutorialCanvas/BackgroundImage/OKButton"));
            play.Run("wait 1.5", "click TutorialCanvas/BackgroundImage/OKButton", "wait 0.5");
            // Pressing OK stores the same key the harness sets to skip the tutorial.
            Assert.Equal(1, PlayerPrefs.GetInt("IsTutorialView"));
            Assert.Null(Play.Find("TutorialCanvas/Background"));
            AssertPlaying(true);
        }

        [Fact]
        public void TheHintWindowShowsRevealedHintsAndLocksTheRestInOrder()
        {
            var play = new Play(10);
            // The key is set after construction but before the window opens, so hint 1 of stage 10
            // counts as revealed when the hint buttons are built.
            PlayerPrefs.SetInt("Hint_10_1", 1);
            play.Run("wait 2.5", "click UICanvas/HintButton");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(UtilTouch.isDialogView);
            play.Run("wait 0.5");
            Assert.Equal("Hint1", Play.Get<Image>(Hints + "HintContentButton1").sprite.texture.name);
            // A revealed hint shows its image and has no Button, so Get gives null. The next hint
            // can be bought, and the hints after it stay locked until the ones before them are
            // open.
            Assert.Null(Play.Get<Button>(Hints + "HintContentButton1"));
            Assert.True(Play.Get<Button>(Hints + "HintContentButton2").interactable);
            Assert.False(Play.Get<Button>(Hints + "HintContentButton3").interactable);

            play.Run("click " + Hints + "CloseButton", "wait 0.5");
            Assert.Null(Play.Find("HintCanvas/Background"));
            AssertPlaying(true);
        }

        [Fact]
        public void AHintOpensAfterAFinishedRewardedAdOnly()
        {
            // Hint 1 of stage 1 is not revealed, so its button asks first with the ViewHint
            // dialog, and No closes that dialog with nothing else done.
            var play = new Play(1).Run("wait 2.5", "click UICanvas/HintButton", "wait 0.5", "click " + Hints + "HintContentButton1", "wait 0.3");
            Assert.Equal("ViewHint", Message);
            play.Run("click " + Dialog + "NoButton", "wait 0.3");
            Assert.Null(Play.Find("SystemDialogCanvas/Background"));

            // No ad is set ready, so Yes leads to the OffLine notice, which has only a Yes button.
            play.Run("click " + Hints + "HintContentButton1", "wait 0.3", "click " + Dialog + "YesButton", "wait 0.5");
            Assert.Equal("OffLine", Message);
            Assert.Null(Play.Find(Dialog + "NoButton"));
            play.Run("click " + Dialog + "YesButton", "wait 0.5");
            Assert.Null(Play.Find("SystemDialogCanvas/Background"));

            // A skipped ad does not reveal the hint: the key stays 0 and the hint content stays
            // hidden at alpha 0.
            Advertisement.SetReady("rewardedVideo", ShowResult.Skipped);
            play.Run("click " + Hints + "HintContentButton1", "wait 0.3", "click " + Dialog + "YesButton");
            // The ad stays up until Close, so the result is checked after it.
            Advertisement.Close();
            Assert.Equal(0, PlayerPrefs.GetInt("Hint_1_1"));
            Assert.Equal(0f, Play.Get<CanvasGroup>("HintCanvas/MainContentBackgroundImage").alpha);

            // A failed ad puts the HintRewardError image in the hint content instead and still
            // saves nothing.
            Advertisement.SetReady("rewardedVideo", ShowResult.Failed);
            play.Run("wait 0.3", "click " + Hints + "HintContentButton1", "wait 0.3", "click " + Dialog + "YesButton");
            Advertisement.Close();
            Assert.Equal("HintRewardError", Play.Get<Image>("HintCanvas/MainContentBackgroundImage/HintContentImage").sprite.texture.name);
            Assert.Equal(0, PlayerPrefs.GetInt("Hint_1_1"));
        }

        [Fact]
        public void AFinishedRewardedAdSavesAndShowsTheHintUntilItsCloseButton()
        {
            var play = new Play(1).Run("wait 2.5", "click UICanvas/HintButton", "wait 0.5", "click " + Hints + "HintContentButton1", "wait 0.3");
            // The ad is set ready only once the ViewHint dialog is up. Yes then shows it, and it
            // is still showing until Close.
            Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
            play.Run("click " + Dialog + "YesButton");
            Assert.True(Advertisement.isShowing);
            Advertisement.Close();
            Assert.Equal(1, PlayerPrefs.GetInt("Hint_1_1"));
            Assert.Equal("Hint1", Play.Get<Image>("HintCanvas/MainContentBackgroundImage/HintContentImage").sprite.texture.name);

            // The revealed hint stays on screen until its own close button is clicked, and only
            // then does play resume.
            play.Run("wait 0.3", "click HintCanvas/MainContentBackgroundImage/CloseButton", "wait 0.3");
            Assert.Null(Play.Find("HintCanvas/Background"));
            AssertPlaying(true);
        }

        [Fact]
        public void TheItemLimitNoticeStopsTimeUntilItsYes()
        {
            var play = new Play(4).Run("wait 2.5");
            for (int i = 0; i < 5; i++)
            {
                // Each round picks up an item at Action60 and closes the item dialog, so five
                // rounds fill five slots.
                play.Run("tap Action60", "wait 0.7", "click ItemDialogCanvas/BackgroundImage/ItemImageButton", "wait 0.3");
            }
            // A sixth item with no place of its own is refused before anything is made.
            Assert.Equal(99999, Play.Get<ItemsManager>("ItemsCanvas/Items").SetItem(7));
            Assert.Equal(5, Play.Items().Length);
            // With the slots full, the next pickup at Action40 brings up the ItemsOver notice and
            // stops time until Yes is clicked.
            play.Run("tap Action40", "wait 0.3");
            Assert.Equal("ItemsOver", Message);
            Assert.Equal(0f, Time.timeScale);
            play.Run("click " + Dialog + "YesButton", "wait 0.3");
            Assert.Null(Play.Find("SystemDialogCanvas/Background"));
            AssertPlaying(true);
        }

        [Fact]
        public void RestartAsksFirstThenStartsTheSameStageAfresh()
        {
            // Tapping Action1 first changes the stage, so after the restart the return of
            // Action1_CoolerTopDoorClose shows that the stage was built again.
            var play = new Play(1).Run("wait 2.5", "tap Action1", "click UICanvas/RestartButton", "wait 0.3");
            Assert.Equal("Restart", Message);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(UtilTouch.isDialogView);
            // No leaves the stage as it is and resumes play.
            play.Run("click " + Dialog + "NoButton", "wait 0.3");
            AssertPlaying(true);

            // Yes reloads the Stage scene with the same stage number. The 1.4 s covers the reload,
            // and play then needs the usual 2.5 s start before touches are on.
            play.Run("click UICanvas/RestartButton", "wait 0.3", "click " + Dialog + "YesButton", "wait 1.4");
            Assert.Equal("Stage", Play.Scene);
            Assert.Equal(1, _Global._Common.StageNum);
            Assert.NotNull(Play.Find("Action1_CoolerTopDoorClose"));
            play.Run("wait 2.5");
            AssertPlaying(true);
        }

        [Fact]
        public void AClearUnlocksTheNextStageOnlyFromTheFurthestAndLeadsOn()
        {
            // Only stage 1 is unlocked, so clearing it is a clear from the furthest stage and
            // raises SuccessStageNum to 2.
            var play = new Play(1, unlocked: 1).Run("wait 2.5");
            Play.Get<SuccessGameManager>("SuccessCanvas").DoSuccess(2);
            Assert.True(Play.Shown("SuccessCanvas"));
            Assert.Equal("2", Play.Get<Image>("SuccessCanvas/BackgroundImage/ContentSuccessImage").sprite.texture.name);
            Assert.True(Play.Played("SuccessTin"));
            Assert.Equal(2, PlayerPrefs.GetInt("SuccessStageNum"));
            play.Run("click SuccessCanvas/BackgroundImage/ReviewButton", "click SuccessCanvas/BackgroundImage/TwitterButton");
            // Review and Twitter are checked through the lines logged to Debug, not through a real
            // prompt or browser.
            Assert.Contains("RateBox: the rate prompt is shown", Debug.Lines);
            Assert.Contains(Debug.Lines, l => l.StartsWith("OpenURL https://twitter.com/intent/tweet"));

            // Next stage loads stage 2, CatFusuma, into the same Stage scene.
            play.Run("click SuccessCanvas/BackgroundImage/NextStageButton", "wait 1.4");
            Assert.Equal("CatFusuma", _Global._Common.StageName);
            Assert.NotNull(Play.Find("GameContent/CatFusuma"));

            // With stage 5 already reached, clearing stage 2 leaves SuccessStageNum at 5: a clear
            // from behind the furthest stage changes nothing.
            PlayerPrefs.SetInt("SuccessStageNum", 5);
            play.Run("wait 2.5");
            Play.Get<SuccessGameManager>("SuccessCanvas").DoSuccess(2);
            Assert.Equal(5, PlayerPrefs.GetInt("SuccessStageNum"));
            // Retry reloads the same stage, and Back to stages later goes to the Stages scene.
            play.Run("click SuccessCanvas/BackgroundImage/RetryButton", "wait 1.4");
            Assert.NotNull(Play.Find("GameContent/CatFusuma"));
            play.Run("wait 2.5");
            Play.Get<SuccessGameManager>("SuccessCanvas").DoSuccess(2);
            play.Run("click SuccessCanvas/BackgroundImage/BackToStagesButton", "wait 1.4");
            Assert.Equal("Stages", Play.Scene);
        }

        [Fact]
        public void TheLastStageHasNoNextAndItsEndingEndsOnTheButtons()
        {
            // Stage 14 is the last: its clear screen has no next button, and the unlocked count
            // stays at 14.
            var play = new Play(14).Run("wait 2.5");
            var success = Play.Get<SuccessGameManager>("SuccessCanvas");
            success.DoSuccess(2);
            Assert.Null(Play.Find("SuccessCanvas/BackgroundImage/NextStageButton"));
            Assert.Equal(14, PlayerPrefs.GetInt("SuccessStageNum"));

            // The ending hides Back to stages while it runs. The thank-you message is up by 5.1 s,
            // the review request about 4 s after that with the Twitter button gone, and the back
            // button can be clicked about 4 s later.
            success.DoEndingSuccess(2);
            Assert.Null(Play.Find("SuccessCanvas/BackgroundImage/BackToStagesButton"));
            play.Run("wait 5.1");
            Assert.NotNull(Play.Find("SuccessCanvas/BackgroundImage/Ending/ThankYouMessage"));
            play.Run("wait 4.1");
            Assert.NotNull(Play.Find("SuccessCanvas/BackgroundImage/Ending/PleaseReviewMessage"));
            Assert.Null(Play.Find("SuccessCanvas/BackgroundImage/TwitterButton"));
            play.Run("wait 4.1", "click SuccessCanvas/BackgroundImage/BackToStagesButton", "wait 1.4");
            Assert.Equal("Stages", Play.Scene);
        }

        [Fact]
        public void AFailureShowsItsScreenAndTheStageButtonsLeadOn()
        {
            var play = new Play(1).Run("wait 2.5");
            // The failure screen is started directly, without playing the stage to a failure.
            Play.Get<FailedGameManager>("FailedCanvas").DoFailed(1);
            Assert.True(Play.Shown("FailedCanvas"));
            Assert.Equal("1", Play.Get<Image>("FailedCanvas/BackgroundImage/ContentFailedImage").sprite.texture.name);
            Assert.True(Play.Played("FailedSound"));
            // From the failure screen, the UICanvas restart button goes through the system
            // dialog's Yes and reloads the stage without the failure screen.
            play.Run("click UICanvas/RestartButton", "wait 0.3", "click " + Dialog + "YesButton", "wait 1.4");
            Assert.False(Play.Shown("FailedCanvas"));
            play.Run("wait 2.5");
            Play.Get<FailedGameManager>("FailedCanvas").DoFailed(1);
            play.Run("click UICanvas/BackToStagesButton", "wait 1.4");
            Assert.Equal("Stages", Play.Scene);
        }

        [Fact]
        public void AnInterstitialAtTheStartHoldsPlayUntilItsResult()
        {
            // Play starts on the Title, and the interstitial video is set to finish before a stage
            // is chosen.
            var play = new Play();
            Advertisement.SetReady("video", ShowResult.Finished);
            // Once the Stage scene has loaded and its 3 s start has passed, the interstitial is
            // showing and play is held.
            play.Run("click Canvas/StagesButton", "wait 1.4", "click StageNumberButton/Stage1", "wait 1.4", "wait 3");
            Assert.True(Advertisement.isShowing);
            AssertPlaying(false);
            // Closing the ad delivers its result, and play then runs.
            Advertisement.Close();
            AssertPlaying(true);
        }
    }
}
