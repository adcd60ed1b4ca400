using UnityEngine;

/// <summary>
/// A portal that PortalScene refers to.
/// </summary>
public class StencilPortal : MonoBehaviour
{
}
