/*
 * When hit by an arrow, this swaps the mesh material for otherMaterial and pushes the Rigidbody
 * along the arrow's forward direction, scaled by forceAmount.
 */
using UnityEngine;

namespace _PROJECT.Scripts.Bow.Extra
{
    public class Target : MonoBehaviour, IArrowHittable
    {
        public Material otherMaterial;
        public float forceAmount = 1;
        public void Hit(Arrow arrow)
        {
            ApplyMaterial();
            ApplyForce(arrow.transform.forward);
        }

        private void ApplyMaterial()
        {
            GetComponent<MeshRenderer>().material = otherMaterial;
        }

        private void ApplyForce(Vector3 direction)
        {
            // AddForce uses the default ForceMode.Force, so the resulting speed change depends on
            // the body's mass.
            GetComponent<Rigidbody>().AddForce(direction * forceAmount);
        }
    }
}
