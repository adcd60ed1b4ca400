/*
 * Binds one key to one grid step: the constructor stores the actor, the direction, the key and the
 * text, and each Execute passes that same direction to the actor's Move.
 */
using UnityEngine;

/// <summary>
/// Moves an actor one step in a fixed direction.
/// </summary>
public class MoveCommand : Command
{
    private readonly GridMovement actor;
    private readonly Vector2Int direction;
    private readonly string description;

    public MoveCommand(GridMovement actor, Vector2Int direction, KeyCode key, string description)
    {
        this.actor = actor;
        this.direction = direction;
        this.description = description;
        Key = key;
    }

    public override KeyCode Key { get; set; }
    public override string Description => description;

    public override void Execute()
    {
        actor.Move(direction);
    }
}
