using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The play area: its bounding box and the solid obstacles inside it.
/// </summary>
public class Level : MonoBehaviour
{
    public BoxCollider2D box;
    public List<Collider2D> obstacles = new List<Collider2D>();

    /// <summary>
    /// Collects the enabled colliders under the level again, so a door that opens stops counting.
    /// </summary>
    public void UpdateObstacles()
    {
        obstacles = GetComponentsInChildren<Collider2D>().Where(c => c.enabled && c != box).ToList();
    }
}
