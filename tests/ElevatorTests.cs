/*
 * Drives a two-floor lift scene through simulated hand touches and timed play, then checks the
 * lift's state machine, its position, the door transforms, button materials, status plates and
 * started sound events. Each test builds a fresh World and often stands the rig -1.25 on z from a
 * landing. It touches a call, floor or door button with the left hand and moves the hand off
 * before advancing time with Play.For. Waits add up, so each check depends on the total time since
 * a press. Index 0 of the landing and button arrays is floor 1 and index 1 is floor 2, as
 * currentFloor and the floor-number sprites show.
 */
using System.Linq;
using Example;
using FMODUnity;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ElevatorTests
    {
        /// <summary>
        /// Puts the left hand exactly on the button and runs 0.1 s of play, so the contact is
        /// processed before the caller's own wait starts; the hand stays there until Release moves
        /// it.
        /// </summary>
        static void Touch(World world, Component button)
        {
            world.LeftHand.transform.position = button.transform.position;
            Play.For(0.1f);
        }

        /// <summary>
        /// Returns the left hand to a fixed local position so it no longer sits on the button it
        /// touched.
        /// </summary>
        static void Release(World world) => world.LeftHand.transform.localPosition = new Vector3(-0.2f, 1.2f, 0.4f);

        /// <summary>
        /// Checks all four door leaves, on the landing and on the box, against their open or closed
        /// marker transforms. Unity's Vector3 == only tolerates a tiny float difference, so the
        /// doors must have reached the markers, not just come close.
        /// </summary>
        static void AssertDoors(ElevatorOuter landing, ElevatorBox box, bool open)
        {
            Assert.True(landing.leftDoor.transform.position == (open ? landing.leftDoorOpenPos : landing.leftDoorClosedPos).position);
            Assert.True(landing.rightDoor.transform.position == (open ? landing.rightDoorOpenPos : landing.rightDoorClosedPos).position);
            Assert.True(box.leftDoor.transform.position == (open ? box.leftDoorOpenPos : box.leftDoorClosedPos).position);
            Assert.True(box.rightDoor.transform.position == (open ? box.rightDoorOpenPos : box.rightDoorClosedPos).position);
        }

        /// <summary>
        /// Counts FMOD event instances under event:/path that report Started, one per instance, so
        /// repeated starts of the same instance count once, unlike Starts in RigTests, which sums
        /// StartCount.
        /// </summary>
        static int Started(string path) => RuntimeManager.Instances.Count(i => i.Path == "event:/" + path && i.Started);

        /// <summary>
        /// The call button takes the pressed material as soon as it is touched, and 1 s later the
        /// box is moving with every plate showing only the up arrow.
        /// </summary>
        [Fact]
        public void CallFromFloor2BringsTheBoxUpAndOpensItsDoors()
        {
            var world = World.Build();
            var landing = world.LiftLandings[1];
            var call = world.LiftCallButtons[1];
            world.Rig.transform.position = landing.transform.position + new Vector3(0, 0, -1.25f);
            Play.For(0.1f);
            Touch(world, call);
            Assert.Same(world.LiftButtonPressed, call.targetRenderers[0].sharedMaterial);
            Play.For(1);
            Assert.Equal(ElevatorState.Moving, world.Lift.state);
            Assert.All(world.Lift.statusPlates, p => Assert.True(p.upArrow.activeSelf && !p.downArrow.activeSelf));

            // At 2.6 s after the touch the trip must be over: the box sits on the floor 2 marker,
            // the plates show floor number 2, and only that landing's beeper plays. 4.2 s later
            // both door pairs are open and the call button is back to default.
            Play.For(1.6f);
            Assert.Equal(2, world.Lift.currentFloor);
            Assert.True(world.Lift.transform.position == landing.boxPos.position);
            Assert.All(world.Lift.statusPlates, p => Assert.True(!p.upArrow.activeSelf && p.floorNumbers[1].floorNumberSprite.activeSelf && !p.floorNumbers[0].floorNumberSprite.activeSelf));
            Assert.True(landing.arrivalBeeper.isPlaying);
            Assert.False(world.LiftLandings[0].arrivalBeeper.isPlaying);
            Play.For(4.2f);
            AssertDoors(landing, world.Lift, true);
            Assert.Same(world.LiftButtonDefault, call.targetRenderers[0].sharedMaterial);
        }

        /// <summary>
        /// The call opens the doors within 7 s. Stepping inside parents the rig to the box and
        /// starts the doors closing. A floor 1 press made during that closing is held until the
        /// doors shut, so 6 s later the box moves down with both floor 2 door pairs closed.
        /// </summary>
        [Fact]
        public void RiderWalksInAndTheFloor1ButtonTakesHimDown()
        {
            var world = World.Build();
            var rig = world.Rig.transform;
            rig.position = world.LiftLandings[1].transform.position + new Vector3(0, 0, -1.25f);
            Play.For(0.1f);
            Touch(world, world.LiftCallButtons[1]);
            Release(world);
            Play.For(7);

            // Placing the rig 0.2 in front of the box centre counts as being inside here: the next
            // check expects the box transform to become its parent.
            rig.position = world.Lift.transform.position + new Vector3(0, 0, -0.2f);
            Play.For(0.1f);
            Assert.Same(world.Lift.transform, rig.parent);
            Assert.Equal(ElevatorState.ClosingDoors, world.Lift.state);
            Touch(world, world.LiftFloorButtons[0]);
            Release(world);
            Play.For(6);
            Assert.Equal(ElevatorState.Moving, world.Lift.state);
            Assert.True(world.LiftPlate.downArrow.activeSelf);
            AssertDoors(world.LiftLandings[1], world.Lift, false);

            // 13 s after the floor press the rig is at the floor 1 marker with the same -0.2 z
            // offset, which shows it rode down as a child of the box.
            Play.For(7);
            Assert.Equal(1, world.Lift.currentFloor);
            Assert.True(rig.position == world.LiftLandings[0].boxPos.position + new Vector3(0, 0, -0.2f));
            AssertDoors(world.LiftLandings[0], world.Lift, true);
            Assert.Same(world.LiftButtonDefault, world.LiftFloorButtons[0].targetRenderers[0].sharedMaterial);
            // Moving the rig to the origin, out of the box, must clear the parent again, and no
            // error line may have been logged during the ride.
            rig.position = Vector3.zero;
            Play.For(0.1f);
            Assert.Null(rig.parent);
            Assert.DoesNotContain(Debug.Logged, l => l.StartsWith("Error"));
            // Pressed while the doors closed: once at the press, once more when the box was free.
            Assert.Equal(2, Debug.Logged.Count(l => l == "Lift transfer sequence"));
        }

        /// <summary>
        /// Close on an idle lift starts no closing sound, and the button is back to default within
        /// 1.1 s. Open takes effect at once. Close pressed while the doors are opening stays lit
        /// and waits: 3 s later the doors are still opening, 1.2 s after that they are closing, and
        /// only one closing sound ever starts.
        /// </summary>
        [Fact]
        public void DoorButtonsOpenAndCloseOnceTheDoorsStop()
        {
            var world = World.Build();
            Touch(world, world.LiftCloseButton);
            Release(world);
            Play.For(1.1f);
            Assert.Equal(0, Started("ElevatorDoorClosing"));
            Assert.Same(world.LiftButtonDefault, world.LiftCloseButton.targetRenderers[0].sharedMaterial);

            Touch(world, world.LiftOpenButton);
            Release(world);
            Assert.Equal(ElevatorState.OpeningDoors, world.Lift.state);
            Touch(world, world.LiftCloseButton);
            Release(world);
            Play.For(3);
            Assert.Equal(ElevatorState.OpeningDoors, world.Lift.state);
            Assert.Same(world.LiftButtonPressed, world.LiftCloseButton.targetRenderers[0].sharedMaterial);
            Play.For(1.2f);
            Assert.Equal(ElevatorState.ClosingDoors, world.Lift.state);
            Play.For(6);
            AssertDoors(world.LiftLandings[0], world.Lift, false);
            Assert.Equal(1, Started("ElevatorDoorClosing"));
            Assert.Same(world.LiftButtonDefault, world.LiftCloseButton.targetRenderers[0].sharedMaterial);
        }

        /// <summary>
        /// Two calls from floor 2 one second apart make a single trip. 2.5 s after the first, the
        /// box is at floor 2 with one movement sound. 4.2 s later the doors are open with one
        /// opening sound, so the second press changes nothing while the transfer runs.
        /// </summary>
        [Fact]
        public void PressesDuringATransferWaitAndPushedButtonsSpringBack()
        {
            var world = World.Build();
            var call = world.LiftCallButtons[1];
            Touch(world, call);
            Release(world);
            Play.For(1);
            Touch(world, call);
            Release(world);
            Play.For(1.5f);
            Assert.Equal(2, world.Lift.currentFloor);
            Assert.Equal(1, Started("ElevatorMovement"));
            Play.For(4.2f);
            AssertDoors(world.LiftLandings[1], world.Lift, true);
            Assert.Equal(1, Started("ElevatorDoorOpening"));
            Assert.Same(world.LiftButtonDefault, call.targetRenderers[0].sharedMaterial);

            // Shifts the floor 2 button 0.01 sideways and 0.05 deep in its direction root's local
            // space. Within 0.02 s the sideways offset is gone and the depth is held between 0 and
            // 0.021, and after 1 s the button is back at the root's local origin.
            var button = world.LiftFloorButtons[1];
            var root = button.buttonDirectionRoot;
            button.transform.position = root.TransformPoint(new Vector3(0.01f, 0, 0.05f));
            Play.For(0.02f);
            var pushed = root.InverseTransformPoint(button.transform.position);
            Assert.InRange(pushed.z, 0, 0.021f);
            Assert.Equal(0, pushed.x, 3);
            Play.For(1);
            Assert.Equal(Vector3.zero, root.InverseTransformPoint(button.transform.position));
        }

        /// <summary>
        /// The box opens at floor 1 for the caller, then the floor 2 button is pressed. A second
        /// floor 1 call made 1 s after that stays lit while the box goes up and comes back, and it
        /// reverts to default only once the box is at floor 1 opening its doors.
        /// </summary>
        [Fact]
        public void ACallFromTheFloorTheBoxLeavesStaysLitUntilTheBoxIsBack()
        {
            var world = World.Build();
            var landing = world.LiftLandings[0];
            var call = world.LiftCallButtons[0];
            world.Rig.transform.position = landing.transform.position + new Vector3(0, 0, -1.25f);
            Play.For(0.1f);
            Touch(world, call);
            Release(world);
            Play.For(4.2f);
            Touch(world, world.LiftFloorButtons[1]);
            Release(world);
            Play.For(1);
            Touch(world, call);
            Release(world);
            Play.For(10);
            Assert.Equal(2, world.Lift.currentFloor);
            Assert.Same(world.LiftButtonPressed, call.targetRenderers[0].sharedMaterial);
            Play.For(10);
            Assert.Equal(1, world.Lift.currentFloor);
            Assert.Equal(ElevatorState.OpeningDoors, world.Lift.state);
            Assert.Same(world.LiftButtonDefault, call.targetRenderers[0].sharedMaterial);
        }

        /// <summary>
        /// A second call made 4.3 s after the first is checked 1 s later with all doors open. The
        /// rig then leaves, returns and calls again, and 4.7 s later the doors are still in
        /// OpeningDoors. Once the rig is inside, 10 s is enough for them to close, with two closing
        /// sounds started in total.
        /// </summary>
        [Fact]
        public void CallAndLeavingDuringADoorMoveWaitForItAndPressingTheCallButtonKeepsDoorsOpen()
        {
            var world = World.Build();
            var rig = world.Rig.transform;
            var landing = world.LiftLandings[0];
            var call = world.LiftCallButtons[0];
            var stand = landing.transform.position + new Vector3(0, 0, -1.25f);
            rig.position = stand;
            Play.For(0.1f);
            Touch(world, call);
            Release(world);
            Play.For(4.2f);
            Touch(world, call);
            Release(world);
            Play.For(1);
            AssertDoors(landing, world.Lift, true);

            rig.position = Vector3.zero;
            Play.For(1);
            rig.position = stand;
            Touch(world, call);
            Release(world);
            Play.For(4.7f);
            Assert.Equal(ElevatorState.OpeningDoors, world.Lift.state);
            rig.position = world.Lift.transform.position + new Vector3(0, 0, -0.2f);
            Play.For(10);
            AssertDoors(landing, world.Lift, false);
            Assert.Equal(2, Started("ElevatorDoorClosing"));
        }
    }
}
