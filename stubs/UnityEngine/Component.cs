// Stand-in for Unity's UnityEngine.Component / Behaviour / MonoBehaviour (engine not available): components on a GameObject,
// enabled state with OnEnable/OnDisable, coroutines and Invoke by name (run by StubEngine's frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transform; } }

        public override string name
        {
            // Here a component may have no GameObject, which Unity does not allow, and its name is
            // then kept on the Object base.
            get { return gameObjectRef == null ? base.name : gameObjectRef.name; }
            set { if (gameObjectRef == null) base.name = value; else gameObjectRef.name = value; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public bool CompareTag(string tag) { return gameObjectRef.CompareTag(tag); }

        // a collider handed to a trigger message is asked what it carries (a type test): no component is built for it there
        bool BuildsOnFetch { get { return !(this is Collider2D) && !(this is Collider); } }

        public T GetComponent<T>() { return (T)(object)gameObjectRef.FetchComponent(typeof(T), BuildsOnFetch); }
        public Component GetComponent(Type type) { return gameObjectRef.FetchComponent(type, BuildsOnFetch); }
        public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t) { return gameObjectRef.GetComponentInChildren(t); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type t) { return gameObjectRef.GetComponentInParent(t); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public Component[] GetComponents(Type t) { return gameObjectRef.GetComponents(t); }
        public void GetComponents<T>(List<T> results) { gameObjectRef.GetComponents<T>(results); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponentsInParent<T>() { return gameObjectRef.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObjectRef.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectRef.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlagInternal = true;

        public bool enabled
        {
            get { return enabledFlagInternal; }
            set
            {
                if (enabledFlagInternal == value) return;
                enabledFlagInternal = value;
                StubEngine.BehaviourEnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlagInternal && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // lifecycle state kept by StubEngine
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;
        internal int creationOrder;

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        // ---------------- coroutines ----------------

        public Coroutine StartCoroutine(IEnumerator routine) { return StubEngine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = StubEngine.InvokeForEnumerator(this, methodName, value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StubEngine.StartCoroutine(this, routine, methodName);
        }

        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine) { StubEngine.StopCoroutines(this, c => c.Routine == routine); }
        public void StopCoroutine(Coroutine routine) { StubEngine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { StubEngine.StopCoroutines(this, c => c.MethodName == methodName); }
        public void StopAllCoroutines() { StubEngine.StopCoroutines(this, c => true); }

        // ---------------- Invoke ----------------

        public void Invoke(string methodName, float time) { StubEngine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { StubEngine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { StubEngine.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { StubEngine.CancelInvokes(this, methodName); }
        public bool IsInvoking() { return StubEngine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return StubEngine.IsInvoking(this, methodName); }
    }
}
