/*
 * Runs a car alarm that starts when a collider enters the trigger and stops when one exits. On
 * entry, if the alarm is silent, it plays the alarm and starts a coroutine that alternates both
 * spotlights and the material's emission every half second. On exit, while the alarm plays, it
 * stops the sound, ends that coroutine, and restores full intensity and the original emission
 * color. Start caches the material and its emission color, which both the flashing and the reset
 * depend on.
 */
using System.Collections;
using FishNet.Object;
using UnityEngine;

public class Carbehavior : NetworkBehaviour
{
    public AudioSource _carAlarm;

    [Header("Spotlights")]
    public Light spotlight1;
    public Light spotlight2;
    /// <summary>
    /// This is the flashing phase, flipped before each step. It is not reset on exit, so a later
    /// alarm may begin in either phase.
    /// </summary>
    private bool lightsAreOn = false;

    [Header("Light Intensity Settings")]
    public float maxLightIntensity = 800f;

    [Header("Material Emission")]
    public GameObject carObjectWithRenderer; // The specified GameObject with the renderer
    private Renderer carRenderer; // The Renderer component of the specified GameObject
    private Material carMaterial; // The material of the renderer
    private Color originalEmissionColor; // Original emission color

    /// <summary>
    /// This is the intensity used for the off phase, so the defaults alternate between 800 and 0.
    /// </summary>
    public float minLightIntensity = 0f;

    /// <summary>
    /// The handle is kept so OnTriggerExit stops exactly the coroutine that OnTriggerEnter started.
    /// </summary>
    private Coroutine flashingRoutine;

    private void Start()
    {
        if (carObjectWithRenderer != null)
        {
            carRenderer = carObjectWithRenderer.GetComponent<Renderer>();
            // Reading renderer.material gives this renderer its own material instance, so emission
            // changes affect only this car.
            if (carRenderer != null && carRenderer.material.HasProperty("_EmissionColor"))
            {
                carMaterial = carRenderer.material;
                // The color is saved so the on phase and ResetEmission can restore it after the
                // off phase sets black.
                originalEmissionColor = carMaterial.GetColor("_EmissionColor");
            }
            else
            {
                Debug.LogError("Car Renderer or Emission property not found on the GameObject!");
            }
        }
        else
        {
            Debug.LogError("GameObject holding the Renderer is not assigned!");
        }

        // Initial intensity setup
        SetLightIntensity(maxLightIntensity);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any collider triggers this, with no tag check. A second collider entering while the
        // alarm plays does not start a second flashing coroutine.
        if (!_carAlarm.isPlaying)
        {
            _carAlarm.Play();
            Debug.Log("Sound Played: Collider entered trigger.");

            // Start the flashing routine
            flashingRoutine = StartCoroutine(FlashLightsAndEmission());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The exit of any collider ends the alarm, even if other colliders are still inside the
        // trigger.
        if (_carAlarm.isPlaying)
        {
            _carAlarm.Stop();
            Debug.Log("Sound Stopped: Collider exited trigger.");

            // Stop the flashing routine
            if (flashingRoutine != null)
            {
                StopCoroutine(flashingRoutine);
                flashingRoutine = null;
            }

            // Reset lights and emission to default state
            SetLightIntensity(maxLightIntensity);
            // The material is restored here because the coroutine may have been stopped during the
            // black phase.
            ResetEmission();
        }
    }

    private IEnumerator FlashLightsAndEmission()
    {
        // Nothing in the loop ends it; in this class only the StopCoroutine in OnTriggerExit does.
        while (true)
        {
            // Toggle the lights
            lightsAreOn = !lightsAreOn;
            // On the first pass the phase flips from false to true, so the lights start at 800,
            // then 0 half a second later.
            float targetIntensity = lightsAreOn ? maxLightIntensity : minLightIntensity;

            // Set light intensity
            SetLightIntensity(targetIntensity);

            // Update emission
            if (carMaterial != null && carMaterial.HasProperty("_EmissionColor"))
            {
                if (lightsAreOn)
                {
                    carMaterial.SetColor("_EmissionColor", originalEmissionColor);
                }
                else
                {
                    carMaterial.SetColor("_EmissionColor", Color.black);
                }
            }

            // Each phase lasts 0.5 s, so a full on-off cycle takes one second.
            yield return new WaitForSeconds(0.5f); // Adjust flashing interval
        }
    }

    private void SetLightIntensity(float intensity)
    {
        // The null checks let either spotlight be left unassigned.
        if (spotlight1 != null)
        {
            spotlight1.intensity = intensity;
        }

        if (spotlight2 != null)
        {
            spotlight2.intensity = intensity;
        }
    }

    private void ResetEmission()
    {
        if (carMaterial != null && carMaterial.HasProperty("_EmissionColor"))
        {
            carMaterial.SetColor("_EmissionColor", originalEmissionColor);
        }
    }
}
