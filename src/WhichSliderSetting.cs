// The names are the PlayerPrefs keys of the settings.
public enum WhichSliderSetting
{
    SFXVolume,
    MusicVolume,
    AimSensitivity
}
