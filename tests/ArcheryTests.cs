/*
 * Plays the archery range end to end with xUnit: each test builds a fresh World, steps it with
 * Engine.Step and Play.For, and acts through the interaction manager and EventSystem clicks as a
 * player would. Started and Shoot are the shared moves: the first reaches a running game with an
 * arrow already on the notch, the second grabs the string, pulls it a fraction of its travel and
 * lets go. The tests that check saving share highscore.json in the working directory and delete it
 * first. The keyboard and pool tests start no round.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using Example;
using FishNet;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ArcheryTests
    {
        /// <summary>
        /// The single Engine.Step lets the built objects start before the button is clicked. The
        /// 0.1 s afterwards is what callers rely on to find an arrow already selected by the notch.
        /// </summary>
        static World Started()
        {
            var world = World.Build();
            Engine.Step();
            EventSystem.current.Click(world.StartPlayingButton.gameObject);
            Play.For(0.1f);
            return world;
        }

        /// <summary>
        /// A pull of 0 leaves the hand at pullStart, 1 at pullEnd and 0.5 midway. The 0.02 s
        /// between grabbing and releasing gives the scene a frame to see the pulled string before
        /// it is let go.
        /// </summary>
        static void Shoot(World world, float pull)
        {
            world.InteractionManager.SelectEnter(world.RightHand, world.BowString);
            world.RightHand.transform.position = Vector3.Lerp(world.BowNotch.pullStart.position, world.BowNotch.pullEnd.position, pull);
            Play.For(0.02f);
            world.InteractionManager.SelectExit(world.RightHand, world.BowString);
        }

        [Fact]
        public void ReleasedStringLaunchesArrowThatStartsRound()
        {
            // File.Delete does not throw when the file is absent, so this only makes sure the
            // later checks start with nothing saved.
            File.Delete("highscore.json");
            var world = Started();
            // A 10 s round is what the "Time Left: 10" text and the later 10 s wait assume.
            world.Archery.roundLength = 10;
            var arrow = (Arrow)world.BowNotch.firstInteractableSelected;
            Assert.Equal(world.BowNotch.transform.position, arrow.transform.position);
            Shoot(world, 0.5f);
            Assert.False(world.BowNotch.hasSelection);
            var velocity = arrow.GetComponent<Rigidbody>().velocity;
            // Half a pull gives half of 2000 times one physics step; at a fixedDeltaTime of 0.02
            // that is 20 along z.
            Assert.Equal(0.5f * 2000 * Time.fixedDeltaTime, velocity.z, 3);
            Assert.Equal(0, velocity.x + velocity.y, 3);
            // After 0.5 s the arrow has been switched off at roughly the height it left the bow.
            // The start object's collider is disabled, and exactly one target exists, which is how
            // the round's start is seen.
            Play.For(0.5f);
            Assert.False(arrow.gameObject.activeSelf);
            Assert.InRange(arrow.transform.position.y, 0.8f, 1.2f);
            Assert.False(world.ArcheryStart.GetComponent<BoxCollider>().enabled);
            Assert.Single(Object.FindObjectsOfType<ArcheryTarget>());
            Assert.Equal("Time Left: 10", world.Archery.timeLeftText.text);
            // 1.2 s after the shot the notch holds another arrow, not the one that was fired.
            Play.For(0.7f);
            Assert.NotNull(world.BowNotch.firstInteractableSelected);
            Assert.NotSame(arrow, world.BowNotch.firstInteractableSelected);
            // Nobody in the range at round end: no keyboard, nothing saved.
            Play.For(10);
            Assert.True(world.ArcheryStart.GetComponent<MeshRenderer>().enabled);
            Assert.Equal("", world.Archery.timeLeftText.text);
            Assert.False(world.Keyboard.gameObject.activeSelf);
            Assert.False(File.Exists("highscore.json"));
            Assert.Equal("High Score: 0", world.Archery.highScoreText.text);
        }

        [Fact]
        public void HitTargetScoresAndRoundEndHandsKeyboardAndHighScore()
        {
            File.Delete("highscore.json");
            var world = Started();
            world.Archery.roundLength = 10;
            // The earlier test notes that nobody in the range means no keyboard; moving the rig
            // here is what makes the round end hand over the keyboard.
            world.Rig.transform.position = new Vector3(100, 0, -2);
            Shoot(world, 1);
            // 1.2 s gives the first round time to spawn its target and notch a new arrow before
            // the bow is aimed.
            Play.For(1.2f);
            var target = Object.FindObjectOfType<ArcheryTarget>();
            // Puts the bow 3 back from the target and 0.2 to its side, so the full-pull shot along
            // z meets it.
            world.Bow.transform.position = target.transform.position + new Vector3(0.2f, 0, -3);
            Shoot(world, 1);
            Play.For(0.2f);
            // The score is the target's distance to targetEndPosition, rounded to a whole number:
            // a distance of 6.6 scores 7. Math.Round rounds halves to even, so 2.5 scores 2.
            var score = (float)Math.Round(Vector3.Distance(target.transform.position, world.Archery.targetEndPosition.position));
            Assert.True(score > 0);
            Assert.False(target.gameObject.activeSelf);
            Assert.Equal($"Score: {score}", world.Archery.scoreText.text);
            Assert.Equal(score.ToString(), Object.FindObjectOfType<PointsText>().text.text);
            Play.For(2);
            Assert.Null(Object.FindObjectOfType<PointsText>());
            // About 11.4 s have passed since the first shot started the round, so the 10 s round
            // is over here.
            Play.For(8);
            Assert.True(world.Keyboard.gameObject.activeSelf);
            Assert.Equal(world.Menu.transform.position, world.Keyboard.transform.position);
            Assert.Equal(score.ToString(), world.Keyboard.scoreTextField.text);
            // The file holds the score after a colon, so the round end has saved it before any
            // name is typed.
            Assert.Contains($":{score}", File.ReadAllText("highscore.json"));
            // The letter keys are found by their GameObject names, so this types "bob".
            foreach (var key in new[] { "b", "o", "b" })
                EventSystem.current.Click(world.Keyboard.letterButtons.First(b => b.name == key).gameObject);
            EventSystem.current.Click(world.Keyboard.enterButton.gameObject);
            Assert.Equal($"bob: {score}", world.ScoreBoard.scoreText.text);
            Assert.False(world.Keyboard.gameObject.activeSelf);

            // A fresh world fires no arrow, yet after 10 s its high score text shows the value
            // read back from the file.
            world = Started();
            Play.For(10);
            Assert.Equal($"High Score: {score}", world.Archery.highScoreText.text);
        }

        [Fact]
        public void ArrowHitTurnsAndPushesThePracticeTarget()
        {
            var world = Started();
            var target = world.PracticeTarget;
            var arrow = (Arrow)world.BowNotch.firstInteractableSelected;
            world.Bow.transform.position = target.transform.position + new Vector3(0, 0, -2);
            Shoot(world, 1);
            Play.For(0.2f);
            Assert.Same(target.otherMaterial, target.GetComponent<MeshRenderer>().material);
            // Vector3 == is Unity's approximate comparison, so float noise in the pushed velocity
            // still passes. The expected value is forceAmount applied along the arrow's heading
            // for one physics step.
            Assert.True(arrow.transform.forward * (target.forceAmount * Time.fixedDeltaTime) == target.GetComponent<Rigidbody>().velocity);
        }

        [Fact]
        public void ArrowPulledFromAWallFliesWhenShotAgain()
        {
            var world = Started();
            // A thin 2 by 2 wall 2 in front of the bow stops the first shot before it reaches the
            // start object.
            World.Box(World.Obj("Wall", null, world.Bow.transform.position + new Vector3(0, 0, 2)), new Vector3(2, 2, 0.2f));
            var arrow = (Arrow)world.BowNotch.firstInteractableSelected;
            Shoot(world, 1);
            Play.For(1.2f);
            // The player takes the new arrow off the bow, pulls the first out of the wall, carries
            // the bow past the wall and notches the first arrow again.
            world.InteractionManager.SelectEnter(world.LeftHand, world.BowNotch.firstInteractableSelected);
            world.RightHand.transform.position = arrow.transform.position;
            world.InteractionManager.SelectEnter(world.RightHand, arrow);
            // Carries the bow 3 further on, past the wall, while the right hand holds the
            // pulled-out arrow.
            world.Bow.transform.position += new Vector3(0, 0, 3);
            Play.For(1.1f);
            world.RightHand.transform.position = world.BowNotch.transform.position;
            world.InteractionManager.SelectEnter(world.BowNotch, arrow);
            Shoot(world, 1);
            Play.For(0.2f);
            // The start collider being off shows that the once-stuck arrow flew again and reached
            // the start object.
            Assert.False(world.ArcheryStart.GetComponent<BoxCollider>().enabled);
        }

        [Fact]
        public void KeyboardShiftBackspaceLimitAndEmptyEnter()
        {
            // No start click here: only 0.02 s of play, with the keyboard still hidden, before
            // Activate opens it.
            var world = World.Build();
            Play.For(0.02f);
            var keyboard = world.Keyboard;
            var a = keyboard.letterButtons[0];
            void Press(params Button[] buttons)
            {
                foreach (var button in buttons)
                    EventSystem.current.Click(button.gameObject);
            }
            Assert.False(keyboard.gameObject.activeSelf);
            keyboard.Activate(7, world.Menu.transform);
            Assert.Equal("Enter your name", keyboard.nameTextField.text);
            // Enter with only the prompt in the field does not submit, so the keyboard stays open.
            Press(keyboard.enterButton);
            Assert.True(keyboard.gameObject.activeSelf);
            Press(keyboard.shiftButton);
            Assert.Equal("A", a.GetComponentInChildren<TMP_Text>().text);
            // The first shift is one-shot: "A", then "a". A double shift locks capitals: "A", "A".
            // Together that gives "AaAA".
            Press(a, a, keyboard.shiftButton, keyboard.shiftButton, a, a);
            Assert.Equal("AaAA", keyboard.nameTextField.text);
            Press(keyboard.shiftButton);
            Assert.Equal("a", a.GetComponentInChildren<TMP_Text>().text);
            // The space is added and then removed by backspace, so only the "a" remains.
            Press(a, keyboard.spaceButton, keyboard.backspaceButton);
            Assert.Equal("AaAAa", keyboard.nameTextField.text);
            // Of ten more presses only seven land: 5 letters plus 7 reach the 12-character limit.
            Press(Enumerable.Repeat(a, 10).ToArray());
            Assert.Equal("AaAAaaaaaaaa", keyboard.nameTextField.text);
            Press(keyboard.enterButton);
            Assert.Equal("AaAAaaaaaaaa: 7", world.ScoreBoard.scoreText.text);
            Assert.False(keyboard.gameObject.activeSelf);
            keyboard.Activate(3, world.Menu.transform);
            // Backspace on the fresh prompt empties the field rather than trimming the prompt
            // text.
            Press(keyboard.backspaceButton);
            Assert.Equal("", keyboard.nameTextField.text);
        }

        [Fact]
        public void ServerStartPoolsTwentyFiveOfEachPrefab()
        {
            var world = World.Build();
            Engine.Step();
            EventSystem.current.Click(world.StartPlayingButton.gameObject);
            // Checked right after the click with no play in between: the pool is filled when the
            // server starts. It holds 25 arrows and 25 targets, all inactive, and the arrow
            // already on the notch is not one of them.
            var pooled = InstanceFinder.ServerManager.Pooled;
            Assert.Equal(50, pooled.Count);
            Assert.All(pooled, g => Assert.False(g.activeSelf));
            Assert.Equal(25, pooled.Count(g => g.GetComponent<Arrow>() != null));
            Assert.Equal(25, pooled.Count(g => g.GetComponent<ArcheryTarget>() != null));
            Assert.DoesNotContain(((Arrow)world.BowNotch.firstInteractableSelected).gameObject, pooled);
        }
    }
}
