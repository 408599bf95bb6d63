/*
 * Forces the RateBox rating prompt to show and plays a click.
 */
using UnityEngine;
using DG.Tweening;
using PaperPlaneTools;

public class ReviewButton : MonoBehaviour {

	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip ClickSound;

	public void Review()
	{
		RateBox.Instance.ForceShow();
		PlaySound.Play(ClickSound);
	}
}
