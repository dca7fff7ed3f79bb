using UnityEngine;

/// <summary>
/// Holds the menus and tells which one is shown.
/// </summary>
public class UIManager : MonoBehaviour
{
    public UIMenuBase GetCurrentMenu()
    {
        foreach (UIMenuBase menu in GetComponentsInChildren<UIMenuBase>())
        {
            if (menu.gameObject.activeInHierarchy)
            {
                return menu;
            }
        }
        return null;
    }
}
