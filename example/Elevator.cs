/*
 * Builds a two-floor elevator in the second area: one box and a landing per floor. The box has
 * inner doors, a status plate and panel buttons; each landing has its own doors, plate, arrival
 * beeper and call button. The box keeps lists of its landings and of every status plate, while
 * each landing and button points back to the box, so Lift is created before anything that
 * references it. Each door is three objects: the moving door plus fixed open and closed marks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class World
    {
        public ElevatorBox Lift;
        /// <summary>
        /// These arrays are indexed by floor - 1.
        /// </summary>
        public ElevatorOuter[] LiftLandings = new ElevatorOuter[2];
        public ElevatorSpringyButton[] LiftCallButtons = new ElevatorSpringyButton[2];
        public ElevatorSpringyButton[] LiftFloorButtons = new ElevatorSpringyButton[2];
        public ElevatorSpringyButton LiftOpenButton;
        public ElevatorSpringyButton LiftCloseButton;
        public ElevatorStatusPlate LiftPlate;
        public Material LiftButtonDefault = new Material { name = "Button Default" };
        public Material LiftButtonPressed = new Material { name = "Button Pressed" };

        // The shaft lies at +z of each landing: the call areas (z -2.35..0.45) and the box's
        // trigger (z 0.5..2.5) stay apart; call buttons (z 0.2) sit beside the doors, inside the
        // call area, so a hand pressing one stays in it.
        void BuildElevator()
        {
            var root = Obj("Elevator", null, LocationPositions[1]);
            var box = Obj("Elevator Box", root.transform, new Vector3(0, 0, 1.5f));
            // The box trigger spans y 0..2.5 and z 0.5..2.5 relative to the root.
            Box(box, new Vector3(2, 2.5f, 2), true).center = new Vector3(0, 1.25f, 0);
            Lift = box.AddComponent<ElevatorBox>();
            Lift.landings = new List<ElevatorOuter>();
            Lift.statusPlates = new List<ElevatorStatusPlate>();
            (Lift.leftDoor, Lift.leftDoorOpenPos, Lift.leftDoorClosedPos) = LiftDoor("Left", box.transform, -0.95f, -1);
            (Lift.rightDoor, Lift.rightDoorOpenPos, Lift.rightDoorClosedPos) = LiftDoor("Right", box.transform, -0.95f, 1);

            // Floor n sits at y 5*(n-1): floor 1 at y 0, floor 2 at y 5.
            for (int floor = 1; floor <= 2; floor++)
            {
                var landing = Obj("Landing " + floor, root.transform, new Vector3(0, 5 * (floor - 1), 0));
                // Spans z -2.35..0.45, the call area, which ends before the box trigger begins at
                // 0.5.
                Box(landing, new Vector3(3, 2, 2.8f), true).center = new Vector3(0, 1, -0.95f);
                var outer = LiftLandings[floor - 1] = landing.AddComponent<ElevatorOuter>();
                outer.box = Lift;
                outer.floor = floor;
                // Box Position marks local z 1.5 at each landing's height. At floor 1 this is the
                // same spot as the box's starting position.
                outer.boxPos = Obj("Box Position", landing.transform, new Vector3(0, 0, 1.5f)).transform;
                (outer.leftDoor, outer.leftDoorOpenPos, outer.leftDoorClosedPos) = LiftDoor("Left", landing.transform, 0.3f, -1);
                (outer.rightDoor, outer.rightDoorOpenPos, outer.rightDoorClosedPos) = LiftDoor("Right", landing.transform, 0.3f, 1);
                outer.statusPlate = LiftStatusPlate(landing.transform, new Vector3(0, 2.4f, 0.25f));
                outer.arrivalBeeper = Obj("Arrival Beeper", landing.transform, new Vector3(0, 2.4f, 0.3f)).AddComponent<AudioSource>();
                var call = LiftCallButtons[floor - 1] = LiftButton("Call Button", landing.transform, new Vector3(1.2f, 1.2f, 0.2f), Quaternion.identity, floor);
                call.ElevatorOuter = outer;
                // LiftButton sets isInsideButton to true, so this override has to come after that
                // call.
                call.isInsideButton = false;
                Lift.landings.Add(outer);
                // Plates are added in the order floor 1, floor 2, then the box's own plate.
                Lift.statusPlates.Add(outer.statusPlate);
            }

            Lift.statusPlates.Add(LiftPlate = LiftStatusPlate(box.transform, new Vector3(0, 2.2f, -0.9f)));
            // A 90-degree turn about y points the panel buttons' forward along +x. That is toward
            // the side wall at x 1 of the 2-wide box, just beyond the buttons at x 0.9.
            var panel = Quaternion.Euler(0, 90, 0);
            LiftFloorButtons[0] = LiftButton("Floor 1 Button", box.transform, new Vector3(0.9f, 1.1f, -0.4f), panel, 1);
            LiftFloorButtons[1] = LiftButton("Floor 2 Button", box.transform, new Vector3(0.9f, 1.3f, -0.4f), panel, 2);
            LiftFloorButtons[0].isFloorButton = LiftFloorButtons[1].isFloorButton = true;
            // The open and close buttons use floor 0. Only the close button gets a flag, so the
            // open button carries none of the three flags.
            LiftOpenButton = LiftButton("Open Button", box.transform, new Vector3(0.9f, 1.1f, -0.2f), panel, 0);
            LiftCloseButton = LiftButton("Close Button", box.transform, new Vector3(0.9f, 1.3f, -0.2f), panel, 0);
            LiftCloseButton.isCloseDoorsButton = true;
        }

        /// <summary>
        /// side is -1 for the left door and +1 for the right. Each door starts on its closed mark,
        /// 0.5 from centre, and its open mark is at 1.4, a slide of 0.9 outward.
        /// </summary>
        static (GameObject, Transform, Transform) LiftDoor(string name, Transform parent, float z, float side)
        {
            var door = Obj(name + " Door", parent, new Vector3(0.5f * side, 1.1f, z));
            var open = Obj(name + " Door Open", parent, new Vector3(1.4f * side, 1.1f, z));
            var closed = Obj(name + " Door Closed", parent, new Vector3(0.5f * side, 1.1f, z));
            return (door, open.transform, closed.transform);
        }

        static ElevatorStatusPlate LiftStatusPlate(Transform parent, Vector3 position)
        {
            var g = Obj("Status Plate", parent, position);
            var plate = g.AddComponent<ElevatorStatusPlate>();
            plate.upArrow = Obj("Up Arrow", g.transform, new Vector3(-0.2f, 0, 0));
            plate.downArrow = Obj("Down Arrow", g.transform, new Vector3(0.2f, 0, 0));
            plate.floorNumbers = new List<ElevatorStatusPlate.FloorNumbers>();
            for (int floor = 1; floor <= 2; floor++)
            {
                var sprite = Obj(floor.ToString(), g.transform);
                // Only floor 1's number starts active, matching the box starting at the floor-1
                // height.
                sprite.SetActive(floor == 1);
                plate.floorNumbers.Add(new ElevatorStatusPlate.FloorNumbers { floorNumber = floor, floorNumberSprite = sprite });
            }
            return plate;
        }

        // The direction root's forward is the push direction; the button moves 0..0.02 along it.
        ElevatorSpringyButton LiftButton(string name, Transform parent, Vector3 position, Quaternion facing, int floor)
        {
            var root = Obj(name, parent, position);
            root.transform.localRotation = facing;
            var g = Obj("Button", root.transform);
            Box(g, new Vector3(0.08f, 0.08f, 0.08f), true);
            var button = g.AddComponent<ElevatorSpringyButton>();
            // The direction root carries the facing. The same root is given to the button and to
            // its axis lock, so both work in one frame.
            button.buttonDirectionRoot = root.transform;
            button.minZ = 0;
            button.maxZ = 0.02f;
            button.box = Lift;
            button.designatedFloor = floor;
            button.isInsideButton = true;
            // Every cap uses the one LiftButtonDefault instance as its shared material, so editing
            // that material changes all caps at once.
            var cap = Obj("Cap", g.transform).AddComponent<MeshRenderer>();
            cap.sharedMaterial = LiftButtonDefault;
            button.targetRenderers = new Renderer[] { cap };
            button.defaultMaterial = LiftButtonDefault;
            button.pressedMaterial = LiftButtonPressed;
            // A UI click calls Pressed on the same ElevatorSpringyButton.
            g.AddComponent<Button>().onClick.AddListener(button.Pressed);
            g.AddComponent<PhysButton>();
            // The axis lock's limits repeat the button's range: x held at 0 and z limited to 0.02.
            var axisLock = g.AddComponent<ButtonAxisLock>();
            axisLock.buttonDirectionRoot = root.transform;
            axisLock.maxX = 0;
            axisLock.maxZ = 0.02f;
            return button;
        }
    }
}
