/*
 * Sets up and runs the play scene. Start loads the current stage prefab from Resources,
 * instantiates it, caches the view-item and slide-button objects, freezes time and disables touch,
 * then shows an interstitial ad. HandleInterStitialShowResult turns time and touch back on when
 * that ad reports its result. Each frame, Update waits for a touch to end, raycasts from that
 * point against one layer, and routes the hit by object name: it closes the view-item panel,
 * slides the stage, or starts a numbered stage action. HaveItem feeds in the dragged item through
 * SetEquipmentItem and switches the ray layer through SetViewItemMode.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;

/// <summary>
/// ゲームマネージャー クラス（[ Scene - StageScene ]・[ Canvas - ViewItemCanvas ] 上でオブジェクトをドラッグ＆ドロップする際、スクリーン座標の取得に使用）
/// </summary>
public class GameManager : MonoBehaviour {
    /// <summary>ItemCanvas - ItemsObj</summary>
    [SerializeField] private GameObject ItemsObj;
    /// <summary>ItemCanvas - ItemsBG - CheckImage</summary>
    private GameObject CheckImageObj;
    /// <summary>Resources/Stage/[ STAGE NAME ] 配下のプレハブ</summary>
    private GameObject StageObj;
    /// <summary><see cref="StageObj"/> - stage_[ STAGE NO. ]Script</summary>
    private StageManager StageManager;
    /// <summary>Canvas - ViewItemObj</summary>
    private GameObject ViewItemObj = null;
    /// <summary>Canvas - ViewItemObj - ViewItemImageObj</summary>
    private GameObject ViewItemImageObj = null;
    /// <summary>ステージスライド（左）ボタンオブジェクト</summary>
    private GameObject SlideLeftButtonObj;
    /// <summary>ステージスライド（右）ボタンオブジェクト</summary>
    private GameObject SlideRightButtonObj;
    /// <summary>ステージスライド（左）ボタン - Box Collider 2D</summary>
    private BoxCollider2D SlideLeftButtonCollider;
    /// <summary>ステージスライド（右）ボタン - Box Collider 2D</summary>
    private BoxCollider2D SlideRightButtonCollider;
    /// <summary>ステージスライド（左）ボタン - Sprite-Renderer</summary>
    private SpriteRenderer SlideLeftButtonSpriteRenderer;
    /// <summary>ステージスライド（右）ボタン - Sprite-Renderer</summary>
    private SpriteRenderer SlideRightButtonSpriteRenderer;
    /// <summary>該当アイテムなしフラグ</summary>
    private const int NON_ITEM = 99999;
    /// <summary>ステージスライド - 右サイドまでの X座標</summary>
    private float rPosX;

    /// <summary>効果音再生クラス</summary>
    [SerializeField] private PlaySound PlaySound;
    /// <summary>効果音 - ステージスライド</summary>
    [SerializeField] private AudioClip SlideSound;
    /// <summary>効果音 - クリック</summary>
    [SerializeField] private AudioClip ClickSound;

    /// <summary>所持アイテムの使用先情報 正規表現オブジェクト</summary>
    private Regex RegexObj = new Regex("[^\\d]");
    /// <summary>選択所持アイテムの index値</summary>
    private int equipmentItemIndex = NON_ITEM;
    /// <summary>選択所持アイテムの使用先情報 index値</summary>
    private int equipmentItemVal = NON_ITEM;
    /// <summary>タッチレイ検出 有効レイヤー</summary>
    private int layerMask = 1 << 8;


    /// <summary>
    /// ゲームマネージャーオブジェクトの Start メソッド
    /// </summary>
    private void Start() {
        // タッチ無効
        UtilTouch.isEnabled = false;
        // ゲーム動作速度停止
        Time.timeScale = 0;

        // 親オブジェクト取得
        var ParentObj = transform.parent.gameObject;

        // ステージオブジェクトロード
        Debug.Log("_Common.StageName " + _Global._Common.StageName);
        // The stage name picks both the prefab path under Resources/Stage and, further down, the
        // component type looked up on the instance, so the prefab and its script must share that
        // name.
        var ResourceStageObj = (GameObject)Resources.Load("Stage/" + _Global._Common.StageName);
        // 開始ステージオブジェクトの生成
        StageObj = Instantiate(ResourceStageObj, ParentObj.transform, false);
        // Index 0 places the stage first among the parent's children, ahead of the UI objects
        // found below in the same parent.
        StageObj.transform.SetSiblingIndex(0);
        // Instantiate appends "(Clone)" to the name, so the prefab's name is copied back to keep
        // the instance named after the stage.
        StageObj.name = ResourceStageObj.name;

        // ItemCanvas - ItemsBG - CheckImageObj 取得
        CheckImageObj = ItemsObj.transform.parent.transform.Find("CheckImage").gameObject;

        // ItemCanvas - ViewItemObj 取得
        ViewItemObj = ParentObj.transform.Find("ViewItem").gameObject;

        // ステージスライドボタンオブジェクト 左右検出
        SlideLeftButtonObj = ParentObj.transform.Find("SlideButton/SlideLeftButton").gameObject;
        // Both buttons are found by path under a SlideButton child of the same parent, so the
        // paths must match the scene hierarchy.
        SlideRightButtonObj = ParentObj.transform.Find("SlideButton/SlideRightButton").gameObject;
        // The colliders and renderers are cached here so the slide methods can disable and dim
        // both buttons on every slide without looking them up again.
        SlideLeftButtonCollider = SlideLeftButtonObj.GetComponent<BoxCollider2D>();
        SlideRightButtonCollider = SlideRightButtonObj.GetComponent<BoxCollider2D>();
        SlideLeftButtonSpriteRenderer = SlideLeftButtonObj.GetComponent<SpriteRenderer>();
        SlideRightButtonSpriteRenderer = SlideRightButtonObj.GetComponent<SpriteRenderer>();

        // StageObj クラス 取得
        this.StageManager = StageObj.GetComponent(_Global._Common.StageName) as StageManager;
        // ステージ作成
        StageManager.SetStage();
        // ステージスライド・右サイドまでの X座標
        rPosX = StageManager.StageWidth - StageManager.MOVE_STAGE_X;

        // インタースティシャル表示（完了時の処理は HandleInterStitialShowResult）
        if (Advertisement.IsReady("video")) {
            // This callback is the only place in this class that sets timeScale back to 1 after
            // Start froze it.
            var options = new ShowOptions { resultCallback = HandleInterStitialShowResult };
            Advertisement.Show("video", options);
        }

    }


    /// <summary>
    /// インタースティシャル表示（完了時）
    /// </summary>
    public void HandleInterStitialShowResult(ShowResult result) {

        // Finished, Skipped and Failed share one branch, so the game resumes whether the ad was
        // watched, skipped or failed.
        switch (result) {
            case ShowResult.Finished:
            case ShowResult.Skipped:
            case ShowResult.Failed:
                // The four buttons are looked up by name under the UICanvas root at the moment the
                // callback fires, not cached in Start.
                GameObject UICanvasObj = GameObject.Find("UICanvas");
                Button BackToStagesButton = UICanvasObj.transform.Find("BackToStagesButton").GetComponent<Button>();
                Button HintButton = UICanvasObj.transform.Find("HintButton").GetComponent<Button>();
                Button ConfigButton = UICanvasObj.transform.Find("ConfigButton").GetComponent<Button>();
                Button RestartButton = UICanvasObj.transform.Find("RestartButton").GetComponent<Button>();

                // UI ボタン 有効化
                BackToStagesButton.enabled = true;
                HintButton.enabled = true;
                ConfigButton.enabled = true;
                RestartButton.enabled = true;

                // ゲーム動作速度 開始
                Time.timeScale = 1;
                // タッチ有効
                UtilTouch.isEnabled = true;
                // Clearing isDialogView as well matters because HaveItem ignores drags and taps
                // while it is set.
                UtilTouch.isDialogView = false;
                break;
        }
    }


    /// <summary>
    /// ステージスライド（左）
    /// </summary>
    private void SlideLeftStage() {
        // タッチ無効
        UtilTouch.isEnabled = false;
        // 現在の X座標
        var currentPosX = StageObj.transform.position.x + StageManager.MOVE_STAGE_X;
        // ボタン 無効化
        SlideLeftButtonCollider.enabled = false;
        // Both colliders go off so no second slide can be hit by the raycast while the tween runs,
        // and the half alpha shows both buttons as inactive.
        SlideRightButtonCollider.enabled = false;
        SlideLeftButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        SlideRightButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        // ステージスライド（ DoTween ）
        StageObj.transform.DOMove(new Vector2(currentPosX, 0f), 0.4f)
            .OnComplete(() => {
                // Colour and colliders come back only in OnComplete, after the 0.4 second move has
                // finished.
                SlideLeftButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 1f);
                SlideRightButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 1f);
                SlideLeftButtonCollider.enabled = true;
                SlideRightButtonCollider.enabled = true;
                // Sliding left raises X by one step; reaching 0 or more means the left edge is
                // shown, so only the right button stays. For a step of 10, a stage at -10 moves to
                // 0 and the left button hides.
                if (currentPosX >= 0) {
                    SlideLeftButtonObj.SetActive(false);
                    SlideRightButtonObj.SetActive(true);
                }
                else {
                    SlideLeftButtonObj.SetActive(true);
                    SlideRightButtonObj.SetActive(true);
                }
                // Touch is re-enabled only here, so other input stays blocked for the whole slide.
                UtilTouch.isEnabled = true;
            });

        // The sound starts with the tween, not when it completes.
        PlaySound.Play(SlideSound);
    }


    /// <summary>
    /// ステージスライド（右）
    /// </summary>
    private void SlideRightStage() {
        // タッチ無効
        UtilTouch.isEnabled = false;
        // 現在の X座標
        var currentPosX = StageObj.transform.position.x - StageManager.MOVE_STAGE_X;
        // ボタン 無効化
        SlideLeftButtonCollider.enabled = false;
        SlideRightButtonCollider.enabled = false;
        SlideLeftButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        SlideRightButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        // ステージスライド（ DoTween ）
        StageObj.transform.DOMove(new Vector2(currentPosX, 0f), 0.4f)
            .OnComplete(() => {
                SlideLeftButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 1f);
                SlideRightButtonSpriteRenderer.color = new Color(1f, 1f, 1f, 1f);
                SlideLeftButtonCollider.enabled = true;
                SlideRightButtonCollider.enabled = true;
                // Sliding right lowers X by one step, and rPosX is StageWidth minus one step. For
                // a width of 30 and a step of 10, rPosX is 20: sliding from -10 lands at -20,
                // whose absolute value reaches 20, so the right button hides.
                if (Mathf.Abs(currentPosX) >= rPosX) {
                    SlideLeftButtonObj.SetActive(true);
                    SlideRightButtonObj.SetActive(false);
                }
                else {
                    SlideLeftButtonObj.SetActive(true);
                    SlideRightButtonObj.SetActive(true);
                }
                UtilTouch.isEnabled = true;
            });

        PlaySound.Play(SlideSound);
    }


    /// <summary>
    /// ドラッグ＆ドロップ時の Y座標オフセット（アイテム画像の編集と同じ オフセットになる）
    /// </summary>
    public float GetDragOffSetY() {
        // The fixed offset is scaled by the Y resolution factor. HaveItem draws the dragged image
        // at this height above the finger, and Update adds the same amount to the drop point, so
        // the ray hits what lies under the image.
        var offsetY = _Global._Common.DRAG_ITEM_OFFSET_Y * _Global._Common.GetResolutionY();
        return offsetY;
    }


    /// <summary>
    /// 更新（倉庫アイテムのドラッグ＆ドロップ実行時の、アクション操作 実行検出 用）
    /// </summary>
    private void Update() {
        // Update acts only on the frame a touch ends, which is both when a tap completes and when
        // a dragged item is dropped.
        if (UtilTouch.GetTouch() == TouchInfo.Ended) {
            // This is the raw finger position; it is raised below only when a drag has set
            // equipmentItemVal.
            Vector2 ScreenPos = UtilTouch.GetTouchPosition();

            // アイテムを選択している場合、
            if(equipmentItemVal != NON_ITEM) {
                // ドラッグアイテムのオフセットを足す
                ScreenPos.y += GetDragOffSetY();
            }

            // マウスが画面上にあるレイを作る
            var ray = Camera.main.ScreenPointToRay(ScreenPos);    // ※レイヤーマスクの座標取得用
            // 上記レイが交わるもので、最も近い2Dオブジェクトを得る
            // ※有効レイヤーを指定（Action - 256 / View - 512）
            RaycastHit2D raycastHit2D = Physics2D.GetRayIntersection(ray, Mathf.Infinity, layerMask);
            // If nothing on the active layer is hit, no action runs, but the selected item is
            // still cleared after this block.
            if (raycastHit2D) {
                // 取得したレイからコライダーを取る
                GameObject TargetObject = raycastHit2D.transform.gameObject;
                Debug.Log("TargetObject.name " + TargetObject.name);

                // クリックブロッカー
                if (TargetObject.name.Contains("ClickBlocker")) { }

                // クローズボタン
                else if (TargetObject.name.Contains("CloseButton")) {
                    // 倉庫アイテムを使用対象（オブジェクト）に使用する場合は、以下処理を実行しない
                    if (equipmentItemVal == NON_ITEM) {
                        // The mask goes back to layer 8 before the panel hides, so later taps
                        // reach stage objects again.
                        SetViewItemMode(false);
                        HideViewItem();
                    }
                }

                // ステージスライド（左）
                else if(StageManager.IsSlideButtonEnabled && TargetObject.name.Contains("SlideLeftButton")) {
                    // 倉庫アイテムを使用対象（オブジェクト）に使用する場合は、以下処理を実行しない
                    if (equipmentItemVal == NON_ITEM) {
                        // Slides run only from a plain tap, so dropping an item on a slide button
                        // does nothing.
                        SlideLeftStage();
                    }
                }

                // ステージスライド（右）
                else if (StageManager.IsSlideButtonEnabled && TargetObject.name.Contains("SlideRightButton")) {
                    // 倉庫アイテムを使用対象（オブジェクト）に使用する場合は、以下処理を実行しない
                    if (equipmentItemVal == NON_ITEM) {
                        SlideRightStage();
                    }
                }

                // アクション・オブジェクト
                else if (TargetObject.name.Contains("Action")) {
                    // 倉庫アイテムを使用する場合は、アイテムの index値を引数に含めて ステージオブジェクトのメソッドへ渡す
                    if (equipmentItemVal != NON_ITEM) {
                        // 文字列から数値を取得（正規表現）
                        var ClickedActionIndex = int.Parse(RegexObj.Replace(TargetObject.name, string.Empty));
                        // The regex removes every non-digit, so all digits in the name join into
                        // one index: Action12 gives 12, and Action1_2 also gives 12. The dragged
                        // item's index and value are passed along with it.
                        StageManager.StartAction(ClickedActionIndex, equipmentItemIndex, equipmentItemVal);
                    }
                    // 倉庫アイテムを使用しない場合は、通常の実行
                    else {
                        // 文字列から数値を取得（正規表現）
                        var ClickedActionIndex = int.Parse(RegexObj.Replace(TargetObject.name, string.Empty));
                        // A plain tap calls the one-argument overload with only the action index.
                        StageManager.StartAction(ClickedActionIndex);
                    }
                }
            }

            // 選択アイテムのリセット
            SetEquipmentItem(NON_ITEM, NON_ITEM);
        }
    }


    /// <summary>
    /// 選択アイテムの index値を格納
    /// </summary>
    public void SetEquipmentItem(int ItemIndex, int ItemVal) {
        // HaveItem calls this at drag start with the item's index and value; Update calls it with
        // NON_ITEM twice after every ended touch, so a selection lasts for a single drop.
        equipmentItemIndex = ItemIndex;
        equipmentItemVal = ItemVal;
    }


    /// <summary>
    /// 選択している ViewItem の index値を返す
    /// </summary>
    public int GetSelectedViewItemIndex() {
        // HaveItem compares its own index against this value and refuses to drag the item
        // currently shown in the view panel.
        return StageManager.SelectedViewItemIndex;
    }


    /// <summary>
    /// 倉庫アイテム面のレイヤーをリセット（オブジェクト検出の新規レイヤー構築）
    /// </summary>
    public void SetViewItemMode(bool isViewItemMode) {
        // Only one layer is active at a time, so stage objects cannot be hit while the panel is in
        // view mode.
        if (isViewItemMode) {
            // Layer 9 is used while the view-item panel is open.
            layerMask = 1 << 9;
        }
        else {
            // Layer 8 holds the stage's objects.
            layerMask = 1 << 8;
        }
    }


    /// <summary>
    /// ViewItemObj（DoScale）
    /// </summary>
    public void OpenViewItem(int ItemIndex, int ItemVal) {
        // This forwards to the stage; HaveItem.OnTouch calls it right after switching the ray to
        // layer 9.
        StageManager.OpenViewItem(ItemIndex, ItemVal);
    }


    /// <summary>
    /// ViewItemObj（非表示）
    /// </summary>
    private void HideViewItem() {
        // タッチ無効
        UtilTouch.isEnabled = false;

        // ViewItem が所有する Action の アイテム所持状態 Eventを削除
        StageManager.HideActionInView();

        // Resetting the selection to NON_ITEM lets HaveItem drag the item that was on view again.
        StageManager.SelectedViewItemIndex = NON_ITEM;

        // ランプ表示（非表示）
        CheckImageObj.SetActive(false);

        // 縮小 DOScale
        ViewItemObj.transform.DOScale(new Vector3(0.8f, 0.8f, 1), 0.2f)
            .OnComplete(() => {
                // ViewItemObj（非表示）
                ViewItemObj.SetActive(false);
                // Touch returns only after the 0.2 second shrink has ended and the panel is
                // inactive.
                UtilTouch.isEnabled = true;
            });

        // The click sound plays at once, before the shrink finishes.
        PlaySound.Play(ClickSound);
    }


}
