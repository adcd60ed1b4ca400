/*
 * Touches treasures with the left hand and then checks the counter text, which treasure renderers
 * are hidden, and how many tray objects are shown in each row.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TreasureHuntTests
    {
        [Fact]
        public void HandCollectsEachTreasureOnceAndShowsItsRow()
        {
            var world = World.Build();
            Play.For(0.1f);
            Assert.Equal("0/8 objects collected", world.TreasureCounter.text);
            var hand = world.LeftHand.transform;
            // Treasure 0 is touched twice, so the count must rise only once and reach 2 in all.
            foreach (var i in new[] { 0, 2, 0 })
            {
                hand.position = world.Treasures[i].transform.position;
                Play.For(0.1f);
                hand.position = Vector3.up * 50;
                Play.For(0.1f);
            }
            // A plain box placed on treasure 7 must not collect it, since only the hand collects.
            var stone = World.Obj("Stone", null, world.Treasures[7].transform.position);
            World.Box(stone, Vector3.one);
            Play.For(0.1f);
            Assert.Equal("2/8 objects collected", world.TreasureCounter.text);
            Assert.Equal(new[] { false, true, false, true, true, true, true, true }, world.Treasures.Select(t => t.GetComponent<Renderer>().enabled));
            // The expected counts of active objects in rows one to four are 2, 2, 0 and 0.
            Assert.Equal(new[] { 2, 2, 0, 0 }, new[] { world.Tray.row1, world.Tray.row2, world.Tray.row3, world.Tray.row4 }.Select(r => r.Count(g => g.activeSelf)));
        }
    }
}
