/*
 * Manages the arrow that sits in a bow's Notch across the FishNet network. When the server starts,
 * it spawns an arrow owned by this object's owner and force-selects it into the notch through the
 * interaction manager. LaunchArrow can be sent from any client. On the server it releases the
 * notch's selection, clears the synced arrow reference and schedules a new arrow after the notch's
 * recycle delay. When a client gains ownership of the bow, it asks the server to hand it the
 * current arrow too.
 */
using _PROJECT.Multiplayer;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace _PROJECT.Scripts.Bow
{
    public class ArrowSpawner : NetworkBehaviour
    {
        [SerializeField] private GameObject arrowPrefab;
        private XRMultiplayerInteractionManager _interactionManager;

        private Notch _notch;

        [SyncVar] public NetworkObject _arrowNetworkObject;

        public override void OnStartServer()
        {
            base.OnStartServer();
            // The manager is found by exact scene object name. GameObject.Find returns null if it
            // is absent, and GetComponent would then throw.
            _interactionManager = GameObject.Find("XR Interaction Manager")
                .GetComponent<XRMultiplayerInteractionManager>();
            _notch = GetComponent<Notch>();
            CreateArrowServer();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
            _interactionManager = GameObject.Find("XR Interaction Manager")
                .GetComponent<XRMultiplayerInteractionManager>();
            _notch = GetComponent<Notch>();
        }

        public void LaunchArrow()
        {
            Debug.Log("Sending arrow RPC at ");
            LaunchArrowRPC();
        }

        [ServerRpc(RequireOwnership = false)]
        private void LaunchArrowRPC()
        {
            if (!IsServer) return;
            // While a respawn is pending, further launch requests are ignored, so only one new
            // arrow is scheduled.
            if (IsInvoking(nameof(CreateArrowServer))) return;
            Debug.Log("Got launch arrow RPC");
            if (_notch.hasSelection)
                _interactionManager.SelectExit(_notch, _notch.firstInteractableSelected);
            _arrowNetworkObject = null;
            // For example, a recycleDelayTime of 1 gives a respawn after 1.1 s.
            Invoke(nameof(CreateArrowServer), _notch.recycleDelayTime + 0.1f);
        }

        private void CreateArrowServer()
        {
            if (!IsServer) return;

            Debug.Log("Spawning arrow at " + transform.position);
            var arrow = Instantiate(arrowPrefab, transform.position, transform.rotation);
            // The arrow is spawned with the bow's current Owner, so the same client controls both.
            Spawn(arrow, Owner);
            var arrowComponent = arrow.GetComponent<Arrow>();
            _arrowNetworkObject = arrowComponent.GetComponent<NetworkObject>();
            _interactionManager.SelectEnter(_notch, arrowComponent);
        }

        public override void OnOwnershipClient(NetworkConnection prevOwner)
        {
            base.OnOwnershipClient(prevOwner);
            // The request is sent only by the new owner and only when an arrow reference is set.
            if (IsOwner && _arrowNetworkObject != null) TakeArrowOwnershipRPC();
        }

        [ServerRpc(RequireOwnership = false)]
        private void TakeArrowOwnershipRPC(NetworkConnection conn = null)
        {
            if (!IsServer) return;
            if (_arrowNetworkObject == null) return;
            // Ownership goes to the bow's Owner. The conn parameter is not used.
            _arrowNetworkObject.GiveOwnership(Owner);
        }
    }
}
