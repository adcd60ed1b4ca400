/*
 * Stops Unity XR from driving this camera's transform from head tracking.
 */
using UnityEngine;
using UnityEngine.XR;

[RequireComponent(typeof(Camera))]
public class XRCameraIgnore : MonoBehaviour
{
    void Awake()
    {
        UnityEngine.XR.XRDevice.DisableAutoXRCameraTracking(GetComponent<Camera>(), true);    
    }
}
