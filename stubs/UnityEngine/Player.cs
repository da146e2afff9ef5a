// Stand-in for the Unity engine (UnityEngine): the player loop - lifecycle calls by reflection,
// coroutines and their yield instructions, Time, Instantiate's copying, and the host API StandIn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host's handle on the stand-in: builds scenes, runs frames, resets everything.
    public static class StandIn
    {
        public static List<Exception> Exceptions => Player.exceptions;
        public static void Reset() => Player.Reset();
        public static void Build(Action build) => Player.Build(build);
        public static void Frame() => Player.Frame();

        public static void Wait(float seconds)
        {
            double end = Player.time + seconds;
            while (Player.time < end - 1e-6) Player.Frame();
        }

        public static bool WaitUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Player.time + maxSeconds;
            while (!condition())
            {
                if (Player.time >= end - 1e-6) return false;
                Player.Frame();
            }
            return true;
        }
    }

    // One fixed step of 0.02 s per frame.
    public static class Time
    {
        public static float time => (float)Player.time;
        /// <summary>
        /// Update also gets 0.02 here, unlike Unity, where deltaTime in Update is the real time
        /// since the last frame and only FixedUpdate sees the fixed step.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine, Custom, Async }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool finished;
        internal bool stopped;
        internal Wait wait;
        internal object waitObject;
        internal double resumeTime;
        internal int yieldFrame;
    }

    internal static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static int buildDepth;
        internal static bool inFrame;
        internal static double time;
        internal static int frameCount;

        static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

        internal static List<GameObject> SceneObjects() => objects.FindAll(go => !go.isAsset && !go.destroyed);

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e);
            exceptions.Add(e);
        }

        // Methods of that name with at most one parameter, on the class and its bases, most derived first.
        static MethodInfo[] Methods(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            MethodInfo[] found;
            if (methodCache.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            }
            found = list.ToArray();
            methodCache[key] = found;
            return found;
        }

        // Exceptions of game code are printed and collected; the player goes on.
        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return null;
        }

        internal static void CallLifecycle(object target, string name)
        {
            foreach (MethodInfo m in Methods(target.GetType(), name))
            {
                if (m.GetParameters().Length != 0) continue;
                IEnumerator routine = Invoke(m, target, null) as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                if (routine != null && name == "Start" && (object)mb != null) mb.StartCoroutine(routine);
                return;
            }
        }

        // Calls the named method on every MonoBehaviour of the object; true if one had it.
        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.destroyed) continue;
                foreach (MethodInfo m in Methods(mb.GetType(), methodName))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) continue;
                    object arg = value ?? (ps.Length == 0 ? null : ps[0].HasDefaultValue ? ps[0].DefaultValue
                        : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                    received = true;
                    Invoke(m, mb, ps.Length == 0 ? null : new object[] { arg });
                    break;
                }
            }
            return received;
        }

        // ---- lifecycle ----

        internal static void WakeBehaviour(MonoBehaviour mb)
        {
            if (!mb.awakeDone)
            {
                if (buildDepth > 0)
                {
                    if (!deferred.Contains(mb)) deferred.Add(mb);
                    return;
                }
                mb.awakeDone = true;
                CallLifecycle(mb, "Awake");
            }
            Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (!mb.enabled || !mb.awakeDone || mb.onEnableDone || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.onEnableDone = true;
            CallLifecycle(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableDone) return;
            mb.onEnableDone = false;
            CallLifecycle(mb, "OnDisable");
        }

        // The object has just become active in the hierarchy.
        internal static void WakeUp(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) return;
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed) WakeBehaviour(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfFlag && go.activeInHierarchy) WakeUp(child.gameObject);
        }

        // The object has just become inactive in the hierarchy.
        internal static void PutToSleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null) continue;
                StopCoroutines(mb);
                Disable(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfFlag) PutToSleep(child.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObject.isAsset) return;
            if (mb.enabled) Enable(mb);
            else Disable(mb);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Component c in go.components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null) continue;
                deferred.Remove(mb);
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void Build(Action build)
        {
            buildDepth++;
            try
            {
                build();
            }
            finally
            {
                buildDepth--;
                if (buildDepth == 0)
                {
                    MonoBehaviour[] list = deferred.ToArray();
                    deferred.Clear();
                    foreach (MonoBehaviour mb in list)
                        if (!mb.destroyed && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy) WakeBehaviour(mb);
                    if (!inFrame) ProcessDestroys();
                }
            }
        }

        static bool Runnable(MonoBehaviour mb) => !mb.destroyed && mb.awakeDone && mb.enabled && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy;

        static void RunUpdate(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.startDone && Runnable(mb)) CallLifecycle(mb, name);
        }

        internal static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("StandIn.Frame cannot run inside a frame.");
            inFrame = true;
            try
            {
                time += 0.02;
                frameCount++;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.startDone || !Runnable(mb)) continue;
                    mb.startDone = true;
                    CallLifecycle(mb, "Start");
                }
                RunUpdate("FixedUpdate");
                Physics.Step(0.02f);
                RunUpdate("Update");
                ResumeCoroutines();
                RunUpdate("LateUpdate");
                ResumeEndOfFrame();
                ProcessDestroys();
                SceneManager.ProcessPendingLoad();
            }
            finally
            {
                inFrame = false;
            }
        }

        internal static void ProcessDestroys()
        {
            List<KeyValuePair<Object, double>> due = pendingDestroys.FindAll(p => p.Value <= time + 1e-6);
            pendingDestroys.RemoveAll(p => p.Value <= time + 1e-6);
            foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyTree(go);
                Transform parent = go.transform.parentRef;
                if ((object)parent != null) parent.children.Remove(go.transform);
                return;
            }
            if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component) DestroyComponent((Component)obj);
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.transform.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                StopCoroutines(mb);
                Disable(mb);
                if (mb.awakeDone) CallLifecycle(mb, "OnDestroy");
                behaviours.Remove(mb);
                deferred.Remove(mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void Reset()
        {
            inFrame = false;
            buildDepth = 0;
            deferred.Clear();
            SceneManager.Clear();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && (object)go.transform.parentRef == null && !go.isAsset) DestroyNow(go);
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            Resources.Clear();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Physics.Clear();
            Input.Clear();
            EventSystem.current = null;
            PlayerPrefs.Forget();
            time = 0;
            frameCount = 0;
            exceptions.Clear();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    Finish(c, true);
                    return;
                }
                if (c.finished) return;
                if (!more)
                {
                    Finish(c, false);
                    return;
                }
                if (SetWait(c, c.routine.Current)) return;
            }
        }

        // Records what the coroutine waits for; false if it may go on at once.
        static bool SetWait(Coroutine c, object y)
        {
            if (y is IEnumerator && !(y is CustomYieldInstruction)) y = StartCoroutine(c.owner, (IEnumerator)y);
            c.yieldFrame = frameCount;
            c.waitObject = y;
            c.wait = y is WaitForSeconds ? Coroutine.Wait.Seconds : y is WaitForEndOfFrame ? Coroutine.Wait.EndOfFrame
                : y is Coroutine ? Coroutine.Wait.Coroutine : y is CustomYieldInstruction ? Coroutine.Wait.Custom
                : y is AsyncOperation ? Coroutine.Wait.Async : Coroutine.Wait.NextFrame;
            if (y is WaitForSeconds) c.resumeTime = time + ((WaitForSeconds)y).seconds;
            return !(y is Coroutine || y is CustomYieldInstruction) || !Ready(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case Coroutine.Wait.NextFrame:
                    return frameCount > c.yieldFrame;
                case Coroutine.Wait.Seconds:
                    return frameCount > c.yieldFrame && time >= c.resumeTime - 1e-6;
                case Coroutine.Wait.Coroutine:
                    return ((Coroutine)c.waitObject).finished && !((Coroutine)c.waitObject).stopped;
                case Coroutine.Wait.Async:
                    return ((AsyncOperation)c.waitObject).isDone;
                case Coroutine.Wait.Custom:
                    try
                    {
                        return !((CustomYieldInstruction)c.waitObject).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Report(e);
                        Finish(c, true);
                    }
                    return false;
            }
            return false;
        }

        static bool OwnerGone(Coroutine c) => c.owner.destroyed || !c.owner.gameObject.activeInHierarchy;

        static void ResumeCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished) continue;
                if (OwnerGone(c)) Finish(c, true);
                else if (Ready(c)) Step(c);
            }
        }

        static void ResumeEndOfFrame()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished || c.wait != Coroutine.Wait.EndOfFrame) continue;
                if (OwnerGone(c)) Finish(c, true);
                else Step(c);
            }
        }

        internal static void Finish(Coroutine c, bool stopped)
        {
            if (c.finished) return;
            c.finished = true;
            c.stopped = stopped;
            coroutines.Remove(c);
            if (stopped) return;
            foreach (Coroutine w in coroutines.ToArray())
            {
                if (w.finished || w.wait != Coroutine.Wait.Coroutine || w.waitObject != c) continue;
                if (OwnerGone(w)) Finish(w, true);
                else Step(w);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)mb) Finish(c, true);
        }
    }

    // Instantiate's copy and the serializer's filling of [Serializable] fields.
    internal static class Cloner
    {
        const BindingFlags AllFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component) source = ((Component)original).gameObject;
            if ((object)source == null)
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                copy.instanceId = Object.NewId();
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (!Object.IsNull(parent))
            {
                root.transform.parentRef = parent;
                parent.children.Add(root.transform);
            }
            else if (!setPose && (object)source.transform.parentRef != null)
            {
                root.transform.localPosition = source.transform.position;
                root.transform.localRotation = source.transform.rotation;
                root.transform.localScale = source.transform.lossyScale;
            }
            if (setPose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            if (root.activeInHierarchy) Player.WakeUp(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            Transform st = source.transform;
            GameObject copy = new GameObject(source.name, st is RectTransform ? typeof(RectTransform) : typeof(Transform));
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tag = source.tag;
            copy.transform.localPosition = st.localPosition;
            copy.transform.localRotation = st.localRotation;
            copy.transform.localScale = st.localScale;
            map[source] = copy;
            map[st] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.CreateComponent(c.GetType());
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentRef = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        // What Unity's serializer keeps: public, not [NonSerialized], not readonly.
        static bool IsSerialized(FieldInfo f) => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && f.IsPublic;

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && t != typeof(string)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform)) continue;
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(AllFields))
                {
                    // Private fields marked [SerializeField] are not copied in this stub, unlike
                    // Unity, which serializes them along with public fields.
                    if (!engine && !IsSerialized(f)) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            object done;
            if (map.TryGetValue(value, out done)) return done;
            if (value is Object) return value;
            Type t = value.GetType();
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1) return value;
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = NewInstance(t);
                // Several fields that point to one serializable object still share a single copy
                // here, unlike Unity, whose serializer stores such plain classes inline so each
                // field ends up with its own copy.
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // Values the serializer would not keep, such as dictionaries or multidimensional
            // arrays, stay shared between the original and the copy here, unlike Unity, where the
            // copy keeps what its own field initializers set.
            return value;
        }

        static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        internal static void FillSerializableFields(object obj)
        {
            Fill(obj, 0);
        }

        static void Fill(object obj, int depth)
        {
            // Filling stops at a fixed nesting depth in this stub, unlike Unity, whose serializer
            // goes ten levels deep.
            if (depth > 7) return;
            for (Type t = obj.GetType(); t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllFields))
                {
                    // Null arrays and lists in serialized fields stay null here, unlike Unity,
                    // whose serializer gives such fields an empty array or List.
                    if (!IsSerialized(f) || !IsSerializableClass(f.FieldType) || f.FieldType.IsGenericType || f.FieldType.IsAbstract) continue;
                    object value = f.GetValue(obj);
                    if (value == null)
                    {
                        value = NewInstance(f.FieldType);
                        f.SetValue(obj, value);
                    }
                    Fill(value, depth + 1);
                }
            }
        }
    }
}
