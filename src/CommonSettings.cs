/*
 * Binds four settings sliders to the stored settings. Subclasses call _OnEnable and _OnDisable to
 * attach and detach the listeners, and InitQuality to load the current quality, sound and
 * vibration into the sliders. Each change is rounded or thresholded into its setting at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings sliders shared by the settings windows: control type, quality, sound and vibration.
/// </summary>
public class CommonSettings : MonoBehaviour
{
    public Slider sliderControl, sliderQuality, sliderSound, sliderVibro;
    public PostProcessController postProcess;

    protected void _OnEnable()
    {
        sliderControl.onValueChanged.AddListener(OnControlChanged);
        sliderQuality.onValueChanged.AddListener(OnQualityChanged);
        sliderSound.onValueChanged.AddListener(OnSoundChanged);
        sliderVibro.onValueChanged.AddListener(OnVibroChanged);
    }

    protected void _OnDisable()
    {
        sliderControl.onValueChanged.RemoveListener(OnControlChanged);
        sliderQuality.onValueChanged.RemoveListener(OnQualityChanged);
        sliderSound.onValueChanged.RemoveListener(OnSoundChanged);
        sliderVibro.onValueChanged.RemoveListener(OnVibroChanged);
    }

    protected void InitQuality()
    {
        // If the listeners are already attached, setting these values fires the handlers, which
        // write the same settings back.
        sliderQuality.value = QualitySettings.GetQualityLevel();
        sliderSound.value = SoundSettings.Sound ? 1 : 0;
        sliderVibro.value = SoundSettings.Vibro ? 1 : 0;
    }

    void OnControlChanged(float value)
    {
        // The value is rounded to the nearest whole number, so 1.4 selects control type 1.
        PlayerData.CurrentControlType = (ControlType)Mathf.RoundToInt(value);
    }

    void OnQualityChanged(float value)
    {
        QualitySettings.SetQualityLevel(Mathf.RoundToInt(value));
        postProcess.ChangeSettings();
    }

    void OnSoundChanged(float value)
    {
        // Anything above 0.5 counts as on, so a 0..1 slider maps 1 to on and 0 to off.
        SoundSettings.Sound = value > 0.5f;
    }

    void OnVibroChanged(float value)
    {
        SoundSettings.Vibro = value > 0.5f;
    }
}
