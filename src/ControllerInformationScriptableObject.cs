/*
 * Defines an asset type that holds one controller's setup: a display name, the controller and hand
 * prefabs with their position and rotation offsets, the hint texts for each tutorial step, and a
 * haptic vibration strength and duration. New assets are made from the CustomXR entry in the
 * editor's create menu.
 */
using UnityEngine;

/// <summary>
/// Scriptable object that holds the information about specific controller
/// </summary>
[CreateAssetMenu(fileName = "ControllerInformationScriptableObject", menuName = "CustomXR/ControllerInformationScriptableObject", order = 1)]
public class ControllerInformationScriptableObject : ScriptableObject
{
    [Header("Info")]
    public string controllerName;


    [Header("Controller")]
    public GameObject controllerPrefab;
    public Vector3 controllerOffset;
    public Vector3 controllerRotationOffset;

    [Header("Hand")]
    public GameObject handPrefab;
    public Vector3 handOffset;
    public Vector3 handRotationOffset;

    [Header("Tutorial strings")]
    public string turnHintText;
    public string moveHintText;
    public string teleportStartHintText;
    public string invalidTeleportHintText;
    public string teleportHintText;
    public string gripHintText;

    /// <summary>
    /// Both vibration values default to 0.5; this asset only stores them, and the code that reads
    /// it applies them.
    /// </summary>
    public float vibrationStrength = .5f;
    public float vibrationDuration = .5f;
}
