// Stand-in for the XR Interaction Toolkit's interaction core: a manager that registers interactors and interactables, hovers by attach point inside colliders or by what a ray hits, and selects on request or while a controller's select action is held; the ray's line visual places its reticle.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public static class XRInteractionUpdateOrder
    {
        public enum UpdatePhase
        {
            Fixed,
            Dynamic,
            Late,
            OnBeforeRender
        }
    }

    public interface IXRInteractor
    {
        Transform transform { get; }
        Transform GetAttachTransform(IXRInteractable interactable);
    }

    public interface IXRHoverInteractor : IXRInteractor
    {
        List<IXRHoverInteractable> interactablesHovered { get; }
    }

    public interface IXRSelectInteractor : IXRInteractor
    {
        List<IXRSelectInteractable> interactablesSelected { get; }
        bool hasSelection { get; }
        IXRSelectInteractable firstInteractableSelected { get; }
    }

    public interface IXRInteractable
    {
        Transform transform { get; }
        List<Collider> colliders { get; }
        Transform GetAttachTransform(IXRInteractor interactor);
    }

    public interface IXRHoverInteractable : IXRInteractable
    {
        List<IXRHoverInteractor> interactorsHovering { get; }
    }

    public interface IXRSelectInteractable : IXRInteractable
    {
        List<IXRSelectInteractor> interactorsSelecting { get; }
        bool isSelected { get; }
    }

    public class HoverEnterEventArgs
    {
        public IXRHoverInteractor interactorObject { get; set; }
        public IXRHoverInteractable interactableObject { get; set; }
        public XRInteractionManager manager { get; set; }
    }

    public class HoverExitEventArgs
    {
        public IXRHoverInteractor interactorObject { get; set; }
        public IXRHoverInteractable interactableObject { get; set; }
        public XRInteractionManager manager { get; set; }
    }

    public class SelectEnterEventArgs
    {
        public IXRSelectInteractor interactorObject { get; set; }
        public IXRSelectInteractable interactableObject { get; set; }
        public XRInteractionManager manager { get; set; }
    }

    public class SelectExitEventArgs
    {
        public IXRSelectInteractor interactorObject { get; set; }
        public IXRSelectInteractable interactableObject { get; set; }
        public XRInteractionManager manager { get; set; }
        public bool isCanceled { get; set; }
    }

    public class HoverEnterEvent : UnityEvent<HoverEnterEventArgs> { }

    public class HoverExitEvent : UnityEvent<HoverExitEventArgs> { }

    public class SelectEnterEvent : UnityEvent<SelectEnterEventArgs> { }

    public class SelectExitEvent : UnityEvent<SelectExitEventArgs> { }

    public class XRInteractionManager : MonoBehaviour
    {
        readonly List<XRBaseInteractor> m_Interactors = new List<XRBaseInteractor>();
        readonly List<XRBaseInteractable> m_Interactables = new List<XRBaseInteractable>();

        protected virtual void OnEnable()
        {
            // Adopts whatever woke before this manager existed.
            foreach (var interactor in FindObjectsOfType<XRBaseInteractor>())
            {
                if (interactor.m_Active && interactor.interactionManager == null)
                    interactor.interactionManager = this;
            }
            foreach (var interactable in FindObjectsOfType<XRBaseInteractable>())
            {
                if (interactable.m_Active && interactable.interactionManager == null)
                    interactable.interactionManager = this;
            }
        }

        public virtual void RegisterInteractor(IXRInteractor interactor)
        {
            if (interactor is XRBaseInteractor source && !m_Interactors.Contains(source))
                m_Interactors.Add(source);
        }

        public virtual void UnregisterInteractor(IXRInteractor interactor)
        {
            if (!(interactor is XRBaseInteractor source) || !m_Interactors.Remove(source))
                return;
            foreach (var target in source.interactablesSelected.ToArray())
                SelectExit(source, target, true);
            foreach (var target in source.interactablesHovered.ToArray())
                HoverExit(source, target);
        }

        public virtual void RegisterInteractable(IXRInteractable interactable)
        {
            if (interactable is XRBaseInteractable target && !m_Interactables.Contains(target))
                m_Interactables.Add(target);
        }

        public virtual void UnregisterInteractable(IXRInteractable interactable)
        {
            if (!(interactable is XRBaseInteractable target) || !m_Interactables.Remove(target))
                return;
            foreach (var source in target.interactorsSelecting.ToArray())
                SelectExit(source, target, true);
            foreach (var source in target.interactorsHovering.ToArray())
                HoverExit(source, target);
        }

        public virtual void HoverEnter(IXRHoverInteractor interactor, IXRHoverInteractable interactable)
        {
            var source = interactor as XRBaseInteractor;
            var target = interactable as XRBaseInteractable;
            if (source == null || target == null || source.interactablesHovered.Contains(target))
                return;
            source.interactablesHovered.Add(target);
            target.interactorsHovering.Add(source);
            var args = new HoverEnterEventArgs { interactorObject = source, interactableObject = target, manager = this };
            source.RaiseHoverEntered(args);
            target.RaiseHoverEntered(args);
        }

        public virtual void HoverExit(IXRHoverInteractor interactor, IXRHoverInteractable interactable)
        {
            var source = interactor as XRBaseInteractor;
            var target = interactable as XRBaseInteractable;
            if (ReferenceEquals(source, null) || ReferenceEquals(target, null) || !source.interactablesHovered.Remove(target))
                return;
            target.interactorsHovering.Remove(source);
            var args = new HoverExitEventArgs { interactorObject = source, interactableObject = target, manager = this };
            source.RaiseHoverExited(args);
            target.RaiseHoverExited(args);
        }

        public virtual void SelectEnter(IXRSelectInteractor interactor, IXRSelectInteractable interactable)
        {
            var source = interactor as XRBaseInteractor;
            var target = interactable as XRBaseInteractable;
            if (source == null || target == null || source.interactablesSelected.Contains(target))
                return;
            if (!source.CanSelect(target) || !target.IsSelectableBy(source))
                return;
            // One selection per interactor and per interactable: the older one is let go first.
            if (source.hasSelection)
                SelectExit(source, source.firstInteractableSelected);
            if (target.isSelected)
                SelectExit(target.firstInteractorSelecting, target);
            source.interactablesSelected.Add(target);
            target.interactorsSelecting.Add(source);
            var args = new SelectEnterEventArgs { interactorObject = source, interactableObject = target, manager = this };
            source.RaiseSelectEntered(args);
            target.RaiseSelectEntered(args);
        }

        public virtual void SelectExit(IXRSelectInteractor interactor, IXRSelectInteractable interactable)
        {
            SelectExit(interactor, interactable, false);
        }

        // A selection ended by unregistering either side is canceled, not released.
        void SelectExit(IXRSelectInteractor interactor, IXRSelectInteractable interactable, bool canceled)
        {
            var source = interactor as XRBaseInteractor;
            var target = interactable as XRBaseInteractable;
            if (ReferenceEquals(source, null) || ReferenceEquals(target, null) || !source.interactablesSelected.Remove(target))
                return;
            target.interactorsSelecting.Remove(source);
            source.m_LastSelectExitTime = Time.time;
            var args = new SelectExitEventArgs { interactorObject = source, interactableObject = target, manager = this, isCanceled = canceled };
            source.RaiseSelectExited(args);
            target.RaiseSelectExited(args);
        }

        protected virtual void FixedUpdate()
        {
            Process(XRInteractionUpdateOrder.UpdatePhase.Fixed);
        }

        protected virtual void Update()
        {
            foreach (var interactor in m_Interactors.ToArray())
            {
                if (interactor == null)
                    UnregisterInteractor(interactor);
            }
            foreach (var interactable in m_Interactables.ToArray())
            {
                if (interactable == null)
                    UnregisterInteractable(interactable);
            }
            UpdateHovers();
            UpdateSelections();
            Process(XRInteractionUpdateOrder.UpdatePhase.Dynamic);
        }

        protected virtual void LateUpdate()
        {
            Process(XRInteractionUpdateOrder.UpdatePhase.Late);
            // OnBeforeRender runs right after Late here, while the toolkit drives that phase from
            // Application.onBeforeRender, just before rendering.
            Process(XRInteractionUpdateOrder.UpdatePhase.OnBeforeRender);
        }

        void Process(XRInteractionUpdateOrder.UpdatePhase phase)
        {
            foreach (var interactor in m_Interactors.ToArray())
            {
                if (m_Interactors.Contains(interactor))
                    interactor.ProcessInteractor(phase);
            }
            foreach (var interactable in m_Interactables.ToArray())
            {
                if (m_Interactables.Contains(interactable))
                    interactable.ProcessInteractable(phase);
            }
        }

        void UpdateHovers()
        {
            foreach (var interactor in m_Interactors.ToArray())
            {
                if (!m_Interactors.Contains(interactor))
                    continue;
                var ray = interactor as XRRayInteractor;
                ray?.Cast();
                var targets = new List<XRBaseInteractable>();
                foreach (var interactable in m_Interactables)
                {
                    if (interactor.CanHover(interactable) && interactable.IsHoverableBy(interactor)
                        && (ray != null ? ray.Hits(interactable) : Inside(interactable, interactor.GetAttachTransform(interactable).position)))
                        targets.Add(interactable);
                }
                foreach (var hovered in interactor.interactablesHovered.ToArray())
                {
                    if (!targets.Contains(hovered as XRBaseInteractable))
                        HoverExit(interactor, hovered);
                }
                foreach (var target in targets)
                {
                    if (m_Interactors.Contains(interactor) && m_Interactables.Contains(target))
                        HoverEnter(interactor, target);
                }
            }
        }

        // An interactor under an ActionBasedController selects what it hovers while the select action is held,
        // and lets go when it is released.
        void UpdateSelections()
        {
            foreach (var interactor in m_Interactors.ToArray())
            {
                var controller = interactor.GetComponentInParent<ActionBasedController>();
                if (controller == null || !m_Interactors.Contains(interactor))
                    continue;
                var action = controller.selectAction.action;
                if (action == null || action.ReadValue<float>() <= 0f)
                {
                    if (interactor.hasSelection)
                        SelectExit(interactor, interactor.firstInteractableSelected);
                }
                else if (!interactor.hasSelection && interactor.interactablesHovered.Count > 0)
                    SelectEnter(interactor, (XRBaseInteractable)interactor.interactablesHovered[0]);
            }
        }

        /// <summary>
        /// Hover here only tests whether the attach point lies inside an enabled collider's box,
        /// while the toolkit's direct and socket interactors hover by trigger contact between
        /// colliders.
        /// </summary>
        static bool Inside(XRBaseInteractable interactable, Vector3 point)
        {
            foreach (var collider in interactable.colliders)
            {
                if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy && collider.box.Contains(point))
                    return true;
            }
            return false;
        }
    }

    public abstract class XRBaseInteractor : MonoBehaviour, IXRHoverInteractor, IXRSelectInteractor
    {
        XRInteractionManager m_InteractionManager;
        internal bool m_Active;
        internal float m_LastSelectExitTime = float.NegativeInfinity;

        public XRInteractionManager interactionManager
        {
            get => m_InteractionManager;
            set
            {
                if (m_Active && m_InteractionManager != null)
                    m_InteractionManager.UnregisterInteractor(this);
                m_InteractionManager = value;
                if (m_Active && value != null)
                    value.RegisterInteractor(this);
            }
        }

        public Transform attachTransform { get; set; }
        public List<IXRHoverInteractable> interactablesHovered { get; } = new List<IXRHoverInteractable>();
        public List<IXRSelectInteractable> interactablesSelected { get; } = new List<IXRSelectInteractable>();
        public bool hasSelection => interactablesSelected.Count > 0;
        public IXRSelectInteractable firstInteractableSelected => hasSelection ? interactablesSelected[0] : null;
        public HoverEnterEvent hoverEntered { get; } = new HoverEnterEvent();
        public HoverExitEvent hoverExited { get; } = new HoverExitEvent();
        public SelectEnterEvent selectEntered { get; } = new SelectEnterEvent();
        public SelectExitEvent selectExited { get; } = new SelectExitEvent();

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
            m_Active = true;
            // When no manager exists yet, this stub leaves the field null and waits for a
            // manager's OnEnable to adopt the interactor, where the toolkit would create a manager
            // instead.
            if (m_InteractionManager == null)
                m_InteractionManager = FindObjectOfType<XRInteractionManager>();
            if (m_InteractionManager != null)
                m_InteractionManager.RegisterInteractor(this);
        }

        protected virtual void OnDisable()
        {
            m_Active = false;
            if (m_InteractionManager != null)
                m_InteractionManager.UnregisterInteractor(this);
        }

        public virtual Transform GetAttachTransform(IXRInteractable interactable)
        {
            return attachTransform != null ? attachTransform : transform;
        }

        public virtual bool CanHover(IXRHoverInteractable interactable)
        {
            return true;
        }

        public virtual bool CanSelect(IXRSelectInteractable interactable)
        {
            return true;
        }

        public virtual void ProcessInteractor(XRInteractionUpdateOrder.UpdatePhase updatePhase)
        {
        }

        protected virtual void OnHoverEntered(HoverEnterEventArgs args) => hoverEntered.Invoke(args);
        protected virtual void OnHoverExited(HoverExitEventArgs args) => hoverExited.Invoke(args);
        protected virtual void OnSelectEntered(SelectEnterEventArgs args) => selectEntered.Invoke(args);
        protected virtual void OnSelectExited(SelectExitEventArgs args) => selectExited.Invoke(args);

        internal void RaiseHoverEntered(HoverEnterEventArgs args) => OnHoverEntered(args);
        internal void RaiseHoverExited(HoverExitEventArgs args) => OnHoverExited(args);
        internal void RaiseSelectEntered(SelectEnterEventArgs args) => OnSelectEntered(args);
        internal void RaiseSelectExited(SelectExitEventArgs args) => OnSelectExited(args);
    }

    public abstract class XRBaseControllerInteractor : XRBaseInteractor
    {
    }

    public class XRDirectInteractor : XRBaseControllerInteractor
    {
    }

    /// <summary>
    /// Only the select action is kept, and this stub never moves the controller's transform from
    /// tracking input as the toolkit's controller does.
    /// </summary>
    public class ActionBasedController : MonoBehaviour
    {
        public InputActionProperty selectAction { get; set; }
    }

    // The teleport ray: it hits the first collider that is no trigger along its forward, and
    // hovers teleport interactables only, as its interaction layers would be set.
    public class XRRayInteractor : XRBaseControllerInteractor
    {
        const float k_MaxRaycastDistance = 30f;
        RaycastHit m_Hit;
        bool m_HasHit;

        internal void Cast()
        {
            var start = transform.position;
            var end = start + transform.forward * k_MaxRaycastDistance;
            while ((m_HasHit = Physics.Linecast(start, end, out m_Hit)) && m_Hit.collider.isTrigger)
                start = m_Hit.point + transform.forward * 1e-3f;
        }

        internal bool TryGetHit(out RaycastHit hit)
        {
            hit = m_Hit;
            return m_HasHit;
        }

        internal bool Hits(XRBaseInteractable interactable) =>
            m_HasHit && interactable is BaseTeleportationInteractable && interactable.colliders.Contains(m_Hit.collider);
    }

    /// <summary>
    /// A socket here takes what it hovers only through SelectEnter calls, or when it sits under an
    /// ActionBasedController, while the toolkit's socket selects what enters it without any input.
    /// </summary>
    public class XRSocketInteractor : XRBaseInteractor
    {
        public float recycleDelayTime { get; set; } = 1f;

        public override bool CanSelect(IXRSelectInteractable interactable)
        {
            return base.CanSelect(interactable) && Time.time - m_LastSelectExitTime >= recycleDelayTime;
        }
    }

    public class XRBaseInteractable : MonoBehaviour, IXRHoverInteractable, IXRSelectInteractable
    {
        XRInteractionManager m_InteractionManager;
        internal bool m_Active;

        public XRInteractionManager interactionManager
        {
            get => m_InteractionManager;
            set
            {
                if (m_Active && m_InteractionManager != null)
                    m_InteractionManager.UnregisterInteractable(this);
                m_InteractionManager = value;
                if (m_Active && value != null)
                    value.RegisterInteractable(this);
            }
        }

        public List<Collider> colliders { get; } = new List<Collider>();
        public List<IXRHoverInteractor> interactorsHovering { get; } = new List<IXRHoverInteractor>();
        public List<IXRSelectInteractor> interactorsSelecting { get; } = new List<IXRSelectInteractor>();
        public bool isSelected => interactorsSelecting.Count > 0;
        public IXRSelectInteractor firstInteractorSelecting => isSelected ? interactorsSelecting[0] : null;
        public HoverEnterEvent hoverEntered { get; } = new HoverEnterEvent();
        public HoverExitEvent hoverExited { get; } = new HoverExitEvent();
        public SelectEnterEvent selectEntered { get; } = new SelectEnterEvent();
        public SelectExitEvent selectExited { get; } = new SelectExitEvent();

        protected virtual void Awake()
        {
            if (colliders.Count == 0)
                colliders.AddRange(GetComponentsInChildren<Collider>());
        }

        protected virtual void OnEnable()
        {
            m_Active = true;
            if (m_InteractionManager == null)
                m_InteractionManager = FindObjectOfType<XRInteractionManager>();
            if (m_InteractionManager != null)
                m_InteractionManager.RegisterInteractable(this);
        }

        protected virtual void OnDisable()
        {
            m_Active = false;
            if (m_InteractionManager != null)
                m_InteractionManager.UnregisterInteractable(this);
        }

        public virtual Transform GetAttachTransform(IXRInteractor interactor)
        {
            return transform;
        }

        public virtual bool IsHoverableBy(IXRHoverInteractor interactor)
        {
            return true;
        }

        public virtual bool IsSelectableBy(IXRSelectInteractor interactor)
        {
            return true;
        }

        public virtual void ProcessInteractable(XRInteractionUpdateOrder.UpdatePhase updatePhase)
        {
        }

        protected virtual void OnHoverEntered(HoverEnterEventArgs args) => hoverEntered.Invoke(args);
        protected virtual void OnHoverExited(HoverExitEventArgs args) => hoverExited.Invoke(args);
        protected virtual void OnSelectEntered(SelectEnterEventArgs args) => selectEntered.Invoke(args);
        protected virtual void OnSelectExited(SelectExitEventArgs args) => selectExited.Invoke(args);

        internal void RaiseHoverEntered(HoverEnterEventArgs args) => OnHoverEntered(args);
        internal void RaiseHoverExited(HoverExitEventArgs args) => OnHoverExited(args);
        internal void RaiseSelectEntered(SelectEnterEventArgs args) => OnSelectEntered(args);
        internal void RaiseSelectExited(SelectExitEventArgs args) => OnSelectExited(args);
    }

    public class XRGrabInteractable : XRBaseInteractable
    {
        Rigidbody m_Rigidbody;
        bool m_WasKinematic;

        public override void ProcessInteractable(XRInteractionUpdateOrder.UpdatePhase updatePhase)
        {
            base.ProcessInteractable(updatePhase);
            if (!isSelected || (updatePhase != XRInteractionUpdateOrder.UpdatePhase.Dynamic && updatePhase != XRInteractionUpdateOrder.UpdatePhase.OnBeforeRender))
                return;
            var attach = interactorsSelecting[0].GetAttachTransform(this);
            transform.position = attach.position;
            transform.rotation = attach.rotation;
        }

        // Held objects are moved by the holder, not by physics.
        protected override void OnSelectEntered(SelectEnterEventArgs args)
        {
            base.OnSelectEntered(args);
            m_Rigidbody = GetComponent<Rigidbody>();
            if (m_Rigidbody == null)
                return;
            m_WasKinematic = m_Rigidbody.isKinematic;
            m_Rigidbody.isKinematic = true;
        }

        protected override void OnSelectExited(SelectExitEventArgs args)
        {
            base.OnSelectExited(args);
            // Releasing restores the body's kinematic flag but gives it no velocity, whereas the
            // toolkit's grab interactable, throwing on detach by default, carries the holder's
            // motion over.
            if (m_Rigidbody != null && !isSelected)
                m_Rigidbody.isKinematic = m_WasKinematic;
        }
    }

    /// <summary>
    /// No line is drawn here and only the reticle is placed, while the toolkit's line visual also
    /// sets a LineRenderer's points along the ray.
    /// </summary>
    public class XRInteractorLineVisual : MonoBehaviour
    {
        public GameObject reticle { get; set; }

        // The reticle lies on the surface the ray hits, its forward along the ray's heading.
        void LateUpdate()
        {
            var ray = GetComponent<XRRayInteractor>();
            if (reticle == null || ray == null || !ray.TryGetHit(out var hit))
                return;
            reticle.transform.position = hit.point;
            reticle.transform.rotation = Quaternion.LookRotation(Vector3.Cross(transform.right, hit.normal), hit.normal);
        }
    }
}
