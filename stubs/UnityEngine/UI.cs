// Stands in for Unity's UI and event system: graphics keep their values, and the event system
// tells the selection handlers when the selection changes. Nothing is drawn.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public bool sendNavigationEvents = true;
        GameObject selected;

        void OnEnable()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selection)
        {
            if (selection == selected)
            {
                return;
            }
            GameObject old = selected;
            selected = selection;
            // Handlers on disabled behaviours are called too here; Unity's event system skips
            // behaviours that are not active and enabled.
            old?.GetComponents<IDeselectHandler>().ToList().ForEach(h => h.OnDeselect(new BaseEventData()));
            selection?.GetComponents<ISelectHandler>().ToList().ForEach(h => h.OnSelect(new BaseEventData()));
        }
    }
}
