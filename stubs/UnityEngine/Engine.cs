// Stand-in for the Unity engine: the player loop the host drives (EngineHost), life cycle messages,
// coroutines, Instantiate/Destroy, scenes, time, input, screen, application and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesFolder;
        public static string SaveFolder;
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingSceneOp;
        static bool inFrame;
        static bool inEndOfFrame;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (Transform root in roots.ToArray())
            {
                if (!root.go.keepOnLoad)
                {
                    DestroyNow(root.go);
                }
            }
            build();
        }

        internal static AsyncOperation RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return null;
            }
            pendingScene = name;
            pendingSceneOp = new AsyncOperation();
            return pendingSceneOp;
        }

        /// <summary>
        /// Each call is one frame whose length the caller gives, 1/60 s by default. The frame runs
        /// Start, Update, coroutines, LateUpdate, end-of-frame coroutines and due destroys; unlike
        /// Unity, it sends no FixedUpdate and has no physics or rendering step.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            inFrame = true;
            Time.Advance(deltaTime);
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingSceneOp;
                pendingScene = null;
                LoadScene(name);
                op.Complete();
            }
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (!b.started && b.awoken && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        any = true;
                        if (Send(b, "Start") is IEnumerator routine)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                }
            }
            SendAll("Update");
            RunCoroutines(false);
            SendAll("LateUpdate");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach (KeyValuePair<Object, double> entry in pendingDestroy.ToArray())
            {
                if (entry.Value <= Time.now)
                {
                    pendingDestroy.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            keysDown.Clear();
            inFrame = false;
        }

        public static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        public static List<GameObject> RootObjects()
        {
            return roots.Where(t => !t.destroyed).Select(t => t.go).ToList();
        }

        public static void Reset()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.go);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            keysDown.Clear();
            keysPressed.Clear();
            pendingScene = null;
            Time.Reset();
            Application.QuitRequested = false;
            Screen.width = 1080;
            Screen.height = 1920;
            Resources.cache.Clear();
            PlayerPrefs.Reload();
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, message);
                }
            }
        }

        internal static object Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is Behaviour b && !b.destroyed)
                {
                    Wake(b);
                }
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                if (child.go.activeSelfValue && go.activeInHierarchy)
                {
                    Activate(child.go);
                }
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour)
                {
                    Send(b, "Awake");
                }
            }
            if (b.enabledValue && b.go.activeInHierarchy && !b.destroyed && b is MonoBehaviour)
            {
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    if (b.enabledValue)
                    {
                        Send(b, "OnDisable");
                    }
                    StopCoroutines(b);
                }
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                if (child.go.activeSelfValue)
                {
                    Deactivate(child.go);
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform))
            {
                return go.tr;
            }
            if (type == typeof(RectTransform))
            {
                return EnsureRectTransform(go);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(req.m_Type0) == null)
                {
                    AddComponent(go, req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            Serialization.InitDefaults(c, 0);
            if (c is Behaviour b && go.activeInHierarchy)
            {
                Wake(b);
            }
            return c;
        }

        static RectTransform EnsureRectTransform(GameObject go)
        {
            if (go.tr is RectTransform existing)
            {
                return existing;
            }
            Transform old = go.tr;
            RectTransform rt = new RectTransform { go = go, parentT = old.parentT, children = old.children, localPos = old.localPos, localRot = old.localRot, localScl = old.localScl };
            List<Transform> siblings = old.Siblings;
            siblings[siblings.IndexOf(old)] = rt;
            rt.children.ForEach(child => child.parentT = rt);
            go.components[0] = rt;
            go.tr = rt;
            old.destroyed = true;
            return rt;
        }

        static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
            {
                pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                go.tr.Siblings.Remove(go.tr);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.enabledValue && b.go.activeInHierarchy)
                    {
                        Send(b, "OnDisable");
                    }
                    Send(b, "OnDestroy");
                }
                Forget(c);
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    Send(b, "OnDestroy");
                }
                Forget(c);
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                MarkDestroyed(child.go);
            }
            go.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                behaviours.Remove(b);
                StopCoroutines(b);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.ShallowCopy();
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Shell(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    Serialization.CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.tr.parentT = parent;
                parent.children.Add(copy.tr);
                if (worldPositionStays)
                {
                    copy.tr.position = source.tr.position;
                }
            }
            else
            {
                roots.Add(copy.tr);
                copy.tr.localPos = source.tr.position;
                copy.tr.localRot = source.tr.rotation;
            }
            if (copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return (Object)map[original];
        }

        static GameObject Shell(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.tr is RectTransform ? new RectTransform() : new Transform(), source.name);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.tr] = copy.tr;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                    Attach(copy, componentCopy);
                    map[c] = componentCopy;
                }
            }
            foreach (Transform child in source.tr.children)
            {
                if (!child.destroyed)
                {
                    GameObject childCopy = Shell(child.go, map);
                    childCopy.tr.parentT = copy.tr;
                    copy.tr.children.Add(childCopy.tr);
                }
            }
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                c.done |= c.owner == owner;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame || c.frame > Time.frameCount)
                {
                    continue;
                }
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if ((c.wait is WaitForSeconds && Time.now < c.until) || (c.wait is Coroutine w && !w.done) || (c.wait is AsyncOperation op && !op.isDone))
                {
                    continue;
                }
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        return;
                    }
                    continue;
                }
                object current = e.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = current;
                c.endOfFrame = current is WaitForEndOfFrame;
                c.frame = Time.frameCount + (c.endOfFrame && inFrame && !inEndOfFrame ? 0 : 1);
                if (current is WaitForSeconds wait)
                {
                    c.until = Time.now + wait.seconds;
                }
                return;
            }
        }
    }

#pragma warning disable SYSLIB0050
    static class Serialization
    {
        static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Element(t.GetElementType()) != null;
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && Element(t.GetGenericArguments()[0]) != null;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return (IsEngine(t) && t.IsValueType) || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static Type Element(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t) ? t : null;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (IsEngine(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)))
                    {
                        yield return f;
                    }
                }
            }
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (value is Delegate || depth > 10)
            {
                return null;
            }
            if (value is UnityEventBase)
            {
                // An event field becomes a new, empty instance of the same type, so the copy keeps
                // no listeners, unlike Unity, where Instantiate copies persistent listeners set in
                // the Inspector.
                return New(value.GetType());
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)New(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            object result = New(value.GetType());
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        internal static void InitDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (IsEngine(f.DeclaringType) || f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || depth > 10)
                {
                    continue;
                }
                if (t == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (!t.IsValueType)
                {
                    object value = New(t);
                    InitDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }
    }

#pragma warning restore SYSLIB0050

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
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

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal bool endOfFrame;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress is 0 until the load is done and then 1, unlike Unity, where it rises in steps
        /// while the scene loads.
        /// </summary>
        public float progress => isDone ? 1f : 0f;

        internal void Complete()
        {
            isDone = true;
        }
    }

    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Returns the same simulated clock as time, which moves only by each Frame's deltaTime,
        /// unlike Unity, where this is wall-clock time since startup and keeps running between
        /// frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)now;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            now += dt;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            // True only during the Frame after the host's PressKey, because Frame moves pressed
            // keys into keysDown at its start and clears them at its end, unlike Unity, which
            // reads a real keyboard.
            return EngineHost.keysDown.Contains(key);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values that EngineHost.Reset restores to 1080 by 1920 or that the host
        /// sets, not sizes read from a display as in Unity.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static bool QuitRequested;
        /// <summary>
        /// Only stored: the host paces frames by calling Frame itself, unlike Unity, where this
        /// caps the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            // Only raises QuitRequested for the host to check. Unlike Unity, the program keeps
            // running and behaviours get no quit message.
            QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        static string id;

        /// <summary>From the machine and the save folder, so each save folder is a device of its own, unless the host sets it.</summary>
        public static string deviceUniqueIdentifier
        {
            get => id ?? Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(
                Environment.MachineName + "/" + Environment.UserName + "/" + System.IO.Path.GetFullPath(EngineHost.SaveFolder)))).ToLowerInvariant();
            set => id = value;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// The context object is ignored and the message goes to the console with a kind prefix,
        /// such as "[Warning] text", whereas in Unity the context selects the object in the Editor.
        /// </summary>
        public static void Log(object message, Object context = null)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message, Object context = null)
        {
            Write("Warning", message);
        }

        public static void LogError(object message, Object context = null)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception, Object context = null)
        {
            Write("Exception", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }

        static void Write(string kind, object message)
        {
            Console.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene is only queued. The next EngineHost.Frame destroys the roots not kept on
            // load, builds the scene and completes the operation all at once, before that frame's
            // Start and Update, unlike Unity, which loads over several frames.
            return EngineHost.RequestScene(sceneName);
        }
    }
}
