/*
 * Collectible that, when a MenuHand-tagged collider touches it, reveals its tray row, hides its
 * renderer, disables its BoxCollider and adds one to the TreasureHunt count.
 */
using UnityEngine;

public class TreasureObject : MonoBehaviour
{
    public TreasureHunt controller;
    public CollectionTray tray;
    public int row;

    private void Collected()
    {
        tray.RowShow(row);
        this.GetComponent<Renderer>().enabled = false;
        this.GetComponent<BoxCollider>().enabled = false;
    }

    public void CollectedPun()
    {
        Collected();
        controller.addTotal();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("MenuHand"))
        {
            CollectedPun();
        }
    }
}
