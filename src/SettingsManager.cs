using UnityEngine;

/// <summary>
/// The match's settings: its mode, the hill's goal times and the number of bots.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    public enum MatchType { KingOfTheHill, GoldenDisc }
    public MatchType matchType;
    public float goalTimeStart = 10f;
    public static float goalTimeMin = 5f;
    public int numBots;
}
