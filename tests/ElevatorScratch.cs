using Example;
using UnityEngine;
using Xunit;
namespace Tests
{
    public class ElevatorScratch
    {
        [Fact]
        public void Scratch()
        {
            var w = World.Build();
            w.LeftHand.transform.position = w.LiftCloseButton.transform.position; Play.For(0.1f);
            w.LeftHand.transform.localPosition = Vector3.zero; Play.For(0.6f);
            w.LeftHand.transform.position = w.LiftOpenButton.transform.position; Play.For(0.1f);
            w.LeftHand.transform.localPosition = Vector3.zero;
            w.LeftHand.transform.position = w.LiftCloseButton.transform.position; Play.For(0.1f);
            w.LeftHand.transform.localPosition = Vector3.zero; Play.For(20);
            System.Console.WriteLine("SCRATCH1 " + w.Lift.state + " " + w.LiftCloseButton.targetRenderers[0].sharedMaterial.name);
            w = World.Build();
            w.LeftHand.transform.position = w.LiftCallButtons[1].transform.position; Play.For(0.1f);
            w.LeftHand.transform.localPosition = Vector3.zero; Play.For(1);
            w.LeftHand.transform.position = w.LiftCallButtons[0].transform.position; Play.For(0.1f);
            w.LeftHand.transform.localPosition = Vector3.zero; Play.For(30);
            System.Console.WriteLine("SCRATCH2 " + w.Lift.currentFloor + " " + w.Lift.state + " " + w.LiftCallButtons[0].targetRenderers[0].sharedMaterial.name);
        }
    }
}
