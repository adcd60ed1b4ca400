using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Creates and plays FMOD events for other scripts, sets global parameters and keeps the volume of
/// each VCA for the settings sliders.
/// </summary>
public class AudioManager : MonoBehaviour
{
    // Instance of this script attached to GameObject
    public static AudioManager Instance { get; private set; }

    // Volumes last sent to each VCA, read by the sliders to place their handles
    public float MasterVolume { get; private set; } = 1f;
    public float AmbienceVolume { get; private set; } = 1f;
    public float MusicVolume { get; private set; } = 1f;
    public float SFXVolume { get; private set; } = 1f;
    public float UIVolume { get; private set; } = 1f;

    private void Awake()
    {
        // Only the first instance to wake becomes Instance, as in FMODEvents.
        if (Instance != null)
        {
            return;
        }

        Instance = this;
    }

    public EventInstance CreateInstance(EventReference eventReference)
    {
        return RuntimeManager.CreateInstance(eventReference);
    }

    /// <summary>
    /// One-off sound that follows target. Released at once, so FMOD frees it when it finishes.
    /// </summary>
    public void PlayAttachedInstance(EventReference eventReference, GameObject target)
    {
        EventInstance instance = RuntimeManager.CreateInstance(eventReference);
        RuntimeManager.AttachInstanceToGameObject(instance, target);
        instance.start();
        instance.release();
    }

    public void SetGlobalParameter(string parameterName, float value)
    {
        RuntimeManager.StudioSystem.setParameterByName(parameterName, value);
    }

    public void SetMasterVCA(float volume)
    {
        MasterVolume = volume;
        RuntimeManager.GetVCA("vca:/Master").setVolume(volume);
    }

    public void SetAmbientVCA(float volume)
    {
        AmbienceVolume = volume;
        RuntimeManager.GetVCA("vca:/Ambiences").setVolume(volume);
    }

    public void SetMusicVCA(float volume)
    {
        MusicVolume = volume;
        RuntimeManager.GetVCA("vca:/Music").setVolume(volume);
    }

    public void SetSFXVCA(float volume)
    {
        SFXVolume = volume;
        RuntimeManager.GetVCA("vca:/SFX").setVolume(volume);
    }

    public void SetUIVCA(float volume)
    {
        UIVolume = volume;
        RuntimeManager.GetVCA("vca:/UI").setVolume(volume);
    }
}
