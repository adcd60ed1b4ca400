/*
 * Runs the floor side of an elevator. A call passes this floor's number to the shared ElevatorBox
 * coroutine. A player leaving the trigger tells the box its interest has expired. The box drives
 * OpenDoors and CloseDoors, which animate the outer doors toward their target transforms. An FMOD
 * arrival instance is created at Start, and Update keeps its 3D position on this object.
 */
using System.Collections;
using System.Dynamic;
using FishNet;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using FishNet.Transporting;
using UnityEngine;

public class ElevatorOuter : NetworkBehaviour
{
    public ElevatorBox box;
    public int floor;
    public Transform boxPos;
    public GameObject leftDoor;
    public Transform leftDoorOpenPos;
    public Transform leftDoorClosedPos;
    public GameObject rightDoor;
    public Transform rightDoorOpenPos;
    public Transform rightDoorClosedPos;
    public ElevatorStatusPlate statusPlate;
    public AudioSource arrivalBeeper;
    private FMOD.Studio.EventInstance arrivalBeep;
    private FirstPersonOcclusion occlusion;
    private float doorOpenTime = 4f;
    private float doorCloseTime = 5.6f;

    void Start()
    {
        // Replaces the default door times with the box's values, so box must be assigned before
        // Start runs.
        doorOpenTime = box.doorOpenTime;
        doorCloseTime = box.doorCloseTime;
        arrivalBeep = AudioManager.Instance.CreateInstance(FMODEvents.Instance.ElevatorArrival);
        arrivalBeep.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
        occlusion = GetComponent<FirstPersonOcclusion>();
        if (occlusion != null)
        {
            // The occlusion component is optional; when present, it is given the same arrival
            // instance that Update positions.
            occlusion.InitialiseWithInstance(arrivalBeep);
        }

    }



    public void CallElevator()
    {
        StartCoroutine(box.callElevator(floor));
    }

    void OnTriggerExit(Collider other)
    {
        Debug.Log("Something entered call area");
        // Ignores any collider without an XRPlayerMirror on itself or a parent, so other objects
        // leaving the area do not reset the box.
        if (other.GetComponentInParent<XRPlayerMirror>() == null)
        {
            return; // player is not in the trigger area
        }
        box.interestExpired();
        Debug.Log("Player exited call area");

    }


    public void CloseDoors()
    {
        StartCoroutine(MoveDoors(leftDoor, leftDoorClosedPos, rightDoor, rightDoorClosedPos, doorCloseTime));
    }

    public void OpenDoors()
    {
        arrivalBeeper.Play();
        // Arrival is signalled twice: the AudioSource beeper plays, and a separate FMOD arrival
        // event is started on this object.
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.ElevatorArrival, gameObject);
        Debug.Log("Outer Doors opened");
        StartCoroutine(MoveDoors(leftDoor, leftDoorOpenPos, rightDoor, rightDoorOpenPos, doorOpenTime));
    }


    private IEnumerator MoveDoors(GameObject left, Transform targetLeft, GameObject right, Transform targetRight, float moveTime)
    {
        // Start positions are captured once, so each move runs from wherever the doors are when
        // the coroutine begins.
        Vector3 startL = left.transform.position;
        Vector3 startR = right.transform.position;
        float t = 0f;
        while (t < 1f)
        {
            // t grows by deltaTime / moveTime. With moveTime 4 at 60 fps that is about 0.004 per
            // frame, so the doors reach their targets after roughly 240 frames.
            t += Time.deltaTime / moveTime;
            // SmoothStep clamps t, so even if the last step carries t past 1, the doors land
            // exactly on their targets.
            float curveValue = Mathf.SmoothStep(0f, 1f, t); // Smooth S-shaped motion
            left.transform.position = Vector3.Lerp(startL, targetLeft.position, curveValue);
            right.transform.position = Vector3.Lerp(startR, targetRight.position, curveValue);
            yield return null;
        }
        Debug.Log("Outer Doors moved");
    }

    void Update()
    {
        arrivalBeep.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
    }

}
