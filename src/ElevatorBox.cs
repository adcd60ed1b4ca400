/*
 * Runs the lift as coroutines that share one busy flag and one state. callElevator either opens
 * the doors at the current floor or sets targetFloor and runs LiftTransferSequence. That sequence
 * closes the doors, slides the box between landing points, updates the status plates and reopens
 * the doors. Door moves alternate strictly through state, and MoveDoors holds busy for the whole
 * slide. Riders are carried by making their XROrigin a child of the box while it is inside the
 * trigger.
 */
using System.Collections;
using System.Collections.Generic;
using FishNet.Object;
using Unity.XR.CoreUtils;
using UnityEngine;

/// <summary>
/// The lift car. It carries players standing in its trigger between the landings' boxPos points,
/// and opens its own doors together with the landing's. A trip or door move asked for while
/// another one runs is dropped, so lit buttons repeat their request once the box is no longer busy.
/// A call at the box's floor and interestExpired wait for the running move instead: then the call
/// opens the doors (or brings the box back if it has left), and interestExpired closes them if
/// the box is still on that floor.
/// </summary>
public class ElevatorBox : NetworkBehaviour
{
    public float doorOpenTime = 4f;
    public float doorCloseTime = 5.6f;
    public float speed = 2f;
    public int currentFloor = 1;
    public int targetFloor = 1;
    /// <summary>
    /// ClosingDoors also means the doors are shut, so the first OpenDoors is allowed and any
    /// CloseDoors is ignored until the doors have opened.
    /// </summary>
    public ElevatorState state = ElevatorState.ClosingDoors;

    public List<ElevatorOuter> landings;
    public List<ElevatorStatusPlate> statusPlates;
    public GameObject leftDoor;
    public Transform leftDoorOpenPos;
    public Transform leftDoorClosedPos;
    public GameObject rightDoor;
    public Transform rightDoorOpenPos;
    public Transform rightDoorClosedPos;

    /// <summary>
    /// True while the box travels and while the doors slide; only LiftTransferSequence and
    /// MoveDoors change it.
    /// </summary>
    public bool busy { get; private set; }

    private ElevatorOuter Landing(int floor)
    {
        // Each floor in use needs a landing with that floor number; if two landings share a
        // number, the first in the list is used.
        return landings.Find(landing => landing.floor == floor);
    }

    public IEnumerator callElevator(int floor)
    {
        if (busy && floor != currentFloor)
        {
            yield break;
        }

        // The floor is compared only after the wait. For example, with the box at floor 1 and
        // closing its doors for a trip to 3, a call for floor 1 waits, finds currentFloor is now
        // 3, and sends the box back.
        while (busy)
        {
            yield return null;
        }

        if (floor == currentFloor)
        {
            yield return OpenDoors();
            yield break;
        }

        targetFloor = floor;
        yield return LiftTransferSequence();
    }

    public void interestExpired()
    {
        // The floor is captured now, so doors are closed after the wait only if the box has not
        // moved away in the meantime.
        StartCoroutine(CloseDoorsAfterMove(currentFloor));
    }

    private IEnumerator CloseDoorsAfterMove(int floor)
    {
        while (busy)
        {
            yield return null;
        }

        if (floor == currentFloor)
        {
            yield return CloseDoors();
        }
    }

    public IEnumerator LiftTransferSequence()
    {
        if (busy || targetFloor == currentFloor)
        {
            yield break;
        }

        // The target is copied, so changing targetFloor during the trip does not change where this
        // trip ends.
        int target = targetFloor;
        // This runs before busy is set because CloseDoors does nothing while busy; if the doors
        // are already shut, it returns at once.
        yield return CloseDoors();
        busy = true;
        state = ElevatorState.Moving;
        SetMoveState(target > currentFloor ? ElevatorMoveState.Ascending : ElevatorMoveState.Descending);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.ElevatorMovement, gameObject);

        Vector3 end = Landing(target).boxPos.position;
        // The box snaps to the current landing's point first, so every trip starts from an exact
        // position.
        transform.position = Landing(currentFloor).boxPos.position;
        // MoveTowards returns the end point exactly once it is within one step, so the exact
        // comparison ends the loop. For example, at speed 2 and 0.02 s per frame the box moves
        // 0.04 per frame, so 4 units take 100 frames.
        while (transform.position != end)
        {
            transform.position = Vector3.MoveTowards(transform.position, end, speed * Time.deltaTime);
            yield return null;
        }

        currentFloor = target;
        foreach (var plate in statusPlates)
        {
            plate.UpdateDisplayFloorNumber(currentFloor);
        }
        SetMoveState(ElevatorMoveState.NotMoving);
        // State goes back to ClosingDoors (shut) and busy is cleared before OpenDoors, because
        // OpenDoors needs both conditions to run.
        state = ElevatorState.ClosingDoors;
        busy = false;
        yield return OpenDoors();
    }

    public IEnumerator OpenDoors()
    {
        if (busy || state != ElevatorState.ClosingDoors)
        {
            yield break;
        }

        state = ElevatorState.OpeningDoors;
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.ElevatorDoorOpening, gameObject);
        // The landing's doors are told to open at the moment the car's doors start to slide.
        Landing(currentFloor).OpenDoors();
        yield return MoveDoors(leftDoorOpenPos, rightDoorOpenPos, doorOpenTime);
    }

    public IEnumerator CloseDoors()
    {
        if (busy || state != ElevatorState.OpeningDoors)
        {
            yield break;
        }

        state = ElevatorState.ClosingDoors;
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.ElevatorDoorClosing, gameObject);
        Landing(currentFloor).CloseDoors();
        yield return MoveDoors(leftDoorClosedPos, rightDoorClosedPos, doorCloseTime);
    }

    private IEnumerator MoveDoors(Transform leftTarget, Transform rightTarget, float moveTime)
    {
        busy = true;
        Vector3 leftStart = leftDoor.transform.position;
        Vector3 rightStart = rightDoor.transform.position;
        // The slide starts from wherever the doors are now. t is raised before it is used, so on
        // the last frame t is at least 1 and SmoothStep clamps it, leaving the doors exactly on
        // target. With doorOpenTime 4 at 60 frames per second, the slide takes about 240 frames.
        for (float t = 0f; t < 1f; )
        {
            t += Time.deltaTime / moveTime;
            leftDoor.transform.position = Vector3.Lerp(leftStart, leftTarget.position, Mathf.SmoothStep(0f, 1f, t));
            rightDoor.transform.position = Vector3.Lerp(rightStart, rightTarget.position, Mathf.SmoothStep(0f, 1f, t));
            yield return null;
        }
        busy = false;
    }

    private void SetMoveState(ElevatorMoveState moveState)
    {
        foreach (var plate in statusPlates)
        {
            plate.SetMoveState(moveState);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var rider = other.GetComponent<XROrigin>();
        if (rider != null)
        {
            // As a child of the box, the rider moves with every position change made during a
            // trip.
            rider.transform.SetParent(transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var rider = other.GetComponent<XROrigin>();
        // A rider is released only while it is still a child of this box, so a rider already moved
        // under another parent stays there.
        if (rider != null && rider.transform.parent == transform)
        {
            rider.transform.SetParent(null);
        }
    }
}
