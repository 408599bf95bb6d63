/*
 * Closes the hint content dialog. It resumes time and blocks input on the content panel. It then
 * shrinks the panel to 0.8 scale over 0.2 seconds, even while paused, and afterwards hides the
 * background, makes the panel transparent and clears the dialog flag.
 */
using UnityEngine;
using DG.Tweening;

public class HintMainContentCloseButton : MonoBehaviour {

	private GameObject Background;
	private GameObject MainContentBackGroundImageObj;
	private CanvasGroup CanvasGroup;

	// Use this for initialization
	void Start ()
	{
		// Relies on the hierarchy: this button's parent is the content panel, and that panel's
		// parent has a child named "Background".
		MainContentBackGroundImageObj = transform.parent.gameObject;
		GameObject SystemDialogObj = MainContentBackGroundImageObj.transform.parent.gameObject;
		Background = SystemDialogObj.transform.Find("Background").gameObject;
		CanvasGroup = MainContentBackGroundImageObj.GetComponent<CanvasGroup>();
	}

	public void Close()
	{
		Time.timeScale = 1f;
		CanvasGroup.blocksRaycasts = false;
		CanvasGroup.interactable = false;
		MainContentBackGroundImageObj.transform.DOScale(new Vector3(0.8f, 0.8f, 1.0f), 0.2f).SetUpdate(true).OnComplete(() =>
		{
			Background.SetActive(false);
			CanvasGroup.alpha = 0f;
			UtilTouch.isDialogView = false;
		});
	}
}
