/*
 * Grabbable arrow that, on the server, is fired by its sibling ArrowCaster when a
 * TwoHandedBowNotch releases it.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

public class Arrow : XRGrabInteractable
{
    private ArrowCaster _caster;

    protected override void Awake()
    {
        base.Awake();
        _caster = GetComponent<ArrowCaster>();
    }

    protected override void OnSelectExited(SelectExitEventArgs args)
    {
        base.OnSelectExited(args);
        if (!_caster.IsServer) return;
        Debug.Log("Arrow select exit by " + args.interactorObject);
        // Releases by a hand or any other interactor leave the arrow unlaunched.
        if (args.interactorObject is not _PROJECT.Multiplayer.NewBow.TwoHandedBowNotch notch)
        {
            Debug.Log("Arrow select exit not notch");
            return;
        }

        Debug.Log("Arrow select exit can release");

        _caster.LaunchArrow(notch);
    }
}
