using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;

/// <summary>
/// Drives toward the current waypoint and turns to its DesiredRotation yaw. It moves on to Next
/// only once position and heading both match. A player in the trigger ramps the speeds to zero over
/// haltspeed seconds; leaving ramps them back.
/// </summary>
public class CarDrivingRoutine : NetworkBehaviour
{
    [Header("Speeds")]
    public float StraightSpeed = 5f;
    public float rotationSpeed = 5f;
    public AudioSource _stopSound;
    public AudioSource _tireSound;
    public float waypointProximityThreshold = 0.5f;
    private float tireTurnAngle = -40f;
    private float haltspeed = 1f;
    public Waypoint _waypoint;
    private bool isTurning = false;
    private float targetSpeed;
    private float targetRotationSpeed;
    private float stopThreshold = 0.05f;
    private bool stopSoundPlayed = false;
    private bool isBeingStoppedByPlayer = false;
    private int playerCollidersInside = 0;

    [Header("Tires")]
    public List<GameObject> FrontTires;
    public List<GameObject> BackTires;

    public CarAudioController AudioController;

    private void Start()
    {
        // StraightSpeed and rotationSpeed are overwritten while braking, so the inspector values
        // are kept here as the speeds OnTriggerExit restores.
        targetSpeed = StraightSpeed;
        targetRotationSpeed = rotationSpeed;
    }

    void Update()
    {
        // A null Next ends an open route here, and the car stays where it is from then on.
        if (_waypoint == null) return;
        
        // Move towards the target position
        Vector3 targetPosition = _waypoint.transform.position;
        // At 5 units/s and 60 fps this is about 0.083 units per frame. MoveTowards never
        // overshoots the waypoint.
        float moveStep = StraightSpeed * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveStep);

        // Calculate the angle towards the target and desired rotation
        float _desiredRotation = _waypoint.DesiredRotation;
        Quaternion targetRotation = Quaternion.Euler(0, _desiredRotation, 0);

        // Smoothly rotate towards the target angle
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

        // Roll the tires
        rollTires();

        // While a player holds the car, the steering state is frozen, so the tires keep their
        // current angle.
        if (!isBeingStoppedByPlayer) // Check if the player isn't stopping the car
        {
            // Turn the tires based on the desired rotation
            if (Quaternion.Angle(transform.rotation, targetRotation) > 1f)
            {
                // setTireRotation adds to the current angle, so it must run only at the start and
                // end of a turn. -40 on entry and +40 on exit bring the tires back to straight.
                if (!isTurning)
                {
                    setTireRotation(tireTurnAngle);
                    AudioController.SetRPM(1300f);
                }
                isTurning = true;
            }
            else
            {
                if (isTurning)
                {
                    setTireRotation(-tireTurnAngle);
                    AudioController.SetRPM(1450f);
                }
                isTurning = false;
            }
        }

        // Check if the waypoint has been reached
        if (Vector3.Distance(transform.position, targetPosition) <= waypointProximityThreshold && Quaternion.Angle(transform.rotation, targetRotation) <= 1f)
        {
            _waypoint = _waypoint.Next;
        }

        // Fires once per halt. The speed must be at most 0.05 and the RPM at most 550; the 475 set
        // on player entry meets this.
        if (StraightSpeed <= stopThreshold && !stopSoundPlayed && AudioController.GetCurrentRPM() <= 550f)
        {
            stopSoundPlayed = true;
            AudioController.PlayStopSound();
        }
    }

    private void rollTires()
    {
        // Rolling follows rotationSpeed, not StraightSpeed. For example, 5 gives -45 degrees per
        // second, and the tires stop when the halt ramps it to 0.
        float rotationAngle = -9f * rotationSpeed;

        // Roll front tires
        foreach (var tire in FrontTires)
        {
            tire.transform.Rotate(rotationAngle * Time.deltaTime, 0, 0);
        }

        // Roll back tires
        foreach (var tire in BackTires)
        {
            tire.transform.Rotate(rotationAngle * Time.deltaTime, 0, 0);
        }
    }

    private void setTireRotation(float rotation)
    {
        // Apply rotation to front tires for steering
        foreach (var tire in FrontTires)
        {
            Vector3 euler = tire.transform.eulerAngles;
            euler.y += rotation; // Add the rotation value
            tire.transform.eulerAngles = euler;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders under an XRPlayerMirror halt the car.
        if (other.GetComponentInParent<XRPlayerMirror>() == null) return;
        if (playerCollidersInside++ > 0) return;

        // When the player enters, stop the car smoothly
        isBeingStoppedByPlayer = true;
        // A new ramp starts without stopping an earlier one, so overlapping ramps both write the
        // speeds until each ends.
        StartCoroutine(SmoothAdjustSpeed(0, 0, haltspeed)); // Adjust the speed to 0 smoothly
        AudioController.SetRPM(475f);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponentInParent<XRPlayerMirror>() == null) return;
        if (--playerCollidersInside > 0) return;

        // When the player exits, resume the original speed smoothly
        isBeingStoppedByPlayer = false;
        StartCoroutine(SmoothAdjustSpeed(targetSpeed, targetRotationSpeed, haltspeed)); // Restore the original speed
        AudioController.SetRPM(1450f);
        stopSoundPlayed = false;
    }

    private System.Collections.IEnumerator SmoothAdjustSpeed(float targetStraightSpeed, float targetRotationSpeed, float duration)
    {
        float initialStraightSpeed = StraightSpeed;
        float initialRotationSpeed = rotationSpeed;

        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // On the last frame t can exceed 1. Mathf.Lerp clamps it, and the assignments after
            // the loop set the exact targets.
            float t = elapsedTime / duration;

            // Smoothly interpolate the speeds
            StraightSpeed = Mathf.Lerp(initialStraightSpeed, targetStraightSpeed, t);
            rotationSpeed = Mathf.Lerp(initialRotationSpeed, targetRotationSpeed, t);

            yield return null;
        }

        // Ensure the final values are exactly the target speeds
        StraightSpeed = targetStraightSpeed;
        rotationSpeed = targetRotationSpeed;
    }
}
