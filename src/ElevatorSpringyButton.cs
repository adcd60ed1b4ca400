/*
 * Makes a physical elevator button. Each physics step pulls a gravity-free rigidbody back toward
 * its resting spot, measured in buttonDirectionRoot's space, then clamps it to a box of limits.
 * Pressed lights the button, calls the elevator from outer buttons, and starts the matching
 * ElevatorBox coroutine for inner buttons. While a press is pending, FixedUpdate checks the box's
 * state: once the request is met, the button clears after half a second; while the box is not
 * busy, the press is issued again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class ElevatorSpringyButton : MonoBehaviour
{
    [Header("Movement limits")]
    public float minX; 
    public float maxX;
    public float minY;
    public float maxY;
    public float minZ = 0.005f;
    public float maxZ;

    [Header("Spring Settings")]
    public float springForce = 300f;
    public float damping = 8f;
    /// <summary>
    /// All limits, the rest point, forces and velocities are read in this transform's local axes.
    /// </summary>
    public Transform buttonDirectionRoot; // Assign to the object with correct forward direction

    public ElevatorOuter ElevatorOuter;
    public ElevatorBox box;

    [Header("Visuals")]
    public Renderer[] targetRenderers; // Can include multiple Renderers
    public Material defaultMaterial;
    public Material pressedMaterial;

    [Header("Button Type Settings")]
    public bool isFloorButton = false;
    public bool isInsideButton = false;
    public bool isCloseDoorsButton = false;
    /// <summary>
    /// Used to decide which floor an outer button's request is met on, and which floor an inner
    /// floor button sends the box to.
    /// </summary>
    public int designatedFloor; // Only relevant for floor buttons

    private Rigidbody rb;
    private Vector3 restLocalPos;

    public bool disabled;
    private bool isAwaitingResponse;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.useGravity = false;

        // Store local position relative to your custom root
        restLocalPos = buttonDirectionRoot.InverseTransformPoint(transform.position);
    }

    void FixedUpdate()
    {
        Vector3 localPos = buttonDirectionRoot.InverseTransformPoint(transform.position);
        // Spring term. Pushed 0.01 local units from rest with springForce 300, the button gets an
        // acceleration of 3 back toward rest, before damping.
        Vector3 displacement = (restLocalPos - localPos) * springForce;

        Vector3 localVelocity = buttonDirectionRoot.InverseTransformDirection(rb.velocity);
        localVelocity *= damping;

        // Damping subtracts 8 times the local velocity, so at 0.5 units/s it takes 4 off the
        // spring term.
        displacement -= localVelocity;
        Vector3 worldForce = buttonDirectionRoot.TransformDirection(displacement);
        // Acceleration mode ignores the rigidbody's mass, so the spring feels the same whatever
        // mass is set.
        rb.AddForce(worldForce, ForceMode.Acceleration);

        // Enforce clamp
        Vector3 clampedLocalPos = buttonDirectionRoot.InverseTransformPoint(transform.position);
        clampedLocalPos.x = Mathf.Clamp(clampedLocalPos.x, minX, maxX);
        clampedLocalPos.y = Mathf.Clamp(clampedLocalPos.y, minY, maxY);
        clampedLocalPos.z = Mathf.Clamp(clampedLocalPos.z, minZ, maxZ);

        Vector3 clampedWorldPos = buttonDirectionRoot.TransformPoint(clampedLocalPos);
        rb.MovePosition(clampedWorldPos);

        // The state checks below only run while a press is pending on a button that is not
        // disabled.
        if(!isAwaitingResponse || disabled)
        {
            return;
        }

        if (!isInsideButton && box != null)
        {
            // An outer button's request is met once the box opens its doors on its floor.
            if (box.currentFloor == designatedFloor && box.state == ElevatorState.OpeningDoors)
            {
                StartCoroutine(DeactivateAfterDelay(0.5f));
                return;
            }

            // While the box is idle, Pressed runs again, which calls the elevator again from this
            // floor.
            if (!box.busy) Pressed();
            return;
        }

        if (isInsideButton && box != null)
        {
            if (isFloorButton)
            {
                // An inside floor button for the floor the box is already on counts as met.
                if (designatedFloor == box.currentFloor)
                {
                    StartCoroutine(DeactivateAfterDelay(0.5f));
                    return;
                }

                if (!box.busy) Pressed();
                return;
            }
            else if (isCloseDoorsButton)
            {
                // Close-doors is met once the doors are closing or the box is moving.
                if (box.state == ElevatorState.ClosingDoors || box.state == ElevatorState.Moving)
                {
                    StartCoroutine(DeactivateAfterDelay(0.5f));
                    return;
                }
                if (!box.busy) Pressed();
                return;
            }
            else
            {
                // Open Doors Button
                if (box.state == ElevatorState.OpeningDoors || box.state == ElevatorState.Moving)
                {
                    StartCoroutine(DeactivateAfterDelay(0.5f));
                    return;
                }

                if (!box.busy) Pressed();
                return;
            }
        }
    }

    public void Pressed()
    {
        isAwaitingResponse = true;

        foreach (Renderer r in targetRenderers)
        {
            r.material = pressedMaterial;
        }

        // The outer call is made before the disabled check, so a disabled outer button still calls
        // the elevator, then clears after 0.5 s.
        if (ElevatorOuter != null && !isInsideButton)
        {
            ElevatorOuter.CallElevator();
        }

        if (disabled)
        {
            StartCoroutine(DeactivateAfterDelay(0.5f));
            return;
        }

        // Box coroutines are started on this button's MonoBehaviour, so they stop if this button's
        // GameObject is deactivated.
        if (box != null && isInsideButton)
        {
            if (isFloorButton)
            {
                box.targetFloor = designatedFloor;
                // Choosing the floor the box is already on opens the doors instead of starting a
                // transfer.
                if (box.targetFloor != box.currentFloor)
                {
                    Debug.Log("Lift transfer sequence");
                    StartCoroutine(box.LiftTransferSequence());
                }
                else
                {
                    StartCoroutine(box.OpenDoors());
                }
            }
            else if (isCloseDoorsButton)
            {
                StartCoroutine(box.CloseDoors());
            }
            else
            {
                StartCoroutine(box.OpenDoors());
            }
        }
    }

    public void Deactivate()
    {
        Debug.Log("Deactivating");
        // Clearing the pending flag stops the state checks in FixedUpdate; the renderers go back
        // to the default material.
        isAwaitingResponse = false;
        foreach (Renderer r in targetRenderers)
        {
            r.material = defaultMaterial;
        }
    }

    private IEnumerator DeactivateAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Deactivate();
    }
}
