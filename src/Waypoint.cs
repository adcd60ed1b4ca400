/*
 * Each node is a point in a linked route, holding a target yaw and the next node; the links are
 * drawn as green lines in the editor.
 */
using UnityEngine;

public class Waypoint : FishNet.Object.NetworkBehaviour
{
    public float DesiredRotation;

    public Waypoint Next;

    void Start()
    {
        
    }


    void Update()
    {
        
    }

    void OnDrawGizmos()
    {
        if (Next == null) return;

        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, Next.transform.position);
    }
}
