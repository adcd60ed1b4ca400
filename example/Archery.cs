/*
 * Assembles the archery range at the first area position. It builds a trigger root holding a
 * networked ArcheryRange and its score board, the start and practice targets, and the bow with its
 * string and notch. The notch spawns an arrow prefab, a pooler holds the arrow and target prefabs,
 * and a name keyboard feeds a score board. Each object is built before any component that
 * references it. The finished components are also kept in public fields of World.
 */
using System.Collections.Generic;
using _PROJECT.Multiplayer.NewBow;
using _PROJECT.Scripts.Bow;
using _PROJECT.Scripts.Bow.Extra;
using FishNet.Object;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;

namespace Example
{
    public partial class World
    {
        /// <summary>
        /// Layer 12 is taken by OcclusionLayer in the car build. The arrow's cast mask below is
        /// derived from these two values, so changing either changes which layers arrows ignore.
        /// </summary>
        public const int RangeTriggerLayer = 10, ArrowLayer = 11;
        public ArcheryRange Archery;
        public StartTarget ArcheryStart;
        public Target PracticeTarget;
        public Bow Bow;
        public TwoHandedBowNotch BowNotch;
        public XRBaseInteractable BowString;
        public KeyboardManager Keyboard;
        public ScoreBoard ScoreBoard;

        // The player stands near z -2 and shoots along +z: the bow at z -1, the start target at z 5,
        // the practice target at x -4 z 3, targets crossing x -8..8 at z 10..14. The range's trigger
        // (z -5..15) stays clear of the teleport location (z -9.5..-6.5).
        void BuildArchery()
        {
            // LocationPositions[0] pairs with LocationNames[0], so the range shares its area with
            // the Archery Range teleport location. That location's anchor sits 8 units back, at
            // local z -8.
            var root = Obj("Archery Range", null, LocationPositions[0]);
            root.layer = RangeTriggerLayer;
            Box(root, new Vector3(20, 6, 20), true).center = new Vector3(0, 3, 5);
            root.AddComponent<NetworkObject>();
            Archery = root.AddComponent<ArcheryRange>();
            // At z 16 the board sits just past the trigger's far edge at z 15.
            var board = UI("Range Board", root.transform, new Vector3(0, 5, 16), 400, 200);
            board.AddComponent<Canvas>();
            Archery.highScoreText = Text("High Score", board.transform);
            Archery.timeLeftText = Text("Time Left", board.transform);
            Archery.scoreText = Text("Score", board.transform);
            // Targets travel between these two points. With the random offsets below, y spans 3 ±
            // 1 = 2..4 and z spans 12 ± 2 = 10..14, while x stays on the -8..8 line.
            Archery.targetStartPosition = Obj("Target Start", root.transform, new Vector3(-8, 3, 12)).transform;
            Archery.targetEndPosition = Obj("Target End", root.transform, new Vector3(8, 3, 12)).transform;
            Archery.minRandomOffset = new Vector3(0, -1, -2);
            Archery.maxRandomOffset = new Vector3(0, 1, 2);

            var points = Engine.Prefab("Points Text");
            points.AddComponent<NetworkObject>();
            points.AddComponent<PointsText>().text = Text("Text", points.transform);
            // The target prefab is handed the points-text prefab built just above, so that prefab
            // has to exist first.
            var target = Archery.targetPrefab = Engine.Prefab("Archery Target");
            target.AddComponent<NetworkObject>();
            target.AddComponent<MeshRenderer>();
            Box(target, new Vector3(1, 1, 0.2f));
            target.AddComponent<ArcheryTarget>().pointsText = points;

            var start = Obj("Start Target", root.transform, new Vector3(0, 1.3f, 5));
            start.AddComponent<MeshRenderer>();
            Box(start, new Vector3(1, 1, 0.2f));
            start.AddComponent<NetworkObject>();
            // The range and the start target reference each other, so both assignments are needed.
            ArcheryStart = Archery.startTarget = start.AddComponent<StartTarget>();
            ArcheryStart.archeryRange = Archery;
            ArcheryStart.textCanvas = UI("Start Text", start.transform, new Vector3(0, 0.8f, 0)).AddComponent<Canvas>();
            Text("Label", ArcheryStart.textCanvas.transform, "Shoot to start");

            var practice = Obj("Practice Target", root.transform, new Vector3(-4, 1.3f, 3));
            practice.AddComponent<MeshRenderer>();
            // The practice target has a Rigidbody with gravity off, so it does not fall. Unlike
            // the start target, it gets no NetworkObject.
            practice.AddComponent<Rigidbody>().useGravity = false;
            Box(practice, new Vector3(1, 1, 0.2f));
            PracticeTarget = practice.AddComponent<Target>();
            PracticeTarget.otherMaterial = new Material { name = "Target Hit" };

            var arrow = Engine.Prefab("Arrow");
            arrow.layer = ArrowLayer;
            // The collider spans z -0.3..0.5 (centre 0.1, length 0.8), so the tip at z 0.5 lies on
            // its front face.
            Box(arrow, new Vector3(0.05f, 0.05f, 0.8f)).center = new Vector3(0, 0, 0.1f);
            arrow.AddComponent<Rigidbody>();
            arrow.AddComponent<NetworkObject>();
            var caster = arrow.AddComponent<ArrowCaster>();
            Set(caster, "tip", Obj("Tip", arrow.transform, new Vector3(0, 0, 0.5f)).transform);
            // ~(1 << 10 | 1 << 11) clears only bits 10 and 11. The arrow's mask therefore skips
            // the range trigger and other arrows but includes every other layer.
            Set(caster, "layerMask", (LayerMask)~(1 << RangeTriggerLayer | 1 << ArrowLayer));
            Set(caster, "speed", 2000f);
            arrow.AddComponent<Arrow>();

            var bow = Obj("Bow", root.transform, new Vector3(0, 1.3f, -1));
            Box(bow, new Vector3(0.1f, 1.2f, 0.1f));
            bow.AddComponent<NetworkObject>();
            Bow = bow.AddComponent<Bow>();
            // The string sits 0.05 behind the bow's origin. Pull runs from the origin to z -0.6, a
            // draw length of 0.6.
            var bowString = Obj("Bow String", bow.transform, new Vector3(0, 0, -0.05f));
            Box(bowString, new Vector3(0.1f, 0.1f, 0.1f));
            BowString = bowString.AddComponent<XRBaseInteractable>();
            var notch = Obj("Notch", bow.transform);
            BowNotch = notch.AddComponent<TwoHandedBowNotch>();
            BowNotch.bowString = BowString;
            BowNotch.pullStart = Obj("Pull Start", bow.transform).transform;
            BowNotch.pullEnd = Obj("Pull End", bow.transform, new Vector3(0, 0, -0.6f)).transform;
            // The spawner gets the same arrow prefab object that the pooler lists below.
            Set(notch.AddComponent<ArrowSpawner>(), "arrowPrefab", arrow);

            var pooler = Obj("Object Pooler", root.transform);
            pooler.AddComponent<NetworkObject>();
            pooler.AddComponent<InitialObjectPooler>().pooledPrefabs = new List<GameObject> { arrow, target };

            var keyboard = UI("Keyboard", root.transform, new Vector3(-2, 1.2f, -3), 600, 200);
            keyboard.AddComponent<Canvas>();
            keyboard.AddComponent<NetworkObject>();
            Keyboard = Archery.keyboardManager = keyboard.AddComponent<KeyboardManager>();
            Keyboard.nameTextField = Text("Name", keyboard.transform);
            Keyboard.scoreTextField = Text("Score", keyboard.transform);
            Keyboard.placeHolderText = "Enter your name";
            Keyboard.letterButtons = new List<Button>();
            // Letters are added a..z in order, so letterButtons holds 26 buttons, with index 0 =
            // 'a' and index 25 = 'z'.
            for (char c = 'a'; c <= 'z'; c++)
                Keyboard.letterButtons.Add(Button(c.ToString(), keyboard.transform, c.ToString()));
            Keyboard.shiftButton = Button("Shift", keyboard.transform, "Shift");
            Keyboard.backspaceButton = Button("Backspace", keyboard.transform, "Backspace");
            Keyboard.enterButton = Button("Enter", keyboard.transform, "Enter");
            Keyboard.spaceButton = Button("Space", keyboard.transform, "Space");

            var scoreBoard = UI("Score Board", root.transform, new Vector3(6, 2, -3), 300, 400);
            scoreBoard.AddComponent<Canvas>();
            // The score board is reachable only through the keyboard, so it is assigned after the
            // keyboard component exists.
            ScoreBoard = Keyboard.scoreBoard = scoreBoard.AddComponent<ScoreBoard>();
            ScoreBoard.scoreText = Text("Scores", scoreBoard.transform);
        }
    }
}
