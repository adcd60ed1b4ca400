/*
 * Runs the car scene and checks its driving loop, its halt for a player ahead, its alarm, the
 * passenger seat and sound occlusion, all against the FMOD instances RuntimeManager keeps. Timings
 * add up from World.Build, so each angle or RPM value asserted mid-test depends on where on the
 * loop the car is at that moment. About 17.2 s bring the car back to its first waypoint.
 */
using System.Linq;
using Example;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CarTests
    {
        static float Param(string path, string name)
        {
            // Reads the first started instance with that path; First throws if none has started
            // yet.
            RuntimeManager.Instances.First(i => i.Path == path).getParameterByName(name, out float value);
            return value;
        }

        // Drives on, checking each frame that the car moves within 20 degrees of the way it faces.
        static void DriveFacingForward(Transform car, float seconds)
        {
            // The 1e-4 margin keeps summed 0.02 steps that land a hair under the target from
            // adding one more frame. The upper bound 1.001 lets float rounding above 1 pass. A car
            // that does not move gives a zero vector, a dot of 0, and fails.
            for (float t = 0; t < seconds - 1e-4f; t += 0.02f)
            {
                var from = car.position;
                Play.For(0.02f);
                Assert.InRange(Vector3.Dot(car.forward, (car.position - from).normalized), Mathf.Cos(20 * Mathf.Deg2Rad), 1.001f);
            }
        }

        [Fact]
        public void DrivesTheLoopFacingForwardAndSteeringIntoEachTurn()
        {
            var world = World.Build();
            var car = world.Car.transform;
            var front = world.Car.FrontTires[0].transform;
            var back = world.Car.BackTires[1].transform;
            Play.For(0.02f);
            var roll = back.localRotation;
            Play.For(0.02f);
            // The back tire rolls 5.4 degrees per 0.02 s frame, that is 270 degrees a second.
            Assert.Equal(5.4f, Quaternion.Angle(roll, back.localRotation), 1);
            DriveFacingForward(car, 2.4f);
            // 2.4 s in, the car is midway through the first corner, 30 to 60 degrees off a yaw of
            // 90.
            Assert.InRange(Quaternion.Angle(car.rotation, Quaternion.Euler(0, 90, 0)), 30f, 60f);
            // The front tire is steered 40 degrees against the body, so their right vectors have a
            // dot of about 0.766. The back tire stays straight.
            Assert.Equal(Mathf.Cos(40 * Mathf.Deg2Rad), Vector3.Dot(car.right, front.right), 2);
            Assert.Equal(1f, Vector3.Dot(car.right, back.right), 3);
            // Corners give 1300 RPM; the straight checked next gives 1450.
            Assert.Equal(1300f, Param("event:/CarModulatedDriving", "RPM"));
            DriveFacingForward(car, 2.2f);
            // Quaternion.Angle returns exactly 0 for nearly equal rotations, so the exact
            // comparison holds once the car has finished turning.
            Assert.Equal(0f, Quaternion.Angle(car.rotation, Quaternion.identity));
            Assert.Equal(1f, Vector3.Dot(car.right, front.right), 3);
            Assert.Equal(1450f, Param("event:/CarModulatedDriving", "RPM"));
            // 0.04 + 2.4 + 2.2 + 12.6 = 17.24 s, one full loop back to the first waypoint.
            DriveFacingForward(car, 12.6f);
            Assert.Same(world.Waypoints[0], world.Car._waypoint);
        }

        [Fact]
        public void HaltsOnlyForAPlayerInFrontAndResumes()
        {
            var world = World.Build();
            var car = world.Car;
            Play.For(2.6f);
            // 2.6 s in, the car is about 45 degrees into the first corner, as the next comment's
            // setup needs.
            Assert.InRange(Quaternion.Angle(car.transform.rotation, Quaternion.Euler(0, 90, 0)), 40f, 50f);
            // Midway through the first corner the trigger is turned about 45 degrees: a player
            // beside it is inside its world-aligned bounds but outside the box itself.
            var crate = new GameObject("Crate");
            World.Box(crate, Vector3.one);
            // A crate 4 ahead inside the trigger keeps the car at full speed, so a non-player
            // object there does not halt it.
            crate.transform.position = car.transform.TransformPoint(new Vector3(0, 0.5f, 4));
            world.Rig.transform.position = car.transform.TransformPoint(new Vector3(3.5f, 0, 4));
            Play.For(0.2f);
            Assert.Equal(5f, car.StraightSpeed);
            // A player 6 straight ahead slows the car within 0.5 s and stops it within 2.5 s,
            // playing the stop sound once.
            world.Rig.transform.position = car.transform.TransformPoint(new Vector3(0, 0, 6));
            Play.For(0.5f);
            Assert.InRange(car.StraightSpeed, 1f, 4f);
            Assert.Equal(475f, Param("event:/CarModulatedDriving", "RPM"));
            Play.For(2f);
            Assert.Equal(0f, car.StraightSpeed);
            Assert.Equal(0f, car.rotationSpeed);
            Assert.Equal(1, RuntimeManager.Instances.First(i => i.Path == "event:/BoltCarStopSound").StartCount);
            // A hand leaves the trigger while the body stays inside: the car stays halted.
            world.RightHand.transform.position = car.transform.TransformPoint(new Vector3(0, 1, -3));
            var stopped = car.transform.position;
            Play.For(1f);
            Assert.Equal(stopped, car.transform.position);
            // One frame after the player leaves, the RPM is back at its driving value; full speed
            // and turning return within 1.1 s.
            world.Rig.transform.position = Vector3.zero;
            Play.For(0.02f);
            Assert.Equal(1450f, Param("event:/CarModulatedDriving", "RPM"));
            Play.For(1.1f);
            Assert.Equal(5f, car.StraightSpeed);
            Assert.Equal(30f, car.rotationSpeed);
        }

        [Fact]
        public void AlarmFlashesWhileSomethingIsInside()
        {
            var world = World.Build();
            var alarm = world.CarAlarm;
            // Renderer.material returns the same per-renderer copy on each access, so this handle
            // sees the emission changes later on.
            var material = alarm.carObjectWithRenderer.GetComponent<Renderer>().material;
            var glow = material.GetColor("_EmissionColor");
            Play.For(0.1f);
            Assert.False(alarm._carAlarm.isPlaying);
            // Standing in the alarm starts the sound with spotlight2 lit. Half a second later both
            // lights are off and the emission is black.
            world.Rig.transform.position = alarm.transform.position;
            Play.For(0.1f);
            Assert.True(alarm._carAlarm.isPlaying);
            Assert.Equal(800f, alarm.spotlight2.intensity);
            Play.For(0.5f);
            Assert.Equal(0f, alarm.spotlight1.intensity);
            Assert.Equal(0f, alarm.spotlight2.intensity);
            Assert.Equal(Color.black, material.GetColor("_EmissionColor"));
            // After the rig leaves, within 1 s the sound has stopped and spotlight1 and the
            // original glow are back.
            world.Rig.transform.position = Vector3.zero;
            Play.For(1f);
            Assert.False(alarm._carAlarm.isPlaying);
            Assert.Equal(800f, alarm.spotlight1.intensity);
            Assert.Equal(glow, material.GetColor("_EmissionColor"));
        }

        [Fact]
        public void PassengerRidesALoopAndTheExitButtonLetsHimOut()
        {
            var world = World.Build();
            var canvas = world.Menu.GetComponent<Canvas>();
            Play.For(0.5f);
            // The rig stands 2.5 to the car's left while the hand touches the seat button. One
            // frame later the rig is parented to the seat, the camera offset faces the seat's way,
            // and locomotion is switched off.
            world.Rig.transform.position = world.Car.transform.TransformPoint(new Vector3(-2.5f, 0, 0));
            world.RightHand.transform.position = world.SeatButton.transform.position;
            Play.For(0.02f);
            Assert.Same(world.Seat.transform, world.Rig.transform.parent);
            Assert.Equal(0f, Quaternion.Angle(world.Seat.transform.rotation, world.CameraOffset.rotation), 1);
            Assert.False(world.Locomotion.gameObject.activeSelf);
            // The seat is taken, so poking its button only pushes it down: from above, then 0.12 in.
            var seatButton = world.SeatButton.transform;
            world.RightHand.transform.position = seatButton.TransformPoint(new Vector3(0, 0.05f, 0));
            Play.For(0.02f);
            world.RightHand.transform.position = seatButton.TransformPoint(new Vector3(0, -0.12f, 0));
            Play.For(0.02f);
            // Pushing 0.12 in leaves the button at -0.11 local y, within three decimals.
            Assert.Equal(-0.11f, world.SeatButton.button.localPosition.y, 3);
            // While seated, the menu action hides the menu canvas and sets the global
            // CarPassengerLogic parameter to 2. The same action after exit shows the canvas and
            // sets it to 0.
            world.MenuAction.Perform(1f);
            Assert.False(canvas.enabled);
            RuntimeManager.StudioSystem.getParameterByName("CarPassengerLogic", out float logic);
            Assert.Equal(2f, logic);
            // 17.2 s matches one loop, so the car has carried the seated rig back to its first
            // waypoint.
            Play.For(17.2f);
            Assert.Same(world.Waypoints[0], world.Car._waypoint);
            Assert.Equal(5f, world.Car.StraightSpeed);
            world.RightHand.transform.position = world.ExitButton.transform.position;
            Play.For(0.02f);
            Assert.Null(world.Rig.transform.parent);
            // The exit button unparents the rig, puts it within 0.11 of the exit spot and turns
            // locomotion back on.
            Assert.InRange(Vector3.Distance(world.Seat.ExitSpot.transform.position, world.Rig.transform.position), 0f, 0.11f);
            Assert.True(world.Locomotion.gameObject.activeSelf);
            world.MenuAction.Perform(1f);
            Assert.True(canvas.enabled);
            RuntimeManager.StudioSystem.getParameterByName("CarPassengerLogic", out logic);
            Assert.Equal(0f, logic);
            // For 50 frames the rig, now standing by the seat, is never taken back into it.
            for (int i = 0; i < 50; i++)
            {
                Play.For(0.02f);
                Assert.Null(world.Rig.transform.parent);
            }
            Assert.Equal(5f, world.Car.StraightSpeed);
        }

        [Fact]
        public void GarageBetweenCameraAndCarOccludesItsSound()
        {
            var world = World.Build();
            // With the rig here the garage lies between camera and car, giving an occlusion of 1.
            // At the origin it is 0.
            world.Rig.transform.position = new Vector3(2, 0, 117);
            Play.For(0.02f);
            Assert.Equal(1f, Param("event:/CarModulatedDriving", "Occlusion"));
            world.Rig.transform.position = Vector3.zero;
            Play.For(0.02f);
            Assert.Equal(0f, Param("event:/CarModulatedDriving", "Occlusion"));
        }
    }
}
