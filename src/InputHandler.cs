using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the Command keymap: Awake binds the actor's four moves to W, A, S and D and hands each
/// to its control card, and Update runs every command whose key went down this frame.
/// </summary>
public class InputHandler : MonoBehaviour
{
    [SerializeField]
    private GridMovement currentActor;

    private List<GridMovement> allActors;

    public List<Command> Keymap = new List<Command>();

    [SerializeField]
    private List<ControlCard> controlCards;
    [SerializeField]
    private RebindMenu rebindMenu;

    private void Awake()
    {
        Keymap.Add(new MoveCommand(currentActor, Vector2Int.up, KeyCode.W, "Move Up"));
        Keymap.Add(new MoveCommand(currentActor, Vector2Int.left, KeyCode.A, "Move Left"));
        Keymap.Add(new MoveCommand(currentActor, Vector2Int.down, KeyCode.S, "Move Down"));
        Keymap.Add(new MoveCommand(currentActor, Vector2Int.right, KeyCode.D, "Move Right"));
        for (int i = 0; i < Keymap.Count; i++)
        {
            controlCards[i].Populate(Keymap[i], rebindMenu);
        }
    }
    void Update()
    {
        foreach (Command command in Keymap)
        {
            if (Input.GetKeyDown(command.Key))
            {
                command.Execute();
            }
        }
    }
}
