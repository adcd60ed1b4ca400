// Stand-in for FMOD Studio's event instances, buses, VCAs and global parameters: plain records of state.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}

namespace FMOD.Studio
{
    internal class EventState
    {
        public string Path;
        public int StartCount;
        public bool Released;
        public GameObject Attached;
        public Vector3 Position;
        public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
    }

    public struct EventInstance
    {
        private readonly EventState state;

        internal EventInstance(EventState state)
        {
            this.state = state;
        }

        public string Path => state?.Path;
        public bool Started => StartCount > 0;
        public int StartCount => state == null ? 0 : state.StartCount;
        public bool Released => state != null && state.Released;
        public GameObject AttachedTo => state?.Attached;
        public Vector3 Position => state == null ? Vector3.zero : state.Attached != null ? state.Attached.transform.position : state.Position;

        /// <summary>
        /// Only counts the start and plays no sound; these methods also return nothing, where
        /// FMOD's return a RESULT code.
        /// </summary>
        public void start()
        {
            if (state != null)
            {
                state.StartCount++;
            }
        }

        public void release()
        {
            if (state != null)
            {
                state.Released = true;
            }
        }

        public void setParameterByName(string name, float value)
        {
            if (state != null)
            {
                state.Parameters[name] = value;
            }
        }

        public void getParameterByName(string name, out float value)
        {
            value = 0f;
            if (state != null)
            {
                state.Parameters.TryGetValue(name, out value);
            }
        }

        public void set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (state != null)
            {
                state.Position = attributes.position;
            }
        }

        internal void Attach(GameObject gameObject)
        {
            if (state != null)
            {
                state.Attached = gameObject;
            }
        }
    }

    public class Mixer
    {
        private float volume = 1f;
        public string Path { get; internal set; }

        public void setVolume(float volume)
        {
            this.volume = volume;
        }

        public void getVolume(out float volume)
        {
            volume = this.volume;
        }
    }

    public class Bus : Mixer
    {
    }

    public class VCA : Mixer
    {
    }

    public struct System
    {
        public void setParameterByName(string name, float value)
        {
            FMODUnity.RuntimeManager.GlobalParameters[name] = value;
        }

        public void getParameterByName(string name, out float value)
        {
            // An unknown name leaves the value at 0 and reports nothing, while FMOD returns an
            // error result.
            FMODUnity.RuntimeManager.GlobalParameters.TryGetValue(name, out value);
        }
    }
}
