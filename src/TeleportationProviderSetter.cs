/*
 * On Awake, points every TeleportationArea and TeleportationAnchor found in the scene at the
 * TeleportationProvider on this object.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit; 

public class TeleportationProviderSetter : MonoBehaviour
{
    private void Awake()
    {
         Debug.Log("Hack: Overwriting all teleport area providers in scene");
         // FindObjectsOfType finds only active objects, so areas enabled or spawned later keep
         // their own provider.
         var teleportProvider = GetComponent<TeleportationProvider>();
         foreach(var teleArea in FindObjectsOfType<TeleportationArea>())
         {
             teleArea.teleportationProvider = teleportProvider;
         }
         foreach(var teleArea in FindObjectsOfType<TeleportationAnchor>())
         {
             teleArea.teleportationProvider = teleportProvider;
         }
    }
}
