using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the Command keymap. Its Awake and Update are empty.
/// </summary>
public class InputHandler : MonoBehaviour
{
    [SerializeField]
    private GridMovement currentActor;

    private List<GridMovement> allActors;

    public List<Command> Keymap = new List<Command>();

    private void Awake()
    {
    }
    void Update()
    {
    }
}
