using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

/// <summary>
/// Holds portal references, layer masks and a collider. This class defines no behaviour.
/// </summary>
public class PortalScene : MonoBehaviour
{
    StencilPortal _portal;
    StencilPortal _targetPortal;
    PortalScene _targetPortalScene;
    public LayerMask defaultLayer;
    public LayerMask portalLayer;
    public BoxCollider boxCollider;

    private GameObject _skybox;
}
