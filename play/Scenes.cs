// The engine's part that a scene file would hold: the Title, Stages and Stage scenes and the stage
// prefabs, built in code with the objects, components and field wiring the scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Builds each scene's objects in code when the engine loads it, and each stage prefab from the
    /// stage class's own fields. The tables adjust those prefabs by stage class name, and Host
    /// finds the results by the same names and paths.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The number of buttons on the Stages screen, Stage1 to Stage14.
        /// </summary>
        public const int StageCount = 14;

        /// <summary>Stage object spots: on the first screen, clear of the slide buttons.</summary>
        private static readonly Vector2[] Spots = Grid(-2.4f, 2.4f, -3.9f, 4.5f).ToArray();
        /// <summary>Spots of ActionInView areas: inside the item view, clear of its close button.</summary>
        private static readonly Vector2[] ViewSpots = Grid(-2.4f, 1.8f, -1.5f, 3.3f).ToArray();

        /// <summary>Scripts that stage prefabs carry on one of their objects, wired by field name.</summary>
        private static readonly Dictionary<(string stage, string field), Type> ObjectScripts = new Dictionary<(string, string), Type>
        {
            { ("GomibakoShot", "KamikuzuObj"), typeof(KamikuzuScript) }
        };

        /// <summary>Objects that stage code hides or switches off, whose taps it takes as an action number: named ActionN_Name.</summary>
        private static readonly Dictionary<(string stage, string field), int> ActionOf = new Dictionary<(string, string), int>
        {
            { ("CatGohan", "TomatoObj"), 5 },
            { ("CatGohan", "CanfoodObj"), 17 },
            { ("CatGohan", "CankiriObj"), 18 },
            { ("RainDayTeruteru", "KasaObj"), 50 },
            { ("RainDayTeruteru", "TissueBoxObj"), 60 },
            { ("EatPurin", "PurinObj"), 5 }
        };

        /// <summary>The prefab objects that start hidden (what the stage shows later: open doors, items inside).</summary>
        private static readonly Dictionary<string, string[]> HiddenAtStart = new Dictionary<string, string[]>
        {
            { "CatGohan", new[] { "Action3_CoolerTopDoorOpen", "Action4_CoolerBottomDoorOpen", "Action14_KitchenLeftDoorOpen",
                "Action15_KitchenCenterDoorOpen", "Action16_KitchenRightDoorOpen", "Action5_Tomato", "Action17_Canfood", "Action18_Cankiri" } },
            { "Kinobori", new[] { "CushionFuton", "CushionBlueSeat", "FlyDroonShadow", "SoundUnya", "SoundGochin" } },
            { "SyukudaiCutter", new[] { "Action6_DeskTopOpen", "Action9_DeskBottomOpenTape", "Action7_DeskBottomOpen", "Action10_Tape",
                "Ase", "SerifBikkuri", "SerifQuestion" } },
            { "OshaberiObachan", new[] { "Action5_SunGlassArea", "SoundPechakucha", "SmileLine", "SoundDogya" } },
            { "Kusamushiri", new[] { "Cat", "Mother", "DropTowel", "Hose", "NekojarashiBarabara", "Water" } },
            { "SyukudaiTananoue", new[] { "Action6_DeskTopOpen", "Action9_DeskBottomOpenTape", "Action7_DeskBottomOpen", "Action50_Tape",
                "BookOneYuka", "BookTwoYuka", "BookThreeYuka", "Action40_GetSyukudaiArea", "Action41_BookYukaArea", "Action80_MikanBox",
                "Action45_BuildHashigoArea", "Action93_StudyOnTanaArea", "SerigQuestion", "Ase" } },
            { "CatFusuma", new[] { "Action6_ChestTopOpen", "Action7_ChestCenterOpen", "Action8_ChestBottomOpen", "Action9_ChestCenterOpenGumBall",
                "Action10_GumBall", "Action11_FusumaLeftHole", "Action12_FusumaRightHole", "Action15_FusumaLeftMonkey", "Action16_FusumaRightMonkey",
                "Mother", "SlowBall", "SoundZubon" } },
            { "HaeBachin", new[] { "Mother", "SoundBachin", "SoundDogya", "Attack" } },
            { "RainDayTeruteru", new[] { "TeruteruLeft", "TeruteruRight", "Action13_CurtainLeftOpen", "Action14_CurtainRightOpen",
                "Action15_TeruteruLeft", "Action16_TeruteruRight", "Action26_ChestTopOpen", "Action27_ChestCenterOpen", "Action28_ChestBottomOpen",
                "Action29_ChestBottomOpenKuchibeni", "Action30_Kuchibeni", "Sun" } },
            { "SojikiCatGorogoro", new[] { "SoundUriuri", "SoundSyubo", "Action11_Locker_Door_Open", "Action21_KeyLocker_Door_Open",
                "Action12_Sojiki", "Action13_Bucket", "Action32_KitchenLeftDoorClose" } },
            { "GomibakoShot", new[] { "Mother", "Kamikuzu", "TapMes" } },
            { "EatPurin", new[] { "Action3_CoolerTopDoorOpen", "Action4_CoolerBottomDoorOpen", "Action14_KitchenLeftDoorOpen",
                "Action15_KitchenCenterDoorOpen", "Action16_KitchenRightDoorOpen", "Action5_Purin", "Action30_KibakoInKitchen" } },
            { "EscapeHorrorDream", new[] { "CatShippo", "SoundGyaa", "Action4_CatSuccessZone", "CatKigurumi", "Tameiki" } },
            { "FatherSenaka", new[] { "Action5_Cat", "Action14_KitchenLeftDoorOpen", "Action15_KitchenCenterDoorOpen",
                "Action16_KitchenRightDoorOpen", "Action17_Kettle", "KitchenConroFire", "SmileLine", "SoundPi", "SoundGotsun", "ShinbunshiOnGround" } }
        };

        /// <summary>Prefab objects whose collider starts off: the stage turns it on when they can be reached.</summary>
        private static readonly Dictionary<string, string[]> CollidersOffAtStart = new Dictionary<string, string[]>
        {
            { "CatFusuma", new[] { "Action20_MonkeyDoll" } },
            { "GomibakoShot", new[] { "Action3_FishCookie" } },
            { "EatPurin", new[] { "Action18_Rimocon" } },
            { "EscapeHorrorDream", new[] { "Action10_Yurei" } },
            { "Kinobori", new[] { "Action2_Kinoita", "Action3_Monkey", "Action41_MonohoshizaoFuton", "Action30_BlueSeat" } },
            { "Kusamushiri", new[] { "Action13_Monohoshizao" } },
            { "SyukudaiTananoue", new[] { "Action25_Itakugi" } }
        };

        /// <summary>Prefab objects with a place of their own (where the stage's moves depend on it), in Content's coordinates.</summary>
        private static readonly Dictionary<(string stage, string name), Vector2> Placed = new Dictionary<(string, string), Vector2>
        {
            // Kusamushiri starts on its right half (stage at x -7.2): the basket, door, faucet, snake and weeds 6-8 are there.
            { ("Kusamushiri", "Action1_Sentakukago"), new Vector2(7.2f, 4.5f) },
            { ("Kusamushiri", "Action10_NokisakiFusumaLeft"), new Vector2(7.8f, 4.5f) },
            { ("Kusamushiri", "Action3_Jaguchi"), new Vector2(9f, 4.5f) },
            { ("Kusamushiri", "Action6_Kusa"), new Vector2(5.4f, 3.9f) },
            { ("Kusamushiri", "Action7_Kusa"), new Vector2(6f, 3.9f) },
            { ("Kusamushiri", "Action8_Kusa"), new Vector2(6.6f, 3.9f) },
            { ("Kusamushiri", "Action9_Snake"), new Vector2(7.2f, 3.9f) },
            // SyukudaiTananoue's desk, its drawers, the tape and the bag are on the right half.
            { ("SyukudaiTananoue", "DeskChair"), new Vector2(6f, 4.5f) },
            { ("SyukudaiTananoue", "Action3_DeskTopClose"), new Vector2(6.6f, 4.5f) },
            { ("SyukudaiTananoue", "Action4_DeskBottomClose"), new Vector2(7.2f, 4.5f) },
            { ("SyukudaiTananoue", "Action6_DeskTopOpen"), new Vector2(7.8f, 4.5f) },
            { ("SyukudaiTananoue", "Action9_DeskBottomOpenTape"), new Vector2(8.4f, 4.5f) },
            { ("SyukudaiTananoue", "Action7_DeskBottomOpen"), new Vector2(9f, 4.5f) },
            { ("SyukudaiTananoue", "Action50_Tape"), new Vector2(9.6f, 4.5f) },
            { ("SyukudaiTananoue", "Action20_Bag"), new Vector2(4.8f, 3.9f) },
            // The ball flies up to the bin (Trash, on the next free spot: -1.8, 3.9) over the idle cat; the jumping cat meets it.
            { ("GomibakoShot", "Kamikuzu"), new Vector2(2.4f, -1.0f) },
            { ("GomibakoShot", "Cat"), new Vector2(0.6f, 1.0f) },
        };

        /// <summary>The plainest table of each animator controller whose state a stage script tests: the entry state ("" where
        /// no script tests it), then pairs of a parameter value, or of a state that has played through, and the state it leads to.
        /// The values are the scripts' own constants.</summary>
        private static readonly Dictionary<(string stage, string name), string[]> Controllers = new Dictionary<(string, string), string[]>
        {
            { ("CatGohan", "Girl"), new[] { "", "isSit=True", "Girl@SitPlease" } },
            { ("CatGohan", "Cat"), new[] { "", "isMogumogu=True", "Cat@MogumoguToLeft", "isIyaiya=True", "Cat@Iyaiya" } },
            { ("CatFusuma", "Girl"), new[] { "", "isBallSlow=True", "Girl@BallSlowBack", "isGaan=True", "Girl@GaanBack" } },
            // The cat goes for the monkey (Funfun) while it moves to it, a second, then plays with it (Jare) on that side.
            { ("CatFusuma", "Cat"), new[] { "", "isFunfunToLeft=True", "Cat@FunfunToLeft", "Cat@FunfunToLeft", "Cat@JareToLeft",
                "isFunfunToRight=True", "Cat@FunfunToRight", "Cat@FunfunToRight", "Cat@Jare" } },
            // GIRL_ANGRY_BAT, CAT_RUN_TO_RIGHT
            { ("HaeBachin", "Girl"), new[] { "", "type=1", "Girl@AngryBat" } },
            { ("HaeBachin", "Cat"), new[] { "", "type=1", "Cat@RunToRight" } },
            // MOTHER_ANGRY, GIRL_CLEANER_DO_MOTHER
            { ("SojikiCatGorogoro", "Mother"), new[] { "", "type=2", "Mother@AngryHocho" } },
            { ("SojikiCatGorogoro", "Girl"), new[] { "", "type=2", "Girl@CleanerDoMother" } },
            // CAT_IDLE_KEEPER, CAT_EAT_COOKIE
            { ("GomibakoShot", "Cat"), new[] { "Cat@Keeper", "type=0", "Cat@Keeper", "type=4", "Cat@EatCookie" } },
            // GIRL_ON_PURIN; CAT_NOBI, CAT_PO
            { ("EatPurin", "Girl"), new[] { "", "type=1", "Girl@ItadakiOnPurin" } },
            { ("EatPurin", "Cat"), new[] { "", "type=1", "Cat@BackNobi", "type=5", "Cat@BackPo" } },
            // MOTHER_IDLE; TV_MANZAI_IDLE, TV_NATURE
            { ("FatherSenaka", "Mother"), new[] { "Mother@IdleSit", "type=0", "Mother@IdleSit" } },
            { ("FatherSenaka", "Action30_TVScreen"), new[] { "TV@ManzaiIdle", "type=0", "TV@ManzaiIdle", "type=1", "TV@Nature" } },
            // CAT_IDLE, CAT_IDLE_MASK, CAT_IDLE_GLASS; GIRL_IDLE, GIRL_IDLE_NININBAORI, GIRL_IDLE_MASK, GIRL_IDLE_GLASS, GIRL_IDLE_GLASS_MASK
            { ("OshaberiObachan", "Cat"), new[] { "Cat@Idle", "type=0", "Cat@Idle", "type=6", "Cat@IdleMask", "type=7", "Cat@IdleGlass" } },
            { ("OshaberiObachan", "Girl"), new[] { "Girl@IdleOut", "type=0", "Girl@IdleOut", "type=12", "Girl@NininbaoriIdle",
                "type=14", "Girl@IdleMask", "type=15", "Girl@IdleGlass", "type=16", "Girl@IdleGlassMask" } }
        };

        /// <summary>
        /// Yields points 0.6 apart, in rows from the top y1 down to y0, each row left to right. The
        /// 0.01 margin keeps the last row and column despite float drift from the repeated adding.
        /// Spots gets 9 columns by 15 rows, 135 points starting at (-2.4, 4.5); ViewSpots gets 8 by
        /// 9, 72 points.
        /// </summary>
        private static IEnumerable<Vector2> Grid(float x0, float x1, float y0, float y1)
        {
            for (float y = y1; y >= y0 - 0.01f; y -= 0.6f)
            {
                for (float x = x0; x <= x1 + 0.01f; x += 0.6f)
                {
                    yield return new Vector2(x, y);
                }
            }
        }

        /// <summary>
        /// Register must run before the first scene load; Host.Start calls it right after resetting
        /// the engine.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Title", BuildTitle);
            Engine.RegisterScene("Stages", BuildStages);
            Engine.RegisterScene("Stage", BuildStage);
            Type stageBase = typeof(StageManager);
            // Every StageManager subclass in that assembly gets a "Stage/<class name>" asset built
            // by BuildStagePrefab. A new stage class therefore gets a prefab with no table entry;
            // the tables only adjust it.
            foreach (Type type in stageBase.Assembly.GetTypes().Where(t => t.IsSubclassOf(stageBase)))
            {
                Engine.CreateAsset("Stage/" + type.Name, () => BuildStagePrefab(type));
            }
        }

        // ---- the three scenes ----

        private static void BuildTitle()
        {
            // Common comes first because it makes the LoadingCanvas that the Find below and the
            // LoadingObj wiring need.
            Common();
            GameObject canvas = Canvas("Canvas", 0);
            GameObject loading = GameObject.Find("LoadingCanvas");

            // Wire gives the StagesButton script its sounds and sets its LoadingObj field; the
            // button's click goes to GoToStages.
            var stages = Ui("StagesButton", canvas, 0, -200, typeof(Button)).AddComponent<StagesButton>();
            Wire(stages, "LoadingObj", loading);
            stages.GetComponent<Button>().onClick.AddListener(stages.GoToStages);

            var sound = Ui("SoundToggle", canvas, 0, -400).AddComponent<SoundToggle>();
            Wire(sound);
            // Both toggles share one group, with OnToggle on at start and both reporting to the
            // same OnValueChanged. Because an on toggle in the group stays on when clicked, only a
            // click on the off one changes the pair.
            var group = sound.gameObject.AddComponent<ToggleGroup>();
            foreach (string name in new[] { "OnToggle", "OffToggle" })
            {
                var toggle = Ui(name, sound.gameObject, name == "OnToggle" ? -100 : 100, 0, typeof(Toggle)).GetComponent<Toggle>();
                toggle.isOn = name == "OnToggle";
                toggle.group = group;
                toggle.onValueChanged.AddListener(sound.OnValueChanged);
            }

            var review = Ui("ReviewButton", canvas, -150, -550, typeof(Button)).AddComponent<ReviewButton>();
            Wire(review);
            review.GetComponent<Button>().onClick.AddListener(review.Review);
            var twitter = Ui("TwitterButton", canvas, 150, -550, typeof(Button)).AddComponent<TwitterButton>();
            Wire(twitter);
            twitter.GetComponent<Button>().onClick.AddListener(twitter.Tweet);

            // The system dialog is built after the title buttons, and DeleteSaveButton's click
            // opens its delete-save dialog.
            SystemDialogManager dialog = SystemDialog(loading);
            Ui("DeleteSaveButton", canvas, 250, 580, typeof(Button)).GetComponent<Button>().onClick.AddListener(dialog.OpenDialogDeleteSave);
        }

        private static void BuildStages()
        {
            Common();
            GameObject canvas = Canvas("Canvas", 0);
            var select = Ui("StageNumberButton", canvas, 0, 0).AddComponent<StageNumberButton>();
            Wire(select, "LoadingObj", GameObject.Find("LoadingCanvas"));
            // One button per stage, children of StageNumberButton, so Host clicks them as
            // "StageNumberButton/StageN".
            for (int i = 1; i <= StageCount; i++)
            {
                // num copies i for the listener. A lambda capturing i itself would share the
                // single loop variable and see its final value, 15, on every click.
                int num = i;
                // Three to a row, 200 apart, rows stepping 200 down from y 500: Stage1 sits at
                // (-200, 500), Stage4 at (-200, 300) and Stage14 at (0, -300).
                GameObject button = Ui("Stage" + i, select.gameObject, -200 + (i - 1) % 3 * 200, 500 - (i - 1) / 3 * 200, typeof(Image), typeof(Button));
                // Every stage button starts non-interactable, so Host.Click refuses it as not
                // enabled until something sets interactable.
                button.GetComponent<Button>().interactable = false;
                button.GetComponent<Button>().onClick.AddListener(() => select.GoToStage(num));
            }
        }

        private static void BuildStage()
        {
            Common();
            GameObject loading = GameObject.Find("LoadingCanvas");

            // The world: GameManager, the item view and the slide buttons; GameManager puts the stage here.
            GameObject content = Go("GameContent", null);
            // GameManager gets its sounds here; its ItemsObj field is set once the inventory bar
            // exists, below.
            var manager = Go("GameManager", content).AddComponent<GameManager>();
            Wire(manager);
            GameObject view = Go("ViewItem", content);
            // ViewItem sits 0.9 up, and its children are placed relative to it.
            view.transform.localPosition = new Vector3(0f, 0.9f, 0f);
            Go("ItemImage", view, typeof(SpriteRenderer));
            // The close button and the 7.2 by 8.4 click blocker are on layer 9, the layer Host
            // lists as tappable while the view is open.
            Hit("CloseButton", view, 2.8f, 3.9f, -1f, 9, 0.6f, 0.6f);
            Hit("ClickBlocker", view, 0f, 0f, 1f, 9, 7.2f, 8.4f);
            // The view starts inactive, so "GameContent/ViewItem" is not found until it is shown.
            // Host's Print and Open use exactly that to tell whether the view is open.
            view.SetActive(false);
            GameObject slide = Go("SlideButton", content);
            // The slide buttons at x -3.2 and 3.2 start inactive, on layer 8 with the stage's
            // Action objects.
            Hit("SlideLeftButton", slide, -3.2f, 0f, -1f, 8, 0.7f, 1.2f).SetActive(false);
            Hit("SlideRightButton", slide, 3.2f, 0f, -1f, 8, 0.7f, 1.2f).SetActive(false);

            // The inventory bar.
            GameObject itemsCanvas = Canvas("ItemsCanvas", 10);
            GameObject items = Ui("Items", itemsCanvas, 0, -560);
            var itemsManager = items.AddComponent<ItemsManager>();
            // The HaveItem prefab is made once as an asset. Each inventory item is an Image and
            // Button whose click calls the HaveItem script's OnTouch, which is what Host's view
            // command clicks.
            itemsManager.HaveItemPrefab = Engine.CreateAsset("Prefab_HaveItem", () =>
            {
                GameObject haveItem = Ui("HaveItem", null, 0, 0, typeof(Image), typeof(Button));
                var script = haveItem.AddComponent<HaveItem>();
                haveItem.GetComponent<Button>().onClick.AddListener(script.OnTouch);
                return haveItem;
            });
            // ItemsObj points GameManager at the bar, which the Items object's ItemsManager fills
            // from HaveItemPrefab.
            Wire(manager, "ItemsObj", items);
            // CheckImage and DragItem live on the items canvas but start inactive.
            Ui("CheckImage", itemsCanvas, 0, -470, typeof(Image)).SetActive(false);
            Ui("DragItem", itemsCanvas, 0, 0, typeof(Image)).SetActive(false);

            // The stage's buttons, off until the stage starts.
            GameObject ui = Canvas("UICanvas", 20);
            // The top buttons go through UiButton, so each has the Image and Button that
            // Host.Blocked and Click look for.
            var back = UiButton("BackToStagesButton", ui, -280, 580).AddComponent<StagesButton>();
            Wire(back, "LoadingObj", loading);
            back.GetComponent<Button>().onClick.AddListener(back.GoToStages);
            var hint = UiButton("HintButton", ui, 280, 580).AddComponent<HintButton>();
            UiButton("ConfigButton", ui, 180, 580);
            var restart = UiButton("RestartButton", ui, 80, 580).AddComponent<RestartButton>();
            foreach (string name in new[] { "BackToStagesButton", "HintButton", "ConfigButton", "RestartButton" })
            {
                // The four top buttons get Button.enabled false, so Blocked reports them as not
                // enabled until the stage turns them on.
                ui.transform.Find(name).GetComponent<Button>().enabled = false;
            }
            // Mission and StartMissionTitleImage stay active, with only their Image turned off.
            Ui("Mission", ui, 0, 480, typeof(Image)).GetComponent<Image>().enabled = false;
            Ui("StartMissionTitleImage", ui, 0, 900, typeof(Image)).GetComponent<Image>().enabled = false;

            // Canvas sorting orders decide what Host.Blocked counts as covering: ItemsCanvas 10,
            // FailedCanvas 15, UICanvas 20, SuccessCanvas 30, ItemDialogCanvas 40, HintCanvas 50,
            // TutorialCanvas 60, SystemDialogCanvas 70 and LoadingCanvas 100.
            var itemDialog = Canvas("ItemDialogCanvas", 40).AddComponent<ItemDialogManager>();
            Wire(itemDialog);
            // The item dialog's only button is the item image itself, and clicking it closes the
            // dialog.
            GameObject itemPanel = Panel(itemDialog.gameObject);
            UiButton("ItemImageButton", itemPanel, 0, 0, typeof(Image)).GetComponent<Button>().onClick.AddListener(itemDialog.OnClickCloseButton);

            var success = Canvas("SuccessCanvas", 30).AddComponent<SuccessGameManager>();
            Wire(success, "LoadingObj", loading);
            GameObject successPanel = Panel(success.gameObject);
            // Ending is a CanvasGroup at alpha 0 inside the success panel, with both messages
            // inactive.
            GameObject ending = Ui("Ending", successPanel, 0, 0, typeof(CanvasGroup));
            ending.GetComponent<CanvasGroup>().alpha = 0f;
            Ui("GirlImage", ending, -480, 0, typeof(Image));
            Ui("ThankYouMessage", ending, 0, 300, typeof(Image)).SetActive(false);
            Ui("PleaseReviewMessage", ending, 0, 300, typeof(Image)).SetActive(false);
            Ui("ContentSuccessImage", successPanel, 0, 100, typeof(Image));
            // All success buttons sit inside the hidden panel, so its CanvasGroup keeps them from
            // Host.Click until the panel is turned on.
            UiButton("NextStageButton", successPanel, 200, -400).GetComponent<Button>().onClick.AddListener(success.NextStage);
            UiButton("RetryButton", successPanel, 0, -400).GetComponent<Button>().onClick.AddListener(success.Restart);
            var successBack = UiButton("BackToStagesButton", successPanel, -200, -400).AddComponent<StagesButton>();
            Wire(successBack, "LoadingObj", loading);
            successBack.GetComponent<Button>().onClick.AddListener(successBack.GoToStages);
            var successTwitter = UiButton("TwitterButton", successPanel, -100, -550).AddComponent<TwitterButton>();
            Wire(successTwitter);
            successTwitter.GetComponent<Button>().onClick.AddListener(successTwitter.Tweet);
            // This review button calls the success manager's Review, unlike the Title's
            // ReviewButton script.
            UiButton("ReviewButton", successPanel, 100, -550).GetComponent<Button>().onClick.AddListener(success.Review);

            // FailedCanvas sits at order 15, below UICanvas, so the failed screen covers the
            // inventory bar but not the top buttons.
            var failed = Canvas("FailedCanvas", 15).AddComponent<FailedGameManager>();
            Wire(failed);
            Ui("ContentFailedImage", Panel(failed.gameObject), 0, 100, typeof(Image));

            GameObject hintCanvas = Canvas("HintCanvas", 50);
            hintCanvas.AddComponent<HintManager>();
            // The hint button gets the hint canvas as HintCanvasObj before its click is hooked to
            // ViewHint.
            Wire(hint, "HintCanvasObj", hintCanvas);
            hint.GetComponent<Button>().onClick.AddListener(hint.ViewHint);
            Ui("Background", hintCanvas, 0, 0, typeof(Image)).SetActive(false);
            // The hint panel starts 1300 pixels up, 13 world units under the canvas's 0.01 scale,
            // and its group is non-interactable, so its buttons are refused until it is brought
            // in.
            GameObject hintPanel = Ui("BackgroundImage", hintCanvas, 0, 1300, typeof(CanvasGroup), typeof(Image));
            hintPanel.GetComponent<CanvasGroup>().interactable = false;
            for (int i = 1; i <= 3; i++)
            {
                var hintContent = UiButton("HintContentButton" + i, hintPanel, 0, 0, typeof(Image)).AddComponent<HintContentButton>();
                // Each of the three hint content buttons gets its own 400 by 160 sprite named
                // "HintContentButton", made with no texture. All three start inactive.
                hintContent.GetComponent<Image>().sprite = Named(Sprite.Create(null, new Rect(0, 0, 400, 160), Vector2.zero), "HintContentButton");
                hintContent.GetComponent<Button>().onClick.AddListener(hintContent.ViewHintContent);
                hintContent.gameObject.SetActive(false);
            }
            // HintCanvas has two buttons named CloseButton: this one in the hint panel calls
            // HideHint, and the one in the main content picture calls its own Close.
            UiButton("CloseButton", hintPanel, 0, -450).GetComponent<Button>().onClick.AddListener(hint.HideHint);
            GameObject mainContent = Ui("MainContentBackgroundImage", hintCanvas, 0, 0, typeof(CanvasGroup), typeof(Image));
            CanvasGroup mainGroup = mainContent.GetComponent<CanvasGroup>();
            mainGroup.alpha = 0f;
            // The hint picture starts invisible and takes no input; Host.Open lists it only once
            // its alpha rises above 0.
            mainGroup.interactable = mainGroup.blocksRaycasts = false;
            Ui("HintContentImage", mainContent, 0, 0, typeof(Image));
            var mainClose = UiButton("CloseButton", mainContent, 0, -450).AddComponent<HintMainContentCloseButton>();
            mainClose.GetComponent<Button>().onClick.AddListener(mainClose.Close);

            GameObject systemDialog = SystemDialog(loading).gameObject;
            // The true argument includes the inactive hint content buttons, so each of them gets
            // the system dialog as well.
            foreach (HintContentButton b in hintPanel.GetComponentsInChildren<HintContentButton>(true))
            {
                Wire(b, "SystemDialogObj", systemDialog);
            }
            // The restart button asks through the same system dialog before restarting.
            Wire(restart, "SystemDialogObj", systemDialog);
            restart.GetComponent<Button>().onClick.AddListener(restart.Restart);

            var tutorial = Canvas("TutorialCanvas", 60).AddComponent<TutorialManager>();
            // TutorialManager gets UICanvas as UICanvasObj.
            Wire(tutorial, "UICanvasObj", ui);
            Ui("Background", tutorial.gameObject, 0, 0, typeof(Image)).SetActive(false);
            // The tutorial panel, like the hint panel, starts 1300 pixels up with a
            // non-interactable group, and its OK button starts inactive.
            GameObject tutorialPanel = Ui("BackgroundImage", tutorial.gameObject, 0, 1300, typeof(CanvasGroup), typeof(Image));
            tutorialPanel.GetComponent<CanvasGroup>().interactable = false;
            UiButton("OKButton", tutorialPanel, 0, -500).SetActive(false);
            tutorialPanel.transform.Find("OKButton").GetComponent<Button>().onClick.AddListener(tutorial.HideTutorial);
            // Of the tutorial's parts, only CoolerImage, ItemCankiriImage and Black start active.
            foreach (string name in new[] { "CoolerImage", "ItemCankiriImage", "ItemTomatoImage", "CheckImage", "ItemViewImage", "FingerImage", "MessageImage", "Black" })
            {
                GameObject part = Ui(name, tutorialPanel, 0, 0, typeof(Image));
                part.SetActive(name == "CoolerImage" || name == "ItemCankiriImage" || name == "Black");
            }
        }

        /// <summary>A stage prefab: the stage's script, a Content child, and an object for each of its object fields.</summary>
        private static GameObject BuildStagePrefab(Type stageType)
        {
            // The root takes the class name and carries the stage script. Every object goes under
            // its Content child, where Host looks for tappable objects.
            GameObject root = Go(stageType.Name, null);
            var stage = (StageManager)root.AddComponent(stageType);
            GameObject content = Go("Content", root);
            // spot and viewSpot hand out Spots and ViewSpots in field order, so each object gets
            // its own place: the first plain field goes to (-2.4, 4.5), the next to (-1.8, 4.5).
            // Spots has 135 places and ViewSpots 72, which bounds how many objects one stage class
            // can have.
            int spot = 0, viewSpot = 0;
            var objects = new Dictionary<string, GameObject>();
            foreach (FieldInfo field in Fields(stageType))
            {
                // Only GameObject and SpriteRenderer fields get objects. Sound fields are left to
                // Wire below, and other fields keep their values.
                if (field.FieldType != typeof(GameObject) && field.FieldType != typeof(SpriteRenderer))
                {
                    continue;
                }
                // CatGohan's TomatoObj is listed in ActionOf with 5, so its object is named
                // "Action5_Tomato". An unlisted field named MotherObj would give plain "Mother".
                string name = ActionOf.TryGetValue((stageType.Name, field.Name), out int action)
                    ? "Action" + action + "_" + ObjectName(field.Name) : ObjectName(field.Name);
                // An ActionInView name sends the object to the view spots and layer 9 and gives it
                // an ActionInViewManager.
                bool inView = name.StartsWith("ActionInView");
                Vector2 at = inView ? ViewSpots[viewSpot++] : Spots[spot++];
                // The layer follows the name: ActionInView objects go on layer 9, other Action
                // objects on 8, and everything else on 0, which Host never lists as tappable.
                // Every object is 0.5 by 0.5 at z 0.
                GameObject obj = Hit(name, content, at.x, at.y, 0f, inView ? 9 : name.StartsWith("Action") ? 8 : 0, 0.5f, 0.5f);
                var animator = obj.AddComponent<Animator>();
                if (Controllers.TryGetValue((stageType.Name, name), out string[] table))
                {
                    // Lookup is by object name, so ActionN names count. GomibakoShot's Cat, for
                    // example, enters "Cat@Keeper" and maps "type=0" to "Cat@Keeper" and "type=4"
                    // to "Cat@EatCookie". An object with no entry keeps an Animator with no
                    // controller.
                    animator.runtimeAnimatorController = new RuntimeAnimatorController { entry = table[0] };
                    for (int i = 1; i < table.Length; i += 2)
                    {
                        animator.runtimeAnimatorController.next[table[i]] = table[i + 1];
                    }
                }
                if (inView)
                {
                    obj.AddComponent<ActionInViewManager>();
                }
                objects[field.Name] = obj;
                // A SpriteRenderer field gets the renderer Hit put on the object, so both field
                // kinds point into the same object.
                field.SetValue(stage, field.FieldType == typeof(GameObject) ? obj : (object)obj.GetComponent<SpriteRenderer>());
            }
            // Called with no field name, Wire only fills the stage script's PlaySound and
            // AudioClip fields here.
            Wire(stage);
            // Positions, colliders and hiding are changed only after all objects exist, since each
            // is found by name under Content. Every name in Placed, CollidersOffAtStart and
            // HiddenAtStart must match a built object, or Find returns null and the access after
            // it throws.
            foreach (KeyValuePair<(string stage, string name), Vector2> place in Placed.Where(p => p.Key.stage == stageType.Name))
            {
                content.transform.Find(place.Key.name).localPosition = place.Value;
            }
            if (CollidersOffAtStart.TryGetValue(stageType.Name, out string[] off))
            {
                foreach (string name in off)
                {
                    // A collider turned off keeps the object out of Host's tappable list even
                    // while it is shown.
                    content.transform.Find(name).GetComponent<BoxCollider2D>().enabled = false;
                }
            }
            if (HiddenAtStart.TryGetValue(stageType.Name, out string[] hidden))
            {
                foreach (string name in hidden)
                {
                    // Hidden objects keep their spot, and Host's ActionN lookup finds them once
                    // they are active again.
                    content.transform.Find(name).gameObject.SetActive(false);
                }
            }
            // GomibakoShot's KamikuzuObj object, named "Kamikuzu", gets a KamikuzuScript together
            // with a Rigidbody2D and a trigger collider.
            foreach (KeyValuePair<(string stage, string field), Type> script in ObjectScripts.Where(s => s.Key.stage == stageType.Name))
            {
                GameObject obj = objects[script.Key.field];
                var behaviour = (MonoBehaviour)obj.AddComponent(script.Value);
                obj.AddComponent<Rigidbody2D>();
                obj.GetComponent<BoxCollider2D>().isTrigger = true;
                // The added script's sounds are wired like the stage script's.
                Wire(behaviour);
                foreach (FieldInfo field in Fields(script.Value).Where(f => f.FieldType == typeof(GameObject)))
                {
                    // Each GameObject field of the added script takes the stage object built for a
                    // field of the same name. A name the stage does not have gets a new layer-0
                    // hit area at the next free spot, which uses up a place in Spots.
                    if (!objects.TryGetValue(field.Name, out GameObject named))
                    {
                        Vector2 at = Spots[spot++];
                        named = Hit(ObjectName(field.Name), content, at.x, at.y, 0f, 0, 0.5f, 0.5f);
                    }
                    field.SetValue(behaviour, named);
                }
            }
            return root;
        }

        /// <summary>A plain hit area added to the stage's Content where the prefab has no such Action object.</summary>
        public static GameObject AddHitArea(GameObject stageContent, string name)
        {
            // Only active colliders are counted, so the spot of a hidden object can be given away.
            var taken = stageContent.GetComponentsInChildren<BoxCollider2D>().Select(c => (Vector2)c.transform.position).ToList();
            // Searches from the last spot backwards, bottom right (2.4, -3.9) first, for one whose
            // distance |dx| + |dy| from every counted collider exceeds 0.5. If every spot is
            // taken, First throws InvalidOperationException.
            Vector2 at = Spots.Reverse().First(p => taken.All(c => Mathf.Abs(c.x - p.x) + Mathf.Abs(c.y - p.y) > 0.5f));
            GameObject obj = Hit(name, stageContent, 0f, 0f, 0f, 8, 0.5f, 0.5f);
            // The spot is set as a world position after parenting, matching the world positions it
            // was compared with.
            obj.transform.position = at;
            return obj;
        }

        public static string ObjectName(string field)
        {
            // "_Obj" is tested first so that "Kamikuzu_Obj" gives "Kamikuzu" rather than
            // "Kamikuzu_". "TomatoObj" gives "Tomato", and a name with neither ending comes back
            // unchanged.
            if (field.EndsWith("_Obj"))
            {
                return field.Substring(0, field.Length - 4);
            }
            return field.EndsWith("Obj") ? field.Substring(0, field.Length - 3) : field;
        }

        // ---- parts every scene has ----

        private static void Common()
        {
            // The MainCamera tag is what lets Camera.main find this camera, which every
            // screen-position calculation in Host uses.
            GameObject camera = Go("Main Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            // Wire finds this object by its name, "PlaySound", for every PlaySound field.
            Go("PlaySound", null, typeof(AudioSource), typeof(PlaySound));
            // LoadingCanvas has the highest sorting order built. Host.Open reads its CanvasGroup
            // alpha to report the loading cover.
            GameObject loading = Canvas("LoadingCanvas", 100);
            loading.AddComponent<CanvasGroup>();
            loading.AddComponent<LoadingCanvas>();
        }

        private static SystemDialogManager SystemDialog(GameObject loading)
        {
            // A system dialog is built in each scene that needs one, so its buttons always wire to
            // that scene's LoadingCanvas.
            var dialog = Canvas("SystemDialogCanvas", 70).AddComponent<SystemDialogManager>();
            Wire(dialog, "LoadingObj", loading);
            GameObject panel = Panel(dialog.gameObject);
            UiButton("YesButton", panel, 150, -200).GetComponent<Button>().onClick.AddListener(dialog.OnClickYesButton);
            UiButton("NoButton", panel, -150, -200).GetComponent<Button>().onClick.AddListener(dialog.OnClickNoButton);
            UiButton("CancelButton", panel, -150, -200).GetComponent<Button>().onClick.AddListener(dialog.OnClickCancelButton);
            Ui("MessageImage", panel, 0, 100, typeof(Image));
            return dialog;
        }

        /// <summary>A dialog's hidden full-screen Background and its BackgroundImage panel, invisible and untouchable.</summary>
        private static GameObject Panel(GameObject canvas)
        {
            Ui("Background", canvas, 0, 0, typeof(Image)).SetActive(false);
            // The panel's CanvasGroup is what Host's ancestor walk tests. Alpha 0 with no
            // interaction and no raycasts means the panel's buttons are refused until a script
            // changes the group.
            GameObject panel = Ui("BackgroundImage", canvas, 0, 0, typeof(CanvasGroup), typeof(Image));
            CanvasGroup group = panel.GetComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = group.blocksRaycasts = false;
            return panel;
        }

        private static GameObject Go(string name, GameObject parent, params Type[] types)
        {
            // The constructor adds the given component types along with the object.
            var g = new GameObject(name, types);
            if (parent != null)
            {
                // Passing false keeps the local values, so positions and scales set afterwards are
                // relative to the parent.
                g.transform.SetParent(parent.transform, false);
            }
            return g;
        }

        /// <summary>A canvas: 100 pixels a world unit, centred on the camera, drawn in sorting order.</summary>
        private static GameObject Canvas(string name, int order)
        {
            GameObject canvas = Go(name, null, typeof(RectTransform), typeof(Canvas));
            canvas.GetComponent<Canvas>().sortingOrder = order;
            // A scale of 0.01 turns UI pixel offsets into world units: StagesButton at (0, -200)
            // sits 2 units below the centre.
            canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            return canvas;
        }

        private static GameObject Ui(string name, GameObject parent, float x, float y, params Type[] types)
        {
            // RectTransform is listed first, ahead of any other component types.
            GameObject g = Go(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray());
            g.transform.localPosition = new Vector3(x, y, 0f);
            return g;
        }

        private static GameObject UiButton(string name, GameObject parent, float x, float y, params Type[] types)
        {
            // Distinct drops a repeated type, so a caller that passes typeof(Image) still gets one
            // Image.
            return Ui(name, parent, x, y, types.Concat(new[] { typeof(Image), typeof(Button) }).Distinct().ToArray());
        }

        /// <summary>A world object with a sprite and a box collider, on a layer.</summary>
        private static GameObject Hit(string name, GameObject parent, float x, float y, float z, int layer, float width, float height)
        {
            GameObject g = Go(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D));
            g.layer = layer;
            g.transform.localPosition = new Vector3(x, y, z);
            // Only the collider's size is set; its offset stays at the object's own position.
            g.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
            return g;
        }

        private static Sprite Named(Sprite sprite, string name)
        {
            // Sets the sprite's name, which Host's Open and the item view report.
            sprite.name = name;
            return sprite;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Walks from the class up to MonoBehaviour, with DeclaredOnly at each level so each
            // field is yielded once. Private fields of base classes are included, which GetFields
            // on the derived type alone would not return.
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields that Cloner.Serialized accepts are yielded.
                    if (Cloner.Serialized(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>The scene's PlaySound into PlaySound fields, each AudioClip field's sound from Resources/Sound, and the named field.</summary>
        private static void Wire(Component script, string field = null, object value = null)
        {
            foreach (FieldInfo f in Fields(script.GetType()))
            {
                // Fields are filled by type first, so a PlaySound or AudioClip field takes that
                // value even when its name matches the named field.
                if (f.FieldType == typeof(PlaySound))
                {
                    f.SetValue(script, GameObject.Find("PlaySound").GetComponent<PlaySound>());
                }
                else if (f.FieldType == typeof(AudioClip))
                {
                    // Each clip is loaded by the field's own name from Resources/Sound. Every
                    // AudioClip field of a wired script therefore needs a file of that name, and a
                    // missing one throws and stops the build.
                    var clip = Resources.Load<AudioClip>("Sound/" + f.Name);
                    if (clip == null)
                    {
                        throw new InvalidOperationException("no placeholder Resources/Sound/" + f.Name + ".wav");
                    }
                    f.SetValue(script, clip);
                }
                else if (f.Name == field)
                {
                    // Only the field whose name equals the argument gets the value. A null name
                    // matches no field.
                    f.SetValue(script, value);
                }
            }
        }
    }
}
