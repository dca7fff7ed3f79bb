/*
 * Shows helperTarget only while the attached Selectable is selected. Awake hides it, and the
 * event-system select and deselect callbacks toggle it and track isSelected for subclasses, which
 * can override all three.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(Selectable))]
public class UIHelper : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    protected Selectable selectable;
    protected bool isSelected;
    public GameObject helperTarget;

    protected virtual void Awake()
    {
        selectable = GetComponent<Selectable>();
        helperTarget.SetActive(false);
    }

    #region ISelectHandler implementation

    public virtual void OnSelect(BaseEventData eventData)
    {
        if (helperTarget == null)
        {
            return;
        }
        helperTarget.SetActive(true);
        // isSelected stays unchanged when helperTarget is missing.
        isSelected = true;
    }

    #endregion

    #region IDeselectHandler implementation

    public virtual void OnDeselect(BaseEventData eventData)
    {
        if (helperTarget == null)
        {
            return;
        }
        helperTarget.SetActive(false);
        isSelected = false;
    }

    #endregion
}
