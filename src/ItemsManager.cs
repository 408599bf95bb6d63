using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム表示管理 クラス
/// </summary>
public class ItemsManager : MonoBehaviour {
    /// <summary>Prefabs - Prefab_HaveItem</summary>
    public GameObject HaveItemPrefab;
    /// <summary>アイテム 左端 X座標（ -276 ）</summary>
    private int[] posX = { -276, -138, 0, 138, 276 };
    /// <summary>アイテムの X座標 差分（ 138 ）</summary>
    public const int DIST_X = 138;
    /// <summary>該当アイテムなしフラグ</summary>
    private const int NON_ITEM = 99999;
    /// <summary>ステージ名</summary>
    private string stageName;


    /// <summary>最大アイテム数</summary>
    public int MaxItemsCount {
        // Five slots, 138 units apart and centred on 0.
        get { return posX.Length; }
    }


    /// <summary>アイテムの数</summary>
    public int ItemsCount {
        // Every child counts as an item, so anything else placed under this object takes a slot.
        get { return gameObject.transform.childCount; }
    }


    /// <summary>
    /// アイテム表示クラスオブジェクトの Start メソッド
    /// </summary>
    private void Start() {
        stageName = _Global._Common.StageName;
    }


    /// <summary>
    /// アイテム 配置実行
    /// </summary>
    /// <param name="param[index]">0:アイテムの使用先 index値 1:配置アイテムの X座標（未存在時： 99999）</param>
    /// <returns>アイテム配置 成功時： オブジェクトの index値 失敗時： 99999</returns>
    public int SetItem(params int[] param) {
        int ItemVal = param[0];
        int ItemX = NON_ITEM;
        // The X position is optional; without it the item goes to the next slot from the left.
        if (1 < param.Length) {
            ItemX = param[1];
        }

        // アイテム番号
        int ItemIndex = NON_ITEM;

        // アイテム配置位置の最大数 ＋ 1
        var CountMax = posX.Length + 1;

        // アイテム数が最大数より小さい場合、
        // Without an X position the item takes the next slot, so only posX.Length items fit; with
        // one it takes the place of an item destroyed at the end of this frame, which still counts.
        if (gameObject.transform.childCount < (ItemX == NON_ITEM ? posX.Length : CountMax)) {
            // Names are searched from HaveItem0 up, so a freed index is reused before higher ones.
            for (int i = 0; i < CountMax; i++) {
                if (gameObject.transform.Find("HaveItem" + i) == null) {
                    ItemIndex = i;
                    break;
                }
            }
            // アイテムが存在しない場合は、以下の処理を行わない
            if (ItemIndex == NON_ITEM) {
                // NON_ITEM means no free name was found and nothing was created.
                return ItemIndex;
            }
            // アイテムオブジェクトの生成
            var HaveItemObj = Instantiate(HaveItemPrefab, gameObject.transform, false);

            int PosX;
            if (ItemX == NON_ITEM) {
                // After Instantiate the new item is already a child, so childCount minus one is
                // its slot; e.g. the third item gets posX[2], which is 0.
                PosX = posX[gameObject.transform.childCount - 1];
            }
            else {
                PosX = ItemX;
            }

            // アイテム座標 設定
            HaveItemObj.transform.localPosition = new Vector2(PosX, HaveItemObj.transform.localPosition.y);
            // オブジェクト名の編集（アイテムの MaxCount値以下 かつ 未存在の index値に設定する）
            HaveItemObj.name = "HaveItem" + ItemIndex;
            // HaveItemObj クラス 取得
            var HaveItem = HaveItemObj.GetComponent<HaveItem>();
            // アイテム index値 設定（ InstantiateObj → HaveItem クラスの プロパティに格納 ）
            HaveItem.ItemIndex = ItemIndex;
            // アイテムの使用先情報 設定（ InstantiateObj → HaveItem クラスの プロパティに格納 ）
            HaveItem.ItemVal = ItemVal;

            // アイテム画像 設定
            var ItemImage = HaveItemObj.GetComponent<Image>();
            var itemTexture = Resources.Load("Stage/" + stageName + "/Item" + ItemVal) as Texture2D;
            ItemImage.sprite = Sprite.Create(itemTexture, new Rect(0.0f, 0.0f, itemTexture.width, itemTexture.height), Vector2.zero);

        }

        // NON_ITEM is also returned when the child count check fails.
        return ItemIndex;
    }


}
