/*
 * Builds the small-components area at (-300, 0, 300) and keeps each piece in a public field of
 * World. The first piece is a dropdown canvas: its DropdownSample gets its text label and two
 * dropdowns through Set, and the Submit button is wired to it. The other pieces are standalone
 * objects in a row: a circling object, a look-at panel, a physical button, an animated door, a
 * keyboard key with a hover sound, a persistent object, an ignored camera and a portal. Set fails
 * with MissingFieldException when a field name does not match.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class World
    {
        public DropdownSample Dropdowns;
        public TMP_Dropdown DropdownPlain;
        public TMP_Dropdown DropdownWithPlaceholder;
        public TMP_Text DropdownText;
        public Button DropdownButton;
        public MoveInCircle Circler;
        public UILookAt LookAtPanel;
        public PhysButton PhysicalButton;
        public PlayAnimationOnTrigger AnimationTrigger;
        public ButtonHoverSound KeyboardKey;
        public DontDestroy Persistent;
        public Camera IgnoredCamera;
        public PortalScene Portal;

        void BuildSmallComponents()
        {
            // Each piece stands 5 units from the next, far from every other area.
            var area = Obj("Small Components", null, new Vector3(-300, 0, 300));
            var canvas = UI("Dropdown Canvas", area.transform, new Vector3(0, 0, 0), 400, 300);
            canvas.AddComponent<Canvas>();
            Dropdowns = canvas.AddComponent<DropdownSample>();
            DropdownText = Text("Selection", canvas.transform);
            DropdownPlain = UI("Dropdown", canvas.transform).AddComponent<TMP_Dropdown>();
            DropdownWithPlaceholder = UI("Dropdown With Placeholder", canvas.transform).AddComponent<TMP_Dropdown>();
            // At -1 the dropdown starts with no option chosen, the state in which a TMP dropdown
            // shows its placeholder.
            DropdownWithPlaceholder.value = -1;
            // The names are DropdownSample's own field names, private ones included, and must
            // match exactly or Set throws MissingFieldException.
            Set(Dropdowns, "text", DropdownText);
            Set(Dropdowns, "dropdownWithoutPlaceholder", DropdownPlain);
            Set(Dropdowns, "dropdownWithPlaceholder", DropdownWithPlaceholder);
            DropdownButton = Button("Submit", canvas.transform, "Submit");
            // The listener is added in code, as the inspector's persistent listener would be, so
            // pressing Submit calls OnButtonClick on this same DropdownSample.
            DropdownButton.onClick.AddListener(Dropdowns.OnButtonClick);

            // Circler sits at local (1, 0, 1) under a centre at (5, 1, 0), so it starts about 1.41
            // units (the square root of 2) from that centre, at world (-294, 1, 301).
            Circler = Obj("Circler", Obj("Circle Centre", area.transform, new Vector3(5, 1, 0)).transform, new Vector3(1, 0, 1)).AddComponent<MoveInCircle>();
            LookAtPanel = UI("Look At Panel", area.transform, new Vector3(10, 1, 0)).AddComponent<UILookAt>();

            var physical = Obj("Physical Button", area.transform, new Vector3(15, 1, 0));
            Box(physical, new Vector3(0.2f, 0.1f, 0.2f), true);
            // Passing the existing object makes Button ignore name and parent: the Button and
            // Image go on the physical object itself, and only the "Press" label becomes a child.
            Button(null, null, "Press", physical);
            PhysicalButton = physical.AddComponent<PhysButton>();

            var door = Obj("Animated Door", area.transform, new Vector3(20, 1, 0));
            Box(door, new Vector3(2, 2, 2), true);
            AnimationTrigger = door.AddComponent<PlayAnimationOnTrigger>();
            AnimationTrigger.animator = door.AddComponent<Animator>();
            AnimationTrigger.animationName = "Open";

            var keyboard = UI("Keyboard", area.transform, new Vector3(25, 1, 0), 300, 100);
            var key = Button("Key Q", keyboard.transform, "Q");
            KeyboardKey = key.gameObject.AddComponent<ButtonHoverSound>();

            // This object has no parent and no position, so it sits at the scene root at the
            // origin, outside the area.
            Persistent = Obj("Persistent").AddComponent<DontDestroy>();
            var ignored = Obj("Spectator Camera", area.transform, new Vector3(30, 2, 0));
            IgnoredCamera = ignored.AddComponent<Camera>();
            ignored.AddComponent<XRCameraIgnore>();

            var portal = Obj("Portal", area.transform, new Vector3(35, 1, 0));
            portal.AddComponent<StencilPortal>();
            Portal = portal.AddComponent<PortalScene>();
            // Box returns the collider it adds, so the portal is given the same trigger made here:
            // 2 wide, 3 high and only 0.2 deep.
            Portal.boxCollider = Box(portal, new Vector3(2, 3, 0.2f), true);
            // The shifts give the values 1 and 256, one bit each for layers 0 and 8.
            Portal.defaultLayer = 1 << 0;
            Portal.portalLayer = 1 << 8;
        }
    }
}
