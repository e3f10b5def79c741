/*
 * Keeps the chosen language in PlayerPrefs under "lang" (0 for CZ, any other value for EN), and
 * writes CZ on first launch. Every frame it shows only the pair of video objects that matches the
 * language. The two button handlers store and save the new value, then raise OnLanguageChanged so
 * subscribers re-read GetLanguage.
 */
using UnityEngine;
using System;

public class LanguageManager : MonoBehaviour
{
    public GameObject vidCZ;
    public GameObject vidEN;
    public GameObject StoryVidCZ;
    public GameObject StoryVidEN;

    public static event Action OnLanguageChanged;

    void Awake()
    {
        // první načtení hry = CZ
        if (!PlayerPrefs.HasKey("lang"))
        {
            PlayerPrefs.SetInt("lang", 0); // 0 = CZ
            PlayerPrefs.Save();
        }
    }
    private void Update()
    {
        if (GetLanguage() == 0)
        {
            vidCZ.SetActive(true);
            vidEN.SetActive(false);
            StoryVidCZ.SetActive(true);
            StoryVidEN.SetActive(false);
        }
        else
        {
            vidEN.SetActive(true);
            vidCZ.SetActive(false);
            StoryVidEN.SetActive(true);
            StoryVidCZ.SetActive(false);
        }
    }

    public void onButtonClickCZ()
    {
        PlayerPrefs.SetInt("lang", 0);
        PlayerPrefs.Save();
        OnLanguageChanged?.Invoke();
    }

    public void onButtonClickEn()
    {
        PlayerPrefs.SetInt("lang", 1);
        PlayerPrefs.Save();
        OnLanguageChanged?.Invoke();
    }

    public static int GetLanguage()
    {
        // Falls back to 0 when the key is absent, so callers get CZ even before Awake has run.
        return PlayerPrefs.GetInt("lang", 0);
    }
}
