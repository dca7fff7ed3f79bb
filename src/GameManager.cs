using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match's state: its players, their colours and the crowns each team has won.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameState { Playing, Paused }
    public GameState gameState;
    public List<Player> players = new List<Player>();
    public Color goldenDiscColor;
    /// <summary>
    /// Each character's colours, its main one first.
    /// </summary>
    public Color[][] characterColors;
    public bool decoysInMatch;
    /// <summary>
    /// Indexed by team number, as in Hill.
    /// </summary>
    public int[] kingOfTheHillCrowns = new int[3];

    public void AddKingOfTheHillCrown(int team)
    {
        kingOfTheHillCrowns[team]++;
    }

    public bool DoesPlayerHaveValidJoystick(Rewired.Player player)
    {
        return player.controllers.joystickCount > 0;
    }
}
