using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

/// <summary>
/// Sets the Occlusion parameter of this object's FMOD events each frame: 1 while geometry on the
/// occlusion layers lies between the listener and this object, 0 otherwise.
/// </summary>
public class FirstPersonOcclusion : MonoBehaviour
{
    [SerializeField] private LayerMask occlusionLayer;

    private readonly List<EventInstance> instances = new List<EventInstance>();

    // Replaces any registered events with this one
    public void InitialiseWithInstance(EventInstance instance)
    {
        instances.Clear();
        instances.Add(instance);
    }

    public void AddInstance(EventInstance instance)
    {
        instances.Add(instance);
    }

    private void Update()
    {
        // The listener sits on the main camera.
        Camera listener = Camera.main;
        if (listener == null)
        {
            return;
        }

        bool occluded = Physics.Linecast(listener.transform.position, transform.position, out RaycastHit hit, occlusionLayer);
        foreach (EventInstance instance in instances)
        {
            instance.setParameterByName("Occlusion", occluded ? 1f : 0f);
        }
    }
}
