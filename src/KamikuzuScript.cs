/*
 * Runs a paper-ball throw for one stage. SetStageIndividual records the ball's start position and
 * loads the broken-pot sprite. Each Slow call shows the ball and jumps it into the trash can; a
 * landing squashes the can, resets the ball and counts it. The third landing sets
 * isKamikuzuSuccess to true, while earlier landings re-enable touch. If the ball touches an object
 * named Cat mid-jump, the jump is stopped and the ball flies to the pot, which tips, drops and
 * takes the broken sprite while the flag becomes false.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// ステージ [ 11 ]・ゴミの紙クズ オブジェクトクラス
/// </summary>
public class KamikuzuScript : MonoBehaviour {
    /// <summary>クラス - PlaySound</summary>
    private PlaySound PlaySound;
    /// <summary>ゴミ箱オブジェクト</summary>
    [SerializeField] private GameObject TrashObj;
    /// <summary>植木鉢オブジェクト</summary>
    [SerializeField] private GameObject PotObj;
    /// <summary>効果音 - 紙ゴミ（ポット接触）</summary>
    [SerializeField] private AudioClip PotCrashSound;
    /// <summary>効果音 - 紙ゴミ（キャラ接触）</summary>
    [SerializeField] private AudioClip GomiCollideSound;
    /// <summary>効果音 - 紙ゴミ（ゴミ箱接触）</summary>
    [SerializeField] private AudioClip GomiTrashSound;
    /// <summary>植木鉢 - Sprite-Renderer</summary>
    private SpriteRenderer SpRendPot;
    /// <summary>植木鉢破壊 - Sprite</summary>
    private Sprite SpPotCrash;
    /// <summary>紙屑の移動シーケンス</summary>
    private Sequence KamikuzuSequence;
    /// <summary>紙屑の初期配置 Local座標</summary>
    private Vector3 DefKamikuzuLocalPos;
    /// <summary>紙屑が ゴミ箱 に入った回数</summary>
    public int kamikuzuCount = 0;
    /// <summary>ステージ成功フラグ</summary>
    public bool? isKamikuzuSuccess = null;


    /// <summary>
    /// PlaySound is found by object name in Awake, so an object called PlaySound must be in the
    /// scene when this loads.
    /// </summary>
    private void Awake() {
        PlaySound = GameObject.Find("PlaySound").GetComponent<PlaySound>();
    }

    private void Start() {
    }


    /// <summary>
    /// This must run before Slow or a collision, since both use the start position, the pot
    /// renderer and the broken sprite it sets.
    /// </summary>
    public void SetStageIndividual() {
        // 紙屑の初期配置 Local座標
        DefKamikuzuLocalPos = transform.localPosition;
        // 植木鉢 Sprite-Renderer
        SpRendPot = PotObj.transform.GetComponent<SpriteRenderer>();
        // 植木鉢破壊 Sprite
        SpPotCrash = Resources.Load<Sprite>("Stage/_General/PotCrash");
    }

    /// <summary>
    /// 紙屑 移動メソッド
    /// </summary>
    public void Slow() {
        // The ball is activated here and deactivated on landing, so it shows only during a throw.
        gameObject.SetActive(true);

        // 紙ごみ「ゴミ箱に入っていくアニメーション」
        KamikuzuSequence = transform.DOLocalJump(
            new Vector3(TrashObj.transform.transform.localPosition.x, TrashObj.transform.transform.localPosition.y + 1.2f, transform.localPosition.z),
            2.4f,
            1,
            1.0f
        )
        .SetEase(Ease.Linear)
        // 完了時
        .OnComplete(() => {
            // Moving the ball back to its start position lets the next throw begin from the same
            // spot.
            gameObject.SetActive(false);
            // 紙ゴミ位置のリセット
            transform.localPosition = DefKamikuzuLocalPos;
            // ゴミ箱（ 従来 ）
            TrashObj.transform.DOScale(new Vector3(1.2f, 0.8f), 0.2f)
                .OnComplete(() => {
                    TrashObj.transform.localScale = new Vector3(1f, 1f);
                });
            // 処理実行回数のカウントアップ
            kamikuzuCount++;
            // 成功判定
            if (kamikuzuCount >= 3) {
                // Landings one and two give touch back for another throw; the third sets the flag
                // and leaves touch off.
                isKamikuzuSuccess = true;
            }
            else {
                UtilTouch.isEnabled = true;
            }

            PlaySound.Play(GomiTrashSound);
        });
    }

    /// <summary>
    /// Kill(false) stops the jump where it is without running its OnComplete, so this throw is
    /// neither counted nor reset.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D coll2D) {
        // ゴミオブジェクトが猫に接触したら
        if (coll2D.gameObject.name == "Cat") {
            // ゴミオブジェクト・シーケンスの中断
            KamikuzuSequence.Kill(false);

            // ゴミオブジェクトの移動
            transform.DOLocalMove(
                new Vector3(
                    PotObj.transform.localPosition.x,
                    PotObj.transform.localPosition.y,
                    transform.localPosition.z
                ),
                0.3f
            )
            .SetEase(Ease.Linear)
            .OnComplete(() => {
                // The pot turns 90 degrees while moving 0.5 left and 1.5 down over 0.2 seconds;
                // its rotation is cleared when the move ends.
                PotObj.transform.DOLocalRotate(new Vector3(0f, 0f, 90f), 0.2f, RotateMode.Fast);
                PotObj.transform.DOLocalMove(
                    new Vector3(
                        PotObj.transform.localPosition.x - 0.5f,
                        PotObj.transform.localPosition.y - 1.5f,
                        transform.localPosition.z
                    ),
                    0.2f
                )
                .OnComplete(() => {
                    // ポットの回転軸 戻し
                    PotObj.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                    // 植木鉢 破壊の Sprite 設定（ SpPotCrash は Resources からロード ）
                    SpRendPot.sprite = SpPotCrash;
                    // ゲームオーバー実行
                    isKamikuzuSuccess = false;

                    PlaySound.Play(PotCrashSound);
                });
                // While the pot falls, the ball flies off 5 left and 3 up from the pot's position.
                transform.DOLocalMove(
                    new Vector3(
                        PotObj.transform.localPosition.x - 5f,
                        PotObj.transform.localPosition.y + 3f,
                        transform.localPosition.z
                    ),
                    0.5f
                )
                .SetEase(Ease.Linear);
            });

            // The hit sound plays on contact, before the ball reaches the pot.
            PlaySound.Play(GomiCollideSound);
        }
    }

}
