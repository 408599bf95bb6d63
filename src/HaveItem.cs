using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 所持アイテム クラス
/// </summary>
public class HaveItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    /// <summary>Canvas - ItemsCanvas</summary>
    private RectTransform ItemsCanvasRectTransform;
    /// <summary>GameContents - GameManager - GameManager</summary>
    private GameManager GameManager;
    /// <summary>ItemsCanvasObj - DragItemObj</summary>
    private GameObject DragItemObj;
    /// <summary>ItemsCanvasObj - DragItemObj - RectTransform</summary>
    private RectTransform DragItemRectTrans;
    /// <summary>該当アイテムなしフラグ</summary>
    private const int NON_ITEM = 99999;
    /// <summary>アイテム index値</summary>
    private int itemIndex = NON_ITEM;
    /// <summary>アイテム 使用先情報</summary>
    private int itemVal;
    /// <summary>ステージ名</summary>
    private string stageName;


    /// <summary>アイテム index値の プロパティ</summary>
    public int ItemIndex {
        // NON_ITEM until ItemsManager assigns the index it picked.
        get { return itemIndex;  }
        set { itemIndex = value; }
    }


    /// <summary>アイテム の 使用先情報の プロパティ</summary>
    public int ItemVal {
        get { return itemVal; }
        set { itemVal = value; }
    }


    /// <summary>
    /// 所持アイテムオブジェクトの Start メソッド
    /// </summary>
    private void Start() {
        stageName = _Global._Common.StageName;

        // 親オブジェクト取得
        var ParentObj = transform.parent.gameObject;

        // ItemsCanvas 取得
        ItemsCanvasRectTransform = ParentObj.transform.parent.GetComponent<RectTransform>();

        // ドラッグアイテムオブジェクト 取得
        DragItemObj = ItemsCanvasRectTransform.transform.Find("DragItem").gameObject;
        // DragItem is one shared image under ItemsCanvas that every inventory item reuses while
        // dragged.
        DragItemRectTrans = DragItemObj.GetComponent<RectTransform>();

        // GameManager クラス 取得
        var GameContentObj = GameObject.Find("GameContent");
        // Find on the transform below GameContent searches its children only.
        var GameManagerObj = GameContentObj.transform.Find("GameManager");
        GameManager = GameManagerObj.GetComponent<GameManager>();
    }


    /// <summary>
    /// ローカル座標の取得メソッド
    /// </summary>
    /// <param name="ScreenPosition">スクリーン座標</param>
    private Vector2 GetLocalPosition(Vector2 ScreenPosition) {
        // The call writes through out, so this starting value is always replaced when the point
        // maps into the rectangle.
        var LocalPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            ItemsCanvasRectTransform, ScreenPosition, Camera.main, out LocalPos
        );
        return LocalPos;
    }


    /// <summary>
    /// ドラッグ確定（ドラッグ開始・実行中）
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        // タッチが無効な場合は実行しない
        if (!UtilTouch.isEnabled || UtilTouch.isDialogView) return;
        // 一時所持表示面に選択中のアイテムは実行しない
        if (ItemIndex == GameManager.GetSelectedViewItemIndex()) return;

        // アイテムの index値を保持
        GameManager.SetEquipmentItem(ItemIndex, ItemVal);

        // ドラッグアイテム（表示）
        var itemTexture = Resources.Load("Stage/" + stageName + "/Item" + ItemVal) as Texture2D;
        // The sprite is rebuilt from the texture on each drag; a missing Item image makes width
        // throw.
        // The last drag's sprite is destroyed first, so they do not pile up.
        Destroy(DragItemObj.GetComponent<Image>().sprite);
        DragItemObj.GetComponent<Image>().sprite
            = Sprite.Create(itemTexture, new Rect(0.0f, 0.0f, itemTexture.width, itemTexture.height), Vector2.zero);
        // ドラッグアイテム 座標を指座標に固定（Local座標）
        DragItemRectTrans.localPosition = GetLocalPosition(new Vector2(eventData.position.x, eventData.position.y + GameManager.GetDragOffSetY()));
        DragItemObj.SetActive(true);

        // 所持アイテムを非表示にする
        GetComponent<Button>().enabled = false;
        // Hiding the slot image makes the item look lifted out of the inventory.
        GetComponent<Image>().enabled = false;
    }


    /// <summary>
    /// ドラッグ中
    /// </summary>
    public void OnDrag(PointerEventData eventData) {
        // ドラッグアイテム 座標を指座標に固定（Local座標）
        DragItemRectTrans.localPosition = GetLocalPosition(new Vector2(eventData.position.x, eventData.position.y + GameManager.GetDragOffSetY()));
    }


    /// <summary>
    /// ドラッグ終了
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        // ドラッグアイテムの非表示
        DragItemObj.SetActive(false);

        // 所持アイテムの表示
        GetComponent<Button>().enabled = true;
        GetComponent<Image>().enabled = true;
    }


    /// <summary>
    /// アイテム タッチ実行時イベント
    /// </summary>
    public void OnTouch() {
        // タッチが無効な場合は実行しない
        if (!UtilTouch.isEnabled || UtilTouch.isDialogView) return;

        // 倉庫アイテムのタッチモードに変更
        GameManager.SetViewItemMode(true);

        // 一時所持選択表示面（ ViewObj ）へ、アイテムを表示させる
        GameManager.OpenViewItem(ItemIndex, ItemVal);
    }

}
