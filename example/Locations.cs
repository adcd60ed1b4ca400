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
                var location = Obj(LocationNames[i], null, LocationPositions[i] + new Vector3(0, 0, -8));
                location.AddComponent<TeleportationAnchor>();
                var teleportLocation = location.AddComponent<TeleportLocation>();
                teleportLocation.Name = LocationNames[i];
                var area = Obj("Location Trigger", location.transform);
                Box(area, new Vector3(3, 3, 3), true);
                area.AddComponent<TeleportLocationCollider>().parent = teleportLocation;
                Locations.Add(teleportLocation);
            }
            Obj("Floor").AddComponent<TeleportationArea>();
        }

        void BuildSpaceZone()
        {
            var zone = Obj("Space Zone", null, new Vector3(0, 0, -100));
            Box(zone, new Vector3(10, 10, 10), true);
            SpaceInstructions = Obj("Space Instructions", zone.transform, new Vector3(0, 2, 0));
            SpaceZone = zone.AddComponent<SpaceEnterCollider>();
            SpaceZone.InstructionText = SpaceInstructions;
        }
    }
}
