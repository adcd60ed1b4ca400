/*
 * Holds the map's integer bounds in x and y, for checking points and for clamping a camera centre.
 */
using UnityEngine;

public class MapInfo : MonoBehaviour
{
    [Header("Map Bounds")]
    public Vector2Int MaxCoordinate;
    public Vector2Int MinCoordinate;

    public bool IsPositionInBounds(Vector3 pos)
    {
        return (pos.x <= MaxCoordinate.x &&
                pos.x >= MinCoordinate.x &&
                pos.y <= MaxCoordinate.y &&
                pos.y >= MinCoordinate.y);
    }

    // Just to handle the border of the camera.
    public Vector3 ClampPosition(Vector3 pos, Vector2 border)
    {
        // Keeps the view's half-size inside the bounds with one unit of slack on each side; for
        // example, Min.x 0, Max.x 20 and border.x 5 clamp x to 4..16.
        return new Vector3(Mathf.Clamp(pos.x, MinCoordinate.x + border.x - 1, MaxCoordinate.x - border.x + 1),
                           Mathf.Clamp(pos.y, MinCoordinate.y + border.y - 1, MaxCoordinate.y - border.y + 1),
                           pos.z);
    }

}
