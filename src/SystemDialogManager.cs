/*
 * Runs one modal message dialog whose text is an image loaded from Resources, with Yes, No and
 * Cancel buttons, and acts on the Yes choice. The string field message holds which dialog is open.
 * Each public open method sets it, and OnClickYesButton and CloseDialog branch on it. A Yes on the
 * hint dialog shows a rewarded video ad. If no ad is ready, message becomes "OffLine", and when
 * the closing animation ends the dialog reopens as an offline notice. Every tween runs on unscaled
 * time, so the dialog still animates while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;


public class SystemDialogManager : MonoBehaviour
{
    /// <summary>
    /// Full-screen loading overlay. Its CanvasGroup blocks input and fades in before a scene
    /// reload.
    /// </summary>
    public GameObject LoadingObj;
    private CanvasGroup LoadingCanvasGroup;

    private GameObject BackgroundObj;
    private GameObject BackgroundImageObj;
    private GameObject YesButtonObj;
    private GameObject NoButtonObj;
    private GameObject CancelButtonObj;

    private CanvasGroup CanvasGroup;
    private Image MessageImage;

    /// <summary>
    /// Key of the dialog now shown. It also names the texture under Resources/Dialog and picks the
    /// Yes branch and the close behaviour.
    /// </summary>
    private string message;
    /// <summary>
    /// Hint index kept from OpenDialogViewHint until the ad result arrives, since HandleShowResult
    /// receives no index.
    /// </summary>
    private int hintVal;

    /// <summary>
    /// Local X given to the Yes button when it is the only button shown.
    /// </summary>
    private float centerButtonPosX;
    /// <summary>
    /// Local X of the Yes button as laid out at start; used when a second button sits beside it.
    /// </summary>
    private float rightButtonLocalPosX;

    //--- SE再生用 ---//
    [SerializeField] private PlaySound PlaySound;
    [SerializeField] private AudioClip ClickSound;


    /// <summary>
    /// Looks up children by exact name, so renaming BackgroundImage or its buttons breaks these
    /// Find calls with a null reference.
    /// </summary>
    void Start()
    {
        BackgroundObj = transform.Find("Background").gameObject;

        BackgroundImageObj = transform.Find("BackgroundImage").gameObject;
        YesButtonObj = BackgroundImageObj.transform.Find("YesButton").gameObject;
        NoButtonObj = BackgroundImageObj.transform.Find("NoButton").gameObject;
        CancelButtonObj = BackgroundImageObj.transform.Find("CancelButton").gameObject;
        MessageImage = BackgroundImageObj.transform.Find("MessageImage").gameObject.GetComponent<Image>();

        CanvasGroup = BackgroundImageObj.GetComponent<CanvasGroup>();
        // Starts hidden and ignoring clicks; the open methods reveal it and enable input only
        // after the pop-in animation.
        CanvasGroup.alpha = 0f;
        CanvasGroup.blocksRaycasts = false;
        CanvasGroup.interactable = false;


        LoadingCanvasGroup = LoadingObj.GetComponent<CanvasGroup>();

        rightButtonLocalPosX = YesButtonObj.transform.localPosition.x;
    }

    private void CloseDialog()
    {
        // Restores normal game speed, since OpenDialogRestart and OpenDialogItemsOver set
        // timeScale to 0.
        if(message == "Restart" || message == "DeleteSaveData" || message == "ItemsOver")
        {
            Time.timeScale = 1.0f;
        }

        // Input is cut before the 0.2 s shrink starts, so a second click during the animation
        // cannot trigger another action.
        CanvasGroup.blocksRaycasts = false;
        CanvasGroup.interactable   = false;

        // SetUpdate(true) makes the tween use unscaled time; with timeScale still 0 a scaled tween
        // would never finish. The message checks below read the field when the tween completes,
        // not when it starts.
        BackgroundImageObj.transform.DOScale(new Vector3(0.8f, 0.8f, 1.0f), 0.2f).SetUpdate(true).OnComplete(() => {
            BackgroundObj.SetActive(false);
            CanvasGroup.alpha = 0f;


            if(message == "Restart" || message == "ItemsOver")
            {
                UtilTouch.isDialogView = false;
            }
            else if(message == "OffLine")
            {
                // Reached when ShowRewardedAd found no ad ready and replaced "ViewHint" with
                // "OffLine" before this close began.
                OpenDialogViewOffLine();
            }
        });
    }

    /// <summary>
    /// Two-button layout: Yes on the right and Cancel instead of No. Game time is not paused here.
    /// </summary>
    public void OpenDialogDeleteSave()
    {
        message = "DeleteSaveData";

        YesButtonObj.transform.localPosition = new Vector2(rightButtonLocalPosX, YesButtonObj.transform.localPosition.y);
        NoButtonObj.SetActive(false);
        CancelButtonObj.SetActive(true);
        BackgroundObj.SetActive(true);

        // The texture path comes from message, e.g. "Dialog/DeleteSaveData". The cast yields null
        // if the asset is missing or is not a Texture2D, and texture.width then throws.
        Texture2D texture = Resources.Load("Dialog/" + message) as Texture2D;
        // Pivot Vector2.zero sets the sprite pivot at its bottom-left corner.
        MessageImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

        // Pop-in: starts at 80% scale and full alpha, then grows to 100% in 0.2 s. Clicks are
        // accepted only after the tween completes.
        BackgroundImageObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        CanvasGroup.alpha = 1f;

        BackgroundImageObj.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f).SetUpdate(true).OnComplete(() => {
            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.interactable   = true;
        });
    }

    /// <summary>
    /// Asks whether to watch an ad to unlock hint _hintVal. The index is kept for HandleShowResult.
    /// </summary>
    public void OpenDialogViewHint(int _hintVal)
    {
        message = "ViewHint";
        hintVal = _hintVal;

        YesButtonObj.transform.localPosition = new Vector2(rightButtonLocalPosX, YesButtonObj.transform.localPosition.y);
        NoButtonObj.SetActive(true);
        CancelButtonObj.SetActive(false);
        BackgroundObj.SetActive(true);

        Texture2D texture = Resources.Load("Dialog/" + message) as Texture2D;
        MessageImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

        BackgroundImageObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        CanvasGroup.alpha = 1f;

        BackgroundImageObj.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f).SetUpdate(true).OnComplete(() => {
            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.interactable   = true;
        });
    }

    /// <summary>
    /// Not called by any open button. CloseDialog calls it once message is "OffLine", so the
    /// texture loaded is Dialog/OffLine. It shows a single centred Yes button.
    /// </summary>
    private void OpenDialogViewOffLine()
    {
        YesButtonObj.transform.localPosition = new Vector2(centerButtonPosX, YesButtonObj.transform.localPosition.y);
        NoButtonObj.SetActive(false);
        CancelButtonObj.SetActive(false);
        BackgroundObj.SetActive(true);

        Texture2D texture = Resources.Load("Dialog/" + message) as Texture2D;
        MessageImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

        BackgroundImageObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        CanvasGroup.alpha = 1f;

        BackgroundImageObj.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f).SetUpdate(true).OnComplete(() => {
            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.interactable   = true;
        });
    }

    /// <summary>
    /// Pauses the game and sets UtilTouch.isDialogView. CloseDialog undoes both for "Restart".
    /// </summary>
    public void OpenDialogRestart()
    {
        Time.timeScale = 0;
        UtilTouch.isDialogView = true;
        message = "Restart";

        YesButtonObj.transform.localPosition = new Vector2(rightButtonLocalPosX, YesButtonObj.transform.localPosition.y);
        NoButtonObj.SetActive(true);
        CancelButtonObj.SetActive(false);
        BackgroundObj.SetActive(true);

        Texture2D texture = Resources.Load("Dialog/" + message) as Texture2D;
        MessageImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        
        BackgroundImageObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        CanvasGroup.alpha = 1f;

        BackgroundImageObj.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f).SetUpdate(true).OnComplete(()=>{
            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.interactable   = true;
        });
    }

    /// <summary>
    /// Pauses like Restart but offers only a centred Yes, which just closes the dialog.
    /// </summary>
    public void OpenDialogItemsOver()
    {
        Time.timeScale = 0;
        UtilTouch.isDialogView = true;
        message = "ItemsOver";

        YesButtonObj.transform.localPosition = new Vector2(centerButtonPosX, YesButtonObj.transform.localPosition.y);
        NoButtonObj.SetActive(false);
        CancelButtonObj.SetActive(false);
        BackgroundObj.SetActive(true);

        Texture2D texture = Resources.Load("Dialog/" + message) as Texture2D;
        MessageImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        
        BackgroundImageObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        CanvasGroup.alpha = 1f;

        BackgroundImageObj.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f).SetUpdate(true).OnComplete(()=>{
            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.interactable   = true;
        });
    }


    /// <summary>
    /// The ad result arrives later through HandleShowResult. If no ad is ready, only message
    /// changes, and the CloseDialog that OnClickYesButton calls next turns that into the offline
    /// dialog.
    /// </summary>
    private void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            message = "OffLine";
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Records the unlock, e.g. stage 3 with hint 2 writes key "Hint_3_2" = 1. This
                // runs before any UI lookup, so the unlock is kept even if the lookups below fail.
                PlayerPrefs.SetInt("Hint_" + _Global._Common.StageNum + "_" + hintVal, 1);

                // The hint UI belongs to a separate object found by name, which must be active for
                // GameObject.Find to return it.
                GameObject hintCanvas = GameObject.Find("HintCanvas");

                GameObject hintBackgoundImageObj = hintCanvas.transform.Find("BackgroundImage").gameObject;
                CanvasGroup hintBGImageCanvasGroup = hintBackgoundImageObj.GetComponent<CanvasGroup>();
                
                hintBGImageCanvasGroup.interactable = false;

                // Moves the hint list panel to world position (0, 13) and stops its interaction
                // while the content panel is shown.
                hintBackgoundImageObj.transform.position = new Vector2(0f, 13.0f);


                GameObject mainContentBGImageObj = hintCanvas.transform.Find("MainContentBackgroundImage").gameObject;

                GameObject hintContentObj = mainContentBGImageObj.transform.Find("HintContentImage").gameObject;
                Image hintContentImage = hintContentObj.GetComponent<Image>();

                // Loads the hint image for the current stage, e.g. "Stage/<StageName>/Hint2".
                Texture2D texture = Resources.Load("Stage/" + _Global._Common.StageName + "/Hint" + hintVal) as Texture2D;
                hintContentImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

                CanvasGroup mainContentBGImageCanvasGroup = mainContentBGImageObj.GetComponent<CanvasGroup>();

                mainContentBGImageCanvasGroup.blocksRaycasts = true;
                mainContentBGImageCanvasGroup.interactable = true;

                mainContentBGImageObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                mainContentBGImageCanvasGroup.alpha = 1f;
            break;

            // A skipped ad unlocks nothing and changes no UI.
            case ShowResult.Skipped:
            break;

            // Uses the same panel steps as Finished, but shows the error image and stores no
            // unlock.
            case ShowResult.Failed:

                GameObject errorHintCanvas = GameObject.Find("HintCanvas");

                GameObject errorHintBackgoundImageObj = errorHintCanvas.transform.Find("BackgroundImage").gameObject;
                CanvasGroup errorHintBGImageCanvasGroup = errorHintBackgoundImageObj.GetComponent<CanvasGroup>();
                
                errorHintBGImageCanvasGroup.interactable = false;

                errorHintBackgoundImageObj.transform.position = new Vector2(0f, 13.0f);


                GameObject errorMainContentBGImageObj = errorHintCanvas.transform.Find("MainContentBackgroundImage").gameObject;

                GameObject errorHintContentObj = errorMainContentBGImageObj.transform.Find("HintContentImage").gameObject;
                Image errorHintContentImage = errorHintContentObj.GetComponent<Image>();

                Texture2D errorTexture = Resources.Load("Dialog/HintRewardError") as Texture2D;
                errorHintContentImage.sprite = Sprite.Create(errorTexture, new Rect(0, 0, errorTexture.width, errorTexture.height), Vector2.zero);

                CanvasGroup errorMainContentBGImageCanvasGroup = errorMainContentBGImageObj.GetComponent<CanvasGroup>();

                errorMainContentBGImageCanvasGroup.blocksRaycasts = true;
                errorMainContentBGImageCanvasGroup.interactable = true;

                errorMainContentBGImageObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                errorMainContentBGImageCanvasGroup.alpha = 1f;
            break;
        }
    }

    public void OnClickYesButton()
    {
        switch(message)
        {
            case "DeleteSaveData":
                // Blocks touches at once, before the fade begins, so nothing else can be pressed
                // while the save is wiped.
                LoadingCanvasGroup.blocksRaycasts = true;
                
                // Keeps the sound, BGM and tutorial flags across the wipe. GetInt returns 0 for a
                // missing key, so an unset flag comes back stored as 0.
                var isSounOn  = PlayerPrefs.GetInt("IsSoundOn");
                var isBGMOn   = PlayerPrefs.GetInt("IsBGMOn");
                var tutorialV = PlayerPrefs.GetInt("IsTutorialView");

                // Removes every PlayerPrefs key, including all hint unlocks.
                PlayerPrefs.DeleteAll();

                PlayerPrefs.SetInt("IsSoundOn", isSounOn);
                PlayerPrefs.SetInt("IsBGMOn",   isBGMOn);
                PlayerPrefs.SetInt("IsTutorialView",   tutorialV);

                PlayerPrefs.Save();

                Resources.UnloadUnusedAssets();

                // Loads the title scene once the overlay is fully opaque. The fade uses unscaled
                // time.
                LoadingCanvasGroup.DOFade(1f, _Global._Common.FADE_TIME).SetUpdate(true).OnComplete(() => {
                    StartCoroutine(UtilSceneManager.COLoadScene("Title"));
                });

                //SE再生
                PlaySound.Play(ClickSound);
            break;

            case "ViewHint":
                // Game time is not paused for this dialog. After this call, message may have
                // changed to "OffLine".
                ShowRewardedAd();

                //SE再生
                PlaySound.Play(ClickSound);
            break;

            case "OffLine":
                // Clearing message stops CloseDialog from reopening the offline dialog, which
                // would otherwise repeat forever.
                message = null;

                //SE再生
                PlaySound.Play(ClickSound);
            break;

            case "Restart":
                LoadingCanvasGroup.blocksRaycasts = true;

                Resources.UnloadUnusedAssets();

                LoadingCanvasGroup.DOFade(1f, _Global._Common.FADE_TIME).SetUpdate(true).OnComplete(() => {
                    // Reloads the active scene by name. timeScale is set back to 1 by the
                    // CloseDialog call below.
                    StartCoroutine(UtilSceneManager.COLoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));
                });

                //SE再生
                PlaySound.Play(ClickSound);
            break;

            case "ItemsOver":
                //SE再生
                PlaySound.Play(ClickSound);
            break;
        }

        // Runs for every branch, including scene reloads, so time and UtilTouch.isDialogView are
        // restored before the new scene loads.
        CloseDialog();
    }

    /// <summary>
    /// Declines without acting. For the Restart dialog, closing also unpauses the game.
    /// </summary>
    public void OnClickNoButton()
    {
        CloseDialog();


        //SE再生
        PlaySound.Play(ClickSound);
    }

    /// <summary>
    /// Only the delete-save dialog shows Cancel. Closing it leaves the save data untouched.
    /// </summary>
    public void OnClickCancelButton()
    {
        CloseDialog();


        //SE再生
        PlaySound.Play(ClickSound);
    }
}
