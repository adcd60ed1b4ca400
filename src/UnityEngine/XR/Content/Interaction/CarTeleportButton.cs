/*
 * A poke-style XR button that does not respond to ray interactors. Hover enter and exit events
 * fill a per-interactor table. On each Dynamic interaction update while anything is hovering,
 * UpdatePress measures every hovering attach point against the button's base position and lowers
 * the visual button to the deepest valid poke. It then fires the press, release and value events
 * on state edges. On every such update it also passes each hovering interactor's rig to
 * passangerSeat. Start must record the base position before the first update, and OnEnable wires
 * the hover listeners that feed the table.
 */
using System;
using System.Collections.Generic;
using _PROJECT.Scripts;
using Unity.XR.CoreUtils;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.XR.Interaction.Toolkit;

namespace UnityEngine.XR.Content.Interaction
{
    /// <summary>
    /// A gameplay button which can be pressed and has events for press and release
    /// </summary>
    public class CarTeleportButton : XRBaseInteractable
    {
        /// <summary>
        /// UpdatePress calls activateButtonPush on this field for every hovering interactor on
        /// every Dynamic update, so a null value would throw there.
        /// </summary>
        public PassangerSeat passangerSeat;
        /// <summary>
        /// Per-interactor state kept between updates. m_InPressRegion remembers whether the last
        /// update was inside the footprint, so the wrong-side test runs only on entry. m_WrongSide
        /// then blocks pushing until the interactor leaves the footprint.
        /// </summary>
        class PressInfo
        {
            internal IXRHoverInteractor m_Interactor;
            internal bool m_InPressRegion;
            internal bool m_WrongSide;
        }

        [SerializeField, Tooltip("The object that is visually pressed down")]
        Transform m_Button;
        [SerializeField, Tooltip("The distance the button can be pressed")]
        float m_PressDistance = 0.1f;
        [SerializeField, Tooltip("Offset from the button base to start testing for push")]
        float m_ButtonOffset;
        [SerializeField, Tooltip("Extra distance for clicking the button down")]
        float m_PressBuffer = 0.01f;
        [SerializeField, Tooltip("How big of a surface area is available for pressing the button")]
        float m_ButtonSize = 0.1f;

        [SerializeField, Tooltip("Treat this button like an on/off toggle")]
        bool m_ToggleButton;
        [SerializeField, Tooltip("Events to trigger when the button is pressed")]
        UnityEvent m_OnPress;
        [SerializeField, Tooltip("Events to trigger when the button is released")]
        UnityEvent m_OnRelease;

        [SerializeField, Tooltip("Events to trigger when the button pressed value is updated. Only called when the button is pressed")]
        ValueChangeEvent m_OnValueChange;

        [SerializeField, Tooltip("Audio source to play when the button is pressed")]
        AudioSource m_AudioSource;

        /// <summary>
        /// Recorded in Start. UpdatePress measures all poke depths from this point in the parent's
        /// space.
        /// </summary>
        Vector3 m_BaseButtonPosition = Vector3.zero;

        /// <summary>
        /// StartHover adds entries and EndHover removes them. Dictionary.Add throws on a duplicate
        /// key, so a second hover enter from the same interactor without an exit would throw.
        /// </summary>
        Dictionary<IXRHoverInteractor, PressInfo> m_HoveringInteractors = new Dictionary<IXRHoverInteractor, PressInfo>();

        /// <summary>
        /// This holds the previous update's pressed result, which is compared with the new one to
        /// detect press and release edges.
        /// </summary>
        bool m_Pressed;
        bool m_Toggled;
        float m_Value;

        public Transform button { get => m_Button; set => m_Button = value; }
        public float pressDistance { get => m_PressDistance; set => m_PressDistance = value; }
        public float value => m_Value;
        public UnityEvent onPress => m_OnPress;
        public UnityEvent onRelease => m_OnRelease;
        public ValueChangeEvent onValueChange => m_OnValueChange;

        public bool toggleValue
        {
            // This reads true only in toggle mode. The setter is ignored otherwise. It moves the
            // button to fully down or to rest without firing any event.
            get => m_ToggleButton && m_Toggled;
            set
            {
                if (!m_ToggleButton)
                    return;
                
                m_Toggled = value;
                if (m_Toggled)
                    SetButtonHeight(-m_PressDistance);
                else
                    SetButtonHeight(0.0f);
            }
        }
        
        public override bool IsHoverableBy(IXRHoverInteractor interactor)
        {
            // Ray interactors can never hover, so only interactors whose attach point physically
            // reaches the button can press it.
            if (interactor is XRRayInteractor)
                return false;

            return base.IsHoverableBy(interactor);
        }
        
        void Start()
        {
            if (m_Button != null)
                m_BaseButtonPosition = m_Button.localPosition;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // This restores the visual height to match the toggle state after re-enabling.
            if (m_Toggled)
                SetButtonHeight(-m_PressDistance);
            else
                SetButtonHeight(0f);

            hoverEntered.AddListener(StartHover);
            hoverExited.AddListener(EndHover);
        }

        protected override void OnDisable()
        {
            hoverEntered.RemoveListener(StartHover);
            hoverExited.RemoveListener(EndHover);

            base.OnDisable();
        }

        void StartHover(HoverEnterEventArgs args)
        {
            m_HoveringInteractors.Add(args.interactorObject, new PressInfo { m_Interactor = args.interactorObject });
        }

        void EndHover(HoverExitEventArgs args)
        {
            m_HoveringInteractors.Remove(args.interactorObject);

            // Once the last interactor leaves, the button snaps back to rest, or to fully down if
            // it is toggled on.
            if (m_HoveringInteractors.Count == 0)
            {
                if (m_ToggleButton && m_Toggled)
                    SetButtonHeight(-m_PressDistance);
                else
                    SetButtonHeight(0f);
            }
        }

        public override void ProcessInteractable(XRInteractionUpdateOrder.UpdatePhase updatePhase)
        {
            base.ProcessInteractable(updatePhase);

            // Pressing is evaluated only in the Dynamic phase and only while something hovers.
            // Otherwise the button keeps its last height.
            if (updatePhase == XRInteractionUpdateOrder.UpdatePhase.Dynamic && m_HoveringInteractors.Count > 0)
                UpdatePress();
        }

        void UpdatePress()
        {
            // The rest height is 0, or fully down when toggled on. Min across interactors means
            // the deepest valid poke decides the height.
            var pressHeight = 0f;

            if (m_ToggleButton && m_Toggled)
                pressHeight = -m_PressDistance;

            foreach (var pressInfo in m_HoveringInteractors.Values)
            {
                var interactor = pressInfo.m_Interactor;

                var pokeDepth = interactor.GetAttachTransform(this);
                Vector3 pokePosition = m_Button.parent.TransformPoint(m_BaseButtonPosition);
                // InverseTransformVector applies only rotation and scale, not translation. The
                // offset becomes this object's local axes, where x and z form the footprint and y
                // is depth.
                Vector3 localPoint = transform.InverseTransformVector(pokeDepth.position - pokePosition);

                // A point counts as over the button when both |x| and |z| are below m_ButtonSize.
                bool inPressRegion = Mathf.Abs(localPoint.x) < m_ButtonSize && Mathf.Abs(localPoint.z) < m_ButtonSize;

                if (inPressRegion)
                {
                    // Determine if started on wrong side
                    if (!pressInfo.m_InPressRegion)
                        pressInfo.m_WrongSide = localPoint.y < m_ButtonOffset;

                    if (!pressInfo.m_WrongSide)
                        pressHeight = Mathf.Min(pressHeight, (localPoint.y - m_ButtonOffset));
                }

                pressInfo.m_InPressRegion = inPressRegion;
                Debug.Log("Button was pressed by: " + interactor);
                // This runs for every hovering interactor, pressed or not. The rig is looked up
                // two parents above the interactor, and GetComponent yields null if none is found
                // there.
                XROrigin playerObject = interactor.transform.parent.parent.GetComponent<XROrigin>();
                passangerSeat.activateButtonPush(playerObject, this);
            }
        

        // With m_PressDistance 0.1 and m_PressBuffer 0.01, the height is clamped at -0.11.
        pressHeight = Mathf.Max(pressHeight, -(m_PressDistance + m_PressBuffer));

            // Toggle mode requires reaching that clamp exactly, at -0.11. Momentary mode needs
            // only to go below -0.1.
            var pressed = m_ToggleButton ? pressHeight <= -(m_PressDistance + m_PressBuffer) : pressHeight < -m_PressDistance;

            // For example, pressHeight -0.11 gives (0.11 - 0.01) / 0.1 = 1.0, and -0.05 gives 0.4.
            // Depth within the buffer is not counted, and the value is never negative.
            var tempValue = Mathf.Max(0f, -pressHeight - m_PressBuffer);
            m_Value = tempValue / m_PressDistance;

            if (m_ToggleButton)
            {
                // The toggle flips only on the rising edge of pressed. No audio is played in this
                // mode.
                if (pressed && !m_Pressed)
                {
                    m_Toggled = !m_Toggled;

                    if (m_Toggled)
                        m_OnPress.Invoke();
                    else
                        m_OnRelease.Invoke();
                }
            }
            else
            {
                if (pressed)
                {
                    if (!m_Pressed)
                    {
                        m_OnPress.Invoke();

                        if (m_AudioSource != null)
                            m_AudioSource.Play();
                    }
                }
                else
                {
                    if (m_Pressed)
                        m_OnRelease.Invoke();
                }
            }

            // This is stored for edge detection on the next update. The value event fires only
            // while pressed.
            m_Pressed = pressed;

            if (m_Pressed)
                m_OnValueChange.Invoke(m_Value);

            SetButtonHeight(pressHeight);
        }

        void SetButtonHeight(float height)
        {
            if (m_Button == null)
                return;

            var localPosition = m_Button.localPosition;
            localPosition.y = height;
            m_Button.localPosition = localPosition;
        }

        /// <summary>
        /// The editor gizmo is drawn in this object's local space: a box of the press depth,
        /// centred half a press distance below the offset plane.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            var origin = Vector3.zero;

            if (m_Button != null)
                origin = m_Button.localPosition;

            origin.y += m_ButtonOffset - m_PressDistance * 0.5f;

            Gizmos.color = Color.green;
            Gizmos.matrix = transform.localToWorldMatrix;

            Gizmos.DrawWireCube(origin, new Vector3(m_ButtonSize, m_PressDistance, m_ButtonSize));
        }

        void OnValidate()
        {
            // Editing values in the inspector resets the visual button to its rest height.
            SetButtonHeight(0f);
        }

        [Serializable]
        public class ValueChangeEvent : UnityEvent<float>
        {
        }
    }
}
