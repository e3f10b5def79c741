/*
 * Binds two sliders to exposed AudioMixer volume parameters and keeps each value in PlayerPrefs,
 * with a first-run default of 0.5. Start applies the stored values once, then subscribes so later
 * slider moves update both the mixer and storage.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSettings : MonoBehaviour
{
    public Slider sliderFx;
    public Slider sliderMusic;
    public AudioMixer mixer;

    string fxKey = "FxVol";
    string musicKey = "MusicVol";

    void Start()
    {
        if (!PlayerPrefs.HasKey(fxKey))
            PlayerPrefs.SetFloat(fxKey, 0.5f);

        if (!PlayerPrefs.HasKey(musicKey))
            PlayerPrefs.SetFloat(musicKey, 0.5f);

        PlayerPrefs.Save();

        float fx = PlayerPrefs.GetFloat(fxKey);
        float music = PlayerPrefs.GetFloat(musicKey);

        sliderFx.value = fx;
        sliderMusic.value = music;

        SetFxVolume(fx);
        SetMusicVolume(music);

        sliderFx.onValueChanged.AddListener(SetFxVolume);
        sliderMusic.onValueChanged.AddListener(SetMusicVolume);
    }

    public void SetFxVolume(float value)
    {
        PlayerPrefs.SetFloat(fxKey, value);
        // Converts the linear slider value to decibels: 0.5 gives 20·log10(0.5) ≈ -6 dB, and 1
        // gives 0 dB.
        mixer.SetFloat("FxVolume", Mathf.Log10(value) * 20);
    }

    public void SetMusicVolume(float value)
    {
        PlayerPrefs.SetFloat(musicKey, value);
        mixer.SetFloat("MusicVolume", Mathf.Log10(value) * 20);
    }
}
