using UnityEngine;

/// <summary>
/// ステージ リセットボタン クラス
/// </summary>
public class RestartButton : MonoBehaviour {
    /// <summary>選択肢ダイアログ（システム）オブジェクト</summary>
    public GameObject SystemDialogObj;

    /// <summary>効果音再生クラス</summary>
    [SerializeField] private PlaySound PlaySound;
    /// <summary>効果音 - クリック</summary>
    [SerializeField] private AudioClip ClickSound;


    /// <summary>
    /// リセットボタンオブジェクトの Start メソッド
    /// </summary>
    private void Start() {
    }


    /// <summary>
    /// リセットイベント（選択肢ダイアログ表示）
    /// </summary>
    public void Restart() {
        // 選択肢ダイアログ クラス 取得
        var SystemDialogManager = SystemDialogObj.GetComponent<SystemDialogManager>();
        // 選択肢ダイアログ [リセット] 表示
        SystemDialogManager.OpenDialogRestart();

        // The button only opens the restart confirmation dialog; the reset itself happens when
        // that dialog confirms.
        PlaySound.Play(ClickSound);
    }

}
