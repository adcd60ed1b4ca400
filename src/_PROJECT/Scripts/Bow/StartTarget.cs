/*
 * A networked start target for the archery range. When the server registers an arrow hit, it
 * returns the arrow to the pool, hides the target on all observers and starts a round. ShowTarget
 * undoes the hiding.
 */
using FishNet.Object;
using UnityEngine;

namespace _PROJECT.Scripts.Bow
{
    public class StartTarget : NetworkBehaviour, IArrowHittable
    {
        public ArcheryRange archeryRange;
        public Canvas textCanvas;

        private MeshRenderer _meshRenderer;
        private BoxCollider _boxCollider;

        private void Start()
        {
            _meshRenderer = GetComponent<MeshRenderer>();
            _boxCollider = GetComponent<BoxCollider>();
        }

        /// <summary>
        /// This is called on the server and runs on every observing client. It relies on the
        /// components cached in Start.
        /// </summary>
        [ObserversRpc]
        private void HideTarget()
        {
            _meshRenderer.enabled = false;
            _boxCollider.enabled = false;
            textCanvas.enabled = false;
        }

        [ObserversRpc]
        public void ShowTarget()
        {
            _meshRenderer.enabled = true;
            _boxCollider.enabled = true;
            textCanvas.enabled = true;
        }

        public void Hit(Arrow arrow)
        {
            // Only the server reacts to hits, so the despawn and the round start happen once
            // rather than once per client.
            if (!IsServer)
                return;
            if (arrow == null)
                return;
            Despawn(arrow.gameObject, DespawnType.Pool);
            HideTarget();
            archeryRange.StartRound();
        }
    }
}
