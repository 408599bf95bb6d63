/*
 * Opens the dialog for one hint, whose number comes from the digits in this GameObject's name, and
 * plays a click.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintContentButton : MonoBehaviour {

	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip ClickSound;
	public GameObject SystemDialogObj;
	private int hintVal;
	private System.Text.RegularExpressions.Regex RegexObj = new System.Text.RegularExpressions.Regex("[^\\d]");

	// Use this for initialization
	void Start ()
	{
		// Every non-digit is stripped from the name, so "HintContentButton2" gives 2. int.Parse
		// throws if the name has no digits.
		hintVal = int.Parse(RegexObj.Replace(gameObject.name, string.Empty));
	}
	
	public void ViewHintContent()
	{
		SystemDialogManager SystemDialogManager = SystemDialogObj.GetComponent<SystemDialogManager>();
		SystemDialogManager.OpenDialogViewHint(hintVal);
		PlaySound.Play(ClickSound);
	}
}
