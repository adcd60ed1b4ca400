// Stand-in for FishNet's instance finder, server/client managers and connections: one host process whose start-up callbacks run locally.
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Object;
using UnityEngine;

namespace FishNet
{
    public static class InstanceFinder
    {
        static InstanceFinder()
        {
            Engine.OnReset += () =>
            {
                ServerManager = new ServerManager();
                ClientManager = new ClientManager();
            };
        }

        public static ServerManager ServerManager { get; private set; } = new ServerManager();
        public static ClientManager ClientManager { get; private set; } = new ClientManager();
        public static bool IsServer => ServerManager.Started;
    }
}

namespace FishNet.Connection
{
    public class NetworkConnection
    {
        public NetworkConnection(int clientId)
        {
            ClientId = clientId;
        }

        public int ClientId { get; }
    }
}

namespace FishNet.Managing
{
    public class ServerManager
    {
        private readonly HashSet<GameObject> _spawned = new HashSet<GameObject>();
        private readonly List<GameObject> _pooled = new List<GameObject>();

        public bool Started { get; private set; }
        public IReadOnlyList<GameObject> Pooled => _pooled;

        public bool StartConnection()
        {
            if (Started) return true;
            Started = true;
            // Starts with no transport: every NetworkBehaviour already in the scene gets
            // StartServer within this call, while FishNet starts a transport and runs such
            // callbacks later.
            foreach (var nb in UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>())
            {
                if (nb == null) continue;
                _spawned.Add(nb.gameObject);
                nb.StartServer();
            }
            return true;
        }

        internal void Spawn(GameObject go, NetworkConnection owner)
        {
            if (!Started || go == null || _spawned.Contains(go)) return;
            _pooled.Remove(go);
            _spawned.Add(go);
            go.SetActive(true);
            var net = go.GetComponent<NetworkObject>();
            if (net == null && owner != null) net = go.AddComponent<NetworkObject>();
            if (net != null) net.Owner = owner;
            var behaviours = go.GetComponentsInChildren<NetworkBehaviour>(true);
            foreach (var nb in behaviours) nb.StartServer();
            if (!InstanceFinder.ClientManager.Started) return;
            foreach (var nb in behaviours) nb.StartClient();
        }

        internal void Despawn(GameObject go, DespawnType? type)
        {
            if (go == null || !_spawned.Remove(go)) return;
            foreach (var nb in go.GetComponentsInChildren<NetworkBehaviour>(true)) nb.Stop();
            var net = go.GetComponent<NetworkObject>();
            if (net != null) net.Owner = null;
            if (type == DespawnType.Pool)
            {
                go.SetActive(false);
                _pooled.Add(go);
            }
            else
            {
                UnityEngine.Object.Destroy(go);
            }
        }
    }

    public class ClientManager
    {
        public bool Started { get; private set; }
        public string Address { get; private set; }
        /// <summary>
        /// The client id is always 0 here, while FishNet assigns it when the client connects.
        /// </summary>
        public NetworkConnection Connection { get; } = new NetworkConnection(0);

        public bool StartConnection(string address)
        {
            Address = address;
            // Marked as started at once, with no connection attempt to Address, while FishNet
            // connects through its transport.
            Started = true;
            foreach (var nb in UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>())
            {
                if (nb != null && (!InstanceFinder.IsServer || nb._serverStarted)) nb.StartClient();
            }
            return true;
        }
    }
}

namespace FishNet.Object.Synchronizing
{
    internal static class NamespaceMarker
    {
    }
}

namespace FishNet.Transporting
{
    internal static class NamespaceMarker
    {
    }
}

namespace FishNet.Component.NetworkObserver
{
    internal static class NamespaceMarker
    {
    }
}
