/*
 * Links a trigger volume to its TeleportLocation. When a collider with a MenuReference enters or
 * leaves, it searches that menu's buttons for one whose TargetName equals the parent's Name, then
 * marks that button selected or resets it to default.
 */
using UnityEngine;

public class TeleportLocationCollider : MonoBehaviour
{
    public TeleportLocation parent;

    // Highlights the matching teleport button when entered
    private void OnTriggerEnter(Collider other)
    {
        MenuReference menuReference = other.GetComponent<MenuReference>();
        if (menuReference == null)
        {
            return;
        }

        var buttons = menuReference.buttons;
        MenuTeleportButton correspondingButton = findCorrespondingButton(buttons);
        
        if(correspondingButton != null)
        {
            correspondingButton.SetStateSelected();
        }
    }

    // Resets the matching teleport button when left
    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<MenuReference>() == null)
        {
            return;
        }

        var buttons = other.GetComponent<MenuReference>().buttons;
        MenuTeleportButton correspondingButton = findCorrespondingButton(buttons);

        if (correspondingButton != null)
        {
            correspondingButton.SetStateDefault();
        }
    }

    private MenuTeleportButton findCorrespondingButton(System.Collections.Generic.List<MenuTeleportButton> buttons)
    {
        // Loops through the players buttons, until same name button is found
        foreach(MenuTeleportButton button in buttons)
        {
            // The match is exact and case-sensitive through string.Equals, and the first match
            // wins, so with duplicate names only the first button changes.
            if (button.TargetName.Equals(parent.Name))
            {
                return button;
            }
        }

        // Reached when the list is empty or no name matches, and the trigger handlers then leave
        // every button unchanged.
        Debug.Log("Teleport location of " + parent.Name + " was unable to find the button triggering it");
        return null;
    }
}
