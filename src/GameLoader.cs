/*
 * Fills a slider over a fixed time while the Gameplay scene loads with activation held, then
 * releases it; the static flag makes later loads take one second instead of two.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class GameLoader : MonoBehaviour
{
    private AsyncOperation async;
    private static bool firstLoad = true;
    private Slider slider;

    private float firstLoadTime = 2;
    private float secondLoadTime = 1;

    private void Start()
    {
        slider = GetComponent<Slider>();
        StartCoroutine(Progress(firstLoad ? firstLoadTime : secondLoadTime));
        // The coroutine touches async only after its loop, so assigning it here is in time.
        async = SceneManager.LoadSceneAsync("Gameplay");
        async.allowSceneActivation = false;
    }

    IEnumerator Progress(float loadTime)
    {
        float startTime = Time.time;
        float timeFactor = 0;

        while (timeFactor < 1)
        {
            timeFactor = (Time.time - startTime) / loadTime;
            slider.value = timeFactor;
            yield return null;
        }
        firstLoad = false;
        System.GC.Collect();
        async.allowSceneActivation = true;
    }
}
