using UnityEngine;

/// <summary>
/// Base of the menus; its fill buttons show the prompts of the player who has the menus.
/// </summary>
public class UIMenuBase : MonoBehaviour
{
    public enum MenuType { Main, Pause }
    public MenuType MenuID;

    public void UpdateMasterButtonPrompts()
    {
        Rewired.Player masterPlayer = FindObjectOfType<UIEventSystemPlayerSwapper>().GetCurrentMasterPlayer();
        foreach (UIFillButton fillButton in GetComponentsInChildren<UIFillButton>())
        {
            fillButton.InitButtonPrompt(masterPlayer);
        }
    }
}
