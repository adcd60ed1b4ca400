/*
 * Follows a target at a capped speed and, when a MapInfo exists in the scene, keeps the camera's
 * view inside the map bounds.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    [SerializeField] Transform target;
    [SerializeField] float speed;

    MapInfo map;
    Camera cam;

    void Start()
    {
        map = FindObjectOfType<MapInfo>();
        cam = GetComponentInChildren<Camera>();
        // Without a child camera the component disables itself, because LateUpdate needs cam for
        // the view size.
        if (cam == null)
            this.enabled = false;
    }

    void LateUpdate()
    {
        if (target == null) return;
        Vector3 desiredPosition = target.position;
        if (map != null)
        {
            // These are the half-extents of an orthographic view: orthographicSize is half the
            // height, and multiplying it by aspect gives half the width.
            desiredPosition = map.ClampPosition(desiredPosition, new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize));
        }

        // The camera moves at most speed times deltaTime per frame, so a far target is reached
        // gradually; JumpToTarget skips this.
        transform.position = Vector3.MoveTowards(transform.position, desiredPosition, speed * Time.deltaTime);
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void JumpToTarget()
    {
        if (target == null) return;
        transform.position = target.position;
    }

}
