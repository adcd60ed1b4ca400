/*
 * Drives a Rigidbody toward the target's pose by setting velocities on each physics step, so the
 * hand collides with things instead of jumping through them.
 */
using UnityEngine;

public class HandPresencePhysics : MonoBehaviour
{
    public Transform target;
    private Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // This velocity covers the whole gap in one fixed step; for example, 0.02 m off at a 0.02
        // s step gives 1 m/s.
        rb.velocity = (target.position - transform.position) / Time.fixedDeltaTime;
        Quaternion rotationDifference = target.rotation * Quaternion.Inverse(transform.rotation);
        rotationDifference.ToAngleAxis(out float angleinDigree, out Vector3 rotationAxis);
        // ToAngleAxis returns 0 to 360 degrees; 350 becomes -10, so the turn takes the short way.
        if (angleinDigree > 180) angleinDigree -= 360;
        Vector3 rotationDifferenceinDegree = angleinDigree * rotationAxis;

        rb.angularVelocity = (rotationDifferenceinDegree * Mathf.Deg2Rad / Time.fixedDeltaTime);
    }
}
