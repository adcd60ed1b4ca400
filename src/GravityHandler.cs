/*
 * Switches gravity between normal and space modes. Awake subscribes to the teleport input, and
 * OnDestroy unsubscribes and disables it. Each frame, Update turns off the move provider's gravity
 * while isInSpace is set. Otherwise it turns that gravity on and resets Physics.gravity to
 * straight down. A teleport made in space points world gravity along the reticle's down axis.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;

public class GravityHandler : MonoBehaviour
{
    public InputActionReference teleportAction; // Assign this in the Inspector
    public XRInteractorLineVisual TeleportRayLine;
    public ActionBasedContinuousMoveProvider defaultGravity;
    public bool isInSpace;

    void Awake()
    {
        teleportAction.action.Enable();
        teleportAction.action.performed += OnTeleport;
    }

    private void Update()
    {
        if (isInSpace)
        {
            defaultGravity.useGravity = false;
            return;
        }

        defaultGravity.useGravity = true;
        // This runs every frame outside space, so any gravity direction set by AdjustGravity only
        // lasts while isInSpace is set.
        Physics.gravity = Vector3.down * 9.81f;
       
    }

    /// <summary>
    /// In space, turns gravity to the reticle's rotation.
    /// </summary>
    void OnTeleport(InputAction.CallbackContext context)
    {
        if (isInSpace)
        {
            Quaternion targetRotation = TeleportRayLine.reticle.transform.rotation;
            Debug.Log("Teleport detected! Adjusting gravity... New rotation is: " + targetRotation.eulerAngles);
            AdjustGravity(targetRotation);
        }
    }

    public void AdjustGravity(Quaternion rotation)
    {
        // Keeps the current strength and changes only the direction. A reticle turned 90 degrees
        // about x turns down (0,-1,0) into (0,0,-1), giving (0,0,-9.81). If gravity is already
        // zero, it stays zero.
        Physics.gravity = (rotation * Vector3.down).normalized * Physics.gravity.magnitude;
        Debug.Log("New Gravity: " + Physics.gravity);
    }

    void OnDestroy()
    {
        teleportAction.action.Disable();
        teleportAction.action.performed -= OnTeleport;
    }
}
