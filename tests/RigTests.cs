/*
 * Exercises the VR rig scene: the menu and its map, tab bookmarks and floor panels, teleport
 * buttons and the teleport ray, smooth locomotion options, the space zone, tracked and physics
 * hands, and a hint billboard. Each test builds a World and runs 0.1 s of play first. It then
 * drives the scene through input actions, simulated UI events, device changes or direct transform
 * moves, advancing with Engine.Step or Play.For. Sound checks read FMOD event instances through
 * RuntimeManager. Starts sums StartCount over every instance of one event path, so repeat starts
 * on the same instance all count.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit;
using Xunit;

namespace Tests
{
    public class RigTests
    {
        static int Starts(string e) => RuntimeManager.Instances.Where(i => i.Path == "event:/" + e).Sum(i => i.StartCount);

        static void Click(Component c) => EventSystem.current.Click(c.gameObject);

        /// <summary>
        /// With the camera yawed 90 degrees, one menu action enables the canvas, sets
        /// Menu.IsMapOpen and places the menu exactly 0.5 along the camera's forward. A second
        /// action closes both, and each toggle starts MapOpen, giving 2.
        /// </summary>
        [Fact]
        public void MenuActionOpensInFrontOfCameraAndCloses()
        {
            var world = World.Build();
            Play.For(0.1f);
            var camera = world.MainCamera.transform;
            camera.localEulerAngles = new Vector3(0, 90, 0);
            world.MenuAction.Perform(1f);
            var canvas = world.Menu.GetComponent<Canvas>();
            Assert.True(canvas.enabled && Menu.IsMapOpen);
            Assert.True(camera.position + camera.forward * 0.5f == world.Menu.transform.position);
            world.MenuAction.Perform(1f);
            Assert.False(canvas.enabled || Menu.IsMapOpen);
            Assert.Equal(2, Starts("MapOpen"));
        }

        /// <summary>
        /// A press made while the menu is deactivated leaves the canvas off. Reactivation with the
        /// rig at y -60 shows it, and a further press there keeps it shown, for 3 MapOpen starts in
        /// all. Back at the origin, a press while both devices are disconnected leaves the menu
        /// closed, and after reconnection presses toggle it open and shut again.
        /// </summary>
        [Fact]
        public void MenuOpensBelowTheMapAndIgnoresInputWhileOffOrDisconnected()
        {
            var world = World.Build();
            Play.For(0.1f);
            var canvas = world.Menu.GetComponent<Canvas>();
            world.Menu.DeactivateMenu();
            world.MenuAction.Perform(1f);
            world.Rig.transform.position = new Vector3(0, -60, 0);
            Engine.Step();
            Assert.False(canvas.enabled);
            world.Menu.ReactivateMenu();
            Engine.Step();
            Assert.True(canvas.enabled);
            world.MenuAction.Perform(1f);
            Engine.Step();
            Assert.True(canvas.enabled);
            Assert.Equal(3, Starts("MapOpen"));
            world.Rig.transform.position = Vector3.zero;
            world.MenuAction.Perform(1f);
            var devices = new[] { new UnityEngine.InputSystem.InputDevice("Left"), new UnityEngine.InputSystem.InputDevice("Right") };
            foreach (var device in devices)
                InputSystem.RaiseDeviceChange(device, InputDeviceChange.Disconnected);
            world.MenuAction.Perform(1f);
            Assert.False(canvas.enabled);
            foreach (var device in devices)
                InputSystem.RaiseDeviceChange(device, InputDeviceChange.Reconnected);
            world.MenuAction.Perform(1f);
            Assert.True(canvas.enabled);
            world.MenuAction.Perform(1f);
            Assert.False(canvas.enabled);
        }

        /// <summary>
        /// Clicks bookmarks from Credits back to Map. After each click and 0.3 s, only the matching
        /// tab is active and only its bookmark sits at x 30, with the rest at 0.
        /// </summary>
        [Fact]
        public void BookmarksSwitchTabsAndSlideOnHover()
        {
            var world = World.Build();
            Play.For(0.1f);
            var tabs = new[] { world.MapTab, world.OptionsTab, world.CreditsTab };
            var marks = new[] { world.MapBookmark, world.OptionsBookmark, world.CreditsBookmark };
            for (int i = 2; i >= 0; i--)
            {
                Click(marks[i]);
                Play.For(0.3f);
                Assert.Equal(tabs[i], tabs.Single(t => t.activeSelf));
                Assert.Equal(marks.Select((b, j) => j == i ? 30f : 0f), marks.Select(b => ((RectTransform)b.transform).anchoredPosition.x));
            }
            // Hovering the unselected Credits bookmark moves it to between 10 and 20 after 0.1 s
            // and to 30 by 0.3 s. Exit slides it back to 0 with one Hover sound. Exit on the
            // selected Map bookmark leaves it out at 30.
            var credits = (RectTransform)world.CreditsBookmark.transform;
            EventSystem.current.PointerEnter(credits.gameObject);
            Play.For(0.1f);
            Assert.InRange(credits.anchoredPosition.x, 10f, 20f);
            Play.For(0.2f);
            Assert.Equal(30f, credits.anchoredPosition.x);
            EventSystem.current.PointerExit(credits.gameObject);
            Play.For(0.3f);
            Assert.Equal(0f, credits.anchoredPosition.x);
            Assert.Equal(1, Starts("Hover"));
            EventSystem.current.PointerExit(world.MapBookmark.gameObject);
            Play.For(0.3f);
            Assert.Equal(30f, ((RectTransform)world.MapBookmark.transform).anchoredPosition.x);
        }

        /// <summary>
        /// The floor 2 panel starts shown, and each floor button swaps the panels with a Click
        /// sound, giving 2.
        /// </summary>
        [Fact]
        public void FloorButtonsSwitchPanelsAndTheIconFollowsThePlayer()
        {
            var world = World.Build();
            Play.For(0.1f);
            Assert.True(world.Floor2Panel.activeSelf && !world.Floor1Panel.activeSelf);
            Click(world.Floor1Button);
            Assert.True(world.Floor1Panel.activeSelf && !world.Floor2Panel.activeSelf);
            Click(world.Floor2Button);
            Assert.True(world.Floor2Panel.activeSelf && !world.Floor1Panel.activeSelf);
            Assert.Equal(2, Starts("Click"));

            var rig = world.Rig.transform;
            var menu = world.Menu.transform;
            // Shifts the rig on x and z by the gap between the menu's position and the point
            // (9.15, 0, -36.35) turned 130 degrees about y. With the camera at yaw 90, the floor 1
            // player icon must then sit at (1.25, -14.15), turned -140 degrees about z.
            rig.position += Quaternion.Euler(0, 130, 0) * new Vector3(9.15f, 0, -36.35f) - new Vector3(menu.position.x, 0, menu.position.z);
            world.MainCamera.transform.localEulerAngles = new Vector3(0, 90, 0);
            Play.For(0.04f);
            var icon = (RectTransform)world.PlayerIcon1.transform;
            Assert.Equal(1.25f, icon.anchoredPosition.x, 0.01f);
            Assert.Equal(-14.15f, icon.anchoredPosition.y, 0.01f);
            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, -140), icon.rotation) < 0.1f);

            var floors = new[] { world.Menu.Floor1Button, world.Menu.Floor2Button };
            var icons = new[] { world.Menu.PlayericonFloor1Parent, world.Menu.PlayericonFloor2Parent };
            // Each pair is a rig height and the floor expected there, with 0 meaning none. At 20
            // and -6.5 both floor buttons and icons are off, at 5 floor 2 is active, and at 1
            // floor 1. Index i stands for floor i + 1, and the button sprite is named Active or
            // Inactive to match.
            foreach (var (y, floor) in new[] { (20f, 0), (5f, 2), (1f, 1), (-6.5f, 0) })
            {
                rig.position = new Vector3(rig.position.x, y, rig.position.z);
                Play.For(0.04f);
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal(floor == i + 1, floors[i].ActiveState);
                    Assert.Equal(floor == i + 1, icons[i].activeSelf);
                    Assert.Equal(floor == i + 1 ? "Active" : "Inactive", floors[i].GetComponent<Image>().sprite.name);
                }
            }
        }

        /// <summary>
        /// Two clicks leave Hover instances attached to floor 1 and then floor 2, in that order.
        /// Selecting through the EventSystem sets sprites: the selected floor button shows Active,
        /// the one losing selection Inactive, and a selected teleport button Hover. The two clicks
        /// plus three selections make the five Hover starts.
        /// </summary>
        [Fact]
        public void SelectedMapButtonsLightAndClicksSelectThem()
        {
            var world = World.Build();
            Play.For(0.1f);
            var (floor1, floor2, teleport) = (world.Floor1Button.gameObject, world.Floor2Button.gameObject, world.TeleportButtons[0].gameObject);
            string Sprite(GameObject g) => g.GetComponent<Image>().sprite?.name;
            Click(world.Floor1Button);
            Click(world.Floor2Button);
            Assert.Equal(new[] { floor1, floor2 }, RuntimeManager.Instances.Where(i => i.Path == "event:/Hover").Select(i => i.AttachedTo));
            EventSystem.current.SetSelectedGameObject(floor1);
            Assert.Equal("Active", Sprite(floor1));
            EventSystem.current.SetSelectedGameObject(floor2);
            Assert.Equal(("Inactive", "Active"), (Sprite(floor1), Sprite(floor2)));
            EventSystem.current.SetSelectedGameObject(teleport);
            Assert.Equal(("Inactive", "Hover"), (Sprite(floor2), Sprite(teleport)));
            Assert.Equal(5, Starts("Hover"));
        }

        /// <summary>
        /// Clicking a teleport button mutes the LogicalMute bus at once and starts one Teleport
        /// sound. The rig reaches location 1 after the next step. The bus is still at 0 after a
        /// further 1.9 s and back at 1 by 2.1 s.
        /// </summary>
        [Fact]
        public void TeleportButtonMovesTheRigMutesAndPlays()
        {
            var world = World.Build();
            Play.For(0.1f);
            var bus = RuntimeManager.GetBus("bus:/LogicalMute");
            Click(world.TeleportButtons[1]);
            bus.getVolume(out var volume);
            Assert.Equal(0f, volume);
            Assert.Equal(1, Starts("Teleport"));
            Engine.Step();
            Assert.Equal(world.Locations[1].transform.position, world.Rig.transform.position);
            Play.For(1.9f);
            bus.getVolume(out volume);
            Assert.Equal(0f, volume);
            Play.For(0.2f);
            bus.getVolume(out volume);
            Assert.Equal(1f, volume);
        }

        /// <summary>
        /// Standing 1 unit from location 2 gives only its teleport button the Hover sprite. Leaving
        /// sets that sprite to Normal, while the other buttons keep no sprite, so their names read
        /// null.
        /// </summary>
        [Fact]
        public void LocationTriggerHighlightsItsButton()
        {
            var world = World.Build();
            Play.For(0.1f);
            var images = world.TeleportButtons.Select(b => b.GetComponent<Image>()).ToList();
            world.Rig.transform.position = world.Locations[2].transform.position + new Vector3(1, 0, 0);
            Engine.Step();
            Assert.Equal(new[] { null, null, "Hover", null }, images.Select(i => i.sprite?.name));
            world.Rig.transform.position = Vector3.zero;
            Engine.Step();
            Assert.Equal(new[] { null, null, "Normal", null }, images.Select(i => i.sprite?.name));
        }

        /// <summary>
        /// The ray shows while the action is held and stays up between 0.06 and 0.12 s after
        /// release. A ray teleport to (5, 0, 5) moves both rig and reticle there and hides the ray
        /// after the same delay.
        /// </summary>
        [Fact]
        public void TeleportRayShowsWhileHeldAndHidesAfterReleaseOrTeleport()
        {
            var world = World.Build();
            Play.For(0.1f);
            var ray = world.TeleportRay;
            Assert.False(ray.activeSelf);
            world.TeleportRayAction.Perform(1f);
            Assert.True(ray.activeSelf);
            world.TeleportRayAction.Cancel();
            Play.For(0.06f);
            Assert.True(ray.activeSelf);
            Play.For(0.06f);
            Assert.False(ray.activeSelf);
            TeleportTests.RayTeleport(world, new Vector3(5, 0, 5));
            Assert.True(new Vector3(5, 0, 5) == world.Rig.transform.position && new Vector3(5, 0, 5) == world.TeleportLine.reticle.transform.position);
            Play.For(0.06f);
            Assert.True(ray.activeSelf);
            Play.For(0.06f);
            Assert.False(ray.activeSelf);
            // The scene must hold at least one teleport area and exactly four anchors, all bound
            // to the one teleportation provider in world.Teleportation.
            var teleports = Object.FindObjectsOfType<BaseTeleportationInteractable>();
            Assert.Contains(teleports, t => t is TeleportationArea);
            Assert.Equal(4, teleports.Count(t => t is TeleportationAnchor));
            Assert.All(teleports, t => Assert.Same(world.Teleportation, t.teleportationProvider));
        }

        /// <summary>
        /// The Off button stays hidden until locomotion is turned on. Pressing On enables the move
        /// provider and swaps which of On and Off is shown.
        /// </summary>
        [Fact]
        public void LocomotionButtonsAndSpeedSliderDriveTheMoveProvider()
        {
            var world = World.Build();
            Play.For(0.1f);
            Click(world.OptionsBookmark);
            Engine.Step();
            Assert.False(world.LocomotionOff.gameObject.activeSelf);
            Click(world.LocomotionOn);
            Assert.True(world.Move.enabled && world.LocomotionOff.gameObject.activeSelf && !world.LocomotionOn.gameObject.activeSelf);
            var track = world.SpeedSlider.sliderBackground.position;
            // Dragging 45 units right from the track start sets moveSpeed to 4.25 and shows the
            // speed warning. One second of forward input then moves the rig about 4.25 on z, which
            // is speed times time. Dragging 500 to the left gives 2 and hides the warning.
            EventSystem.current.Drag(world.SpeedSlider.gameObject, new Vector2(track.x, track.y), new Vector2(track.x + 45, track.y));
            Assert.Equal(4.25f, world.Move.moveSpeed, 0.001f);
            Assert.True(world.SpeedWarning.gameObject.activeSelf);
            world.MoveAction.Perform(new Vector2(0, 1));
            Play.For(1f);
            Assert.Equal(4.25f, world.Rig.transform.position.z, 0.05f);
            EventSystem.current.Drag(world.SpeedSlider.gameObject, new Vector2(track.x - 500, track.y));
            Assert.Equal(2f, world.Move.moveSpeed, 0.001f);
            Assert.False(world.SpeedWarning.gameObject.activeSelf);
            // Turning locomotion off disables the provider, so half a second of held forward input
            // leaves the rig exactly where it was.
            Click(world.LocomotionOff);
            Assert.True(!world.Move.enabled && world.LocomotionOn.gameObject.activeSelf && !world.LocomotionOff.gameObject.activeSelf);
            var position = world.Rig.transform.position;
            Play.For(0.5f);
            Assert.Equal(position, world.Rig.transform.position);
        }

        /// <summary>
        /// With locomotion off, 1 s of forward input starts no StepOverall sound. Once it is on, 60
        /// engine steps record the time of each new step start. There must be three starts, with
        /// the last two 0.4 to 0.421 s apart.
        /// </summary>
        [Fact]
        public void LocomotionSoundsFollowMovementTurnsAndTeleports()
        {
            var world = World.Build();
            Play.For(0.1f);
            Click(world.OptionsBookmark);
            Engine.Step();
            world.MoveAction.Perform(new Vector2(0, 1));
            Play.For(1f);
            Assert.Equal(0, Starts("StepOverall"));
            Click(world.LocomotionOn);
            var times = new List<float>();
            for (int i = 0; i < 60; i++)
            {
                Engine.Step();
                if (Starts("StepOverall") > times.Count)
                    times.Add(Time.time);
            }
            Assert.Equal(3, times.Count);
            Assert.InRange(times[2] - times[1], 0.4f, 0.421f);
            // A turn while moving adds no StepSpin sound. After stopping, no more steps start, and
            // a turn then starts one spin and leaves the rig at yaw 90. A button teleport starts
            // no Steps sound.
            world.TurnAction.Perform(new Vector2(1, 0));
            Assert.Equal(0, Starts("StepSpin"));
            world.MoveAction.Cancel();
            Play.For(1f);
            Assert.Equal(3, Starts("StepOverall"));
            world.TurnAction.Perform(new Vector2(1, 0));
            Assert.Equal(1, Starts("StepSpin"));
            Assert.Equal(90f, world.Rig.transform.eulerAngles.y, 0.01f);

            Click(world.MapBookmark);
            Click(world.TeleportButtons[0]);
            Engine.Step();
            Assert.Equal(0, Starts("Steps"));
        }

        /// <summary>
        /// Entering the space zone sets isInSpace, turns off the move provider's gravity and keeps
        /// the instructions unrotated. It starts the Kosmos music and PortalEnter once each, with
        /// KosmosMusicVolume at 0.
        /// </summary>
        [Fact]
        public void SpaceZoneSwitchesGravityAndStartsMusicOnce()
        {
            var world = World.Build();
            Play.For(0.1f);
            var rig = world.Rig.transform;
            rig.position = world.SpaceZone.transform.position;
            Engine.Step();
            Assert.True(world.Gravity.isInSpace && !world.Move.useGravity);
            Assert.True(world.SpaceInstructions.transform.rotation == Quaternion.identity);
            var music = RuntimeManager.Instances.Single(i => i.Path == "event:/Kosmos");
            music.getParameterByName("KosmosMusicVolume", out var volume);
            Assert.Equal((1, 1, 0f), (music.StartCount, Starts("PortalEnter"), volume));

            // After leaving, space mode still holds at 0.9 s, by which time the music volume
            // parameter reads 1, and it has ended by 1.1 s, when gravity is back.
            rig.position = Vector3.zero;
            Play.For(0.9f);
            Assert.True(world.Gravity.isInSpace);
            music.getParameterByName("KosmosMusicVolume", out volume);
            Assert.Equal(1f, volume);
            Play.For(0.2f);
            Assert.True(!world.Gravity.isInSpace && world.Move.useGravity);

            // Re-entering with the rig rolled 180 about z turns the instructions to match. The
            // music is not restarted, and PortalEnter reaches 3, so leaving the zone also started
            // it once.
            rig.rotation = Quaternion.Euler(0, 0, 180);
            rig.position = world.SpaceZone.transform.position;
            Engine.Step();
            Assert.True(world.SpaceInstructions.transform.rotation == Quaternion.Euler(0, 0, -180));
            Assert.Equal((1, 3), (music.StartCount, Starts("PortalEnter")));
        }

        /// <summary>
        /// Trigger and grip values set on a connected left controller reach the left hand
        /// animator's floats after a step, while the right hand's floats stay at 0. After the rig
        /// is turned and moved, the left physics hand must match the tracked hand's position and
        /// rotation within one step.
        /// </summary>
        [Fact]
        public void HandsFollowDevicesAndPhysicsHandReachesItsTarget()
        {
            var world = World.Build();
            Play.For(0.1f);
            var left = world.LeftPresence.handAnimator;
            var right = world.RightHand.GetComponent<HandPresence>().handAnimator;
            Assert.Equal((0f, 0f), (left.GetFloat("Trigger"), left.GetFloat("Grip")));
            var device = InputDevices.Connect("Left Controller", InputDeviceCharacteristics.Left | InputDeviceCharacteristics.Controller | InputDeviceCharacteristics.HeldInHand);
            device.SetFeatureValue(CommonUsages.trigger, 0.7f);
            Play.For(0.04f);
            Assert.Equal((0.7f, 0f), (left.GetFloat("Trigger"), left.GetFloat("Grip")));
            device.SetFeatureValue(CommonUsages.grip, 0.4f);
            Engine.Step();
            Assert.Equal((0.7f, 0.4f), (left.GetFloat("Trigger"), left.GetFloat("Grip")));
            Assert.Equal((0f, 0f), (right.GetFloat("Trigger"), right.GetFloat("Grip")));

            world.Rig.transform.rotation = Quaternion.Euler(0, 90, 0);
            world.Rig.transform.position = new Vector3(3, 0, 1);
            Engine.Step();
            var hand = world.LeftPhysicsHand.transform;
            Assert.True(world.LeftHand.transform.position == hand.position);
            Assert.True(Quaternion.Angle(world.LeftHand.transform.rotation, hand.rotation) < 0.1f);

            // The tracked hand turns 20 degrees through yaw 180: the physics hand turns the short way.
            world.LeftHand.transform.localRotation = Quaternion.Euler(0, 170, 0);
            Engine.Step();
            world.LeftHand.transform.localRotation = Quaternion.Euler(0, -170, 0);
            Engine.Step();
            // A 20 degree turn in one fixed step needs 20 * Deg2Rad / fixedDeltaTime rad/s. The 21
            // degree bound allows that but rules out turning 340 degrees the long way.
            Assert.True(hand.GetComponent<Rigidbody>().angularVelocity.magnitude < 21 * Mathf.Deg2Rad / Time.fixedDeltaTime);
            Assert.True(Quaternion.Angle(world.LeftHand.transform.rotation, hand.rotation) < 0.1f);
        }

        /// <summary>
        /// The hint starts with its default text. ShowHint wraps the text in a mark tag and enables
        /// canvas and line, the hint sits 0.1 above the left hand, and the line runs from lineStart
        /// to (2.5, 1, 2). HideHint turns both off, after which the hint stays put when the rig
        /// moves.
        /// </summary>
        [Fact]
        public void BillboardShowsHintFollowsParentAndDrawsLine()
        {
            var world = World.Build();
            Play.For(0.1f);
            var hint = world.Hint;
            var line = hint.GetComponent<LineRenderer>();
            Assert.Equal("Sample Text", hint.tmpText.text);
            hint.ShowHint("Grab the bow");
            hint.SetLineTarget(world.HintTarget);
            world.Rig.transform.position = new Vector3(3, 0, 0);
            Engine.Step();
            Assert.True(hint.canvas.enabled && line.enabled);
            Assert.Equal("<mark=#000000BB>Grab the bow", hint.tmpText.text);
            Assert.True(world.LeftHand.transform.position + new Vector3(0, 0.1f, 0) == hint.transform.position);
            Assert.True(hint.lineStart.position == line.GetPosition(0) && new Vector3(2.5f, 1, 2) == line.GetPosition(1));
            hint.HideHint();
            var position = hint.transform.position;
            world.Rig.transform.position = Vector3.zero;
            Engine.Step();
            Assert.False(hint.canvas.enabled || line.enabled);
            Assert.Equal(position, hint.transform.position);
        }
    }
}
