/// <summary>
/// Trip direction given to the status plates: Ascending or Descending while the box moves, and
/// NotMoving after it arrives.
/// </summary>
public enum ElevatorMoveState
{
    NotMoving,
    Ascending,
    Descending
}
