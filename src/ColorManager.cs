using UnityEngine;

/// <summary>
/// Holds each team's colour, indexed by team number.
/// </summary>
public class ColorManager : MonoBehaviour
{
    public Color[] teamColors;
}
