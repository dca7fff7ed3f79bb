/*
 * Tags an obstacle with a disguise type and material; Interact does nothing here.
 */
using UnityEngine;

public class InteractiveObstacle : MonoBehaviour
{
    public enum ObstacleMaterial { Stone, Wood, Bamboo, Tree }

    public Player.DisguiseType disguiseType;
    public ObstacleMaterial obstacleMaterial;

    public virtual void Interact(Vector2 force)
    {
    }
}
