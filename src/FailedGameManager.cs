using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Failure screen, the counterpart of SuccessGameManager: shows the stage's failure picture and plays
/// its sound; the UICanvas's restart and back buttons lead on from it.
/// </summary>
public class FailedGameManager : MonoBehaviour
{
	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip FailedSound;
	private CanvasGroup FailedCanvasGroup;
	private GameObject FailedBackgroundObj;
	private Image ContentFailedImage;

	// Use this for initialization
	void Start ()
	{
		FailedBackgroundObj = transform.Find("Background").gameObject;
		GameObject BackgroundImageObj = transform.Find("BackgroundImage").gameObject;
		FailedCanvasGroup = BackgroundImageObj.GetComponent<CanvasGroup>();
		ContentFailedImage = BackgroundImageObj.transform.Find("ContentFailedImage").GetComponent<Image>();
	}

	public void DoFailed(int num)
	{
		Texture2D tex2D = Resources.Load("FinishContent/" + num) as Texture2D;
		ContentFailedImage.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), Vector2.zero);

		FailedBackgroundObj.SetActive(true);

		FailedCanvasGroup.blocksRaycasts = true;
		FailedCanvasGroup.interactable = true;
		FailedCanvasGroup.alpha = 1f;
		PlaySound.Play(FailedSound);
	}
}
