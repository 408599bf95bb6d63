/*
 * Shows an enlarged item image as a dialog. Start hides the panel by zeroing its CanvasGroup alpha
 * and blocking input. OpenDialog loads the stage's V image for the item, makes the panel visible
 * and scales it from 0.8 to 1. CloseDialog blocks input, shrinks the panel and hides the
 * background. Touch elsewhere is turned off while the dialog opens and back on only when the close
 * tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// アイテム画像ダイアログ（拡大表示）画面 クラス
/// </summary>
public class ItemDialogManager : MonoBehaviour {
    /// <summary>Background</summary>
    private GameObject Background;
    /// <summary>BackgroundImage</summary>
    private GameObject BackgroundImageObj;
    /// <summary>ItemImageButton</summary>
    private GameObject ItemImageButtonObj;
    /// <summary>CanvasGroup</summary>
    private CanvasGroup CanvasGroup;

    /// <summary>効果音再生クラス</summary>
    [SerializeField] private PlaySound PlaySound;
    /// <summary>効果音 - クリック</summary>
    [SerializeField] private AudioClip ClickSound;


    /// <summary>
    /// アイテム画像ダイアログオブジェクトの Start メソッド
    /// </summary>
    private void Start() {
        // Start must run before OpenDialog or CloseDialog, since these references and the
        // CanvasGroup are set only here.
        Background = transform.Find("Background").gameObject;
        BackgroundImageObj = transform.Find("BackgroundImage").gameObject;
        ItemImageButtonObj = BackgroundImageObj.transform.Find("ItemImageButton").gameObject;

        // CanvasGroup コンポーネント 取得
        CanvasGroup = BackgroundImageObj.GetComponent<CanvasGroup>();
        // 不可視
        CanvasGroup.alpha = 0f;
        // インタラクト 無効
        CanvasGroup.blocksRaycasts = false;
        // The panel stays active but invisible, so raycasts are blocked from reaching it until it
        // is opened.
        CanvasGroup.interactable = false;
    }


    /// <summary>
    /// ダイアログ ［［ 非表示 ］］
    /// </summary>
    private void CloseDialog() {
        // インタラクト 無効
        CanvasGroup.blocksRaycasts = false;
        // Input is cut off at once, so the close button cannot be pressed again during the shrink.
        CanvasGroup.interactable = false;

        // 縮小 DOScale
        BackgroundImageObj.transform.DOScale(new Vector3(0.8f, 0.8f, 1), 0.2f)
            .OnComplete(() => {
                // Background 非表示
                Background.gameObject.SetActive(false);
                // 不可視
                CanvasGroup.alpha = 0f;
                // タッチイベント 有効
                UtilTouch.isEnabled = true;
            });
    }


    /// <summary>
    /// ダイアログ ［［ 表示 ］］
    /// </summary>
    public void OpenDialog(int ItemVal) {
        // タッチイベント 無効
        UtilTouch.isEnabled = false;

        // Background 表示
        Background.gameObject.SetActive(true);

        // アイテム画像 表示
        var itemTexture = Resources.Load("Stage/" + _Global._Common.StageName + "/Item" + ItemVal + "V") as Texture2D;
        // The image type is forced to Simple so the new sprite is drawn whole.
        var ItemImageButton = ItemImageButtonObj.GetComponent<Image>();
        ItemImageButton.type = Image.Type.Simple;
        ItemImageButton.sprite = Sprite.Create(itemTexture, new Rect(0f, 0f, itemTexture.width, itemTexture.height), Vector2.zero);

        // 拡大 DOScale
        BackgroundImageObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        // 可視
        CanvasGroup.alpha = 1f;
        // The panel is reset to 0.8 just above, so every open grows from the same size; input is
        // enabled only when the grow ends.
        BackgroundImageObj.transform.DOScale(new Vector3(1f, 1f, 1), 0.2f)
            .OnComplete(() => {
                // インタラクト 有効
                CanvasGroup.blocksRaycasts = true;
                CanvasGroup.interactable = true;
            });
    }


    /// <summary>
    /// クローズボタン・クリック時
    /// </summary>
    public void OnClickCloseButton() {
        // Closing starts first and the click sound plays at the same time.
        CloseDialog();

        PlaySound.Play(ClickSound);
    }
}
