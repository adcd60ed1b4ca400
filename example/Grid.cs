/*
 * Builds a grid-movement scene far from the VR areas, at (500,0,500). It contains a map with fixed
 * bounds, an actor, an orthographic camera that follows the actor, and a canvas of four control
 * cards with a hidden rebind menu. The input handler is wired last, after the actor, cards and
 * menu it receives all exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class World
    {
        public MapInfo Map;
        public GridMovement Actor;
        public InputHandler Keys;
        public List<ControlCard> ControlCards = new List<ControlCard>();
        public List<Text> CardDescriptions = new List<Text>();
        public List<Text> CardKeys = new List<Text>();
        public List<Button> CardButtons = new List<Button>();
        public RebindMenu Rebind;
        public Text RebindInstruction;
        public CameraMovement MapCamera;

        void BuildGrid()
        {
            // The grid lies in world x,y: bounds x 490..510, y -6..6, at z 500.
            var grid = Obj("Grid", null, new Vector3(500, 0, 500));
            Map = grid.AddComponent<MapInfo>();
            Map.MinCoordinate = new Vector2Int(490, -6);
            Map.MaxCoordinate = new Vector2Int(510, 6);
            // Local x 9 puts the actor at world x 509, inside the 490..510 bound. Its y of 0 is
            // mid-range.
            Actor = Obj("Actor", grid.transform, new Vector3(9, 0, 0)).AddComponent<GridMovement>();

            var cameraRig = Obj("Map Camera", grid.transform);
            MapCamera = cameraRig.AddComponent<CameraMovement>();
            Set(MapCamera, "target", Actor.transform);
            Set(MapCamera, "speed", 5f);
            var camera = Obj("Camera", cameraRig.transform, new Vector3(0, 0, -10)).AddComponent<Camera>();
            camera.orthographic = true;
            // Size 5 shows 10 units vertically, and aspect 1.6 makes the view 16 units wide.
            camera.orthographicSize = 5;
            camera.aspect = 1.6f;

            var canvas = UI("Controls Canvas", grid.transform, new Vector3(0, 0, 20), 400, 300);
            canvas.AddComponent<Canvas>();
            var menu = UI("Rebind Menu", canvas.transform);
            Rebind = menu.AddComponent<RebindMenu>();
            RebindInstruction = UI("Instruction", menu.transform).AddComponent<Text>();
            Set(Rebind, "instruction", RebindInstruction);
            // The menu is hidden only after its instruction text has been wired.
            menu.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                // Cards stack 40 apart: i=0..3 gives y 60, 20, -20, -60.
                var cardObject = UI("Control Card " + i, canvas.transform, new Vector3(0, 60 - 40 * i, 0), 300, 30);
                var card = cardObject.AddComponent<ControlCard>();
                var description = UI("Description", cardObject.transform).AddComponent<Text>();
                var key = UI("Key", cardObject.transform).AddComponent<Text>();
                Set(card, "description", description);
                Set(card, "key", key);
                var button = Button("Rebind Button", cardObject.transform, "Rebind");
                // Each Rebind button calls Rebind on its own card.
                button.onClick.AddListener(card.Rebind);
                ControlCards.Add(card);
                CardDescriptions.Add(description);
                CardKeys.Add(key);
                CardButtons.Add(button);
            }

            Keys = Obj("Input Handler", grid.transform).AddComponent<InputHandler>();
            Set(Keys, "currentActor", Actor);
            // The handler receives the ControlCards list object itself, already filled by the loop
            // above.
            Set(Keys, "controlCards", ControlCards);
            Set(Keys, "rebindMenu", Rebind);
        }
    }
}
