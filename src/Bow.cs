/*
 * Grabbable bow; it adds nothing to XRGrabInteractable's behaviour.
 */
using UnityEngine.XR.Interaction.Toolkit;

public class Bow : XRGrabInteractable
{
}
