/*
 * UI card that shows one command's label and key. Populate must run before Rebind or Refresh,
 * because both read the command and menu it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlCard : MonoBehaviour
{
    public Command MyCommand;

    [SerializeField]
    private Text description;
    [SerializeField]
    private Text key;

    private RebindMenu rebindMenu;

    public void Populate(Command command, RebindMenu rebindMenu)
    {
        this.rebindMenu = rebindMenu;
        MyCommand = command;
        Refresh();
    }

    public void Rebind()
    {
        // The menu writes the new key back into MyCommand and then calls Refresh on this card.
        rebindMenu.Open(this);
    }

    public void Refresh()
    {
        description.text = MyCommand.Description;
        key.text = MyCommand.Key.ToString();
    }
}
