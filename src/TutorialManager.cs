/*
 * Plays a fixed, non-interactive demo of one puzzle on a tutorial panel. A finger image animates
 * over the cooler twice, drags the tomato, selects a can and drags the cankiri, and then the OK
 * button appears. ViewTutorial slides the panel in and starts the chain. Each step then starts the
 * next from a DOTween callback, one second after its finger animation ends, so the steps always
 * run in this order. Start must have run first, since every step uses the objects and textures it
 * looks up. HideTutorial slides the panel out, kills all tweens and restores the game's buttons,
 * time scale and touch flags.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    private GameObject BackgroundObj;
    private GameObject BackgroundImageObj;
    private CanvasGroup CanvasGroup;
    /// <summary>
    /// Assigned in the Inspector. Start finds the four game buttons under it by child name, and
    /// HideTutorial re-enables them.
    /// </summary>
    [SerializeField]
    private GameObject UICanvasObj;
    private Button BackToStagesButton;
    private Button HintButton;
    private Button ConfigButton;
    private Button RestartButton;
    private GameObject OKButtonObj;
    private GameObject CoolerImageObj;
    private GameObject ItemCankiriImageObj;
    private GameObject ItemTomatoImageObj;
    private GameObject CheckImageObj;
    private GameObject ItemViewImageObj;
    private GameObject FingerImageObj;
    private GameObject MessageImageObj;
    private Image MessageImage;
    private GameObject BlackObj;

    /// <summary>
    /// Loaded once in Start from Resources/Tutorial; each step wraps one in a new Sprite when it
    /// swaps an image.
    /// </summary>
    private Texture2D Texture_Cooler_002;
    private Texture2D Texture_Cooler_003;
    private Texture2D Texture_ItemView_CanOpen;
    private Texture2D Texture_Str_003;
    private Texture2D Texture_Str_004;
    private Texture2D Texture_Str_005;
    private Texture2D Texture_Str_006;

    /// <summary>
    /// Used only by HideTutorial to play ClickSound.
    /// </summary>
    [SerializeField]
    private PlaySound PlaySound;
    [SerializeField]
    private AudioClip ClickSound;

    // Use this for initialization
    void Start ()
    {
        // Every lookup uses a fixed child name. If a child is missing, Find returns null and the
        // following .gameObject or GetComponent access throws, which stops the rest of Start.
        BackgroundObj = transform.Find("Background").gameObject;
        BackgroundImageObj = transform.Find("BackgroundImage").gameObject;
        CanvasGroup = BackgroundImageObj.GetComponent<CanvasGroup>();

        OKButtonObj = BackgroundImageObj.transform.Find("OKButton").gameObject;

        BackToStagesButton = UICanvasObj.transform.Find("BackToStagesButton").GetComponent<Button>();
        HintButton = UICanvasObj.transform.Find("HintButton").GetComponent<Button>();
        ConfigButton = UICanvasObj.transform.Find("ConfigButton").GetComponent<Button>();
        RestartButton = UICanvasObj.transform.Find("RestartButton").GetComponent<Button>();

        CoolerImageObj = BackgroundImageObj.transform.Find("CoolerImage").gameObject;
        ItemCankiriImageObj = BackgroundImageObj.transform.Find("ItemCankiriImage").gameObject;
        ItemTomatoImageObj = BackgroundImageObj.transform.Find("ItemTomatoImage").gameObject;
        CheckImageObj = BackgroundImageObj.transform.Find("CheckImage").gameObject;
        ItemViewImageObj = BackgroundImageObj.transform.Find("ItemViewImage").gameObject;
        FingerImageObj = BackgroundImageObj.transform.Find("FingerImage").gameObject;
        MessageImageObj = BackgroundImageObj.transform.Find("MessageImage").gameObject;
        MessageImage = MessageImageObj.GetComponent<Image>();
        BlackObj = BackgroundImageObj.transform.Find("Black").gameObject;

        // Resources.Load gives null for a missing asset and the as-cast gives null for a
        // non-texture, so a bad path only fails later, when a step reads .width.
        Texture_Cooler_002 = Resources.Load("Tutorial/Tuto_Cooler_002") as Texture2D;
        Texture_Cooler_003 = Resources.Load("Tutorial/Tuto_Cooler_003") as Texture2D;
        Texture_ItemView_CanOpen = Resources.Load("Tutorial/Tuto_ItemView_CanOpen") as Texture2D;
        Texture_Str_003 = Resources.Load("Tutorial/Tuto_Str_003") as Texture2D;
        Texture_Str_004 = Resources.Load("Tutorial/Tuto_Str_004") as Texture2D;
        Texture_Str_005 = Resources.Load("Tutorial/Tuto_Str_005") as Texture2D;
        Texture_Str_006 = Resources.Load("Tutorial/Tuto_Str_006") as Texture2D;
    }

    public void ViewTutorial()
    {
        // The background is activated before the slide so it shows during the 0.4 s move; DOMove
        // targets world position (0, 0), not a local one.
        BackgroundObj.SetActive(true);
        BackgroundImageObj.transform.DOMove(new Vector2(0, 0), 0.4f).OnComplete(() =>
        {
            // Interaction is enabled only once the panel has arrived, and the demo begins after
            // that.
            CanvasGroup.interactable = true;
            StartTutorial();
        });
    }

    private void StartTutorial()
    {
        // Waits 1 s after the slide-in before the first step.
        DOTween.Sequence()
            .AppendInterval(1)
            .AppendCallback(() => {
                OpenCooler();
            });
    }

    private void OpenCooler()
    {
        MessageImageObj.SetActive(true);

        DOTween.Sequence()
            .AppendInterval(1)
            .AppendCallback(() => {
                FingerImageObj.SetActive(true);
                // DOLocalMove reads the finger's position once, so the target stays fixed 10 units
                // left of and below it. With SetLoops(4) and the default restart loop, the finger
                // repeats that 0.5 s move four times, 2 s in all, and ends at the offset point.
                FingerImageObj.transform.DOLocalMove(new Vector2(FingerImageObj.transform.localPosition.x - 10, FingerImageObj.transform.localPosition.y - 10), 0.5f)
                    .SetLoops(4)
                    .OnComplete(() =>
                    {
                        // The cooler sprite changes only after all four loops finish.
                        CoolerImageObj.GetComponent<Image>().sprite = Sprite.Create(Texture_Cooler_002,
                            new Rect(0, 0, Texture_Cooler_002.width, Texture_Cooler_002.height), Vector2.zero);
                        FingerImageObj.SetActive(false);

                        DOTween.Sequence()
                            .AppendInterval(1)
                            .AppendCallback(() => {
                                GetTomato();
                            });
                    });
            });
    }

    private void GetTomato()
    {
        // The finger is placed explicitly because OpenCooler left it at its offset end point.
        FingerImageObj.transform.localPosition = new Vector2(210.6f, 4.9f);
        FingerImageObj.SetActive(true);
        FingerImageObj.transform.DOLocalMove(new Vector2(FingerImageObj.transform.localPosition.x - 10, FingerImageObj.transform.localPosition.y - 10), 0.5f)
            .SetLoops(4)
            .OnComplete(() =>
            {
                // After the taps, the cooler shows its third texture and the tomato appears.
                CoolerImageObj.GetComponent<Image>().sprite = Sprite.Create(Texture_Cooler_003,
                    new Rect(0, 0, Texture_Cooler_003.width, Texture_Cooler_003.height), Vector2.zero);
                ItemTomatoImageObj.SetActive(true);
                FingerImageObj.SetActive(false);

                DOTween.Sequence()
                    .AppendInterval(1)
                    .AppendCallback(() => {
                        DragTomato();
                    });
            });
    }

    private void DragTomato()
    {
        MessageImage.sprite = Sprite.Create(Texture_Str_003,
                   new Rect(0, 0, Texture_Str_003.width, Texture_Str_003.height), Vector2.zero);
        // SetNativeSize resizes the message image to this texture's pixel size before it is
        // positioned, so each caption keeps its own proportions.
        MessageImage.SetNativeSize();
        MessageImage.transform.localPosition = new Vector2(219, 4);
        FingerImageObj.transform.localPosition = new Vector2(59, -466);
        FingerImageObj.SetActive(true);
        // The finger and the tomato get the same offset (+14, +220), the same 1 s duration and
        // four loops, so they travel together for 4 s; only the finger's callback advances the
        // chain.
        FingerImageObj.transform.DOLocalMove(new Vector2(FingerImageObj.transform.localPosition.x + 14, FingerImageObj.transform.localPosition.y + 220), 1)
            .SetLoops(4)
            .OnComplete(() =>
            {
                FingerImageObj.SetActive(false);

                DOTween.Sequence()
                    .AppendInterval(1)
                    .AppendCallback(() => {
                        SelectCan();
                    });
            });

        ItemTomatoImageObj.transform.DOLocalMove(new Vector2(ItemTomatoImageObj.transform.localPosition.x + 14, ItemTomatoImageObj.transform.localPosition.y + 220), 1)
            .SetLoops(4)
            .OnComplete(() =>
            {
                // When its loops end, the tomato is put back at (0, -387).
                ItemTomatoImageObj.transform.localPosition = new Vector2(0, -387);
            });
    }

    private void SelectCan()
    {
        MessageImage.sprite = Sprite.Create(Texture_Str_004,
                   new Rect(0, 0, Texture_Str_004.width, Texture_Str_004.height), Vector2.zero);
        MessageImage.SetNativeSize();
        MessageImage.transform.localPosition = new Vector2(110, -228);

        CheckImageObj.SetActive(true);
        ItemViewImageObj.SetActive(true);

        // The Black image is set to black at 0.7 alpha while the can is selected.
        BlackObj.GetComponent<Image>().color = new Color(0, 0, 0, 0.7f);

        FingerImageObj.transform.localPosition = new Vector2(-147, -430);
        FingerImageObj.SetActive(true);
        // Eight 0.5 s loops give the finger 4 s here, twice as long as each cooler tap.
        FingerImageObj.transform.DOLocalMove(new Vector2(FingerImageObj.transform.localPosition.x - 10, FingerImageObj.transform.localPosition.y - 10), 0.5f)
            .SetLoops(8)
            .OnComplete(() =>
            {
                FingerImageObj.SetActive(false);

                DOTween.Sequence()
                    .AppendInterval(1)
                    .AppendCallback(() => {
                        DragCankiri();
                    });
            });
    }

    private void DragCankiri()
    {
        MessageImage.sprite = Sprite.Create(Texture_Str_005,
                   new Rect(0, 0, Texture_Str_005.width, Texture_Str_005.height), Vector2.zero);
        MessageImage.SetNativeSize();
        MessageImage.transform.localPosition = new Vector2(175, -228);

        FingerImageObj.transform.localPosition = new Vector2(-61, -458);
        FingerImageObj.SetActive(true);
        // The finger and the cankiri share the (+94, +437) offset, the 1.5 s duration and four
        // loops, 6 s in all. Both tweens end together and the cankiri's callback resets it to
        // (-111.4, -387), so it is back there when OpenCan runs one second later.
        FingerImageObj.transform.DOLocalMove(new Vector2(FingerImageObj.transform.localPosition.x + 94, FingerImageObj.transform.localPosition.y + 437), 1.5f)
            .SetLoops(4)
            .OnComplete(() =>
            {
                FingerImageObj.SetActive(false);

                DOTween.Sequence()
                    .AppendInterval(1)
                    .AppendCallback(() => {
                        OpenCan();
                    });
            });

        ItemCankiriImageObj.transform.DOLocalMove(new Vector2(ItemCankiriImageObj.transform.localPosition.x + 94, ItemCankiriImageObj.transform.localPosition.y + 437), 1.5f)
            .SetLoops(4)
            .OnComplete(() =>
            {
                ItemCankiriImageObj.transform.localPosition = new Vector2(-111.4f, -387);
            });
    }

    private void OpenCan()
    {
        MessageImage.sprite = Sprite.Create(Texture_Str_006,
                   new Rect(0, 0, Texture_Str_006.width, Texture_Str_006.height), Vector2.zero);
        MessageImage.SetNativeSize();
        MessageImage.transform.localPosition = new Vector2(219, 283);

        // The item view switches to its open-can texture.
        ItemViewImageObj.GetComponent<Image>().sprite = Sprite.Create(Texture_ItemView_CanOpen,
                   new Rect(0, 0, Texture_ItemView_CanOpen.width, Texture_ItemView_CanOpen.height), Vector2.zero);
        // Copies that reset position, so the tomato takes the cankiri's place as the cankiri is
        // hidden.
        ItemTomatoImageObj.transform.localPosition = ItemCankiriImageObj.transform.localPosition;

        ItemCankiriImageObj.SetActive(false);

        // The OK button appears one second later; it is the last step of the chain.
        DOTween.Sequence()
            .AppendInterval(1)
            .AppendCallback(() => {
                OKButtonObj.SetActive(true);
            });
    }

    public void HideTutorial()
    {
        // Interaction is turned off before the 0.4 s slide out to world (0, 13), so the panel's
        // buttons cannot fire again during the move.
        CanvasGroup.interactable = false;
        BackgroundImageObj.transform.DOMove(new Vector2(0, 13), 0.4f).OnComplete(() =>
        {
            // PlayerPrefs stores 1 under IsTutorialView, and the value persists between sessions.
            PlayerPrefs.SetInt("IsTutorialView", 1);
            // KillAll stops every active tween in the game, including any chain sequence still
            // waiting, so no later step runs once the panel is hidden.
            DOTween.KillAll();
            BackgroundObj.SetActive(false);
            // The four game buttons, the time scale and the UtilTouch flags are restored only
            // after the slide ends.
            BackToStagesButton.enabled = true;
            HintButton.enabled = true;
            ConfigButton.enabled = true;
            RestartButton.enabled = true;
            Time.timeScale = 1;
            UtilTouch.isEnabled = true;
            UtilTouch.isDialogView = false;
        });
        // The click sound plays at once, not after the slide.
        PlaySound.Play(ClickSound);
    }
}
