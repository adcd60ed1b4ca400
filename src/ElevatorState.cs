/// <summary>
/// What the lift's doors last did (opening or open, closing or closed), unless the box is moving.
/// </summary>
public enum ElevatorState
{
    OpeningDoors,
    ClosingDoors,
    Moving
}
