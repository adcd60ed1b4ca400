using UnityEngine;

/// <summary>
/// Carries the name that teleport buttons and TeleportLocationCollider match against.
/// </summary>
public class TeleportLocation : MonoBehaviour
{
    /// <summary>
    /// Must equal a MenuTeleportButton's TargetName exactly.
    /// </summary>
    public string Name;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
