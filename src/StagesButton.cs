/*
 * Moves to the stage select scene behind a loading fade. On the title scene it also loads the
 * saved sound setting into PlaySound, but only if one exists, so a first run keeps full volume.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class StagesButton : MonoBehaviour {
	
	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip ClickSound;
	public GameObject LoadingObj;
	private CanvasGroup LoadingCanvasGroup;
	
	// Use this for initialization
	void Start () {
		LoadingCanvasGroup = LoadingObj.GetComponent<CanvasGroup>();

		string sceneName = SceneManager.GetActiveScene().name;

		if (sceneName == "Title" && PlayerPrefs.HasKey("IsSoundOn")) {
			PlaySound.SetVolume();
		}
	}
	
	public void GoToStages()
	{
		LoadingCanvasGroup.blocksRaycasts = true;
		LoadingCanvasGroup.DOFade(1f, _Global._Common.FADE_TIME).SetUpdate(true).OnComplete(() =>
		{
			StartCoroutine(UtilSceneManager.COLoadScene("Stages"));
		});
		PlaySound.Play(ClickSound);
	}
}
