/*
 * Opens a tweet composer URL prefilled with the app name and Android store link, then plays a
 * click sound.
 */
using UnityEngine;

public class TwitterButton : MonoBehaviour
{
    [SerializeField]
    private PlaySound PlaySound;
    [SerializeField]
    private AudioClip ClickSound;

    // Use this for initialization
    void Start()
    {
    }

    public void Tweet()
    {
        string url = "https://twitter.com/intent/tweet?&text={0}";
        // EscapeURL percent-encodes the text so the space and the link's characters fit inside the
        // query parameter.
        string uri = string.Format(url, WWW.EscapeURL(_Global._Common.APP_NAME + " " + _Global._Common.APP_URL_ANDROID));
        Application.OpenURL(uri);

        PlaySound.Play(ClickSound);
    }
}
