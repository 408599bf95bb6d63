/*
 * Checks the Title and stage-select scenes by starting the game through Play, clicking buttons and
 * reading back the loading cover, the toggles, PlayerPrefs keys and the file they are written to,
 * the sounds AudioSource recorded and the lines logged to Debug. Tests that need a second start
 * quit the first host or pass its PlayerPrefs.File to the next Play, so saved values carry over
 * from one run to the next.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Title and stage-select scenes.</summary>
    public class TitleTests
    {
        [Fact]
        public void StartFadesTheCoverAfterASecondAndStartsTheAds()
        {
            // The harness has already started the Title, so the scene is loaded again to time the
            // cover from zero.
            var play = new Play();
            Assert.True(Advertisement.isInitialized);
            Engine.LoadScene("Title");
            // At 0.9 s the loading cover is still fully opaque and blocks touches, and by 1.3 s it
            // is gone and lets them through.
            play.Wait(0.9f);
            var cover = Play.Get<CanvasGroup>("LoadingCanvas");
            Assert.Equal(1f, cover.alpha);
            Assert.True(cover.blocksRaycasts);
            play.Wait(0.4f);
            Assert.Equal(0f, cover.alpha);
            Assert.False(cover.blocksRaycasts);
        }

        [Fact]
        public void SoundToggleSavesTheChoiceAndTheNextStartShowsAndAppliesIt()
        {
            var play = new Play();
            Assert.True(Play.Get<Toggle>("Canvas/SoundToggle/OnToggle").isOn);
            // Clicking Off saves IsSoundOn as 0 and switches the On toggle off through their
            // group. No play recorded so far has a volume above 0.
            play.Run("click Canvas/SoundToggle/OffToggle");
            Assert.Equal(0, PlayerPrefs.GetInt("IsSoundOn"));
            Assert.False(Play.Get<Toggle>("Canvas/SoundToggle/OnToggle").isOn);
            Assert.DoesNotContain(AudioSource.Played, p => p.volume > 0f);
            // Quit ends this run, so a second run can start from the same prefs file.
            play.Host.Quit();

            // Because the file is passed in, the harness writes none of its own prefs, so the
            // Title shows and applies the saved choice: a click then plays at volume 0.
            var again = new Play(prefs: PlayerPrefs.File);
            Assert.True(Play.Get<Toggle>("Canvas/SoundToggle/OffToggle").isOn);
            again.Run("click Canvas/ReviewButton");
            Assert.True(Play.Played("ClickSound", 0f));

            // Switching back saves 1, and the click then plays at full volume.
            again.Run("click Canvas/SoundToggle/OnToggle");
            Assert.Equal(1, PlayerPrefs.GetInt("IsSoundOn"));
            Assert.True(Play.Played("ClickSound", 1f));
        }

        [Fact]
        public void ReviewShowsTheRatePromptWithAClick()
        {
            var play = new Play().Run("click Canvas/ReviewButton");
            Assert.Contains("RateBox: the rate prompt is shown", Debug.Lines);
            Assert.True(Play.Played("ClickSound"));
        }

        [Fact]
        public void TweetOpensTheIntentWithTheEscapedNameAndLink()
        {
            new Play().Run("click Canvas/TwitterButton");
            // The URL is whatever follows the eight-character "OpenURL " prefix on the single such
            // line.
            string url = Debug.Lines.Single(l => l.StartsWith("OpenURL ")).Substring(8);
            const string intent = "https://twitter.com/intent/tweet?&text=";
            // The text begins with an escaped character, and the link's scheme shows escaped after
            // a plus. Unescaping, with plus read as a space, gives the app name, a space and the
            // Android link.
            Assert.StartsWith(intent + "%", url);
            Assert.Contains("+https%3A%2F%2F", url);
            Assert.Equal(_Global._Common.APP_NAME + " " + _Global._Common.APP_URL_ANDROID,
                System.Uri.UnescapeDataString(url.Substring(intent.Length).Replace('+', ' ')));
        }

        [Fact]
        public void StagesButtonCoversTheScreenAndLoadsStagesASecondLaterEvenWithTimeStopped()
        {
            // Time is stopped, yet the load still happens: at 1.1 s the Title is up under a full
            // cover, and by 1.3 s Stages has loaded, so the delay does not depend on the time
            // scale.
            var play = new Play();
            Time.timeScale = 0f;
            play.Run("click Canvas/StagesButton");
            Assert.True(Play.Get<CanvasGroup>("LoadingCanvas").blocksRaycasts);
            play.Wait(1.1f);
            Assert.Equal("Title", Play.Scene);
            Assert.Equal(1f, Play.Get<CanvasGroup>("LoadingCanvas").alpha);
            play.Wait(0.2f);
            Assert.Equal("Stages", Play.Scene);
        }

        [Fact]
        public void StageSelectOpensTheReachedStagesOnlyAndAsksForTheChosenOne()
        {
            // With nothing unlocked, opening stage select records SuccessStageNum as 1, and only
            // Stage1 can be clicked.
            var play = new Play(unlocked: 0).Run("click Canvas/StagesButton", "wait 1.4");
            Assert.Equal(1, PlayerPrefs.GetInt("SuccessStageNum"));
            Assert.True(Play.Get<Button>("StageNumberButton/Stage1").interactable);
            Assert.NotNull(Play.Get<Image>("StageNumberButton/Stage1").sprite);
            Assert.False(Play.Get<Button>("StageNumberButton/Stage2").interactable);

            // A new Play with three stages unlocked opens Stage3 but not Stage4.
            play = new Play(unlocked: 3).Run("click Canvas/StagesButton", "wait 1.4");
            Assert.True(Play.Get<Button>("StageNumberButton/Stage3").interactable);
            Assert.False(Play.Get<Button>("StageNumberButton/Stage4").interactable);

            // Choosing Stage3 sets the stage number and name and loads the Stage scene within 1.3
            // s.
            play.Run("click StageNumberButton/Stage3", "wait 1.3");
            Assert.Equal(3, _Global._Common.StageNum);
            Assert.Equal("HaeBachin", _Global._Common.StageName);
            Assert.Equal("Stage", Play.Scene);
        }

        [Fact]
        public void DeleteSaveDataKeepsTheSettingsOnlyAndReloadsTheTitle()
        {
            var play = new Play();
            // These are set after the start, so a setting and a hint key are in the prefs before
            // the delete.
            PlayerPrefs.SetInt("IsSoundOn", 0);
            PlayerPrefs.SetInt("Hint_1_1", 1);
            play.Run("click Canvas/DeleteSaveButton", "wait 0.3");
            // The delete dialog offers Yes and Cancel, with no No button.
            Assert.Equal("DeleteSaveData", Play.Get<Image>("SystemDialogCanvas/BackgroundImage/MessageImage").sprite.texture.name);
            Assert.Null(Play.Find("SystemDialogCanvas/BackgroundImage/NoButton"));

            // Cancel closes the dialog and keeps the progress.
            play.Run("click SystemDialogCanvas/BackgroundImage/CancelButton", "wait 0.3");
            Assert.Null(Play.Find("SystemDialogCanvas/Background"));
            Assert.Equal(14, PlayerPrefs.GetInt("SuccessStageNum"));

            // Yes removes progress and hints but keeps the sound setting and the tutorial flag,
            // and writes the kept flag to the prefs file at once.
            play.Run("click Canvas/DeleteSaveButton", "wait 0.3", "click SystemDialogCanvas/BackgroundImage/YesButton");
            Assert.False(PlayerPrefs.HasKey("SuccessStageNum"));
            Assert.False(PlayerPrefs.HasKey("Hint_1_1"));
            // The default 5 would come back if IsSoundOn were gone, so 0 shows the key was kept.
            Assert.Equal(0, PlayerPrefs.GetInt("IsSoundOn", 5));
            Assert.Equal(1, PlayerPrefs.GetInt("IsTutorialView"));
            Assert.Contains("IsTutorialView\t1", System.IO.File.ReadAllLines(PlayerPrefs.File));
            // About 1.3 s later the Title is loaded again by coroutine, under a full cover.
            play.Wait(1.3f);
            Assert.Contains("COLoadScene Title", Debug.Lines);
            Assert.Equal(1f, Play.Get<CanvasGroup>("LoadingCanvas").alpha);
        }

        [Fact]
        public void SavedProgressIsThereOnTheNextStart()
        {
            // The first run only points PlayerPrefs at a new file with nothing unlocked.
            new Play(unlocked: 0);
            PlayerPrefs.SetInt("SuccessStageNum", 5);
            // Save writes 5 to the file. The 9 set afterwards is never saved, so the next start
            // from that file opens up to stage 5 only.
            PlayerPrefs.Save();
            PlayerPrefs.SetInt("SuccessStageNum", 9);

            new Play(prefs: PlayerPrefs.File).Run("click Canvas/StagesButton", "wait 1.4");
            Assert.True(Play.Get<Button>("StageNumberButton/Stage5").interactable);
            Assert.False(Play.Get<Button>("StageNumberButton/Stage6").interactable);
        }
    }
}
