/*
 * Checks a grid actor driven by keyboard cards: the four cards list their actions and keys, and
 * each key press moves the actor one unit per engine step. Clicking a card opens a rebind panel
 * that takes the next key. A map camera trails the actor over time. Positions are compared
 * exactly, so each move must land on whole units.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GridTests
    {
        [Fact]
        public void KeysMoveTheActorOneUnitAndTheMapEdgeStopsIt()
        {
            var world = World.Build();
            Engine.Step();
            Assert.Equal(new[] { "Move Up", "Move Left", "Move Down", "Move Right" }, world.CardDescriptions.Select(t => t.text));
            Assert.Equal(new[] { "W", "A", "S", "D" }, world.CardKeys.Select(t => t.text));
            // The actor starts at x 509: one D reaches 510, a second D leaves it there at the map
            // edge, and S then lowers y to -1.
            Input.PressKey(KeyCode.D);
            Engine.Step();
            Assert.Equal(new Vector3(510, 0, 500), world.Actor.transform.position);
            Input.PressKey(KeyCode.D);
            Engine.Step();
            Input.PressKey(KeyCode.S);
            Engine.Step();
            Assert.Equal(new Vector3(510, -1, 500), world.Actor.transform.position);
        }

        [Fact]
        public void RebindingReplacesTheKey()
        {
            var world = World.Build();
            Engine.Step();
            Assert.False(world.Rebind.gameObject.activeSelf);
            world.EventSystem.Click(world.CardButtons[3].gameObject);
            Assert.True(world.Rebind.gameObject.activeSelf);
            Assert.Equal("Enter new key for\nMove Right", world.RebindInstruction.text);
            Input.PressKey(KeyCode.L);
            Engine.Step();
            Assert.False(world.Rebind.gameObject.activeSelf);
            Assert.Equal("L", world.CardKeys[3].text);
            // With Move Right rebound to L, D no longer moves the actor (x stays at 509), while L
            // moves it to 510.
            Input.PressKey(KeyCode.D);
            Engine.Step();
            Assert.Equal(509, world.Actor.transform.position.x);
            Input.PressKey(KeyCode.L);
            Engine.Step();
            Assert.Equal(510, world.Actor.transform.position.x);
        }

        [Fact]
        public void MapCameraFollowsAtItsSpeedInsideTheMap()
        {
            var world = World.Build();
            Play.For(0.2f);
            // After 0.2 s the camera is at x 501, and 2.2 s in it rests exactly at (503, 0, 500)
            // instead of passing it.
            Assert.Equal(501, world.MapCamera.transform.position.x, 3);
            Play.For(2);
            Assert.Equal(new Vector3(503, 0, 500), world.MapCamera.transform.position);
        }
    }
}
