using FishNet.Managing;
using FishNet.Object;
using FishNet.Connection;
using FishNet.Component.NetworkObserver;
using Unity.XR.CoreUtils;
using UnityEngine;
using UnityEngine.XR.Content.Interaction;
using _PROJECT.NewHandPresence;
using UnityEngine.XR.Interaction.Toolkit;

/// <summary>
/// Holds at most one passenger. The ExitButton drops the passenger at ExitSpot; any other button
/// seats the pressing player.
/// </summary>
public class PassangerSeat : NetworkBehaviour
{
    public GameObject ExitSpot;

    public CarTeleportButton ExitButton;

    private XROrigin currentPassanger;
    private LocomotionSystem currentPlayerLocomotion;
    private bool wasSmoothLocomotionEnabled;
    private ContinuousMoveProviderBase moveProvider;

    private void Start()
    {

    }

    public void activateButtonPush(XROrigin player, CarTeleportButton button)
    {
        // Exit ignores the pressing player and always removes the current passenger.
        if (button == ExitButton)
        {
            ExitCar();
            return;
        }

        EnterCar(player);
    }


    public void EnterCar(XROrigin player)
    {
        if (player == null)
        {
            return; // Player cannot be null
        }

        if (currentPassanger != null)
        {
            return; // Seat is already occupied
        }

        // The TutorialController's parent is the rig child that gets offset and rotated. Without
        // it the player cannot be placed, so nobody is seated.
        var tutorial = player.GetComponentInChildren<TutorialController>();
        if (tutorial == null)
        {
            return; // Cannot teleport if the player doesn't have a TutorialController
        }


        Transform tutorialCarChildTransform = tutorial.transform.parent.transform;

        // The offset is negated on the origin so the child lands at the seat. For example, a child
        // at (0.2, 0, -0.1) puts the origin at (-0.2, 0, 0.1).
        Vector3 distanceToChild = tutorialCarChildTransform.localPosition;

        // CarPassengerLogic is 2 while someone is seated and 0 otherwise, matching ExitCar and
        // CarAudioController.Start.
        AudioManager.Instance.SetGlobalParameter("CarPassengerLogic", 2f);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.DoorOpen, this.gameObject);

        // Teleport the player inside the car
        currentPassanger = player;
        player.transform.SetParent(transform); // Attach to the car for consistent movement
        player.transform.localPosition = -distanceToChild; // Center in the car's local space
        player.transform.localRotation = Quaternion.identity; // Reset rotation to align with the car
        tutorialCarChildTransform.rotation = transform.rotation; // Set rotation to car's front right direction

        disablePlayerLocomotion(player);
    }

    private void disablePlayerLocomotion(XROrigin player)
    {
        var menu = player.GetComponentInChildren<Menu>();
        if (menu != null)
        {
            menu.DeactivateMenu();
        }

        currentPlayerLocomotion = player.GetComponentInChildren<LocomotionSystem>();
        moveProvider = player.GetComponentInChildren<ContinuousMoveProviderBase>();
        if (moveProvider != null)
        {
            // Remembering the enabled state lets exit restore it as it was, instead of forcing
            // smooth movement on.
            wasSmoothLocomotionEnabled = moveProvider.enabled;
        }


        if (currentPlayerLocomotion != null)
        {
            Debug.Log($"LocomotionSystem of: {currentPlayerLocomotion}" + " disabled");

            // Deactivating the whole LocomotionSystem object keeps the seated player from moving
            // inside the car.
            currentPlayerLocomotion.gameObject.SetActive(false);
        }
    }

    public void ExitCar()
    {
        if (currentPassanger == null)
        {
            return; // No one is in the seat
        }

        // Locomotion returns before the tutorial check, so the player can move again even if that
        // check ends the exit early.
        enablePlayerLocomotion(currentPassanger);

        var tutorial = currentPassanger.GetComponentInChildren<TutorialController>();
        if (tutorial == null)
        {
            return; // Logical fault
        }

        Transform tutorialCarChildTransform = tutorial.transform.parent.transform;

        AudioManager.Instance.SetGlobalParameter("CarPassengerLogic", 0f);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.DoorClose, this.gameObject);

        // Teleport the player outside the car
        currentPassanger.transform.SetParent(null); // Detach from the car
        // After SetParent(null) there is no parent, so localPosition is the world position.
        currentPassanger.transform.localPosition = ExitSpot.transform.position; // Position the player outside
        tutorialCarChildTransform.rotation = ExitSpot.transform.rotation; // Match the exit spot's rotation

        currentPassanger = null; // Free up the seat
    }

    private void enablePlayerLocomotion(XROrigin player)
    {
        var menu = player.GetComponentInChildren<Menu>();
        if (menu != null)
        {
            menu.ReactivateMenu();
        }

        // Reenable move locomotion
        if (currentPlayerLocomotion != null)
        {
            currentPlayerLocomotion.gameObject.SetActive(true);
        }

        // Reenable smooth locomotion
        if (moveProvider != null)
        {
            moveProvider.enabled = wasSmoothLocomotionEnabled;
        }
        moveProvider = null;
    }

    void Update()
    {

    }
}
