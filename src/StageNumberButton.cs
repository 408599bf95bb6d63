/*
 * Sets up the stage select grid and starts a chosen stage. Each child is a stage button, and the
 * child count becomes the total stage count. Buttons up to the highest unlocked stage get their
 * numbered image and become clickable. GoToStage stores the stage, fades in the loading overlay,
 * and loads the "Stage" scene once the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class StageNumberButton : MonoBehaviour {

	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip ClickSound;
	public GameObject LoadingObj;
	private CanvasGroup LoadingCanvasGroup;

	// Use this for initialization
	void Start () {
		LoadingCanvasGroup = LoadingObj.GetComponent<CanvasGroup>();

		int StageButtonLength = this.transform.childCount;

		_Global._Common.TotalStageLength = StageButtonLength;	//ステージの個数をセット

		//何も入っていない場合はデフォルト
		int unlockNum = PlayerPrefs.GetInt("SuccessStageNum");
		// GetInt returns 0 when the key is missing, so a first run unlocks stage 1 and saves that.
		if (unlockNum == 0) {
			unlockNum = 1;
			PlayerPrefs.SetInt("SuccessStageNum", 1);
		}

		for (int i = 0; i < StageButtonLength; i++) {
			GameObject childObject = transform.GetChild(i).gameObject;			//子オブジェクト
			// Child index 0 maps to "Stage001", and index 11 to "Stage012".
			string num = "Stage"+string.Format("{0:D3}", i+1);					//文字列にする

			if(i + 1 <= unlockNum) {
				//ボタンを押せるようにする
				Button stageButton = childObject.GetComponent<Button>();
				Image stageButtonImage = childObject.GetComponent<Image>();
				Texture2D tex2D = Resources.Load ("StageNumButton/" + num) as Texture2D;
				stageButtonImage.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), Vector2.zero);
				stageButton.interactable = true;
			}
		}
	}
	
	public void GoToStage(int num)
	{
		_Global._Common.StageNum = num;
		_Global._Common.SetStageName();
		// Raycasts are blocked at once, so taps during the fade cannot start a second load.
		LoadingCanvasGroup.blocksRaycasts = true;
		LoadingCanvasGroup.DOFade(1f, _Global._Common.FADE_TIME).SetUpdate(true).OnComplete(() =>
		{
			StartCoroutine(UtilSceneManager.COLoadScene("Stage"));
		});
		PlaySound.Play(ClickSound);
	}
}
