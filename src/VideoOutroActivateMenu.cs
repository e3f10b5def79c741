/*
 * After the attached VideoPlayer reaches its end, waits ten seconds, then shows the menu and hides
 * the intro, skipping either one when it is unassigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class VideoOutroActivateMenu : MonoBehaviour
{
    public GameObject Menu;
    public GameObject Intro;
    private VideoPlayer vp;

    void Start()
    {
        vp = GetComponent<VideoPlayer>();
        vp.loopPointReached += OnVideoFinished;
    }

    void OnVideoFinished(VideoPlayer player)
    {
        // The coroutine runs on this component, so deactivating its object during the wait stops
        // it.
        StartCoroutine(ActivateMenuWithDelay());
    }

    private IEnumerator ActivateMenuWithDelay()
    {
        yield return new WaitForSeconds(10f);

        if (Menu != null)
        {
            Menu.SetActive(true);
        }

        if (Intro != null)
        {
            Intro.SetActive(false);
        }
    }
}
