using UnityEngine;

/// <summary>
/// Divides the arena into square cells.
/// </summary>
public class CellManager : MonoBehaviour
{
    public static float cellSize = 2f;

    public class Cell
    {
    }
}
