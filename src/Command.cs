/*
 * Base for a key-bound action: a rebindable key, a label and the action itself.
 */
using UnityEngine;

public abstract class Command
{
    public abstract KeyCode Key { get; set; }
    public abstract string Description { get; }
    public abstract void Execute();
}
