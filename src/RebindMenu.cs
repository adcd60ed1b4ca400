/*
 * Popup that waits for one key press and assigns that key to the command of the card that opened
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RebindMenu : MonoBehaviour
{
    [SerializeField]
    private Text instruction;

    private ControlCard controlCard;


    public void Open(ControlCard keybindCard)
    {

        controlCard = keybindCard;

        instruction.text = "Enter new key for\n" + controlCard.MyCommand.Description;

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void OnGUI()
    {
        // OnGUI runs for every GUI event; this check takes the first keyboard event after a press,
        // and Close then deactivates the menu so OnGUI stops.
        if (Event.current.isKey && Input.anyKeyDown)
        {

            // Writes straight into the shared Command object, so InputHandler's keymap uses the
            // new key on its next Update.
            controlCard.MyCommand.Key = Event.current.keyCode;
            controlCard.Refresh();
            Close();
        }
    }
}
