/*
 * Drives the sound on/off toggle pair. Start restores the saved choice and defaults to on when
 * nothing is stored. OnValueChanged saves the new choice under "IsSoundOn" and passes the volume
 * to PlaySound.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour {

	[SerializeField]
	private PlaySound PlaySound;
	[SerializeField]
	private AudioClip ClickSound;
	Toggle OnToggle;
	Toggle OffToggle;
	float SEVolume;

	// Use this for initialization
	void Start ()
	{
		GameObject OnToggleObj = transform.Find("OnToggle").gameObject;
		GameObject OffToggleObj = transform.Find("OffToggle").gameObject;
		
		OnToggle = OnToggleObj.GetComponent<Toggle>();
		OffToggle = OffToggleObj.GetComponent<Toggle>();

		if(PlayerPrefs.HasKey("IsSoundOn")) {
			if(PlayerPrefs.GetInt("IsSoundOn") == 1) {
				OnToggle.isOn = true;
				SEVolume = 1f;
			} else {
				OffToggle.isOn = true;
			}
		} else {
			// 初期起動時
			OnToggle.isOn = true;
			SEVolume = 1f;
		}
	}	
	
	public void OnValueChanged(bool isOn)
	{
		// Reads OnToggle rather than the isOn argument, so the result is the same whichever toggle
		// raised the event. The click plays only when turning sound on.
		if(OnToggle.isOn) {
			PlayerPrefs.SetInt("IsSoundOn", 1);
			SEVolume = 1f;
			PlaySound.SetVolume(SEVolume);
			PlaySound.Play(ClickSound);
		} else {
			PlayerPrefs.SetInt("IsSoundOn", 0);
			SEVolume = 0f;
			PlaySound.SetVolume(SEVolume);
		}
	}
}
