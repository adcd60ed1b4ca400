/*
 * Finds the first XR input device that matches the chosen characteristics and drives the hand
 * Animator's Trigger and Grip floats from its trigger and grip values. Update retries the lookup
 * on each frame until a valid device appears, and only then animates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;



public class HandPresence : MonoBehaviour
{
    public InputDeviceCharacteristics controllerCharacteristics;

    private InputDevice targetDevice;
    public Animator handAnimator;


    // Start is called before the first frame update
    void Start()
    {
        TryInitialize();
    }


    void TryInitialize()
    {
        List<InputDevice> devices = new List<InputDevice>();
        InputDevices.GetDevicesWithCharacteristics(controllerCharacteristics, devices);

        if (devices.Count > 0)
        {
            // Only the first match is used; with no match, targetDevice stays invalid and Update
            // tries again on the next frame.
            targetDevice = devices[0];
        }

    }

    private void UpdateHandAnimation()
    {
        

        if (targetDevice.TryGetFeatureValue(CommonUsages.trigger, out float triggerValue))
        {
            handAnimator.SetFloat("Trigger", triggerValue);
        }
        else
        {
            // Setting 0 when the device does not report the feature keeps the hand from holding
            // its last pose.
            handAnimator.SetFloat("Trigger", 0);
        }

        if (targetDevice.TryGetFeatureValue(CommonUsages.grip, out float gripValue))
        {
            handAnimator.SetFloat("Grip", gripValue);
        }
        else
        {
            handAnimator.SetFloat("Grip", 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!targetDevice.isValid)
        {
            TryInitialize();
            // Returns after a retry, so a device found on this frame is first animated on the next
            // one.
            return;
        }
        else
        {
            UpdateHandAnimation();
        }
    }
}
