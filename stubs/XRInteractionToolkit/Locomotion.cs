// Stand-in for the XR Interaction Toolkit's locomotion: providers that move, turn and teleport the rig's XROrigin, and the teleport areas and anchors that queue their requests.
using System;
using Unity.XR.CoreUtils;
using UnityEngine.InputSystem;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class LocomotionSystem : MonoBehaviour
    {
        XROrigin m_XROrigin;

        public XROrigin xrOrigin
        {
            get
            {
                if (m_XROrigin == null)
                    m_XROrigin = GetComponentInParent<XROrigin>();
                return m_XROrigin;
            }
            set => m_XROrigin = value;
        }
    }

    public abstract class LocomotionProvider : MonoBehaviour
    {
        LocomotionSystem m_System;

        public LocomotionSystem system
        {
            get
            {
                if (m_System == null)
                    m_System = GetComponentInParent<LocomotionSystem>();
                if (m_System == null)
                    m_System = FindObjectOfType<LocomotionSystem>();
                return m_System;
            }
            set => m_System = value;
        }

        public event Action<LocomotionSystem> beginLocomotion;
        public event Action<LocomotionSystem> endLocomotion;

        internal Transform rig => system != null && system.xrOrigin != null ? system.xrOrigin.transform : null;

        internal void BeginLocomotion() => beginLocomotion?.Invoke(system);
        internal void EndLocomotion() => endLocomotion?.Invoke(system);
    }

    /// <summary>
    /// This stub's enum has no WorldSpaceUp value, unlike the toolkit's, which offers it alongside
    /// these three.
    /// </summary>
    public enum MatchOrientation
    {
        None,
        TargetUp,
        TargetUpAndForward
    }

    public struct TeleportRequest
    {
        public Vector3 destinationPosition;
        public Quaternion destinationRotation;
        public MatchOrientation matchOrientation;
    }

    public class TeleportationProvider : LocomotionProvider
    {
        TeleportRequest m_Request;
        bool m_HasRequest;

        public virtual bool QueueTeleportRequest(TeleportRequest teleportRequest)
        {
            m_Request = teleportRequest;
            m_HasRequest = true;
            return true;
        }

        /// <summary>
        /// This stub takes no exclusive access from the locomotion system, and it puts the rig's
        /// own transform on the destination. The toolkit instead moves the rig so that the camera
        /// stands over the point.
        /// </summary>
        void Update()
        {
            if (!m_HasRequest)
                return;
            m_HasRequest = false;
            var origin = rig;
            if (origin == null)
                return;
            BeginLocomotion();
            var rotation = m_Request.destinationRotation;
            if (m_Request.matchOrientation == MatchOrientation.TargetUpAndForward)
            {
                origin.rotation = rotation;
            }
            else if (m_Request.matchOrientation == MatchOrientation.TargetUp)
            {
                // Keeps the rig's heading as far as the new up allows.
                var up = rotation * Vector3.up;
                var forward = origin.forward - up * Vector3.Dot(origin.forward, up);
                if (forward.sqrMagnitude < 1e-6f)
                    forward = rotation * Vector3.forward;
                origin.rotation = Quaternion.LookRotation(forward, up);
            }
            origin.position = m_Request.destinationPosition;
            EndLocomotion();
        }
    }

    public abstract class ContinuousMoveProviderBase : LocomotionProvider
    {
        public float moveSpeed { get; set; } = 1f;
        public bool useGravity { get; set; } = true;

        protected abstract Vector2 ReadInput();

        /// <summary>
        /// This stub never reads useGravity and uses no CharacterController: it shifts the rig
        /// transform along the rig's own yaw, whereas the toolkit moves along the head's forward
        /// and applies gravity.
        /// </summary>
        protected virtual void Update()
        {
            var input = ReadInput();
            var origin = rig;
            if (origin == null || (input.x == 0f && input.y == 0f))
                return;
            var yaw = Quaternion.Euler(0f, origin.eulerAngles.y, 0f);
            origin.position += yaw * new Vector3(input.x, 0f, input.y) * (moveSpeed * Time.deltaTime);
        }
    }

    public class ActionBasedContinuousMoveProvider : ContinuousMoveProviderBase
    {
        public InputActionProperty leftHandMoveAction { get; set; }

        protected override Vector2 ReadInput()
        {
            var action = leftHandMoveAction.action;
            return action != null && action.enabled ? action.ReadValue<Vector2>() : Vector2.zero;
        }
    }

    public abstract class SnapTurnProviderBase : LocomotionProvider
    {
        public float turnAmount { get; set; } = 45f;

        // Turns the rig about its up axis by turnAmount, leftwards for a negative x.
        protected void SnapTurn(float x)
        {
            var origin = rig;
            if (origin == null || x == 0f)
                return;
            BeginLocomotion();
            // This stub turns the rig about its own pivot, unlike the toolkit, which turns the rig
            // about the camera.
            origin.Rotate(0f, Mathf.Sign(x) * turnAmount, 0f);
            EndLocomotion();
        }
    }

    public class ActionBasedSnapTurnProvider : SnapTurnProviderBase
    {
        InputActionProperty m_RightHandSnapTurnAction;
        InputAction m_Bound;

        public InputActionProperty rightHandSnapTurnAction
        {
            get => m_RightHandSnapTurnAction;
            set
            {
                m_RightHandSnapTurnAction = value;
                if (isActiveAndEnabled)
                    Bind(value.action);
            }
        }

        protected virtual void OnEnable() => Bind(m_RightHandSnapTurnAction.action);

        protected virtual void OnDisable() => Bind(null);

        void Bind(InputAction action)
        {
            if (m_Bound != null)
                m_Bound.performed -= OnTurnPerformed;
            m_Bound = action;
            if (m_Bound != null)
                m_Bound.performed += OnTurnPerformed;
        }

        void OnTurnPerformed(InputAction.CallbackContext context) => SnapTurn(context.ReadValue<Vector2>().x);
    }

    // Teleports when an interactor lets go of it, not when the selection is canceled: the rig stands on this object's up and keeps its heading.
    public abstract class BaseTeleportationInteractable : XRBaseInteractable
    {
        public TeleportationProvider teleportationProvider { get; set; }

        internal abstract bool GetDestination(IXRSelectInteractor interactor, out Vector3 destination);

        protected override void OnSelectExited(SelectExitEventArgs args)
        {
            base.OnSelectExited(args);
            if (!args.isCanceled && teleportationProvider != null && GetDestination(args.interactorObject, out var destination))
                teleportationProvider.QueueTeleportRequest(new TeleportRequest { destinationPosition = destination, destinationRotation = transform.rotation, matchOrientation = MatchOrientation.TargetUp });
        }
    }

    // Lands where the ray hits the area.
    public class TeleportationArea : BaseTeleportationInteractable
    {
        internal override bool GetDestination(IXRSelectInteractor interactor, out Vector3 destination)
        {
            destination = default;
            if (!(interactor is XRRayInteractor ray) || !ray.TryGetHit(out var hit) || !colliders.Contains(hit.collider))
                return false;
            destination = hit.point;
            return true;
        }
    }

    public class TeleportationAnchor : BaseTeleportationInteractable
    {
        internal override bool GetDestination(IXRSelectInteractor interactor, out Vector3 destination)
        {
            destination = transform.position;
            return true;
        }
    }
}
