/*
 * Fades the loading overlay out when a scene starts. On the title scene it first initializes ads
 * if they are supported and not yet set up, and waits one second before fading. In other scenes it
 * forces the overlay opaque and blocking, then fades it out and releases raycasts at the end.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;

public class LoadingCanvas : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		string sceneName = SceneManager.GetActiveScene().name;
		CanvasGroup CanvasGroup = GetComponent<CanvasGroup>();

		if (sceneName == "Title") {
			//広告
			if(Advertisement.isSupported && !Advertisement.isInitialized) {
				Advertisement.Initialize("YOUR_GAME_ID", false);
			}

			CanvasGroup.DOFade(0f, _Global._Common.FADE_TIME).SetUpdate(true).SetDelay(1f).OnComplete(() =>
			{
				CanvasGroup.alpha = 0f;
				CanvasGroup.blocksRaycasts = false;
			});
		} else {
			CanvasGroup.alpha = 1f;
			CanvasGroup.blocksRaycasts = true;

			CanvasGroup.DOFade(0f, _Global._Common.FADE_TIME).SetUpdate(true).OnComplete(() =>
			{
				CanvasGroup.blocksRaycasts = false;
			});
		}
	}
}
