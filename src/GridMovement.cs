using UnityEngine;

/// <summary>
/// Moves its object one unit at a time, staying inside the scene's MapInfo bounds.
/// </summary>
public class GridMovement : MonoBehaviour
{
    private MapInfo map;

    void Start()
    {
        map = FindObjectOfType<MapInfo>();
    }

    public void Move(Vector2Int direction)
    {
        Vector3 newPosition = transform.position + new Vector3(direction.x, direction.y, 0);
        if (map.IsPositionInBounds(newPosition))
        {
            transform.position = newPosition;
        }
    }
}
