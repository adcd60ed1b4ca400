/*
 * Checks the audio wiring through FMOD's RuntimeManager: the option sliders show and set the five
 * VCA volumes, and clicking menu tabs fires a click event on the menu.
 */
using System.Linq;
using Example;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class AudioTests
    {
        [Fact]
        public void VolumeSlidersStartAtStoredVolumeAndDragSetsTheirVCA()
        {
            var world = World.Build();
            var volumes = new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };
            var audio = AudioManager.Instance;
            audio.SetMasterVCA(volumes[0]);
            audio.SetAmbientVCA(volumes[1]);
            audio.SetMusicVCA(volumes[2]);
            audio.SetSFXVCA(volumes[3]);
            audio.SetUIVCA(volumes[4]);
            Play.For(0.1f);
            EventSystem.current.Click(world.OptionsBookmark.gameObject);
            Engine.Step();
            for (int i = 0; i < 5; i++)
            {
                var slider = world.VolumeSliders[i];
                // The handle spans -90 to 90 in local x, so 0.1 puts it at -72 and 0.5 at 0.
                Assert.Equal(Mathf.Lerp(-90, 90, volumes[i]), slider.transform.localPosition.x, 0.001f);
                var track = slider.sliderBackground.position;
                // 45 right of the track centre is a quarter of the 180 span past the middle: 0.5 +
                // 0.25 = 0.75.
                EventSystem.current.Drag(slider.gameObject, new Vector2(track.x, track.y), new Vector2(track.x + 45, track.y));
                Engine.Step();
                volumes[i] = 0.75f;
                Assert.Equal(volumes, new[] { "Master", "Ambiences", "Music", "SFX", "UI" }.Select(v =>
                {
                    RuntimeManager.GetVCA("vca:/" + v).getVolume(out var volume);
                    return volume;
                }));
            }
        }

        [Fact]
        public void MenuTabClicksStartTheClickEvent()
        {
            var world = World.Build();
            Play.For(0.1f);
            var clicks = RuntimeManager.Instances.Where(i => i.Path == "event:/Click");
            Assert.Empty(clicks);
            EventSystem.current.Click(world.OptionsBookmark.gameObject);
            EventSystem.current.Click(world.MapBookmark.gameObject);
            // Where is lazy, so clicks sees the instances created after the Assert.Empty. Each tab
            // click must leave one started, released instance attached to the menu.
            Assert.Equal(2, clicks.Count(i => i.StartCount == 1 && i.Released && i.AttachedTo == world.Menu.gameObject));
        }
    }
}
