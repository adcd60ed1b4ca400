/*
 * Each late frame, aligns this object's forward and up with the main camera's rotation.
 */
using UnityEngine;

public class UILookAt : MonoBehaviour
{
    void LateUpdate()
    {
        transform.LookAt(
         transform.position + Camera.main.transform.rotation * Vector3.forward,
         Camera.main.transform.rotation * Vector3.up);
    }
}
