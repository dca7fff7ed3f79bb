using UnityEngine;

/// <summary>
/// Shows which button a player presses for an action.
/// </summary>
public class ButtonPrompt : MonoBehaviour
{
    public Rewired.Player player;
    public string action;

    /// <summary>
    /// A null action keeps the one the prompt has.
    /// </summary>
    public void Init(Rewired.Player player, string action = null)
    {
        this.player = player;
        if (action != null)
        {
            this.action = action;
        }
    }
}
