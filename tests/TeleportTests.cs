/*
 * Drives the teleport ray by holding the ray action, aiming its transform at a point, and pressing
 * and releasing select. The tests then check where the rig ends up, how many step sounds started,
 * and how gravity changes in the space zone. RayTeleport performs the full gesture, while
 * AimAndSelect leaves select held so a test can let go of the ray first.
 */
using System.Linq;
using Example;
using FMODUnity;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TeleportTests
    {
        /// <summary>
        /// Sums StartCount over every Steps sound instance created so far, so the value only grows
        /// during a test.
        /// </summary>
        static int Steps => RuntimeManager.Instances.Where(i => i.Path == "event:/Steps").Sum(i => i.StartCount);

        // Holds the ray, aims it at the target and presses select.
        static void AimAndSelect(World world, Vector3 target)
        {
            var ray = world.TeleportRay.transform;
            world.TeleportRayAction.Perform(1f);
            ray.rotation = Quaternion.LookRotation(target - ray.position);
            // A frame runs between aiming and pressing select, so the press acts on the ray's new
            // direction.
            Engine.Step();
            world.TeleportAction.Perform(1f);
            Engine.Step();
        }

        // Then releases select.
        internal static void RayTeleport(World world, Vector3 target)
        {
            AimAndSelect(world, target);
            world.TeleportAction.Cancel();
            Engine.Step();
        }

        [Fact]
        public void RayTeleportsToTheAnchorItPointsAtWithItsSound()
        {
            var world = World.Build();
            Play.For(0.1f);
            var rig = world.Rig.transform;
            // A point straight up hits no anchor, so the rig stays at the origin and no step sound
            // starts.
            RayTeleport(world, new Vector3(0, 10, 0));
            Assert.True(Vector3.zero == rig.position);
            Assert.Equal(0, Steps);
            Play.For(0.2f);
            for (int i = 0; i < 2; i++)
            {
                var anchor = world.Locations[i].transform.position;
                // Starting 4 units behind each anchor, a teleport must put the rig exactly on the
                // anchor and raise Steps by one.
                rig.position = anchor + new Vector3(0, 0, -4);
                RayTeleport(world, anchor);
                Assert.True(anchor == rig.position);
                Assert.Equal(i + 1, Steps);
                Play.For(0.2f);
            }
        }

        [Fact]
        public void LettingGoOfTheRayWhileSelectIsHeldTeleportsNowhere()
        {
            var world = World.Build();
            Play.For(0.1f);
            var rig = world.Rig.transform;
            var anchor = world.Locations[0].transform.position;
            rig.position = anchor + new Vector3(0, 0, -4);
            AimAndSelect(world, anchor);
            // Cancelling the ray while select is held hides the ray, and releasing select
            // afterwards must neither move the rig nor play a sound.
            world.TeleportRayAction.Cancel();
            Play.For(0.2f);
            Assert.False(world.TeleportRay.activeSelf);
            world.TeleportAction.Cancel();
            Play.For(0.2f);
            Assert.True(anchor + new Vector3(0, 0, -4) == rig.position);
            Assert.Equal(0, Steps);
        }

        [Fact]
        public void InSpaceTheRaySelectTurnsGravityAndTeleportsOntoTheWall()
        {
            var world = World.Build();
            Play.For(0.1f);
            var rig = world.Rig.transform;
            var zone = world.SpaceZone.transform.position;
            rig.position = zone;
            Engine.Step();
            RayTeleport(world, world.TeleportRay.transform.position + Vector3.right);
            Assert.True(new Vector3(9.81f, 0, 0) == Physics.gravity);
            Assert.True(-Vector3.right == rig.up);
            // Aiming along +X inside the zone sets gravity to +X at 9.81, tips the rig so its up
            // points along -X, and moves it 4.7 units along X, checked to three decimals.
            Assert.Equal(zone.x + 4.7f, rig.position.x, 3);
            rig.position = Vector3.zero;
            // Once the rig leaves the zone, gravity returns to -Y within 1.1 seconds.
            Play.For(1.1f);
            Assert.True(new Vector3(0, -9.81f, 0) == Physics.gravity);
        }
    }
}
