using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.XR.Interaction.Toolkit;

/// <summary>
/// Shows the teleport ray while its action is held, and hides it shortly after release or after a
/// teleport ends.
/// </summary>
public class ActivateTeleportationRay : MonoBehaviour
{
    public GameObject teleportRay;
    public InputActionProperty activateTeleportRay;
    public TeleportationProvider teleportationProvider;

    void Start()
    {
        teleportRay.SetActive(false);

        // Make sure that the teleportRay is active when the activateTeleportationRay property is active
        // Add a method to the action property
        activateTeleportRay.action.performed += ShowRay;

        // Make sure that the teleportRay is inactive when the activateTeleportation property is not active
        // To make sure the ray di not get instantly removed when hte actviation action gets deactivate we delayed the hiding of the ray
        activateTeleportRay.action.canceled += HideRayPerformed;
        teleportationProvider.endLocomotion += HideRayPerformed;
    }

    private void HideRayPerformed(InputAction.CallbackContext obj)
    {
        // An inactive ray has nothing to hide, so no hide is queued for it.
        if(teleportRay.activeSelf == false)
        {
            return;
        }

        // A hide that is already pending is kept, so a release and a locomotion end that arrive
        // together schedule only one hide.
        if (IsInvoking(nameof(HideRay)))
        {
            return;
        }

        // With the default 0.1, the ray disappears a tenth of a second after the trigger.
        Invoke(nameof(HideRay), rayHideDelay);
    }

    private void HideRayPerformed(LocomotionSystem obj)
    {
        if (teleportRay.activeSelf == false)
        {
            return;
        }

        if (IsInvoking(nameof(HideRay)))
        {
            return;
        }

        Invoke(nameof(HideRay), rayHideDelay);
    }
    public float rayHideDelay = 0.1f;

    private void ShowRay(InputAction.CallbackContext obj)
    {
        teleportRay.SetActive(true);
    }

    private void HideRay()
    {
        teleportRay.SetActive(false);
    }

    void OnDestroy()
    {
        activateTeleportRay.action.performed -= ShowRay;
        activateTeleportRay.action.canceled -= HideRayPerformed;
        teleportationProvider.endLocomotion -= HideRayPerformed;
    }

}
