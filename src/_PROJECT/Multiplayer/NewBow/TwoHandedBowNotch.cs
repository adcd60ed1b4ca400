using _PROJECT.Scripts.Bow;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace _PROJECT.Multiplayer.NewBow
{
    /// <summary>
    /// Notch of a bow drawn with a second hand. While that hand holds bowString, the pull is how far
    /// it has drawn from pullStart toward pullEnd, 0 to 1. Letting the string go with an arrow in
    /// the notch launches the arrow.
    /// </summary>
    public class TwoHandedBowNotch : Notch
    {
        public XRBaseInteractable bowString;
        public Transform pullStart;
        public Transform pullEnd;

        private float _lastKnownPullAmount;

        protected override void Awake()
        {
            base.Awake();
            bowString.selectExited.AddListener(ReleaseString);
        }

        public override void ProcessInteractor(XRInteractionUpdateOrder.UpdatePhase updatePhase)
        {
            base.ProcessInteractor(updatePhase);
            if (!bowString.isSelected)
                return;

            Vector3 hand = bowString.firstInteractorSelecting.GetAttachTransform(bowString).position;
            Vector3 fullDraw = pullEnd.position - pullStart.position;
            _lastKnownPullAmount = Mathf.Clamp01(Vector3.Dot(hand - pullStart.position, fullDraw) / fullDraw.sqrMagnitude);
        }

        private void ReleaseString(SelectExitEventArgs args)
        {
            if (hasSelection)
                GetComponent<ArrowSpawner>().LaunchArrow();
        }

        public float GetLastKnownPullAmount()
        {
            return _lastKnownPullAmount;
        }

        public Vector3 GetLaunchDirection()
        {
            return (pullStart.position - pullEnd.position).normalized;
        }
    }
}
