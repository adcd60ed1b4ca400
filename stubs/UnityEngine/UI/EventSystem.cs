// Stand-in for Unity's UI event system: the current selection and pointer, click and drag events sent to handler components.
using System;

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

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

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        static EventSystem()
        {
            Engine.OnReset += () => current = null;
        }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (ReferenceEquals(current, this))
            {
                current = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            BaseEventData data = new BaseEventData();
            Send<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(data));
            currentSelectedGameObject = selected;
            Send<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        public void Click(GameObject target)
        {
            if (target.TryGetComponent(out UI.Selectable selectable) && selectable.isActiveAndEnabled && selectable.interactable)
            {
                SetSelectedGameObject(target);
            }
            // The click reaches the target object alone here, whereas Unity's input module sends
            // it to the nearest object up the hierarchy that handles clicks.
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(Pointer(target)));
        }

        public void PointerEnter(GameObject target)
        {
            Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(Pointer(target)));
        }

        public void PointerExit(GameObject target)
        {
            Send<IPointerExitHandler>(target, h => h.OnPointerExit(Pointer(target)));
        }

        public void Drag(GameObject target, params Vector2[] positions)
        {
            if (positions.Length == 0)
            {
                return;
            }
            PointerEventData data = new PointerEventData { position = positions[0], pressEventCamera = Camera.main };
            Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            foreach (Vector2 position in positions)
            {
                data.position = position;
                Send<IDragHandler>(target, h => h.OnDrag(data));
            }
            Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
        }

        private static PointerEventData Pointer(GameObject target)
        {
            Vector3 position = target.transform.position;
            // The position is the target's world x and y, not the screen point Unity's input
            // module would give.
            return new PointerEventData { position = new Vector2(position.x, position.y), pressEventCamera = Camera.main };
        }

        /// <summary>
        /// A handler component that is not a Behaviour never gets the call here, unlike Unity's
        /// event execution, which lets such handlers through.
        /// </summary>
        private static void Send<T>(GameObject target, Action<T> call) where T : class
        {
            if (target == null)
            {
                return;
            }
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour behaviour && behaviour.isActiveAndEnabled)
                {
                    call(handler);
                }
            }
        }
    }
}
