/*
 * Places one teleport anchor per named area, each with a trigger that reports to its
 * TeleportLocation. It also lays a small floor around the start and builds a space zone holding a
 * sideways wall. Names and positions are read by the same index, so LocationNames and
 * LocationPositions must stay the same length.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace Example
{
    public partial class World
    {
        public List<TeleportLocation> Locations = new List<TeleportLocation>();
        public SpaceEnterCollider SpaceZone;
        public GameObject SpaceInstructions;

        // Each area lies far from the others and from the rig's start, so no trigger overlaps another.
        public static readonly Vector3[] LocationPositions =
        {
            new Vector3(100, 0, 0), new Vector3(-100, 0, 0), new Vector3(0, 0, 100), new Vector3(0, 0, -100)
        };

        void BuildTeleportLocations()
        {
            for (int i = 0; i < LocationNames.Length; i++)
            {
                // Each anchor sits 8 units short of its area's centre. Its 3-wide trigger then
                // spans z -9.5..-6.5 relative to that centre.
                var location = Obj(LocationNames[i], null, LocationPositions[i] + new Vector3(0, 0, -8));
                location.AddComponent<TeleportationAnchor>();
                Box(location, new Vector3(1, 0.1f, 1));
                var teleportLocation = location.AddComponent<TeleportLocation>();
                teleportLocation.Name = LocationNames[i];
                var area = Obj("Location Trigger", location.transform);
                Box(area, new Vector3(3, 3, 3), true);
                area.AddComponent<TeleportLocationCollider>().parent = teleportLocation;
                Locations.Add(teleportLocation);
            }
            // The floor around the start ends short of every area's trigger.
            var floor = Obj("Floor");
            floor.AddComponent<TeleportationArea>();
            // The floor spans x and z -10..10, with its top face at y 0.
            Box(floor, new Vector3(20, 0.1f, 20)).center = new Vector3(0, -0.05f, 0);
        }

        void BuildSpaceZone()
        {
            // The zone is centred on LocationPositions[3] and spans z -105..-95, so the Space
            // anchor at z -108 lies outside it.
            var zone = Obj("Space Zone", null, new Vector3(0, 0, -100));
            Box(zone, new Vector3(10, 10, 10), true);
            SpaceInstructions = Obj("Space Instructions", zone.transform, new Vector3(0, 2, 0));
            SpaceZone = zone.AddComponent<SpaceEnterCollider>();
            SpaceZone.InstructionText = SpaceInstructions;
            // A wall whose up faces into the zone: standing on it is standing sideways.
            var wall = Obj("Space Wall", zone.transform, new Vector3(4.8f, 0, 0));
            // A 90-degree turn about z lays the thin axis along x, so the wall spans x 4.7..4.9
            // near the zone's edge at 5.
            wall.transform.rotation = Quaternion.Euler(0, 0, 90);
            wall.AddComponent<TeleportationArea>();
            Box(wall, new Vector3(8, 0.2f, 8));
        }
    }
}
