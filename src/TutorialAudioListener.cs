/*
 * Plays movement sounds for the XR rig: footsteps while the left-hand move stick is held, a spin
 * sound on snap turn and a step sound when teleportation ends. Awake takes the input actions and
 * teleport provider from the TutorialController, OnEnable subscribes to them and OnDisable
 * unsubscribes. Footsteps also depend on the locomotion configurator's toggle and speed events,
 * which set whether steps play and how often they repeat.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using _PROJECT.NewHandPresence;
using UnityEngine.XR.Interaction.Toolkit;

public class TutorialAudioListener : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TutorialController tutorialController;
    [SerializeField] private ContinuoslocomotionConfigurator locomotionConfigurator;

    [Header("Settings")]
    [SerializeField] private float baseStepRate = 0.5f;     // Seconds between steps
    [SerializeField] private float joystickThreshold = 0.1f; // Minimum joystick input to detect movement
    private float settingsSpeedMultiplier = 1f;

    private InputAction moveAction;
    private InputAction turnAction;
    private TeleportationProvider teleportationProvider;
    private float lastStepTime = 0f;

    /// <summary>
    /// Starts false, so no footsteps play until OnLocomotionToggled reports true.
    /// </summary>
    private bool locomotionEnabled = false;
    private Vector2 currentMoveVector;
    /// <summary>
    /// Being public and static, it can be set from anywhere before a teleport; OnTeleportEnd clears
    /// it after skipping one sound.
    /// </summary>
    public static bool SuppressNextTeleportSound = false;

    void Awake()
    {
        // References assigned in the inspector win, and FindObjectOfType is only a fallback when
        // none is set.
        if (tutorialController == null)
            tutorialController = FindObjectOfType<TutorialController>();

        if (locomotionConfigurator == null)
            locomotionConfigurator = FindObjectOfType<ContinuoslocomotionConfigurator>();

        // Without a controller the actions stay null, so OnEnable skips those subscriptions and
        // only configurator events arrive.
        if (tutorialController != null)
        {
            moveAction = tutorialController.moveProvider.leftHandMoveAction.action;
            turnAction = tutorialController.turnProvider.rightHandSnapTurnAction.action;
            teleportationProvider = tutorialController.teleportProvider;
        }
    }

    void OnEnable()
    {
        // Awake runs before OnEnable on the same object, so the actions are already resolved here.
        if (moveAction != null)
        {
            moveAction.performed += OnMoveInput;
            moveAction.canceled += OnMoveCanceled;
        }

        if (turnAction != null)
        {
            turnAction.performed += OnTurnPerformed;
        }

        if (teleportationProvider != null)
        {
            teleportationProvider.endLocomotion += OnTeleportEnd;
        }

        if (locomotionConfigurator != null)
        {
            locomotionConfigurator.OnLocomotionToggled += HandleLocomotionToggled;
            locomotionConfigurator.OnSpeedChanged += HandleSpeedChanged;
        }
    }

    void OnDisable()
    {
        if (moveAction != null)
        {
            moveAction.performed -= OnMoveInput;
            moveAction.canceled -= OnMoveCanceled;
        }

        if (turnAction != null)
        {
            turnAction.performed -= OnTurnPerformed;
        }

        if (teleportationProvider != null)
        {
            teleportationProvider.endLocomotion -= OnTeleportEnd;
        }

        if (locomotionConfigurator != null)
        {
            locomotionConfigurator.OnLocomotionToggled -= HandleLocomotionToggled;
            locomotionConfigurator.OnSpeedChanged -= HandleSpeedChanged;
        }
    }

    private void HandleLocomotionToggled(bool enabled)
    {
        locomotionEnabled = enabled;
    }

    /// <summary>
    /// Values outside 0.4 to 1.2 are clamped, so 2 becomes 1.2.
    /// </summary>
    private void HandleSpeedChanged(float newSpeed)
    {
        // Keep the UI speed within the 0.4 - 1.2 range
        settingsSpeedMultiplier = Mathf.Clamp(newSpeed, 0.4f, 1.2f);
    }

    private void OnMoveInput(InputAction.CallbackContext ctx)
    {
        currentMoveVector = ctx.ReadValue<Vector2>();
    }

    private void OnMoveCanceled(InputAction.CallbackContext ctx)
    {
        // Releasing the stick zeroes the vector, which stops footsteps in TryPlayStep and
        // re-enables the turn and teleport sounds.
        currentMoveVector = Vector2.zero;
    }

    void Update()
    {
        TryPlayStep();
    }

    private void TryPlayStep()
    {
        if (!locomotionEnabled)
            return;

        // Calculate movement strength
        float joystickMagnitude = currentMoveVector.magnitude;
        // Below the threshold no step plays and lastStepTime stays unchanged.
        if (joystickMagnitude < joystickThreshold)
            return;

        // Apply the speed multiplier
        float stepSpeedScaling = 1f + (settingsSpeedMultiplier * 0.25f);
        // With multiplier 1 the scaling is 1.25, so a fully pushed stick of magnitude 1 gives a
        // combined speed of 1.25.
        float combinedStepSpeed = joystickMagnitude * stepSpeedScaling;

        // Scale intervals based on combinedStepSpeed
        float stepInterval = baseStepRate / Mathf.Max(combinedStepSpeed, 0.01f);
        // For example, 0.5 / 1.25 = 0.4 lies inside the clamp, while half stick at multiplier 1
        // gives 0.5 / 0.625 = 0.8, which is clamped to 0.65. The 0.01 floor above keeps the
        // divisor positive.
        stepInterval = Mathf.Clamp(stepInterval, 0.33f, 0.65f); //Less fast feetsteps, more fast step steps

        // Check if enough time has passed
        if (Time.time - lastStepTime < stepInterval)
            return;

        // Set only when a sound plays, so the interval is measured between actual steps.
        lastStepTime = Time.time;

        // Play footstep sound
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.StepOverall, this.gameObject);
    }

    private void OnTurnPerformed(InputAction.CallbackContext context)
    {
        // Prevent overlapping sounds: skip if joystick movement is detected
        if (currentMoveVector.magnitude > joystickThreshold)
            return;

        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.StepSpin, this.gameObject);
    }

    private void OnTeleportEnd(LocomotionSystem locomotionSystem)
    {
        // Skip if joystick is being used
        if (currentMoveVector.magnitude > joystickThreshold)
            return;

        // The joystick check runs first, so if a suppressed teleport ends during stick movement,
        // the flag stays set and silences the next teleport instead.
        if (SuppressNextTeleportSound) {
            SuppressNextTeleportSound = false;
            return;
        }

        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Steps, this.gameObject);
        Debug.Log("[TeleportationListen] Teleport sound played.");
    }
}
