using UnityEngine;

/// <summary>
/// Marks the local player's rig, so triggers can tell a player from any other collider.
/// </summary>
public class XRPlayerMirror : MonoBehaviour
{
}
