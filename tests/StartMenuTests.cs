/*
 * Clicks through the start menu and checks the results: a VR toggle that persists across world
 * rebuilds, hosting and then joining a local server, listing servers found by discovery, and
 * quitting. Each test builds a fresh world and steps one frame before clicking, so the menu has
 * finished its start-up work.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Example;
using FishNet;
using FishNet.Discovery;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class StartMenuTests
    {
        // Steps frames in real time, so answers from the discovery threads can arrive.
        static void Until(System.Func<bool> done, float seconds = 5f)
        {
            var clock = Stopwatch.StartNew();
            // Until returns quietly on timeout, so a condition that is never met shows up only
            // through the caller's later assertions.
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Engine.Step(0.02f);
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void VRChoiceIsSavedAndShownOnTheNextStart()
        {
            // The preferences file is deleted before and after the test, so the toggle starts off
            // and the saved choice does not leak into other tests.
            File.Delete("PlayerPrefs.json");
            var world = World.Build();
            Engine.Step();
            Assert.False(world.VRToggle.isOn);
            EventSystem.current.Click(world.VRToggle.gameObject);

            // Building a second world shows that the toggle reads the saved choice at start rather
            // than keeping it in the old objects.
            world = World.Build();
            Engine.Step();
            Assert.True(world.VRToggle.isOn);
            File.Delete("PlayerPrefs.json");
        }

        [Fact]
        public void StartPlayingHostsAdvertisesAndJoinsItself()
        {
            var world = World.Build();
            Engine.Step();
            EventSystem.current.Click(world.StartPlayingButton.gameObject);
            Assert.True(InstanceFinder.IsServer);
            Assert.All(Object.FindObjectsOfType<FishNet.Object.NetworkBehaviour>(), b => Assert.True(b.IsServer));

            // Hosting makes the server active at once, but the client connection finishes later,
            // so the test waits for it before checking the status text.
            Until(() => InstanceFinder.ClientManager.Started);
            Assert.Equal("Joined server: 127.0.0.1", world.StatusText.text);
            Assert.Equal("127.0.0.1", InstanceFinder.ClientManager.Address);
            Assert.False(world.UICamera.enabled);
        }

        [Fact]
        public void JoinMultiplayerListsEachForeignServerOnceAndJoinsOnClick()
        {
            var world = World.Build();
            world.Discovery.searchInterval = 0.05f;
            Engine.Step();
            EventSystem.current.Click(world.JoinMultiplayerButton.gameObject);
            Play.For(0.2f);
            Assert.Equal("Searching for servers...", world.StatusText.text);
            Assert.Equal(0, world.ServerList.childCount);

            var other = new GameObject("Other Host").AddComponent<NetworkDiscovery>();
            other.port = 0;
            other.StartAdvertisingServer();
            // The advertiser's port is read after advertising starts and copied to the searching
            // discovery, so both sides use the same port.
            world.Discovery.port = other.port;
            EventSystem.current.Click(world.ReloadButton.gameObject);
            Until(() => world.ServerList.childCount > 0);
            // Letting another half second of answers arrive checks that repeated replies from the
            // same host add no second entry.
            Until(() => false, 0.5f);
            Assert.Equal(1, world.ServerList.childCount);
            var button = world.ServerList.GetChild(0);
            Assert.Equal("127.0.0.1", button.GetComponentInChildren<TMP_Text>().text);

            // Opening the list again must rebuild it rather than append to the old entries.
            EventSystem.current.Click(world.JoinMultiplayerButton.gameObject);
            Engine.Step();
            Until(() => world.ServerList.childCount > 0);
            Assert.Equal(1, world.ServerList.childCount);

            EventSystem.current.Click(world.ServerList.GetChild(0).gameObject);
            Assert.Equal("Joined server: 127.0.0.1", world.StatusText.text);
            Assert.Equal("127.0.0.1", InstanceFinder.ClientManager.Address);
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            var world = World.Build();
            Engine.Step();
            EventSystem.current.Click(world.QuitButton.gameObject);
            var clock = Stopwatch.StartNew();
            // Run is given ten seconds, so finishing in under one shows that the quit request
            // stopped the loop early.
            Engine.Run(10f);
            Assert.True(clock.Elapsed.TotalSeconds < 1);
        }
    }
}
