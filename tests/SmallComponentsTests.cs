/*
 * Exercises small scene components and static helpers in a freshly built test world and checks
 * what they visibly do. The components covered are text validators that edit a string and caret by
 * reference, a static event hub, a dropdown readout, a circling mover, a camera-facing panel, a
 * hand-only button, a trigger-started animation, a hover sound and start-up setup. Most tests call
 * World.Build and then advance time with Engine.Step or Play.For before asserting, so each result
 * depends on the frames run in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class SmallComponentsTests
    {
        [Fact]
        public void DigitValidatorAppendsDigitsOnly()
        {
            var validator = ScriptableObject.CreateInstance<TMP_DigitValidator>();
            string text = "4";
            int pos = 1;
            // An accepted character is returned and inserted at the caret, so "4" with the caret
            // at 1 becomes "42" with the caret at 2.
            Assert.Equal('2', validator.Validate(ref text, ref pos, '2'));
            // A rejected character comes back as (char)0 and leaves both text and caret unchanged,
            // which the final tuple check confirms.
            Assert.Equal((char)0, validator.Validate(ref text, ref pos, '-'));
            Assert.Equal(("42", 2), (text, pos));
        }

        [Fact]
        public void PhoneValidatorFormatsTypedDigitsAndRejectsLetters()
        {
            var validator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
            string text = "";
            int pos = 0;
            var carets = new List<int>();
            foreach (char c in "555123x4567")
            {
                Assert.Equal(c == 'x' ? (char)0 : c, validator.Validate(ref text, ref pos, c));
                carets.Add(pos);
            }
            Assert.Equal("(555) 123-4567", text);
            // Traced per keystroke: "(5" puts the caret at 2, the third 5 adds ") " to reach 6,
            // and the third digit of the next group adds "-" to reach 10. The rejected 'x' keeps
            // the caret at 10, and the last four digits take it to 14.
            Assert.Equal(new[] { 2, 3, 6, 7, 8, 10, 10, 11, 12, 13, 14 }, carets);
        }

        [Fact]
        public void EventsReachTheirSubscribersOnly()
        {
            var log = "";
            Action end = () => log += "end ", start = () => log += "start ", less = () => log += "less ", more = () => log += "more ";
            Action<float> speed = s => log += s + " ";
            Events.OnBreakoutEndGame += end;
            Events.OnBreakoutStartGame += start;
            Events.OnBreakoutSetSpeed += speed;
            Events.OnBreakoutReduceBalls += less;
            Events.OnBreakoutAddBalls += more;
            // The second pass runs after every handler is removed, so each word appears once only
            // if removal really detaches the handler and raising an event with no subscribers does
            // nothing.
            for (int i = 0; i < 2; i++)
            {
                Events.BreakoutEndGame();
                Events.BreakoutStartGame();
                Events.BreakoutSetSpeed(3);
                Events.ReduceBalls();
                Events.AddBalls();
                Events.OnBreakoutEndGame -= end;
                Events.OnBreakoutStartGame -= start;
                Events.OnBreakoutSetSpeed -= speed;
                Events.OnBreakoutReduceBalls -= less;
                Events.OnBreakoutAddBalls -= more;
            }
            Assert.Equal("end start 3 less more ", log);
        }

        [Fact]
        public void DropdownSampleShowsBothValuesOrTheError()
        {
            var world = World.Build();
            // With both dropdowns at their default values, the click writes the error text instead
            // of a selection.
            world.EventSystem.Click(world.DropdownButton.gameObject);
            Assert.Equal("Error: Please make a selection", world.DropdownText.text);
            world.DropdownPlain.value = 2;
            world.DropdownWithPlaceholder.value = 0;
            world.EventSystem.Click(world.DropdownButton.gameObject);
            Assert.Equal("Selected values:\n2 - 0", world.DropdownText.text);
        }

        [Fact]
        public void MoveInCircleCirclesItsStartInLocalXZ()
        {
            var world = World.Build();
            Play.For(0.5f);
            // The expected point lies at radius 2 around (1, 0, 1) in the local X-Z plane, at an
            // angle of -1 radian after half a second, within an error of 1e-3.
            var expected = new Vector3(1 + 2 * Mathf.Cos(-1), 0, 1 + 2 * Mathf.Sin(-1));
            Assert.True(Vector3.Distance(expected, world.Circler.transform.localPosition) < 1e-3f);
        }

        [Fact]
        public void UILookAtFacesAlongTheMainCamera()
        {
            var world = World.Build();
            world.MainCamera.transform.rotation = Quaternion.Euler(30, 90, 10);
            // One frame is enough for the panel to copy the camera's whole rotation, roll
            // included.
            Engine.Step();
            Assert.True(world.LookAtPanel.transform.rotation == world.MainCamera.transform.rotation);
        }

        [Fact]
        public void PhysButtonClicksOnlyForAHand()
        {
            var world = World.Build();
            int clicks = 0;
            world.PhysicalButton.GetComponent<Button>().onClick.AddListener(() => clicks++);
            // A plain box collider on the button must not click it, while the hand moved to the
            // same spot clicks exactly once.
            var stone = World.Obj("Stone", null, world.PhysicalButton.transform.position);
            World.Box(stone, Vector3.one);
            Play.For(0.1f);
            Assert.Equal(0, clicks);
            world.LeftHand.transform.position = world.PhysicalButton.transform.position;
            Play.For(0.1f);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void PlayAnimationOnTriggerRestartsOnlyAfterItEnds()
        {
            var world = World.Build();
            var stone = World.Obj("Stone", null, Vector3.up * 50);
            World.Box(stone, Vector3.one);
            var times = new List<float>();
            for (int i = 0; i < 3; i++)
            {
                stone.transform.position = world.AnimationTrigger.transform.position;
                Engine.Step();
                var state = world.AnimationTrigger.animator.GetCurrentAnimatorStateInfo(0);
                Assert.True(state.IsName("Open"));
                times.Add(MathF.Round(state.normalizedTime, 2));
                stone.transform.position = Vector3.up * 50;
                Play.For(0.6f);
            }
            // The first entry starts Open at 0. The second comes while the clip is still running,
            // so its time carries on to 0.62 instead of restarting. By the third entry the clip
            // has ended, so it restarts at 0.
            Assert.Equal(new[] { 0, 0.62f, 0 }, times);
        }

        [Fact]
        public void ButtonHoverSoundPlaysOnSelect()
        {
            var world = World.Build();
            world.EventSystem.SetSelectedGameObject(world.KeyboardKey.gameObject);
            // Clearing the selection afterwards must not create a second LetterHover instance.
            world.EventSystem.SetSelectedGameObject(null);
            var sound = Assert.Single(RuntimeManager.Instances, i => i.Path == "event:/LetterHover");
            Assert.True(sound.Started);
            Assert.Equal(world.KeyboardKey.gameObject, sound.AttachedTo);
        }

        [Fact]
        public void AwakeKeepsTheRootObjectAndFreesTheCameraFromXR()
        {
            var world = World.Build();
            // Engine keeps its retained objects in a private static set, so the test reads that
            // set through reflection.
            var kept = (HashSet<Object>)typeof(Engine).GetField("Kept", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Contains(world.Persistent.gameObject, kept);
            Assert.True(XRDevice.IsAutoXRCameraTrackingDisabled(world.IgnoredCamera));
            Assert.False(XRDevice.IsAutoXRCameraTrackingDisabled(world.MainCamera));
        }
    }
}
