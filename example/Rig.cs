/*
 * Builds the player rig: an XR origin with a camera, two hands, a left physics hand, input
 * actions, locomotion providers, a teleport ray, gravity handling, a tabbed menu, a tutorial and a
 * hint label. BuildRig fixes the order of construction. The camera offset comes before the hands.
 * The hands, Rig, Teleportation, Move and the camera come before BuildMenu. BuildMenu comes before
 * the tutorial audio and MenuReference, which read controls that BuildMenu creates. Menu teleport
 * buttons are named from LocationNames, the same strings the teleport locations use.
 */
using System.Collections.Generic;
using _PROJECT.NewHandPresence;
using TMPro;
using Unity.XR.CoreUtils;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit;

namespace Example
{
    public partial class World
    {
        public XROrigin Rig;
        public Transform CameraOffset;
        public Camera MainCamera;
        public XRDirectInteractor LeftHand;
        public XRDirectInteractor RightHand;
        public HandPresence LeftPresence;
        public HandPresencePhysics LeftPhysicsHand;
        public GameObject TeleportRay;
        public XRInteractorLineVisual TeleportLine;
        public TutorialController Tutorial;
        public LocomotionSystem Locomotion;
        public TeleportationProvider Teleportation;
        public ActionBasedContinuousMoveProvider Move;
        public ActionBasedSnapTurnProvider Turn;
        public GravityHandler Gravity;
        public InputAction MenuAction;
        public InputAction TeleportRayAction;
        public InputAction TeleportAction;
        public InputAction MoveAction;
        public InputAction TurnAction;
        public Billboard Hint;
        public GameObject HintTarget;

        public Menu Menu;
        public Button MapBookmark;
        public Button OptionsBookmark;
        public Button CreditsBookmark;
        public GameObject MapTab;
        public GameObject OptionsTab;
        public GameObject CreditsTab;
        public GameObject Floor1Panel;
        public GameObject Floor2Panel;
        public Button Floor1Button;
        public Button Floor2Button;
        public Image PlayerIcon1;
        public Image PlayerIcon2;
        public List<MenuTeleportButton> TeleportButtons = new List<MenuTeleportButton>();
        public Button LocomotionOn;
        public Button LocomotionOff;
        public MoveSliderDragHandler SpeedSlider;
        public TMP_Text SpeedWarning;
        public List<AudioSliderDragHandler> VolumeSliders = new List<AudioSliderDragHandler>();

        /// <summary>
        /// The order matches LocationPositions: 0 is the archery range, 1 the elevator, 2 the car
        /// and 3 the space zone.
        /// </summary>
        public static readonly string[] LocationNames = { "Archery Range", "Elevator", "Car", "Space" };

        void BuildRig()
        {
            var origin = Obj("XR Origin");
            Rig = origin.AddComponent<XROrigin>();
            origin.AddComponent<XRPlayerMirror>();
            // The body collider spans y 0..1.8 from the origin.
            Box(origin, new Vector3(0.5f, 1.8f, 0.5f)).center = new Vector3(0, 0.9f, 0);
            CameraOffset = Obj("Camera Offset", origin.transform).transform;
            var camera = Obj("Main Camera", CameraOffset, new Vector3(0, 1.6f, 0));
            camera.tag = "MainCamera";
            MainCamera = camera.AddComponent<Camera>();
            // The camera sits 1.6 above the offset.
            Rig.Camera = MainCamera;
            // The hands sit 0.2 either side of centre. BuildHand parents to CameraOffset, which is
            // set just above.
            LeftHand = BuildHand("Left Hand", -0.2f, InputDeviceCharacteristics.Left);
            RightHand = BuildHand("Right Hand", 0.2f, InputDeviceCharacteristics.Right);
            LeftPresence = LeftHand.GetComponent<HandPresence>();
            // The physics hand is a root object, not parented to the rig. It has gravity off,
            // follows the left hand's transform, and is built for the left side only.
            LeftPhysicsHand = Obj("Left Physics Hand").AddComponent<HandPresencePhysics>();
            LeftPhysicsHand.gameObject.AddComponent<Rigidbody>().useGravity = false;
            LeftPhysicsHand.target = LeftHand.transform;

            // These actions are created here and shared. Menu and gravity get references, while
            // the providers and ray get properties.
            MenuAction = Action("Menu");
            TeleportRayAction = Action("Teleport Mode Activate");
            TeleportAction = Action("Teleport Select");
            MoveAction = Action("Move");
            TurnAction = Action("Turn");

            var locomotion = Obj("Locomotion", origin.transform);
            Locomotion = locomotion.AddComponent<LocomotionSystem>();
            Locomotion.xrOrigin = Rig;
            Teleportation = locomotion.AddComponent<TeleportationProvider>();
            Move = locomotion.AddComponent<ActionBasedContinuousMoveProvider>();
            Move.leftHandMoveAction = new InputActionProperty(MoveAction);
            // Continuous movement starts off. The gravity handler, tutorial and locomotion
            // configurator all hold this same provider.
            Move.enabled = false;
            Turn = locomotion.AddComponent<ActionBasedSnapTurnProvider>();
            Turn.rightHandSnapTurnAction = new InputActionProperty(TurnAction);
            // The snap turn reads TurnAction, and both providers live on the one Locomotion object
            // together with the setter.
            locomotion.AddComponent<TeleportationProviderSetter>();

            // The ray hangs from the camera offset, not from a hand, at the right-hand side (x
            // 0.2, y 1.2, z 0.3).
            TeleportRay = Obj("Teleport Ray", CameraOffset, new Vector3(0.2f, 1.2f, 0.3f));
            TeleportRay.AddComponent<XRRayInteractor>();
            // The ray selects with TeleportAction, the same action the gravity handler receives as
            // a reference.
            TeleportRay.AddComponent<ActionBasedController>().selectAction = new InputActionProperty(TeleportAction);
            TeleportLine = TeleportRay.AddComponent<XRInteractorLineVisual>();
            TeleportLine.reticle = Obj("Reticle", TeleportRay.transform);
            var rayActivator = TeleportRay.AddComponent<ActivateTeleportationRay>();
            rayActivator.teleportRay = TeleportRay;
            rayActivator.activateTeleportRay = new InputActionProperty(TeleportRayAction);
            // The activator gets the ray object, its activation action and the provider it is tied
            // to.
            rayActivator.teleportationProvider = Teleportation;

            Gravity = origin.AddComponent<GravityHandler>();
            Gravity.teleportAction = InputActionReference.Create(TeleportAction);
            Gravity.TeleportRayLine = TeleportLine;
            // The gravity handler is given the continuous move provider as its defaultGravity.
            Gravity.defaultGravity = Move;

            // This call copies the hands, Rig, Teleportation, Move and MainCamera, so it must run
            // after they are set.
            BuildMenu(origin.transform);

            var tutorial = Obj("Tutorial", CameraOffset);
            Tutorial = tutorial.AddComponent<TutorialController>();
            Tutorial.moveProvider = Move;
            Tutorial.turnProvider = Turn;
            Tutorial.teleportProvider = Teleportation;
            var tutorialAudio = tutorial.AddComponent<TutorialAudioListener>();
            Set(tutorialAudio, "tutorialController", Tutorial);
            // LocomotionOn is a child of the Locomotion Settings object that holds the
            // configurator, so the parent lookup finds it. This works only once BuildMenu has run.
            Set(tutorialAudio, "locomotionConfigurator", LocomotionOn.GetComponentInParent<ContinuoslocomotionConfigurator>());
            // MenuReference shares the TeleportButtons list that BuildMenu filled.
            origin.AddComponent<MenuReference>().buttons = TeleportButtons;

            // The hint rides on the left hand, 0.1 above it.
            var hint = Obj("Hint", LeftHand.transform, new Vector3(0, 0.1f, 0));
            hint.AddComponent<LineRenderer>();
            Hint = hint.AddComponent<Billboard>();
            Hint.canvas = Obj("Hint Canvas", hint.transform).AddComponent<Canvas>();
            Hint.tmpText = Text("Hint Text", Hint.canvas.transform);
            Hint.lineStart = Obj("Line Start", hint.transform).transform;
            // The hint target is a root object at world (2,1,2).
            HintTarget = Obj("Hint Target", null, new Vector3(2, 1, 2));
            // The mesh has two vertices, one unit apart along x, and no triangles.
            HintTarget.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0) } };
        }

        XRDirectInteractor BuildHand(string name, float x, InputDeviceCharacteristics side)
        {
            var hand = Obj(name, CameraOffset, new Vector3(x, 1.2f, 0.4f));
            // Both hands carry the MenuHand tag.
            hand.tag = "MenuHand";
            Box(hand, new Vector3(0.1f, 0.1f, 0.1f), true);
            var presence = hand.AddComponent<HandPresence>();
            // OR-ing the side flag with Controller limits matching to that side's controller.
            presence.controllerCharacteristics = side | InputDeviceCharacteristics.Controller;
            presence.handAnimator = hand.AddComponent<Animator>();
            return hand.AddComponent<XRDirectInteractor>();
        }

        void BuildMenu(Transform origin)
        {
            // The rotator sits 1.5 above the origin, and the menu sits 0.5 ahead of it.
            var rotator = Obj("Menu Rotator", origin, new Vector3(0, 1.5f, 0));
            var menu = UI("Menu", rotator.transform, new Vector3(0, 0, 0.5f), 800, 500);
            menu.AddComponent<Canvas>();

            MapTab = UI("Map Tab", menu.transform);
            OptionsTab = UI("Options Tab", menu.transform);
            CreditsTab = UI("Credits Tab", menu.transform);
            MapBookmark = Bookmark("Map Bookmark", menu.transform);
            OptionsBookmark = Bookmark("Options Bookmark", menu.transform);
            CreditsBookmark = Bookmark("Credits Bookmark", menu.transform);

            Floor1Panel = UI("Floor 1 Panel", MapTab.transform);
            Floor2Panel = UI("Floor 2 Panel", MapTab.transform);
            Floor1Button = FloorButton("Floor 1 Button", MapTab.transform);
            Floor2Button = FloorButton("Floor 2 Button", MapTab.transform);
            var icon1Parent = UI("Player Icon Floor 1", MapTab.transform);
            // Floor 1's icon parent starts hidden, while floor 2's stays shown.
            icon1Parent.SetActive(false);
            PlayerIcon1 = UI("Icon", icon1Parent.transform).AddComponent<Image>();
            var icon2Parent = UI("Player Icon Floor 2", MapTab.transform);
            PlayerIcon2 = UI("Icon", icon2Parent.transform).AddComponent<Image>();
            foreach (var location in LocationNames)
            {
                // Each button's label and TargetName equal a location name, the same string each
                // TeleportLocation gets as its Name.
                var teleportButton = Button(location + " Button", MapTab.transform, location).gameObject.AddComponent<MenuTeleportButton>();
                teleportButton.NormalSprite = new Sprite { name = "Normal" };
                teleportButton.HoverSprite = new Sprite { name = "Hover" };
                teleportButton.TargetName = location;
                teleportButton.LeftXRInteractor = LeftHand;
                teleportButton.RightXRInteractor = RightHand;
                teleportButton.Player = Rig;
                teleportButton.teleportationProvider = Teleportation;
                TeleportButtons.Add(teleportButton);
            }

            var settings = UI("Locomotion Settings", OptionsTab.transform);
            var configurator = settings.AddComponent<ContinuoslocomotionConfigurator>();
            // The On and Off buttons are stored both in World and on the configurator.
            LocomotionOn = configurator.turnOnButton = Button("Locomotion On", settings.transform, "On");
            LocomotionOff = configurator.turnOffButton = Button("Locomotion Off", settings.transform, "Off");
            configurator.locomotion = Move;
            var speedBackground = UI("Speed Slider", OptionsTab.transform, new Vector3(0, -50, 0), 200, 20);
            SpeedWarning = Text("Speed Warning", OptionsTab.transform, "Fast movement can cause motion sickness");
            // The speed handle is a child of its 200×20 background, passed in as the slider's
            // rect.
            SpeedSlider = UI("Handle", speedBackground.transform).AddComponent<MoveSliderDragHandler>();
            SpeedSlider.sliderBackground = (RectTransform)speedBackground.transform;
            SpeedSlider.warningText = SpeedWarning;
            SpeedSlider.configurator = configurator;
            foreach (SliderToVCA.VCATarget target in System.Enum.GetValues(typeof(SliderToVCA.VCATarget)))
            {
                // Volume sliders stack 30 apart below the speed slider at y -50: enum value 0 sits
                // at y -100, 1 at -130, and so on.
                var background = UI(target + " Volume", OptionsTab.transform, new Vector3(0, -100 - 30 * (int)target, 0), 200, 20);
                var handle = UI("Handle", background.transform);
                var slider = handle.AddComponent<AudioSliderDragHandler>();
                slider.sliderBackground = (RectTransform)background.transform;
                // Each handle's SliderToVCA is given the enum value it was built for.
                handle.AddComponent<SliderToVCA>().target = target;
                VolumeSliders.Add(slider);
            }

            // The Menu component is added last, so every object it is given already exists.
            Menu = menu.AddComponent<Menu>();
            Menu.MenuRotator = rotator;
            Menu.MapTab = MapTab;
            Menu.OptionsTab = OptionsTab;
            Menu.CreditsTab = CreditsTab;
            Menu.Floor1Panel = Floor1Panel;
            Menu.Floor2Panel = Floor2Panel;
            // GetComponent finds the visualizer that FloorButton added.
            Menu.Floor1Button = Floor1Button.GetComponent<FloorButtonVisualizer>();
            Menu.Floor2Button = Floor2Button.GetComponent<FloorButtonVisualizer>();
            Menu.Camera = MainCamera;
            Menu.PlayericonFloor1 = PlayerIcon1;
            Menu.PlayericonFloor2 = PlayerIcon2;
            Menu.PlayericonFloor1Parent = icon1Parent;
            Menu.PlayericonFloor2Parent = icon2Parent;
            Menu.Player = Rig;
            Menu.openMenuAction = InputActionReference.Create(MenuAction);
            Menu.mapBookmark = MapBookmark;
            Menu.optionsBookmark = OptionsBookmark;
            Menu.creditsBookmark = CreditsBookmark;
        }

        static Button Bookmark(string name, Transform parent)
        {
            // The label is the name's first word: Map Bookmark gives Map.
            var button = Button(name, parent, name.Split(' ')[0]);
            button.gameObject.AddComponent<HoverSlideButton>().buttonTransform = (RectTransform)button.transform;
            return button;
        }

        static Button FloorButton(string name, Transform parent)
        {
            // The label is the first seven characters: Floor 1 Button gives Floor 1. A name
            // shorter than seven characters would make Substring throw.
            var button = Button(name, parent, name.Substring(0, 7));
            var visualizer = button.gameObject.AddComponent<FloorButtonVisualizer>();
            visualizer.InactiveSprite = new Sprite { name = "Inactive" };
            visualizer.ActiveSprite = new Sprite { name = "Active" };
            return button;
        }
    }
}
