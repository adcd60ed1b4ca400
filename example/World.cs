/*
 * Builds the whole world in one call and supplies the small factory helpers that every area
 * builder uses. Build resets Engine and opens a load, runs the builders in a fixed order, then
 * ends the load. BuildManagers runs first because BuildStartMenu reads the Discovery field it
 * fills. The helpers stack: Obj makes a positioned child, UI adds a sized RectTransform to it, and
 * Text and Button build on UI. Set writes fields by reflection.
 */
using System;
using System.Reflection;
using _PROJECT.Multiplayer;
using FishNet.Discovery;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    // The world the engine's scenes would hold: only the objects, components and wiring the
    // scripts read, with field values and listeners as the inspector would set them. Each area has
    // its own builder; the tests build the same world.
    public partial class World
    {
        public FMODEvents Events;
        public AudioManager Audio;
        public XRMultiplayerInteractionManager InteractionManager;
        public NetworkDiscovery Discovery;
        public EventSystem EventSystem;

        public static World Build()
        {
            Engine.Reset();
            Engine.BeginLoad();
            var world = new World();
            world.BuildManagers();
            world.BuildStartMenu();
            world.BuildRig();
            world.BuildTeleportLocations();
            world.BuildSpaceZone();
            world.BuildArchery();
            world.BuildElevator();
            world.BuildCar();
            world.BuildCarAlarm();
            world.BuildTreasureHunt();
            world.BuildGrid();
            world.BuildSmallComponents();
            Engine.EndLoad();
            return world;
        }

        void BuildManagers()
        {
            var audio = Obj("Audio");
            Events = audio.AddComponent<FMODEvents>();
            // Each EventReference property gets a path from its own name; for example, a property
            // named ElevatorMovement would get "event:/ElevatorMovement". Properties of other
            // types are left untouched.
            foreach (var property in typeof(FMODEvents).GetProperties())
            {
                if (property.PropertyType == typeof(EventReference))
                    property.SetValue(Events, new EventReference { Path = "event:/" + property.Name });
            }
            Audio = audio.AddComponent<AudioManager>();
            InteractionManager = Obj("XR Interaction Manager").AddComponent<XRMultiplayerInteractionManager>();
            Discovery = Obj("Network Manager").AddComponent<NetworkDiscovery>();
            EventSystem = Obj("EventSystem").AddComponent<EventSystem>();
        }

        public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
        {
            var g = new GameObject(name);
            // The parent is set before the position, so the position is local to the parent; a
            // null parent puts the object at the scene root.
            g.transform.SetParent(parent, false);
            g.transform.localPosition = position;
            return g;
        }

        public static GameObject UI(string name, Transform parent, Vector3 position = default, float width = 100, float height = 30)
        {
            var g = Obj(name, parent, position);
            // Width and height default to 100 by 30 when the caller gives no size.
            g.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return g;
        }

        public static TMP_Text Text(string name, Transform parent, string text = "")
        {
            var label = UI(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, string label = null, GameObject g = null)
        {
            // When an existing object is passed in, name and parent are ignored and the button is
            // added to that object.
            g ??= UI(name, parent);
            var button = g.AddComponent<Button>();
            // The Image is the button's target graphic, so the button's colour transitions act on
            // it.
            button.targetGraphic = g.AddComponent<Image>();
            // A null label adds no child text, but an empty string still creates a label object.
            if (label != null)
                Text("Label", g.transform, label);
            return button;
        }

        public static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
        {
            var box = g.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        // Enabled as the scene's input action manager enables every action it holds.
        public static InputAction Action(string name)
        {
            var action = new InputAction(name);
            action.Enable();
            return action;
        }

        // Sets a serialized field the way the inspector does, private ones included.
        public static void Set(object target, string name, object value)
        {
            // DeclaredOnly is combined with the walk up BaseType, so private fields declared in
            // base classes are found one type at a time.
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                // The second lookup finds auto-property backing fields: for example, ElevatorBox's
                // busy property is stored as "<busy>k__BackingField".
                var field = type.GetField(name, all) ?? type.GetField($"<{name}>k__BackingField", all);
                if (field != null)
                {
                    // The first match wins, searching from the most derived type, so a same-named
                    // field in a base class is never set.
                    field.SetValue(target, value);
                    return;
                }
            }
            // The exception is thrown only after the whole inheritance chain has been searched.
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
