using UnityEngine;
using Pathfinding;

/// <summary>
/// Holds the level, the chunks it is built from and its enemies, and asks the pathfinder to rescan
/// what changes.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public Level level;
    public GameObject[] levelChunks;
    public int numEnemies;

    public void RescanGraphArea(Bounds bounds, bool updatePhysics)
    {
        AstarPath.active.UpdateGraphs(new GraphUpdateObject(bounds) { updatePhysics = updatePhysics });
    }
}
