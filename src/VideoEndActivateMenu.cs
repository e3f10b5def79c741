/*
 * When the attached VideoPlayer reaches its end, shows the menu, if assigned, and hides the intro
 * object.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoEndActivateMenu : MonoBehaviour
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
        if (Menu != null)
        {
            Menu.SetActive(true);
        }

        Intro.SetActive(false);
    }
}
