// Stand-in for the pointer input of Unity's EventSystem (StandaloneInputModule + ExecuteEvents; engine not available):
// the host's click / type / toggle commands, sent to the handler interfaces the way a tap on the object would send them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>Stub-only helper (not a Unity name): what a player's tap or typing does to a UI object.</summary>
    public static class StubInput
    {
        // down / up / click handlers that ran during the current command, not counting Selectables that are not interactable
        static int reached;
        static bool counting;

        /// <summary>A tap on the object: pointer enter, down, up, click (and exit), each sent like ExecuteEvents does
        /// (down to the first object up the hierarchy with a handler; click only if the same object takes down and click).
        /// Nothing happens when the object is missing or inactive or a CanvasGroup above it blocks raycasts.
        /// True when an active handler took part (a Button or Toggle that is not interactable does not count).</summary>
        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            reached = 0;
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerId = 0;
            data.position = ScreenPosition(go);
            data.pressPosition = data.position;
            data.eligibleForClick = true;
            data.clickCount = 1;
            data.clickTime = Time.unscaledTime;
            data.rawPointerPress = go;

            // a touch enters on press and leaves on release
            data.pointerEnter = go;
            List<GameObject> path = Ancestors(go);
            foreach (GameObject g in path) Send<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));

            counting = true;
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (pressed == null) pressed = GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;

            Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            GameObject clickHandler = GetEventHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                Send<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            counting = false;

            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            foreach (GameObject g in path) Send<IPointerExitHandler>(g, h => h.OnPointerExit(data));
            data.pointerEnter = null;
            return reached > 0;
        }

        /// <summary>A tap on a Toggle: flips it (a ToggleGroup that forbids switching off keeps its last toggle on)
        /// and raises onValueChanged, with the other pointer handlers of the object, as Click. False if there is no Toggle.</summary>
        public static bool Toggle(GameObject go)
        {
            if (ReferenceEquals(go, null) || go == null || go.GetComponents<Toggle>().Length == 0) return false;
            return Click(go);
        }

        /// <summary>Typing into the InputField on the object (or the first one below it): its text becomes the typed
        /// text as the field's limit and content type let it (onValueChanged when it changes), then editing ends
        /// (onEndEdit). On a Dropdown instead, picks the option with that text (or, if none has it, that index), as
        /// choosing it from the opened list does. False when there is no active, interactable field or dropdown, or no
        /// such option.</summary>
        public static bool Type(GameObject go, string text)
        {
            if (!Reachable(go)) return false;
            InputField field = go.GetComponents<InputField>().FirstOrDefault() ?? go.GetComponentsInChildren<InputField>().FirstOrDefault();
            if (field == null)
            {
                Dropdown dropdown = go.GetComponents<Dropdown>().FirstOrDefault() ?? go.GetComponentsInChildren<Dropdown>().FirstOrDefault();
                return dropdown != null && Choose(dropdown, text);
            }
            if (!field.IsActive() || !field.IsInteractable()) return false;
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(field.gameObject);
            try
            {
                field.text = text ?? "";
                field.onEndEdit.Invoke(field.text);
            }
            catch (Exception e)
            {
                StubEngine.ReportException(e);
            }
            return true;
        }

        static bool Choose(Dropdown dropdown, string option)
        {
            if (!dropdown.IsActive() || !dropdown.IsInteractable()) return false;
            int index = dropdown.options.FindIndex(o => o.text == option);
            int n;
            if (index < 0 && int.TryParse(option, out n) && n >= 0 && n < dropdown.options.Count) index = n;
            if (index < 0) return false;
            try
            {
                dropdown.value = index;
            }
            catch (Exception e)
            {
                StubEngine.ReportException(e);
            }
            return true;
        }

        static bool Reachable(GameObject go)
        {
            if (ReferenceEquals(go, null) || go == null || !go.activeInHierarchy) return false;
            // a CanvasGroup that does not block raycasts lets the tap through (to what is behind: nothing here)
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        static List<GameObject> Ancestors(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            for (Transform t = go.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        // where the object is on the screen: an overlay canvas draws in screen pixels, a camera canvas through its camera
        static Vector2 ScreenPosition(GameObject go)
        {
            Vector3 p = go.transform.position;
            Canvas canvas = go.GetComponentsInParent<Canvas>().LastOrDefault();
            if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null)
                return canvas.worldCamera.WorldToScreenPoint(p);
            return new Vector2(p.x, p.y);
        }

        // ExecuteEvents.ShouldSendToComponent: enabled behaviours on active objects only
        static bool ShouldSend<T>(Component c) where T : class, IEventSystemHandler
        {
            if (!(c is T)) return false;
            Behaviour b = c as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }

        static bool CanHandle<T>(GameObject go) where T : class, IEventSystemHandler
        {
            return go != null && go.GetComponents<Component>().Any(c => ShouldSend<T>(c));
        }

        /// <summary>ExecuteEvents.GetEventHandler: the first object from go up the hierarchy that can take the event.</summary>
        public static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null) return null;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (CanHandle<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        /// <summary>ExecuteEvents.ExecuteHierarchy: sends to the first object up the hierarchy that takes it; that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> functor) where T : class, IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(go);
            if (target == null) return null;
            Send(target, functor);
            return target;
        }

        /// <summary>ExecuteEvents.Execute: every enabled handler component of the object, in component order; an exception
        /// is logged and the next handler still runs. True if one ran.</summary>
        public static bool Send<T>(GameObject go, Action<T> functor) where T : class, IEventSystemHandler
        {
            if (go == null) return false;
            bool any = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!ShouldSend<T>(c)) continue;
                any = true;
                Selectable s = c as Selectable;
                if (counting && (s == null || s.IsInteractable())) reached++;
                try
                {
                    functor((T)(object)c);
                }
                catch (Exception e)
                {
                    StubEngine.ReportException(e);
                }
            }
            return any;
        }
    }
}
