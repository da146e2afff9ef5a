// Stand-in for the Unity engine (UnityEngine): the object graph - Object (with Unity's fake null),
// GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Object
    {
        static int lastId;
        internal int instanceId = NewId();
        internal bool destroyed;
        string objectName = "";

        internal static int NewId() => ++lastId;
        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other == null ? IsNull(this) : other is Object o && this == o;
        public override int GetHashCode() => instanceId;

        // A destroyed object equals null and is false, as Unity's.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        // Takes effect at the end of the frame (after t seconds).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj)) Player.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Player.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            // Marks the root of whatever hierarchy the object is in, without any message. Unity
            // keeps only root objects, or components on them, and logs a warning when given a
            // child.
            if (!IsNull(go)) go.transform.root.gameObject.dontDestroy = true;
        }

        // Components on active scene objects, in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Player.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool dontDestroy;
        Transform transformRef;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        // A RectTransform among the types makes the object's transform a RectTransform.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Player.objects.Add(this);
            transformRef = (Transform)CreateComponent(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform => transformRef;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && ((object)transformRef.parentRef == null || transformRef.parentRef.gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag that is not defined in the
        /// tag manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (was == activeInHierarchy || isAsset || destroyed) return;
            if (value) Player.WakeUp(this);
            else Player.PutToSleep(this);
        }

        // Makes the component without any lifecycle call.
        internal Component CreateComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (c is MonoBehaviour) Player.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if ((object)GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = CreateComponent(componentType);
            Cloner.FillSerializableFields(c);
            if (c is MonoBehaviour && !isAsset && activeInHierarchy) Player.WakeBehaviour((MonoBehaviour)c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

        // Searched depth first from this object; inactive objects are skipped unless asked for.
        internal void CollectInChildren<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (firstOnly && found.Count > 0) return;
                if (c is T) found.Add((T)(object)c);
            }
            foreach (Transform child in transformRef.children) child.gameObject.CollectInChildren(found, includeInactive, firstOnly);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive, false);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; (object)t != null; t = t.parentRef)
            {
                Component c = t.gameObject.GetComponent(typeof(T));
                if ((object)c != null && t.gameObject.activeInHierarchy) return (T)(object)c;
            }
            return default(T);
        }

        // Calls the method (any visibility, with the argument or none) on every MonoBehaviour of the object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Player.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transformRef; (object)t != null; t = t.parentRef)
                received |= Player.SendMessageTo(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // An active scene object by name, or by path "a/b" (leading "/" for a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Player.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && (object)t != null && t.gameObject.name == parts[i])
                {
                    t = t.parentRef;
                    i--;
                }
                if (i < 0 && (!name.StartsWith("/") || (object)t == null)) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that no object carries gives an empty array here, so FindGameObjectWithTag gives
        /// null. Unity throws a UnityException for a tag that is not defined in the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Player.SceneObjects().FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;

        public override string name
        {
            get { return gameObjectRef.name; }
            set { gameObjectRef.name = value; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public bool CompareTag(string tag) => gameObjectRef.CompareTag(tag);
        public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObjectRef.SendMessage(methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => gameObjectRef.SendMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour) Player.EnabledChanged((MonoBehaviour)this);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && !destroyed && gameObjectRef.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakeDone;
        internal bool onEnableDone;
        internal bool startDone;

        // Runs the first step at once; null (and an error) if the object is inactive, as Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (!destroyed && gameObjectRef.activeInHierarchy) return Player.StartCoroutine(this, routine);
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Player.Finish(routine, true);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Player.coroutines.ToArray())
                if (c.owner == this && c.routine == routine) Player.Finish(c, true);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillSerializableFields(so);
            Player.CallLifecycle(so, "Awake");
            Player.CallLifecycle(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    // World = parent's world * local (translation, rotation, scale); lossyScale is kept componentwise.
    public class Transform : Component
    {
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return (object)parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
            set { localPosition = (object)parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentRef == null ? localRotation : parentRef.rotation * localRotation; }
            set { localRotation = (object)parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale => (object)parentRef == null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale);

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public Transform root => (object)parentRef == null ? this : parentRef.root;
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p)) p = null;
            if (ReferenceEquals(p, parentRef)) return;
            for (Transform t = p; (object)t != null; t = t.parentRef)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            if ((object)parentRef != null) parentRef.children.Remove(this);
            parentRef = p;
            if ((object)p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive == nowActive || gameObject.isAsset || gameObject.destroyed) return;
            if (nowActive) Player.WakeUp(gameObject);
            else Player.PutToSleep(gameObject);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        // A child by name or path "a/b", inactive ones included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if ((object)t == null) return null;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return (object)parentRef == null ? p : parentRef.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (object)parentRef == null ? point : parentRef.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction, worldUp);
        }
    }

    /// <summary>
    /// Adds nothing to Transform. None of Unity's layout members, such as anchors, pivot, sizeDelta
    /// or rect, exist in this stub, so it only marks which objects GameObject builds with a UI
    /// transform.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
