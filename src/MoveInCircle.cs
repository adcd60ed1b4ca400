/*
 * Moves the object each frame around a flat circle in the local X–Z plane, centred on its starting
 * local position, with the angle advancing by speed radians per second.
 */
using UnityEngine;

public class MoveInCircle : MonoBehaviour
{
    [SerializeField] private float radius = 2f;
    [SerializeField] private float speed = 2f;
    [SerializeField] private bool clockwise = true;

    private float angle = 0f;
    private Vector3 startLocalPosition;

    void Start()
    {
        startLocalPosition = transform.localPosition;
    }

    void Update()
    {
        // The angle is in radians and grows without wrapping, which cos and sin handle for any
        // value.
        angle += (clockwise ? -1 : 1) * speed * Time.deltaTime;

        float x = Mathf.Cos(angle) * radius;
        float z = Mathf.Sin(angle) * radius;

        transform.localPosition = startLocalPosition + new Vector3(x, 0f, z);
    }
}
