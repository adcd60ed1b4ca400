/*
 * Holds the FMOD EventReference values assigned in the Inspector and exposes them through a static
 * Instance, so other code can read FMODEvents.Instance.Steps and the like without a scene
 * reference. Each property is an auto-property whose backing field is serialized through the
 * [field:] attributes. The Inspector can therefore set it, while other code can only read it.
 * Instance is assigned in Awake, so reads made before this component wakes get null.
 */
using FMODUnity;
using UnityEngine;

public class FMODEvents : MonoBehaviour
{
    // Instance of this script attached to GameObject
    public static FMODEvents Instance { get; private set; }

    // Sound Effects
    [field: Header("Musical Ambiences")]
    [field: SerializeField] public EventReference Kosmos { get; private set; }

    /// <summary>
    /// [field: Header] attaches the heading to the backing field, so the Inspector draws it above
    /// the first field of the group that follows.
    /// </summary>
    [field: Header("SFX")]
    [field: SerializeField] public EventReference Steps { get; private set; }
    [field: SerializeField] public EventReference StepSpin { get; private set; }
    [field: SerializeField] public EventReference StepOverall { get; private set; }
    [field: SerializeField] public EventReference Teleport { get; private set; }
    [field: SerializeField] public EventReference UFODestroy { get; private set; }
    [field: SerializeField] public EventReference PortalEnter { get; private set; }
    [field: SerializeField] public EventReference SprayerTake { get; private set; }
    [field: SerializeField] public EventReference Spray { get; private set; }

    [field: Header("CAR")]
    [field: SerializeField] public EventReference DoorOpen { get; private set; }
    [field: SerializeField] public EventReference DoorClose { get; private set; }
    [field: SerializeField] public EventReference CarModulatedDriving { get; private set; }

    [field: Header("UI")]
    [field: SerializeField] public EventReference Click { get; private set; }
    [field: SerializeField] public EventReference MapOpen { get; private set; }
    [field: SerializeField] public EventReference Hover { get; private set; }
    [field: SerializeField] public EventReference LetterEnter { get; private set; }
    [field: SerializeField] public EventReference LetterHover { get; private set; }

    /// <summary>
    /// The grouping comes only from these headers and has no effect on how the references are
    /// loaded or used.
    /// </summary>
    [field: Header("Initial events")]
    [field: SerializeField] public EventReference PortalSpacial { get; private set; }
    [field: SerializeField] public EventReference UfoPassing { get; private set; }
    [field: SerializeField] public EventReference BowArrowHit { get; private set; }
    [field: SerializeField] public EventReference BowArrowNock { get; private set; }
    [field: SerializeField] public EventReference BowArrowRelease { get; private set; }
    [field: SerializeField] public EventReference BowPullback { get; private set; }
    [field: SerializeField] public EventReference BowPullbackMax { get; private set; }
    [field: SerializeField] public EventReference ElevatorDoorClosing { get; private set; }
    [field: SerializeField] public EventReference ElevatorDoorOpening { get; private set; }
    [field: SerializeField] public EventReference ElevatorArrival { get; private set; }
    [field: SerializeField] public EventReference ElevatorMovement { get; private set; }
    [field: SerializeField] public EventReference BoltCarStopSound { get; private set; }
    [field: SerializeField] public EventReference BoltCarSimpleDriving { get; private set; }
    [field: SerializeField] public EventReference BoltCarHorn { get; private set; }
    [field: SerializeField] public EventReference ServerRoomAlarm { get; private set; }
    [field: SerializeField] public EventReference ServerRoomButton { get; private set; }
    [field: SerializeField] public EventReference ServerRoomHumming { get; private set; }
    [field: SerializeField] public EventReference ServerRoomRackHum { get; private set; }
    [field: SerializeField] public EventReference Jackal { get; private set; }
    [field: SerializeField] public EventReference Robotont { get; private set; }

    /// <summary>
    /// The first FMODEvents to wake becomes Instance, and later copies do not replace it.
    /// </summary>
    private void Awake()
    {
        // A later copy returns here and stays in the scene, but it is not reachable through
        // Instance, so values set on that copy are never read through the singleton.
        if (Instance != null)
        {
            return;
        }

        Instance = this;
    }
}
