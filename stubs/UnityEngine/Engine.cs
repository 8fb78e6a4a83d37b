// Stand-in for the Unity engine's player loop (UnityEngine): object registry, messages by reflection,
// coroutines, Invoke, deferred Destroy, Instantiate with reference remapping, scenes and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;
    }

    internal static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<AsyncOperation> pendingAdditive = new List<AsyncOperation>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static event Action<string> sceneLoaded;
        private static List<GameObject> constructingObjects;
        private static List<Component> constructingComponents;
        internal static bool assetMode;
        private static string pendingLoad;

        /// <summary>Live scene objects, not destroyed, in creation order.</summary>
        internal static IEnumerable<GameObject> Objects
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed) yield return go;
            }
        }

        internal static void Register(GameObject go)
        {
            if (assetMode) go.isAsset = true;
            else if (constructingObjects != null) constructingObjects.Add(go);
            else { go.live = true; objects.Add(go); }
        }

        internal static Component AddComponent(GameObject go, Type type, bool honourRequired)
        {
            if (honourRequired)
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0, true);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || go.isAsset) return c;
            behaviours.Add(b);
            if (constructingComponents != null && !go.live) constructingComponents.Add(c);
            else if (go.live && go.m_Active) Awaken(b);
            return c;
        }

        /// <summary>Objects made inside <paramref name="build"/> get their messages only once it has returned.</summary>
        internal static T Construct<T>(Func<T> build)
        {
            List<GameObject> savedObjects = constructingObjects;
            List<Component> savedComponents = constructingComponents;
            List<GameObject> made = constructingObjects = new List<GameObject>();
            List<Component> added = constructingComponents = new List<Component>();
            T result;
            try { result = build(); }
            finally { constructingObjects = savedObjects; constructingComponents = savedComponents; }
            foreach (GameObject go in made) { go.live = true; objects.Add(go); }
            foreach (Component c in added)
                if (c is MonoBehaviour && !c.destroyed && c.m_GameObject.m_Active) Awaken((MonoBehaviour)c);
            return result;
        }

        private static void Awaken(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Send(b, "Awake", null, false);
            SendEnable(b);
        }

        private static void SendEnable(MonoBehaviour b)
        {
            if (!b.destroyed && b.m_GameObject.m_Active && b.enabled && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable", null, false);
            }
        }

        private static void SendDisable(MonoBehaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Send(b, "OnDisable", null, false);
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (!go.live || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null) continue;
                if (go.m_Active)
                {
                    if (!b.awoken) Awaken(b);
                    else SendEnable(b);
                }
                else
                {
                    SendDisable(b);
                    StopCoroutines(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || !b.awoken || !b.m_GameObject.live || !b.m_GameObject.m_Active) return;
            if (b.enabled) SendEnable(b);
            else SendDisable(b);
        }

        private static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            string key = type.FullName + "." + name + hasArg;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != name || n > 1) continue;
                    // With no argument, a method taking one parameter is still picked when the
                    // type has no parameterless one, and Send then calls it with null; Unity would
                    // log that the function needs a parameter and not call it.
                    if (found == null || (n == 1) == hasArg) found = m;
                }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls the most derived method of that name; a method with one parameter gets the value.</summary>
        internal static object Send(object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, hasArg);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        /// <summary>As in Unity, a script's exception is logged and the frame goes on.</summary>
        internal static void LogException(Exception e)
        {
            string[] stack = (e.StackTrace ?? string.Empty).Split('\n');
            // Only the exception's type, message and first stack line are logged, where Unity logs
            // the full stack trace.
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + stack[0].Trim());
        }

        /// <summary>Sends a message to every behaviour on the object, as SendMessage does.</summary>
        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Send(c, name, arg, hasArg);
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.m_GameObject.live && b.m_GameObject.m_Active;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            if (!owner.m_GameObject.m_Active || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); break; }
                if (!more) { co.stack.Pop(); continue; }
                if (co.done) return;
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.waitFor = y;
                co.yieldFrame = Time.frameCount;
                WaitForSeconds w = y as WaitForSeconds;
                co.resumeTime = Time.time + (w != null ? w.seconds : 0f);
                return;
            }
            co.done = true;
        }

        private static bool Ready(Coroutine co)
        {
            if (Time.frameCount <= co.yieldFrame) return false;
            if (co.waitFor is WaitForSeconds) return Time.time >= co.resumeTime;
            if (co.waitFor is AsyncOperation) return ((AsyncOperation)co.waitFor).isDone;
            if (co.waitFor is Coroutine) return ((Coroutine)co.waitFor).done;
            return true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        private sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            Invocation call = new Invocation();
            call.owner = owner;
            call.method = method;
            call.time = Time.time + delay;
            invokes.Add(call);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.SetParent(null);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            MonoBehaviour b = obj as MonoBehaviour;
            if (b != null)
            {
                SendDisable(b);
                StopCoroutines(b);
                if (b.awoken) Send(b, "OnDestroy", null, false);
                behaviours.Remove(b);
            }
            Component comp = obj as Component;
            if (comp != null && !(comp is Transform)) comp.m_GameObject.components.Remove(comp);
            obj.destroyed = true;
        }

        internal static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /// <summary>
        /// Clones the tree and its components: public and [SerializeField] fields are copied, arrays,
        /// lists and [Serializable] classes deeply; references into the tree point to the copies.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Construct(delegate
            {
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
                List<Component> originals = new List<Component>();
                GameObject clone = CloneObjects(original, null, map, originals);
                clone.name = original.name + "(Clone)";
                foreach (Component c in originals) CopyFields(c, (Component)map[c], map);
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                return clone;
            });
        }

        private static GameObject CloneObjects(GameObject original, Transform parent, Dictionary<object, object> map, List<Component> originals)
        {
            GameObject clone = new GameObject(original.name);
            clone.tag = original.tag;
            clone.layer = original.layer;
            clone.m_Active = original.m_Active;
            clone.transform.SetParent(parent);
            map[original] = clone;
            foreach (Component c in original.components)
            {
                map[c] = c is Transform ? clone.transform : AddComponent(clone, c.GetType(), false);
                originals.Add(c);
            }
            foreach (Transform child in original.transform) CloneObjects(child.gameObject, clone.transform, map, originals);
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    object copy;
                    if (TryCopy(f.GetValue(from), map, out copy)) f.SetValue(to, copy);
                }
            }
        }

        private static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string) return true;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                object mapped;
                if (map.TryGetValue(o, out mapped)) copy = mapped;
                return true;
            }
            Type t = value.GetType();
            if (t.IsValueType) return true;
            Array array = value as Array;
            if (array != null)
            {
                Array a = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e;
                    if (TryCopy(array.GetValue(i), map, out e)) a.SetValue(e, i);
                }
                copy = a;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object e;
                    list.Add(TryCopy(item, map, out e) ? e : null);
                }
                copy = list;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Engine).Assembly && !typeof(Delegate).IsAssignableFrom(t))
            {
                copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        internal static void LoadLevel(string name) { pendingLoad = name; }

        internal static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            op.scene = name;
            op.frame = Time.frameCount;
            pendingAdditive.Add(op);
            return op;
        }

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad (unless additive) and builds the scene.</summary>
        internal static void LoadScene(string name, bool additive)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (!additive)
                foreach (GameObject go in Objects)
                    if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Construct(delegate { build(); return 0; });
            if (sceneLoaded != null) sceneLoaded(name);
        }

        /// <summary>One frame: Start, Update, coroutines, Invoke, then end-of-frame destroys and loads.</summary>
        internal static void Step(float frameTime)
        {
            Time.BeginFrame(frameTime);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Runs(b) && !b.started) { b.started = true; Send(b, "Start", null, false); }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Runs(b) && b.started) Send(b, "Update", null, false);
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co)) Advance(co);
            coroutines.RemoveAll(co => co.done);
            foreach (Invocation call in invokes.ToArray())
            {
                if (call.time > Time.time) continue;
                invokes.Remove(call);
                if (!call.owner.destroyed) Send(call.owner, call.method, null, false);
            }
            EndFrame();
            Input.EndFrame();
        }

        private static void EndFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadScene(name, false);
            }
            foreach (AsyncOperation load in pendingAdditive.ToArray())
            {
                if (load.frame >= Time.frameCount) continue;
                pendingAdditive.Remove(load);
                LoadScene(load.scene, true);
                load.isDone = true;
            }
        }

        /// <summary>Sends a message to the behaviours of every active scene object.</summary>
        internal static void Broadcast(string name, object arg, bool hasArg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.m_GameObject.live && b.m_GameObject.m_Active) Send(b, name, arg, hasArg);
        }
    }
}
