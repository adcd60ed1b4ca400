// Stand-in for FishNet's network objects and behaviours on a host: spawn, despawn, ownership and start callbacks run locally; RPC and SyncVar attributes only mark.
using System;
using FishNet.Connection;
using UnityEngine;

namespace FishNet.Object
{
    public enum DespawnType
    {
        Destroy,
        Pool
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ObserversRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
    }

    public class NetworkObject : MonoBehaviour
    {
        public NetworkConnection Owner { get; internal set; }

        /// <summary>
        /// Unlike FishNet, where only the server may give ownership and the change reaches clients
        /// by network message, this stub sets the owner at once on this host with no checks, and
        /// calls only OnOwnershipClient, only on behaviours whose client side has started.
        /// </summary>
        public void GiveOwnership(NetworkConnection newOwner)
        {
            var prevOwner = Owner;
            if (prevOwner == newOwner) return;
            Owner = newOwner;
            foreach (var nb in GetComponentsInChildren<NetworkBehaviour>(true))
            {
                if (nb._clientStarted) nb.OnOwnershipClient(prevOwner);
            }
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        internal bool _serverStarted;
        internal bool _clientStarted;

        public bool IsServer => _serverStarted && InstanceFinder.IsServer;
        public bool IsOwner => _clientStarted && Owner != null && Owner == InstanceFinder.ClientManager.Connection;

        public NetworkConnection Owner
        {
            get
            {
                var net = GetComponentInParent<NetworkObject>();
                return net != null ? net.Owner : null;
            }
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnOwnershipClient(NetworkConnection prevOwner)
        {
        }

        public void Spawn(GameObject go, NetworkConnection ownerConnection = null)
        {
            InstanceFinder.ServerManager.Spawn(go, ownerConnection);
        }

        public void Despawn(GameObject go, DespawnType? despawnType = null)
        {
            InstanceFinder.ServerManager.Despawn(go, despawnType);
        }

        public void Despawn(DespawnType? despawnType = null)
        {
            InstanceFinder.ServerManager.Despawn(gameObject, despawnType);
        }

        public void GiveOwnership(NetworkConnection newOwner)
        {
            var net = GetComponentInParent<NetworkObject>();
            // FishNet expects the NetworkObject to be on the object already, while this stub adds
            // one when none is found.
            if (net == null) net = gameObject.AddComponent<NetworkObject>();
            net.GiveOwnership(newOwner);
        }

        public void RemoveOwnership()
        {
            var net = GetComponentInParent<NetworkObject>();
            if (net != null) net.GiveOwnership(null);
        }

        internal void StartServer()
        {
            if (_serverStarted) return;
            _serverStarted = true;
            OnStartServer();
        }

        internal void StartClient()
        {
            if (_clientStarted) return;
            _clientStarted = true;
            OnStartClient();
        }

        internal void Stop()
        {
            _clientStarted = false;
            if (!_serverStarted) return;
            OnStopServer();
            _serverStarted = false;
        }
    }
}
