/*
 * Lays out and refreshes one to three hint buttons. SetHintContentButtonPos must run first,
 * because it caches the buttons and stores the count that SetHintContentButtonActive loops over. A
 * hint saved as unlocked shows its stage image and loses its Button. A locked hint is clickable
 * only when the hint before it is unlocked, so hints open in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintManager : MonoBehaviour
{
	private int hintLength;
	private GameObject[] HintContentButtonObjs = new GameObject[3];
	/// <summary>
	/// Vertical offsets by hint count. Row n-1 holds n positions centred on zero; for example, two
	/// hints sit at 110 and -110.
	/// </summary>
	int[][] posY = new int[][]{
		new int[]{0},
		new int[]{110, -110}, 
		new int[]{220, 0, -220}
	};

	// Use this for initialization
	void Start ()
	{
		
	}

	public void SetHintContentButtonPos(int _hintLength)
	{
		hintLength = _hintLength;

		GameObject BackgroundImageObj = transform.Find("BackgroundImage").gameObject;
		HintContentButtonObjs[0] = BackgroundImageObj.transform.Find("HintContentButton1").gameObject;
		HintContentButtonObjs[1] = BackgroundImageObj.transform.Find("HintContentButton2").gameObject;
		HintContentButtonObjs[2] = BackgroundImageObj.transform.Find("HintContentButton3").gameObject;

		// _hintLength must be 1 to 3, matching the three cached buttons and the three posY rows.
		for (int i = 0; i < hintLength; i++ ) {
			HintContentButtonObjs[i].transform.localPosition = new Vector2(0f, posY[hintLength - 1][i]);
			HintContentButtonObjs[i].SetActive(true);
		}
	}

	/**
	 * ヒントのボタンの状態セット
	 **/
	public void SetHintContentButtonActive()
	{
		for(int i = 0; i < hintLength; i++) {
			// A stored 1 under "Hint_<stage number>_<1-based index>" marks the hint as unlocked. A
			// missing key reads as 0, which means locked.
			if (PlayerPrefs.GetInt("Hint_" + _Global._Common.StageNum + "_" + (i + 1)) == 1) {
				Texture2D tex2D = Resources.Load ("Stage/" + _Global._Common.StageName + "/Hint" + (i + 1)) as Texture2D;
				Image HintContentButtonImage = HintContentButtonObjs[i].GetComponent<Image>();
				HintContentButtonImage.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), Vector2.zero);
				Destroy(HintContentButtonObjs [i].GetComponent<Button>());
			} else {
				// Index 0 is left as set in the scene. Later buttons depend on the state of the
				// hint before them.
				if(i > 0) {
					Button HintContentButton = HintContentButtonObjs[i].GetComponent<Button>();

					// If the previous button still has a sprite named with "HintContentButton", it
					// was not replaced by a hint image and is still locked, so this button stays
					// disabled.
					if(HintContentButtonObjs[i - 1].GetComponent<Image>().sprite.name.Contains("HintContentButton")) {
						if(HintContentButton) {
							HintContentButton.interactable = false;
						}
					} else {
						if(HintContentButton) {
							HintContentButton.interactable = true;
						}
					}
				}
			}
		}
	}
}
