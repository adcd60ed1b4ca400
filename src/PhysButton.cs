/*
 * Runs the onClick listeners of this object's UI Button when a collider tagged MenuHand enters its
 * trigger.
 */
using UnityEngine;

public class PhysButton : MonoBehaviour
{
    // When touched by hand, press
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "MenuHand")
        {
            this.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }
    }
}
