/*
 * Sets up a stage screen and handles its shared item and view behaviour, with per-stage work left
 * to the virtual hooks that subclasses override. Awake loads the sounds. SetStage then finds the
 * canvases, managers and child objects by scene path, calls SetStageIndividual to fetch the UI
 * buttons, and loads mission images from Resources under the current stage name. It plays a
 * start-mission tween that ends by showing the tutorial or unlocking the buttons and touch input.
 * SetStage must run before OpenViewItem, SlideLeftItem or HideActionInView, since the objects
 * those methods use are only assigned there.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{
    // Item
    protected GameObject ItemsObj;  
    protected FailedGameManager FailedGameManager;    
    protected SuccessGameManager SuccessGameManager;
    protected GameObject StageContentObj;
    private Button BackToStagesButton;  // Stageセレクトに戻るボタン
    private Button HintButton;
    private Button ConfigButton;
    private Button RestartButton;
    private GameObject CheckImageObj;
    private GameObject ViewItemObj;
    private GameObject ViewItemImageObj;
    protected ItemDialogManager ItemDialogManager;
    protected ItemsManager ItemsManager;
    protected HintManager HintManager;
    protected SystemDialogManager SystemDialogManager;

    /// <summary>
    /// Sentinel stored in selectedViewItemIndex to mean no item is being viewed; it is the field's
    /// starting value.
    /// </summary>
    private const int NON_ITEM = 99999;         // アイテムがないことを表す値
    public const float MOVE_STAGE_X = 7.2f;    // ステージ移動用ボタンの経度移動量

    protected int selectedViewItemIndex = NON_ITEM;    // 現在ビュー上で表示しているアイテムのindex

    public int SelectedViewItemIndex
    {
        get { return selectedViewItemIndex;  }
        set { selectedViewItemIndex = value; }
    }

    protected string stageName;

    [System.NonSerialized]
    public List<int> ItemHistoryList = new List<int>();


    /// <summary>
    /// Starts at one screen's width; SetStage shows the right slide button only when a subclass
    /// widens this past MOVE_STAGE_X, e.g. 14.4 &gt; 7.2 shows it, while 7.2 does not.
    /// </summary>
    protected float stageWidth = MOVE_STAGE_X;
    public float StageWidth 
    { 
        get {
            return stageWidth; 
        }
    }

    protected bool? isStageSuccess = null;

    
    protected bool isUpdateStop = false;

    protected bool isSlideButtonEnabled = true;
    public bool IsSlideButtonEnabled 
    {
        get 
        {
            return isSlideButtonEnabled;
        }
    }

    protected const int SLIDE_RIGHT_BUTTON_ONLY = 0;           // 右ボタンのみ
    protected const int SLIDE_LEFT_BUTTON_ONLY = 1;            // 左ボタンのみ
    /// <summary>
    /// Defaults to 0, which equals SLIDE_RIGHT_BUTTON_ONLY, so stages that never set it take the
    /// right-button branch in SetStage.
    /// </summary>
    protected int StageSlideButtonType;                        // ステージスライドボタンのタイプ(右のみ、左のみ、両方)

    // サウンド系
    protected PlaySound PlaySound;
    protected AudioClip ClickSound;
    protected AudioClip GetItemSound;


    /// <summary>
    /// SetStage calls this after all manager lookups. An override that skips base leaves the four
    /// buttons null, and SetUIButtonEnabled then throws at the end of the start animation.
    /// </summary>
    protected virtual void SetStageIndividual()
    {
        // Init
        DOTween.Init();
        
        // ステージに戻るボタン
        BackToStagesButton = GameObject.Find("UICanvas/BackToStagesButton").GetComponent<Button>();
        // ステージ中お手本のシーンの切り替えボタン
        HintButton = GameObject.Find("UICanvas/HintButton").GetComponent<Button>();
        //　初期配置ボタン
        ConfigButton = GameObject.Find("UICanvas/ConfigButton").GetComponent<Button>();
        // やり直しボタン
        RestartButton = GameObject.Find("UICanvas/RestartButton").GetComponent<Button>();

    }
    
    // ステージごとに変更してほしい処理はオーバーライドして行う
    protected virtual void SetStageIndividualMissionAfter() { }

    // ステージごとに変更してほしい処理はオーバーライドして行う
    public virtual void StartAction(params int[] param) { }

    // ステージごとに変更してほしい処理はオーバーライドして行う
    protected virtual void SetActionInView(int ItemIndex, int ItemVal) { }
    
    // UIボタンの有効/無効を切り替える
    private void SetUIButtonEnabled(bool isEnabled)
    {
        // Setting enabled on the Button component stops clicks but leaves the buttons visible.
        BackToStagesButton.enabled = isEnabled;
        HintButton.enabled = isEnabled;
        ConfigButton.enabled = isEnabled;
        RestartButton.enabled = isEnabled;
    }

    protected virtual void Awake()
    {
        // サウンド再生コンポーネント
        this.PlaySound = GameObject.Find("PlaySound").GetComponent<PlaySound>();
        // A clip missing from Resources gives null here, because of the as cast.
        ClickSound = Resources.Load("Click_short8") as AudioClip;
        GetItemSound = Resources.Load("GetItem_decision22") as AudioClip;
    }

    /// <summary>
    /// Shows the enlarged image of an item. If the view is already open, only the sprite is swapped
    /// and the stage hook runs at once. Otherwise the view scales in before the hook runs.
    /// </summary>
    public void OpenViewItem(int ItemIndex, int ItemVal)
    {
        if (ViewItemObj.activeSelf)
        {
            // The path is built from stage name and item value, e.g. stage "S1" and value 4 load
            // "Stage/S1/Item4V".
            Sprite sprite = Resources.Load<Sprite>("Stage/" + stageName + "/Item" + ItemVal + "V");
            ViewItemImageObj.GetComponent<SpriteRenderer>().sprite = sprite;
            SetActionInView(ItemIndex, ItemVal);
        }
        else
        {
            // Touch stays blocked for the 0.2 s scale-in and is re-enabled in OnComplete, so
            // SetActionInView never runs while the view is still animating.
            UtilTouch.isEnabled = false;
            Sprite sprite = Resources.Load<Sprite>("Stage/" + stageName + "/Item" + ItemVal + "V");
            ViewItemImageObj.GetComponent<SpriteRenderer>().sprite = sprite;
            ViewItemObj.SetActive(true);
            ViewItemObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            ViewItemObj.transform.DOScale(new Vector3(1, 1, 1), 0.2f).OnComplete(() =>
            {
                SetActionInView(ItemIndex, ItemVal);
                UtilTouch.isEnabled = true;
            });

            // アイテム獲得時のサウンド
            this.PlaySound.Play(this.GetItemSound);
        }
        
        
        



        // チェックボタンを獲得アイテムの位置に持っていく
        Transform haveItemTransform = ItemsObj.transform.Find("HaveItem" + ItemIndex);
        // Only X is taken from the slot "HaveItem" + ItemIndex, so the check mark keeps its own
        // row height.
        CheckImageObj.transform.localPosition = new Vector2(haveItemTransform.localPosition.x, CheckImageObj.transform.localPosition.y);
        CheckImageObj.SetActive(true);
    }


    // ハコ抜きはじめ用メソッド
    protected void SlideLeftItem(GameObject TargetHaveItemObj)
    {
        // Closes the gap left by a removed item: each other slot to the right of the target moves
        // left by ItemsManager.DIST_X. The target itself is matched by ItemIndex and not moved.
        // For example, slots at 0, D and 2D with the middle one as target leave the last at D.
        HaveItem targetItem = TargetHaveItemObj.GetComponent<HaveItem>();
        int itemChildCount = ItemsObj.transform.childCount;
        for (int i = 0; i < itemChildCount; i++)
        {
            Transform itemTransform = ItemsObj.transform.GetChild(i);
            HaveItem haveItem = itemTransform.GetComponent<HaveItem>();

            if(targetItem.ItemIndex != haveItem.ItemIndex)
            {
                if (TargetHaveItemObj.transform.localPosition.x < itemTransform.localPosition.x)
                {
                    itemTransform.localPosition = new Vector2(itemTransform.localPosition.x - ItemsManager.DIST_X, itemTransform.localPosition.y);
                }
            }
        }

    }



    /// <summary>
    /// Disables the colliders of direct children of Content whose names contain "ActionInView", so
    /// they stop taking touches but stay visible.
    /// </summary>
    public void HideActionInView()
    {
        int childCount = StageContentObj.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject childObj = StageContentObj.transform.GetChild(i).gameObject;
            if (childObj.name.Contains("ActionInView"))
            {
                childObj.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }

    public void SetStage()
    {
        stageName = _Global._Common.StageName;
        // Cleared so that history from an earlier stage does not carry over.
        ItemHistoryList.Clear();

        GameObject ItemDialogCanvas = GameObject.Find("ItemDialogCanvas");
        GameObject FailedCanvas = GameObject.Find("FailedCanvas");
        GameObject SuccessCanvas = GameObject.Find("SuccessCanvas");
        GameObject HintCanvasObj = GameObject.Find("HintCanvas");
        GameObject SystemDialogObj = GameObject.Find("SystemDialogCanvas");        
        // The manager's parent must hold SlideButton/... and ViewItem, and its own child Content
        // is used as the stage content root.
        GameObject StageMainObj = transform.parent.gameObject;
        GameObject SlideRightButtonObj = StageMainObj.transform.Find("SlideButton/SlideRightButton").gameObject;
        GameObject SlideLeftButtonObj = StageMainObj.transform.Find("SlideButton/SlideLeftButton").gameObject;

        ItemsObj = GameObject.Find("ItemsCanvas/Items");
        FailedGameManager = FailedCanvas.GetComponent<FailedGameManager>();
        SuccessGameManager = SuccessCanvas.GetComponent<SuccessGameManager>();
        HintManager = HintCanvasObj.GetComponent<HintManager>();
        SystemDialogManager = SystemDialogObj.GetComponent<SystemDialogManager>();
        ItemsManager = ItemsObj.GetComponent<ItemsManager>();
        CheckImageObj = ItemsObj.transform.parent.transform.Find("CheckImage").gameObject;
        StageContentObj = transform.Find("Content").gameObject;
        ViewItemObj = StageMainObj.transform.Find("ViewItem").gameObject;
        ViewItemImageObj = ViewItemObj.transform.Find("ItemImage").gameObject;
        

        ItemDialogManager = ItemDialogCanvas.GetComponent<ItemDialogManager>();

        SetStageIndividual();

        // ミッションセット
        GameObject MissionObj = GameObject.Find("UICanvas/Mission");
        Image MissionImage = MissionObj.GetComponent<Image>();
        Texture2D tex = Resources.Load("Stage/" + stageName + "/Mission") as Texture2D;
        // A missing Mission texture makes tex null, and reading tex.width fails here before the
        // animation starts.
        MissionImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        MissionImage.enabled = true;


        // スタートミッションセット
        GameObject StartMissionTitleImageObj = GameObject.Find("UICanvas/StartMissionTitleImage");
        Image StartMissionTitleImage = StartMissionTitleImageObj.GetComponent<Image>();
        Texture2D startMissionTex = Resources.Load("Stage/" + stageName + "/StartMission") as Texture2D;
        StartMissionTitleImage.sprite = Sprite.Create(startMissionTex, new Rect(0, 0, startMissionTex.width, startMissionTex.height), Vector2.zero);
        StartMissionTitleImage.enabled = true;

        // スタートミッション表示アニメ        
        StartMissionTitleImageObj.transform.DOMove(new Vector2(0f, 2.5f), 0.8f).SetUpdate(true).OnComplete(() =>
        {
            StartMissionTitleImage.DOFade(0f, 0.2f).SetDelay(1.4f).SetUpdate(true).OnComplete(() =>
            {
                StartMissionTitleImageObj.SetActive(false);
                SetStageIndividualMissionAfter();

                // 広告表示中の場合は画面のセットを後で行うフラグをセットされるので
                // ここでは行わない。
                if (Advertisement.isShowing)
                {
                }
                else
                {
                    // チュートリアル
                    if (PlayerPrefs.GetInt("IsTutorialView") == 0)
                    {
                        Time.timeScale = 1f;
                        GameObject TutorialCanvasObj = GameObject.Find("TutorialCanvas");
                        TutorialManager TutorialManager = TutorialCanvasObj.GetComponent<TutorialManager>();
                        TutorialManager.ViewTutorial();

                    }
                    else
                    {
                        SetUIButtonEnabled(true);
                        Time.timeScale = 1f;
                        UtilTouch.isEnabled = true;
                        UtilTouch.isDialogView = false;
                    }
                }


            });
        });

                

        // This runs right after the animation is queued, without waiting for it to finish.
        if (StageSlideButtonType == SLIDE_RIGHT_BUTTON_ONLY)
        {
            if(MOVE_STAGE_X < stageWidth)
            {
                SlideRightButtonObj.SetActive(true);
            }

        }
        else if (StageSlideButtonType == SLIDE_LEFT_BUTTON_ONLY)
        {
            // The left button is shown whatever the stage width.
            SlideLeftButtonObj.SetActive(true);
        }

        

    }

}
