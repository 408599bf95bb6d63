/*
 * Plays stage 1 through host commands and checks what the Stage scene leaves behind: time scale,
 * UtilTouch, which objects exist, and the slot positions and values of held items. Items are
 * picked up by tapping action objects and then running CloseItemDialog, and most tests build on a
 * few pickups before sliding, viewing, dragging or using the items.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Stage scene with stage 1: loading, sliding, taps, items, the item view and item use.</summary>
    public class StageTests
    {
        /// <summary>
        /// The three commands are joined by new lines, and Play.Run splits them again: the dialog's
        /// opening is waited out, its image button closes it, and the close is waited out.
        /// </summary>
        private const string CloseItemDialog = "wait 0.3\nclick ItemDialogCanvas/BackgroundImage/ItemImageButton\nwait 0.3";

        /// <summary>
        /// The stage root's world position. A slide moves it 7.2 units left or right, as the slide
        /// test checks.
        /// </summary>
        private static Vector3 Stage { get { return Play.Find("GameContent/CatGohan").transform.position; } }

        [Fact]
        public void LoadingAStageSetsItUpAndStartsPlayAfterTheBanner()
        {
            // Right after loading, time is stopped, touches are off and restart is disabled while
            // the mission banner shows, and only the right slide button exists on the first
            // screen.
            var play = new Play(1);
            Assert.NotNull(Play.Get<CatGohan>("GameContent/CatGohan"));
            Assert.True(Play.Get<Image>("UICanvas/Mission").enabled);
            Assert.NotNull(Play.Get<Image>("UICanvas/Mission").sprite);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(UtilTouch.isEnabled);
            Assert.False(Play.Get<Button>("UICanvas/RestartButton").enabled);
            Assert.NotNull(Play.Find("GameContent/SlideButton/SlideRightButton"));
            Assert.Null(Play.Find("GameContent/SlideButton/SlideLeftButton"));

            // 2.3 s is enough for the banner to go and for play to start.
            play.Wait(2.3f);
            Assert.Null(Play.Find("UICanvas/StartMissionTitleImage"));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(UtilTouch.isEnabled);
            Assert.True(Play.Get<Button>("UICanvas/HintButton").enabled);
        }

        [Fact]
        public void SlideButtonsMoveTheStageAScreenAndShowWhatIsLeft()
        {
            // Touches are off while the slide runs, which ends within 0.4 s with the stage at x
            // −7.2.
            var play = new Play(1).Run("wait 2.5", "tap SlideRightButton");
            Assert.False(UtilTouch.isEnabled);
            play.Wait(0.4f);
            Assert.Equal(-7.2f, Stage.x, 3);
            Assert.True(UtilTouch.isEnabled);
            Assert.Null(Play.Find("GameContent/SlideButton/SlideRightButton"));

            // Sliding back returns the stage to x 0. Each edge screen shows only the button that
            // leads away from it.
            play.Run("tap SlideLeftButton", "wait 0.4");
            Assert.Equal(0f, Stage.x, 3);
            Assert.Null(Play.Find("GameContent/SlideButton/SlideLeftButton"));
            Assert.NotNull(Play.Find("GameContent/SlideButton/SlideRightButton"));
        }

        [Fact]
        public void ATapReachesActionObjectsOnly()
        {
            // Girl is not an action object, so the tap logs no TargetObject line.
            var play = new Play(1).Run("wait 2.5", "tap Girl");
            Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("TargetObject"));

            // Action1 replaces the closed cooler door with the open one.
            play.Run("tap Action1_CoolerTopDoorClose");
            Assert.NotNull(Play.Find("Action3_CoolerTopDoorOpen"));
            Assert.Null(Play.Find("Action1_CoolerTopDoorClose"));
        }

        [Fact]
        public void PickedUpItemsFillTheSlotsAndAFreedNameIsUsedAgain()
        {
            // Action12 and then Action17 pick up the item whose dialog image is Item2V, and
            // touches stay off until the dialog is closed.
            var play = new Play(1).Run("wait 2.5", "tap Action12", "tap Action17");
            Assert.True(Play.Shown("ItemDialogCanvas"));
            Assert.Equal("Item2V", Play.Get<Image>("ItemDialogCanvas/BackgroundImage/ItemImageButton").sprite.texture.name);
            Assert.False(UtilTouch.isEnabled);
            play.Run(CloseItemDialog);
            Assert.True(UtilTouch.isEnabled);
            Assert.False(Play.Shown("ItemDialogCanvas"));

            play.Run("tap Action11", "tap Action18", CloseItemDialog);
            // Slots are 138 units apart starting at x −276, so the first two items sit at −276 and
            // −138.
            Assert.Equal(new[] { -276f, -138f }, new[] { 0, 1 }.Select(i => Play.Find("HaveItem" + i).transform.localPosition.x));

            // The opener on the viewed can: the opened can is made while both are held, in the can's slot.
            play.Run("view 0", "wait 0.3", "drag 1 ActionInView21_CanOpen", "wait 0.3", "tap CloseButton", "wait 0.3");
            Assert.Equal(-276f, Play.Find("HaveItem2").transform.localPosition.x);

            // After the use, the new pickup takes the freed name HaveItem0 but the second slot,
            // −138, behind the item with value 3.
            play.Run("tap Action2", "tap Action5", CloseItemDialog);
            Assert.Equal(new[] { 3, 1 }, Play.Items());
            Assert.Equal(-138f, Play.Find("HaveItem0").transform.localPosition.x);
        }

        [Fact]
        public void AnItemUsedOnTheStageLeavesAndTheItemsRightOfItCloseUp()
        {
            // Two items are picked up, and item 0 is dragged onto Action22, where it is used.
            var play = new Play(1).Run("wait 2.5", "tap Action2", "tap Action5", CloseItemDialog, "tap Action12", "tap Action17", CloseItemDialog,
                "drag 0 Action22");
            // Only item 2 is left, and it moves up from −138 to −276. Touches stay off after the
            // use.
            Assert.Equal(new[] { 2 }, Play.Items());
            Assert.Equal(-276f, Play.Find("HaveItem1").transform.localPosition.x);
            Assert.False(UtilTouch.isEnabled);
        }

        [Fact]
        public void TheItemViewAnswersOnItsOwnLayerUntilClosed()
        {
            // view 0 opens the item view. Touches are off during its 0.3 s opening, then the check
            // image marks slot 0 at −276 and the view's own action colliders are on.
            var play = new Play(1).Run("wait 2.5", "tap Action12", "tap Action17", CloseItemDialog, "view 0");
            Assert.False(UtilTouch.isEnabled);
            play.Wait(0.3f);
            Assert.True(UtilTouch.isEnabled);
            Assert.Equal(-276f, Play.Find("ItemsCanvas/CheckImage").transform.localPosition.x);
            Assert.True(Play.Get<BoxCollider2D>("ActionInView21_CanOpen").enabled);

            // While the view is open, stage objects behind it do not answer, so the kitchen door
            // stays closed.
            play.Run("tap Action11_KitchenLeftDoorClose");
            Assert.NotNull(Play.Find("Action11_KitchenLeftDoorClose"));

            // Closing removes the view and the check image and turns the view's colliders off,
            // after which the same tap opens the door.
            play.Run("tap CloseButton", "wait 0.3");
            Assert.Null(Play.Find("GameContent/ViewItem"));
            Assert.Null(Play.Find("ItemsCanvas/CheckImage"));
            Assert.False(Play.Get<BoxCollider2D>("ActionInView21_CanOpen").enabled);
            play.Run("tap Action11_KitchenLeftDoorClose");
            Assert.Null(Play.Find("Action11_KitchenLeftDoorClose"));
        }

        [Fact]
        public void TheViewedItemCannotBeDragged()
        {
            // Item 1 is viewed and then item 0. Dragging item 0, the one in view, onto the view's
            // can does nothing.
            var play = new Play(1).Run("wait 2.5", "tap Action12", "tap Action17", CloseItemDialog,
                "tap Action11", "tap Action18", CloseItemDialog, "view 1", "wait 0.3", "view 0", "drag 0 ActionInView21_CanOpen");
            // Both items remain, and no TargetObject line names the can.
            Assert.Equal(new[] { 2, 4 }, Play.Items());
            Assert.DoesNotContain("TargetObject.name ActionInView21_CanOpen", Debug.Lines);
        }
    }
}
