/*
 * Places a parked car with an alarm audio source, two front lights and a body whose renderer
 * carries an orange emissive paint material. At x +30 from the car area it lies outside the
 * driving loop, whose waypoints reach only x 13.
 */
using UnityEngine;

namespace Example
{
    public partial class World
    {
        public Carbehavior CarAlarm;

        // A parked car east of the driving car's loop.
        void BuildCarAlarm()
        {
            var car = Obj("Parked Car", null, LocationPositions[2] + new Vector3(30, 0, 0));
            Box(car, new Vector3(4, 2, 6), true).center = new Vector3(0, 1, 0);
            CarAlarm = car.AddComponent<Carbehavior>();
            CarAlarm._carAlarm = car.AddComponent<AudioSource>();
            CarAlarm.spotlight1 = Obj("Spotlight L", car.transform, new Vector3(-0.7f, 0.7f, 2.2f)).AddComponent<Light>();
            CarAlarm.spotlight2 = Obj("Spotlight R", car.transform, new Vector3(0.7f, 0.7f, 2.2f)).AddComponent<Light>();
            // A single new material instance becomes the body's shared material.
            var material = new Material { name = "Car Paint" };
            material.SetColor("_EmissionColor", new Color(1, 0.5f, 0));
            CarAlarm.carObjectWithRenderer = Obj("Body", car.transform);
            CarAlarm.carObjectWithRenderer.AddComponent<MeshRenderer>().sharedMaterial = material;
        }
    }
}
