/*
 * Every frame, moves this object back inside a box given in buttonDirectionRoot's local space: it
 * converts its world position to local, clamps each axis, then converts back to world.
 */
using UnityEngine;

public class ButtonAxisLock : MonoBehaviour
{
    public Transform buttonDirectionRoot;  // same root as in SpringyButton
    /// <summary>
    /// Only maxX has an initializer, so minX is 0; the other limits default to 0, which pins y and
    /// z to the root's origin.
    /// </summary>
    public float minX , maxX = 0.02f;
    public float minY, maxY;
    public float minZ, maxZ;

    void Update()
    {
        Vector3 localPos = buttonDirectionRoot.InverseTransformPoint(transform.position);
        localPos.x = Mathf.Clamp(localPos.x, minX, maxX); // keep x locked
        localPos.y = Mathf.Clamp(localPos.y, minY, maxY); // keep y locked
        localPos.z = Mathf.Clamp(localPos.z, minZ, maxZ);

        transform.position = buttonDirectionRoot.TransformPoint(localPos);
    }
}
