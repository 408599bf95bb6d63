/*
 * Coroutine that stops all tweens, then loads a scene asynchronously and holds its activation
 * until WAIT_TIME (1 s) has passed. It must be run with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;

public static class UtilSceneManager
{
    private const float WAIT_TIME = 1f;   //シーン遷移をする時間(フェードインをかけ終わってから何秒後にシーン遷移を始めるか)

    public static IEnumerator COLoadScene(string SceneName)
    {
        Debug.Log("COLoadScene " + SceneName);

        DOTween.KillAll();

        float StartTime = Time.realtimeSinceStartup;

        //非同期ロード
        AsyncOperation Ope = SceneManager.LoadSceneAsync(SceneName);
        Ope.allowSceneActivation = false;   //true:シーン遷移準備ができたらすぐ遷移する

        // realtimeSinceStartup ignores Time.timeScale, so the wait still ends when the game is
        // paused; loading continues meanwhile, and activation can come later than 1 s if loading
        // is slower.
        while (Time.realtimeSinceStartup - StartTime < WAIT_TIME)
        {
            yield return null;
        }

        Ope.allowSceneActivation = true;
    }
}
