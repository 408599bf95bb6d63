/*
 * Opens and closes the hint window. ViewHint pauses the game by setting the time scale to zero and
 * sets the dialog flag so UtilTouch ignores touches. It then refreshes the hint buttons through
 * HintManager and slides the panel into view. HideHint reverses these steps. Both tweens use
 * SetUpdate(true), so they still run while the time scale is zero.
 */
using UnityEngine;
using DG.Tweening;

public class HintButton : MonoBehaviour
{
	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip ClickSound;
	//　スタートボタン押下で表示するヒントのウインドウ
	public GameObject HintCanvasObj;
	private HintManager HintManager;
	private GameObject BackgroundObj;
	private GameObject BackgroundImageObj;
	private CanvasGroup CanvasGroup;

	// Use this for initialization
	void Start ()
	{
		HintManager = HintCanvasObj.GetComponent<HintManager>();
		BackgroundObj = HintCanvasObj.transform.Find("Background").gameObject;
		BackgroundImageObj = HintCanvasObj.transform.Find("BackgroundImage").gameObject;
		CanvasGroup = BackgroundImageObj.GetComponent<CanvasGroup>();
	}

	public void ViewHint()
	{
		// ゲームを止める
		Time.timeScale = 0f;
		UtilTouch.isDialogView = true;
		HintManager.SetHintContentButtonActive();
		BackgroundObj.SetActive(true);
		BackgroundImageObj.transform.DOMove(new Vector2(0f, 0f), 0.4f).SetUpdate(true).OnComplete(() =>
		{
			// The panel only accepts taps once the 0.4 second slide-in has finished.
			CanvasGroup.interactable = true;
		});
		PlaySound.Play(ClickSound);
	}

	public void HideHint()
	{
		// ゲームを再開する
		Time.timeScale = 1f;
		// Taps are blocked before the slide-out starts. The background and the dialog flag are
		// released only when the move to y 13 completes.
		CanvasGroup.interactable = false;
		BackgroundImageObj.transform.DOMove(new Vector2(0, 13f), 0.4f).SetUpdate(true).OnComplete(() =>
		{
			GameObject BackgroundObj = HintCanvasObj.transform.Find("Background").gameObject;
			BackgroundObj.SetActive(false);
			UtilTouch.isDialogView = false;
		});
		PlaySound.Play(ClickSound);
	}
}
