/*
 * Stores slider settings in PlayerPrefs under the enum value's name and pushes volumes to the
 * audio manager. A SettingSlider maps its 0..1 position linearly onto minValue..maxValue. At Start
 * it reads the stored value, positions the slider, subscribes to changes and applies the setting.
 * Every later move saves the mapped value, which applies it again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal static class WhichSettingMethods {

    /// <summary>
    /// A missing key is first filled with the default, which also applies it, so the read below
    /// returns a stored value.
    /// </summary>
    public static float GetPreferenceValue(this WhichSliderSetting setting, float defaultValue = 0.5f) {
        string keyName = setting.GetKeyName();
        if (!PlayerPrefs.HasKey(keyName)) {
            setting.SetPreferenceValue(defaultValue);
        }
        return PlayerPrefs.GetFloat(keyName, defaultValue);
    }

    public static void SetPreferenceValue(this WhichSliderSetting setting, float newValue) {
        string keyName = setting.GetKeyName();
        PlayerPrefs.SetFloat(keyName, newValue);
        setting.ApplySetting();
    }

    public static string GetKeyName(this WhichSliderSetting setting) {
        return setting.ToString();
    }

    /// <summary>
    /// The value is read back through GetPreferenceValue with its own 0.5 default; settings other
    /// than the two volumes do nothing here.
    /// </summary>
    public static void ApplySetting(this WhichSliderSetting setting) {
        switch (setting) {
            case WhichSliderSetting.SFXVolume:
                ServiceLocator.audioManager.SetMasterAudioSFXVolume(setting.GetPreferenceValue());
                break;
            case WhichSliderSetting.MusicVolume:
                ServiceLocator.audioManager.SetMasterAudioMusicVolume(setting.GetPreferenceValue());
                break;
        }
    }
}

[RequireComponent(typeof(Slider))]
public class SettingSlider : MonoBehaviour {
    public WhichSliderSetting whichSlider;
    public float minValue;
    public float defaultValue = 0.5f;
    public float maxValue = 1f;

    void Start() {
        var slider = GetComponent<Slider>();
        slider.value = InverseEvaluation(whichSlider.GetPreferenceValue(defaultValue));
        slider.onValueChanged.AddListener(OnValueChanged);
        whichSlider.ApplySetting();
    }

    void OnValueChanged(float newValue) {
        whichSlider.SetPreferenceValue(EvaluateSlider(newValue));
    }

    float EvaluateSlider(float sliderValue) {
        // For example, min 0.2, max 1 and slider 0.5 give 0.2 + 0.8 × 0.5 = 0.6; InverseEvaluation
        // maps 0.6 back to 0.5.
        return minValue + (maxValue - minValue)*sliderValue;
    }

    float InverseEvaluation(float settingValue) {
        return (settingValue - minValue)/(maxValue - minValue);
    }
}
