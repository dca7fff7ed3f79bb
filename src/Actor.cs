using UnityEngine;

/// <summary>
/// Anything in the arena that lives on a team as a character.
/// </summary>
public class Actor : MonoBehaviour
{
    public enum ActorState { Alive, Dead }
    public ActorState actorState;
    public int team;
    public Character character;
}
