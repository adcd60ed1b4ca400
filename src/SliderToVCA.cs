/*
 * Links an AudioSliderDragHandler on the same object to one FMOD VCA chosen by target. Start
 * places the handle at the volume stored in AudioManager, then every Update sends the slider's
 * CurrentValue to the matching VCA setter, whether or not it changed. Awake must fetch the slider
 * before Start and Update use it.
 */
using UnityEngine;

public class SliderToVCA : MonoBehaviour
{
    public enum VCATarget
    {
        Master,
        Ambiences,
        Music,
        SFX,
        UI
    }

    public VCATarget target;

    private AudioSliderDragHandler slider;

    private void Awake()
    {
        slider = GetComponent<AudioSliderDragHandler>();
    }

    private void Start()
    {
        // Place the handle at the volume currently stored in the audio manager
        float initialValue = GetInitialValueFromAudioManager();
        // Awake has already run on this object, so slider is set here.
        slider.SetHandlePosition(initialValue);
    }

    private float GetInitialValueFromAudioManager()
    {
        switch (target)
        {
            case VCATarget.Master:
                return AudioManager.Instance.MasterVolume;
            case VCATarget.Ambiences:
                return AudioManager.Instance.AmbienceVolume;
            case VCATarget.Music:
                return AudioManager.Instance.MusicVolume;
            case VCATarget.SFX:
                return AudioManager.Instance.SFXVolume;
            case VCATarget.UI:
                return AudioManager.Instance.UIVolume;
            // A target outside the enum starts the handle at full volume 1.
            default:
                return 1f;
        }
    }

    private void Update()
    {
        // Because this runs every frame, any slider change reaches the VCA within one frame.
        ApplyVolume(slider.CurrentValue);
    }

    private void ApplyVolume(float value)
    {
        // An unmatched target sets no VCA.
        switch (target)
        {
            case VCATarget.Master:
                AudioManager.Instance.SetMasterVCA(value);
                break;
            case VCATarget.Ambiences:
                AudioManager.Instance.SetAmbientVCA(value);
                break;
            case VCATarget.Music:
                AudioManager.Instance.SetMusicVCA(value);
                break;
            case VCATarget.SFX:
                AudioManager.Instance.SetSFXVCA(value);
                break;
            case VCATarget.UI:
                AudioManager.Instance.SetUIVCA(value);
                break;
        }
    }
}
