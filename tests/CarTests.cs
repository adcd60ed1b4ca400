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
            RuntimeManager.Instances.First(i => i.Path == path).getParameterByName(name, out float value);
            return value;
        }

        [Fact]
        public void DrivesTheLoopSteeringAtEachTurn()
        {
            var world = World.Build();
            var car = world.Car.transform;
            var front = world.Car.FrontTires[0].transform;
            var back = world.Car.BackTires[1].transform;
            Play.For(0.02f);
            var roll = back.localRotation;
            Play.For(0.02f);
            Assert.Equal(5.4f, Quaternion.Angle(roll, back.localRotation), 1);
            Play.For(3.2f);
            Assert.Same(world.Waypoints[1], world.Car._waypoint);
            Assert.Equal(Mathf.Cos(40 * Mathf.Deg2Rad), Vector3.Dot(car.right, front.right), 2);
            Assert.Equal(1f, Vector3.Dot(car.right, back.right), 3);
            Assert.Equal(1300f, Param("event:/CarModulatedDriving", "RPM"));
            for (int i = 0; i < 200 && world.Car._waypoint == world.Waypoints[1]; i++)
                Play.For(0.02f);
            Assert.Same(world.Waypoints[2], world.Car._waypoint);
            Assert.InRange(Quaternion.Angle(car.rotation, Quaternion.identity), 0f, 1f);
            Assert.Equal(1f, Vector3.Dot(car.right, front.right), 3);
            Assert.Equal(1450f, Param("event:/CarModulatedDriving", "RPM"));
            Play.For(6.5f);
            Assert.Same(world.Waypoints[0], world.Car._waypoint);
        }

        [Fact]
        public void HaltsForAPlayerOnlyAndResumes()
        {
            var world = World.Build();
            var car = world.Car;
            Play.For(0.5f);
            var crate = new GameObject("Crate");
            World.Box(crate, Vector3.one);
            crate.transform.position = car.transform.TransformPoint(new Vector3(0, 0.5f, 4));
            Play.For(1f);
            Assert.Equal(5f, car.StraightSpeed);
            world.Rig.transform.position = car.transform.TransformPoint(new Vector3(0, 0, 6));
            Play.For(0.5f);
            Assert.InRange(car.StraightSpeed, 1f, 4f);
            Assert.Equal(475f, Param("event:/CarModulatedDriving", "RPM"));
            Play.For(2f);
            Assert.Equal(0f, car.StraightSpeed);
            Assert.Equal(0f, car.rotationSpeed);
            Assert.Equal(1, RuntimeManager.Instances.First(i => i.Path == "event:/BoltCarStopSound").StartCount);
            var stopped = car.transform.position;
            Play.For(1f);
            Assert.Equal(stopped, car.transform.position);
            world.Rig.transform.position = Vector3.zero;
            Play.For(1.1f);
            Assert.Equal(5f, car.StraightSpeed);
            Assert.Equal(30f, car.rotationSpeed);
            Assert.Equal(1450f, Param("event:/CarModulatedDriving", "RPM"));
        }

        [Fact]
        public void AlarmFlashesWhileSomethingIsInside()
        {
            var world = World.Build();
            var alarm = world.CarAlarm;
            var material = alarm.carObjectWithRenderer.GetComponent<Renderer>().material;
            var glow = material.GetColor("_EmissionColor");
            Play.For(0.1f);
            Assert.False(alarm._carAlarm.isPlaying);
            world.Rig.transform.position = alarm.transform.position;
            Play.For(0.1f);
            Assert.True(alarm._carAlarm.isPlaying);
            Assert.Equal(800f, alarm.spotlight2.intensity);
            Play.For(0.5f);
            Assert.Equal(0f, alarm.spotlight1.intensity);
            Assert.Equal(0f, alarm.spotlight2.intensity);
            Assert.Equal(Color.black, material.GetColor("_EmissionColor"));
            world.Rig.transform.position = Vector3.zero;
            Play.For(1f);
            Assert.False(alarm._carAlarm.isPlaying);
            Assert.Equal(800f, alarm.spotlight1.intensity);
            Assert.Equal(glow, material.GetColor("_EmissionColor"));
        }

        [Fact]
        public void SeatButtonSeatsThePlayerAndExitButtonLetsThemOut()
        {
            var world = World.Build();
            var canvas = world.Menu.GetComponent<Canvas>();
            Play.For(0.5f);
            world.RightHand.transform.position = world.SeatButton.transform.position;
            Play.For(0.02f);
            Assert.Same(world.Seat.transform, world.Rig.transform.parent);
            Assert.False(world.Locomotion.gameObject.activeSelf);
            world.MenuAction.Perform(1f);
            Assert.False(canvas.enabled);
            RuntimeManager.StudioSystem.getParameterByName("CarPassengerLogic", out float logic);
            Assert.Equal(2f, logic);
            world.RightHand.transform.position = world.ExitButton.transform.position;
            Play.For(0.02f);
            Assert.Null(world.Rig.transform.parent);
            Assert.InRange(Vector3.Distance(world.Seat.ExitSpot.transform.position, world.Rig.transform.position), 0f, 0.11f);
            Assert.True(world.Locomotion.gameObject.activeSelf);
            world.MenuAction.Perform(1f);
            Assert.True(canvas.enabled);
            RuntimeManager.StudioSystem.getParameterByName("CarPassengerLogic", out logic);
            Assert.Equal(0f, logic);
        }

        [Fact]
        public void GarageBetweenCameraAndCarOccludesItsSound()
        {
            var world = World.Build();
            world.Rig.transform.position = new Vector3(10, 0, 114);
            Play.For(0.02f);
            Assert.Equal(1f, Param("event:/CarModulatedDriving", "Occlusion"));
            world.Rig.transform.position = Vector3.zero;
            Play.For(0.02f);
            Assert.Equal(0f, Param("event:/CarModulatedDriving", "Occlusion"));
        }
    }
}
