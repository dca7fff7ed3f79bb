using UnityEngine;

/// <summary>
/// The character an actor plays, which gives it its colour.
/// </summary>
public class Character
{
    public int characterID;

    public Color Color
    {
        get { return Singleton<GameManager>.Instance.characterColors[characterID][0]; }
    }
}
