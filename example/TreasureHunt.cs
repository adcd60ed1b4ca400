/*
 * Builds the treasure hunt area at (50, 0, -50): a counter label, a collection tray with four rows
 * of two hidden objects, and eight treasures with trigger boxes. Each treasure is linked to the
 * hunt, to the tray and to the tray row it belongs to. Two treasures map to each row, so the eight
 * treasures match the eight tray objects.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Example
{
    public partial class World
    {
        public TreasureHunt Hunt;
        public TMP_Text TreasureCounter;
        public CollectionTray Tray;
        public List<TreasureObject> Treasures = new List<TreasureObject>();

        void BuildTreasureHunt()
        {
            var area = Obj("Treasure Hunt", null, new Vector3(50, 0, -50));
            Hunt = area.AddComponent<TreasureHunt>();
            // The chained assignment makes Hunt.collectedText and TreasureCounter the same label,
            // on a canvas 2 units up and 3 units forward.
            TreasureCounter = Hunt.collectedText = Text("Counter", UI("Counter Canvas", area.transform, new Vector3(0, 2, 3)).transform);
            Tray = Obj("Collection Tray", area.transform, new Vector3(0, 1, 3)).AddComponent<CollectionTray>();
            var rows = new List<GameObject>[4];
            for (int r = 0; r < 4; r++)
            {
                rows[r] = new List<GameObject>();
                for (int k = 0; k < 2; k++)
                {
                    // Objects are 0.2 apart on x within a row and 0.2 apart on z between rows; for
                    // example, row 3 object 2 sits at local (0.2, 0, 0.4).
                    var shown = Obj("Row " + (r + 1) + " Object " + (k + 1), Tray.transform, new Vector3(k * 0.2f, 0, r * 0.2f));
                    shown.AddComponent<MeshRenderer>();
                    // Every tray object starts inactive.
                    shown.SetActive(false);
                    rows[r].Add(shown);
                }
            }
            Tray.row1 = rows[0];
            Tray.row2 = rows[1];
            Tray.row3 = rows[2];
            Tray.row4 = rows[3];
            for (int i = 0; i < 8; i++)
            {
                // x = i * 2 - 7 places treasure 1 at -7 and treasure 8 at 7, two units apart and
                // centred on the area.
                var treasure = Obj("Treasure " + (i + 1), area.transform, new Vector3(i * 2 - 7, 0.5f, 0));
                treasure.AddComponent<MeshRenderer>();
                Box(treasure, new Vector3(0.3f, 0.3f, 0.3f), true);
                var item = treasure.AddComponent<TreasureObject>();
                item.controller = Hunt;
                item.tray = Tray;
                // Integer division pairs the treasures: i = 0 or 1 gives row 1, and i = 6 or 7
                // gives row 4.
                item.row = i / 2 + 1;
                Treasures.Add(item);
            }
        }
    }
}
