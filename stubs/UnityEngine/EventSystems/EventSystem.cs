// Stand-in for UnityEngine.EventSystems' EventSystem (headless): SimulateClick plays a touch on a GameObject as Unity's input module does.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        /// <summary>
        /// Pointer down, pointer up and click on target, as a touch on it in Unity: nothing when the target is inactive or
        /// not hit by the raycast (its Graphics disabled, culled or raycastTarget false; a CanvasGroup above with
        /// blocksRaycasts false); each event goes to the first object up the hierarchy with an active and enabled handler.
        /// Returns whether any handler received an event.
        /// </summary>
        public static bool SimulateClick(GameObject target)
        {
            // A target with no Graphic of its own still counts as hit here, whereas Unity's
            // GraphicRaycaster reports only objects that carry a Graphic, so such a target would
            // get no touch there.
            if (target == null || !target.activeInHierarchy || !IsHit(target))
            {
                return false;
            }
            var eventData = new PointerEventData(null);
            eventData.button = PointerEventData.InputButton.Left;
            int received = 0;
            GameObject pressed = GetEventHandler<IPointerDownHandler>(target);
            if (pressed != null)
            {
                received += Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(eventData));
            }
            else
            {
                pressed = GetEventHandler<IPointerClickHandler>(target);
            }
            eventData.pointerPress = pressed;
            received += Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(eventData));
            GameObject over = target != null && target.activeInHierarchy && IsHit(target) ? target : null;
            GameObject clickHandler = GetEventHandler<IPointerClickHandler>(over);
            if (pressed != null && pressed == clickHandler)
            {
                received += Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(eventData));
            }
            return received > 0;
        }

        private static bool IsHit(GameObject target)
        {
            List<Graphic> graphics = ComponentsOn<Graphic>(target);
            if (graphics.Count > 0)
            {
                bool hit = false;
                foreach (Graphic graphic in graphics)
                {
                    CanvasRenderer canvasRenderer = graphic.GetComponent<CanvasRenderer>();
                    if (graphic.IsActive() && graphic.raycastTarget && (canvasRenderer == null || !canvasRenderer.cull))
                    {
                        hit = true;
                    }
                }
                if (!hit)
                {
                    return false;
                }
            }
            // Unity stops this walk up at a CanvasGroup whose ignoreParentGroups is set; this loop
            // checks the groups of every ancestor regardless.
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in ComponentsOn<CanvasGroup>(t.gameObject))
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        internal static List<T> ComponentsOn<T>(GameObject go)
        {
            var found = new List<T>();
            foreach (T c in go.GetComponentsInChildren<T>(true))
            {
                if (((Component)(object)c).gameObject == go)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        private static bool ShouldSendToComponent(Component component)
        {
            var behaviour = component as Behaviour;
            return behaviour == null || behaviour.isActiveAndEnabled;
        }

        private static List<T> GetEventList<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var handlers = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component component in ComponentsOn<Component>(go))
            {
                var handler = component as T;
                if (handler != null && ShouldSendToComponent(component))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }

        private static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }
            for (Transform t = root.transform; t != null; t = t.parent)
            {
                if (GetEventList<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static int Execute<T>(GameObject target, Action<T> functor) where T : class, IEventSystemHandler
        {
            List<T> handlers = GetEventList<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler);
                }
                catch (Exception e)
                {
                    // Unity's ExecuteEvents logs a handler's exception with Debug.LogException
                    // rather than LogError, and like this loop it goes on to the next handler.
                    Debug.LogError(e);
                }
            }
            return handlers.Count;
        }
    }
}
