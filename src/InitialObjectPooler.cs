using System.Collections.Generic;
using UnityEngine;
using FishNet.Connection;
using FishNet.Object;

/// <summary>
/// When the server starts, this spawns 25 instances of each prefab in pooledPrefabs.
/// </summary>
public class InitialObjectPooler : NetworkBehaviour
{
    public List<GameObject> pooledPrefabs;
    
    public override void OnStartServer()
    {
        base.OnStartServer();

        // For each prefab, spawn objects and pool them later
        foreach (GameObject prefab in pooledPrefabs)
        {
            // This temporary list holds the objects we will pool.
            List<GameObject> spawnedObjects = new List<GameObject>();

            // Spawn 25 instances for example
            for (int i = 0; i < 25; i++)
            {
                var obj = GameObject.Instantiate(prefab);
                // Spawn with ownership = server.
                Spawn(obj, null);
                spawnedObjects.Add(obj);
            }

            // After spawning, despawn so they become poolable objects (if your logic requires)
            foreach (var poolable in spawnedObjects)
            {
                Despawn(poolable, DespawnType.Pool);
            }
        }
    }
}
