// Stand-in for FMOD's Unity integration: event references, the runtime manager and 3D attribute helpers.
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        public static readonly List<EventInstance> Instances = new List<EventInstance>();
        internal static readonly Dictionary<string, float> GlobalParameters = new Dictionary<string, float>();
        private static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();
        private static readonly Dictionary<string, VCA> vcas = new Dictionary<string, VCA>();

        static RuntimeManager()
        {
            Engine.OnReset += () =>
            {
                Instances.Clear();
                GlobalParameters.Clear();
                buses.Clear();
                vcas.Clear();
            };
        }

        public static FMOD.Studio.System StudioSystem => default(FMOD.Studio.System);

        public static EventInstance CreateInstance(EventReference eventReference)
        {
            EventInstance instance = new EventInstance(new EventState { Path = eventReference.Path });
            Instances.Add(instance);
            return instance;
        }

        public static void AttachInstanceToGameObject(EventInstance instance, GameObject gameObject)
        {
            instance.Attach(gameObject);
        }

        public static Bus GetBus(string path)
        {
            // Any path gives a mixer here, created on first request, while FMOD's GetBus and
            // GetVCA throw when no loaded bank has that path.
            return Mixer(buses, path);
        }

        public static VCA GetVCA(string path)
        {
            return Mixer(vcas, path);
        }

        private static T Mixer<T>(Dictionary<string, T> mixers, string path) where T : Mixer, new()
        {
            if (!mixers.TryGetValue(path, out T mixer))
            {
                mixers[path] = mixer = new T { Path = path };
            }
            return mixer;
        }
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(GameObject gameObject)
        {
            // Only the position is filled in, while FMOD's version also sets forward and up from
            // the transform.
            return new ATTRIBUTES_3D { position = gameObject.transform.position };
        }
    }
}
