/*
 * Builds the driving car's looping waypoint route around a garage in the third area, the car that
 * follows it, and a passenger seat with buttons to sit down and get out. Waypoints are placed
 * first and linked into a ring; the car is then placed on the last one and aimed at the first. The
 * seat must exist before its buttons, because SeatTeleportButton reads the Seat field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Content.Interaction;

namespace Example
{
    public partial class World
    {
        public const int OcclusionLayer = 12;
        public CarDrivingRoutine Car;
        public List<Waypoint> Waypoints = new List<Waypoint>();
        public PassangerSeat Seat;
        public CarTeleportButton SeatButton;
        public CarTeleportButton ExitButton;

        // A loop around a garage, driven to the left from its south side: four straights joined by
        // corners of radius 10, each laid as waypoints 15 degrees apart that face along the arc, so
        // the car faces the way it drives.
        void BuildCar()
        {
            var route = Obj("Car Route", null, LocationPositions[2]);
            Vector3[] centres = { new Vector3(3, 0, 6), new Vector3(3, 0, 12), new Vector3(-3, 0, 12), new Vector3(-3, 0, 6) };
            // There are 28 waypoints, 4 corners × 7 steps: i/7 picks the corner centre and i%7 the
            // 15-degree step. For i=0 the heading is 90, the offset (0,0,-10), giving (3,0,-4).
            // For i=6 the heading is 0, giving (13,0,6). Headings fall from 90 to -270, and i=27
            // gives (-3,0,-4).
            for (int i = 0; i < 28; i++)
            {
                float heading = 90 - 90 * (i / 7) - 15 * (i % 7);
                var position = centres[i / 7] + Quaternion.Euler(0, heading, 0) * Vector3.right * 10;
                var waypoint = Obj("Waypoint " + i, route.transform, position).AddComponent<Waypoint>();
                waypoint.DesiredRotation = heading;
                Waypoints.Add(waypoint);
            }
            // The modulo closes the ring, so waypoint 27's Next is waypoint 0.
            for (int i = 0; i < Waypoints.Count; i++)
                Waypoints[i].Next = Waypoints[(i + 1) % Waypoints.Count];

            // The garage spans x -3..3 and z 6..12, exactly the rectangle of the corner centres,
            // so every waypoint lies 10 units outside it.
            var garage = Obj("Garage", route.transform, new Vector3(0, 2, 9));
            garage.layer = OcclusionLayer;
            Box(garage, new Vector3(6, 4, 6));

            // On waypoint 27, at heading 90 (facing +x), with waypoint 0 as its target, the car
            // starts on the south straight, 6 units from its first target.
            var car = Obj("Driving Car", null, Waypoints[27].transform.position);
            car.transform.rotation = Quaternion.Euler(0, 90, 0);
            Box(car, new Vector3(3, 2, 6), true).center = new Vector3(0, 1, 4);
            // The mask 1 << 12 selects only the garage's layer.
            Set(car.AddComponent<FirstPersonOcclusion>(), "occlusionLayer", (LayerMask)(1 << OcclusionLayer));
            Car = car.AddComponent<CarDrivingRoutine>();
            Car.AudioController = car.AddComponent<CarAudioController>();
            Car._stopSound = car.AddComponent<AudioSource>();
            Car._tireSound = car.AddComponent<AudioSource>();
            Car.rotationSpeed = 30;
            Car._waypoint = Waypoints[0];
            Car.FrontTires = new List<GameObject> { Obj("Tire FL", car.transform, new Vector3(-0.8f, 0.4f, 1.3f)), Obj("Tire FR", car.transform, new Vector3(0.8f, 0.4f, 1.3f)) };
            Car.BackTires = new List<GameObject> { Obj("Tire BL", car.transform, new Vector3(-0.8f, 0.4f, -1.3f)), Obj("Tire BR", car.transform, new Vector3(0.8f, 0.4f, -1.3f)) };

            var seat = Obj("Passenger Seat", car.transform, new Vector3(-0.5f, 0.5f, 0));
            Seat = seat.AddComponent<PassangerSeat>();
            Seat.ExitSpot = Obj("Exit Spot", seat.transform, new Vector3(-2, -0.5f, 0));
            SeatButton = SeatTeleportButton("Seat Button", seat.transform, new Vector3(-1.2f, 0.6f, 0));
            // The exit button is stored both in World and on the seat.
            ExitButton = Seat.ExitButton = SeatTeleportButton("Exit Button", seat.transform, new Vector3(0, 0.8f, 0.6f));
        }

        /// <summary>
        /// Reads the Seat field, so Seat has to be assigned before this is called.
        /// </summary>
        CarTeleportButton SeatTeleportButton(string name, Transform seat, Vector3 position)
        {
            var g = Obj(name, seat, position);
            Box(g, new Vector3(0.3f, 0.3f, 0.3f));
            var button = g.AddComponent<CarTeleportButton>();
            button.button = Obj("Button", g.transform).transform;
            button.passangerSeat = Seat;
            // A scene holds its serialized events even when they have no listeners.
            Set(button, "m_OnPress", new UnityEngine.Events.UnityEvent());
            Set(button, "m_OnRelease", new UnityEngine.Events.UnityEvent());
            Set(button, "m_OnValueChange", new CarTeleportButton.ValueChangeEvent());
            return button;
        }
    }
}
