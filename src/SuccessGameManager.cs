/*
 * Shows the stage clear panel. DoSuccess loads a result image, unlocks the next stage when this
 * one was the furthest cleared, and offers a next-stage button unless this was the last stage.
 * DoEndingSuccess is the final variant: it hides the usual buttons and runs a timed ending in
 * which a character slides in and out and thank-you and review messages appear. At the end it
 * restores the stage list, Twitter and review buttons. Restart and NextStage fade in the loading
 * overlay before loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using PaperPlaneTools;

public class SuccessGameManager : MonoBehaviour
{
	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip SuccessTin;
	public GameObject LoadingObj;
	private CanvasGroup LoadingCanvasGroup;
	private CanvasGroup SuccessCanvasGroup;
	private GameObject SuccessBackgroundObj;
	private GameObject BackgroundImageObj;
	private GameObject NextStageButtonObj;
	private Image ContentSuccessImage;
	private GameObject EndingObj;
	private CanvasGroup EndingCanvasGroup;
	private GameObject ContentSuccessImageObj;

	// Use this for initialization
	void Start ()
	{
		LoadingCanvasGroup = LoadingObj.GetComponent<CanvasGroup>();
		SuccessBackgroundObj = transform.Find("Background").gameObject;
		BackgroundImageObj = transform.Find("BackgroundImage").gameObject;
		SuccessCanvasGroup = BackgroundImageObj.GetComponent<CanvasGroup>();
		EndingObj = BackgroundImageObj.transform.Find("Ending").gameObject;
		EndingCanvasGroup = EndingObj.GetComponent<CanvasGroup>();
		NextStageButtonObj = BackgroundImageObj.transform.Find("NextStageButton").gameObject;
		ContentSuccessImageObj = BackgroundImageObj.transform.Find("ContentSuccessImage").gameObject;
		ContentSuccessImage = ContentSuccessImageObj.GetComponent<Image>();
	}

	public void DoSuccess(int num)
	{
		// The image is chosen by the number passed in, not by StageNum.
		Texture2D tex2D = Resources.Load("FinishContent/" + num) as Texture2D;
		ContentSuccessImage.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), Vector2.zero);

		// 次のステージをアンロック
		if (_Global._Common.TotalStageLength > _Global._Common.StageNum && _Global._Common.StageNum >= PlayerPrefs.GetInt("SuccessStageNum"))
		{	
			PlayerPrefs.SetInt("SuccessStageNum", _Global._Common.StageNum + 1);
		}
		PlayerPrefs.Save();

		// TotalStageLength comes from the stage select grid. With 10 stages, clearing stage 10
		// hides the next-stage button.
		if (_Global._Common.StageNum >= _Global._Common.TotalStageLength)
		{
			NextStageButtonObj.SetActive(false);
		}
		else
		{
			NextStageButtonObj.SetActive(true);
		}

		SuccessBackgroundObj.SetActive(true);

		SuccessCanvasGroup.blocksRaycasts = true;
		SuccessCanvasGroup.interactable = true;
		SuccessCanvasGroup.alpha = 1f;
		PlaySound.Play(SuccessTin);
	}

	public void DoEndingSuccess(int num)
	{
		Texture2D tex2D = Resources.Load ("FinishContent/" + num) as Texture2D;
		ContentSuccessImage.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), Vector2.zero);

		// Unlike DoSuccess, this writes StageNum + 1 without comparing it to the saved progress.
		PlayerPrefs.SetInt("SuccessStageNum", _Global._Common.StageNum + 1);
		PlayerPrefs.Save();

		GameObject BackToStagesButtonObj = BackgroundImageObj.transform.Find("BackToStagesButton").gameObject;
		GameObject RetryButtonObj = BackgroundImageObj.transform.Find("RetryButton").gameObject;
		GameObject TwitterButtonObj = BackgroundImageObj.transform.Find("TwitterButton").gameObject;
		GameObject ReviewButtonObj = BackgroundImageObj.transform.Find("ReviewButton").gameObject;
		GameObject GirlImageObj = EndingObj.transform.Find("GirlImage").gameObject;
		GameObject ThankYouMessageObj = EndingObj.transform.Find("ThankYouMessage").gameObject;
		GameObject PleaseReviewMessageObj = EndingObj.transform.Find("PleaseReviewMessage").gameObject;

		// Color is a struct, so this is a fully opaque copy that is applied to the background only
		// when the ending starts.
		Color bgColor = SuccessBackgroundObj.GetComponent<Image>().color;
		bgColor.a = 1f;

		NextStageButtonObj.SetActive(false);
		BackToStagesButtonObj.SetActive(false);
		TwitterButtonObj.SetActive(false);
		RetryButtonObj.SetActive(false);

		SuccessBackgroundObj.SetActive(true);

		SuccessCanvasGroup.blocksRaycasts = true;
		SuccessCanvasGroup.interactable = true;
		SuccessCanvasGroup.alpha = 1f;

		// The timeline runs as follows. After 3 s the result image hides and the ending shows. The
		// character moves to x 0 over 2 s and the thank-you appears. After a 2 s pause it moves to
		// x 4.8 over 2 s and the review message appears. After 4 s more the buttons return. These
		// tweens follow the time scale.
		DOTween.Sequence().AppendInterval(3f).AppendCallback(() => {
			ContentSuccessImageObj.SetActive(false);
			SuccessBackgroundObj.GetComponent<Image>().color = bgColor;
			ThankYouMessageObj.SetActive(false);
			PleaseReviewMessageObj.SetActive(false);
			EndingCanvasGroup.blocksRaycasts = true;
			EndingCanvasGroup.interactable = true;
			EndingCanvasGroup.alpha = 1f;
			GirlImageObj.transform.DOMoveX(0f, 2f).OnComplete(() => {
				ThankYouMessageObj.SetActive(true);
				DOTween.Sequence().AppendInterval(2f).AppendCallback(() => {
					GirlImageObj.transform.DOMoveX(4.8f, 2f).OnComplete(() => {
						PleaseReviewMessageObj.SetActive(true);
						DOTween.Sequence().AppendInterval(4f).AppendCallback(() => {
							// The stage list button is placed at x -2 before it reappears, keeping
							// its y and z.
							BackToStagesButtonObj.transform.position = new Vector3(-2f,BackToStagesButtonObj.transform.position.y, BackToStagesButtonObj.transform.position.z);
							BackToStagesButtonObj.SetActive(true);
							TwitterButtonObj.SetActive(true);
							ReviewButtonObj.SetActive(true);
						});
					});
				});
			});
		});

		PlaySound.Play(SuccessTin);
	}

	public void Review()
	{
		RateBox.Instance.ForceShow();
	}

	/**
	 * ステージを再挑戦する時に押される
	 **/
	public void Restart()
	{
		LoadingCanvasGroup.blocksRaycasts = true;
		// Unreferenced assets are released before the reload starts.
		Resources.UnloadUnusedAssets ();
		LoadingCanvasGroup.DOFade(1f, _Global._Common.FADE_TIME).SetUpdate(true).OnComplete(ReloadScene);
	}

	/**
	 * 次のステージへ進む
	 **/
	public void NextStage()
	{
		Debug.Log("NextStage " + _Global._Common.StageNum);
		// StageNum and the stage name are advanced before the fade, so the "Stage" scene loaded
		// afterwards reads the next stage.
		_Global._Common.StageNum += 1;
		_Global._Common.SetStageName();
		LoadingCanvasGroup.blocksRaycasts = true;
		Resources.UnloadUnusedAssets ();
		LoadingCanvasGroup.DOFade(1f, _Global._Common.FADE_TIME).SetUpdate(true).OnComplete(() =>
		{
			StartCoroutine(UtilSceneManager.COLoadScene("Stage"));
		});
	}

	private void ReloadScene ()
	{
		// Reloads whichever scene is active, so Restart repeats the current stage.
		StartCoroutine(UtilSceneManager.COLoadScene(SceneManager.GetActiveScene().name));
	}
}
