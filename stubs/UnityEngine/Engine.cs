// Stand-in for the Unity engine's player loop (the engine can't be had here). Not an engine API: the
// host (example/) registers scene builders, marks prefab assets, loads scenes and steps frames here.
// A frame runs the answers of outside services, pending Starts, Update, Invokes, coroutines, tweens, OnGUI, end-of-frame coroutines,
// then the destroys and the scene load asked for during it. Scripts get their messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float due;
            internal readonly float repeat;

            internal Invocation(MonoBehaviour owner, string method, float due, float repeat)
            {
                this.owner = owner;
                this.method = method;
                this.due = due;
                this.repeat = repeat;
            }
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static bool loading;
        internal static bool inFrame;
        internal static string pendingScene;

        public static string SceneName { get; private set; }
        internal static int SceneIndex => scenes.FindIndex(s => s.Key == SceneName);

        public static void AddScene(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));

        internal static string SceneAt(int index) => scenes[index].Key;

        // Marks a root object as a prefab asset: it runs nothing until Instantiate makes a live copy.
        public static GameObject Asset(GameObject prefab, string resourcePath = null)
        {
            prefab.isAsset = true;
            if (resourcePath != null)
            {
                resources[resourcePath] = prefab;
            }
            return prefab;
        }

        public static IEnumerable<GameObject> Roots => objects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null).ToList();

        // Ends every object of the current scene, builds the named one, wakes it and sends OnLevelWasLoaded.
        public static void Load(string name)
        {
            // Unlike Unity, nothing survives a load here: every object is ended, including any
            // that a Unity game would keep across scenes with DontDestroyOnLoad.
            foreach (GameObject g in objects.ToList())
            {
                End(g);
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            resources.Clear();
            pendingDestroy.Clear();
            nextFrame.Clear();
            pendingScene = null;
            SceneName = name;
            loading = true;
            try
            {
                // An unknown scene name throws here, and the name has already been recorded and
                // the old objects ended by then. In Unity a scene missing from the build only logs
                // an error.
                scenes.First(s => s.Key == name).Value();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject g in Roots)
            {
                Refresh(g);
            }
            Broadcast("OnLevelWasLoaded", SceneIndex);
        }

        // The app going to or coming back from the background.
        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        public static void Run(float seconds, float frameTime = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += frameTime)
            {
                Step(frameTime);
            }
        }

        public static void Step(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            // Unity caps Time.deltaTime at Time.maximumDeltaTime, a third of a second by default.
            // This loop applies no cap, so Step(1f) at a time scale of 1 gives a deltaTime of 1.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            inFrame = true;
            foreach (Action answer in nextFrame.ToList())
            {
                nextFrame.Remove(answer);
                answer();
            }
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && b.isOn)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && b.isOn)
                {
                    Call(b, "Update");
                }
            }
            foreach (Invocation i in invokes.ToList())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                }
                else if (Time.time >= i.due && invokes.Contains(i))
                {
                    if (i.repeat < 0f)
                    {
                        invokes.Remove(i);
                    }
                    i.due += i.repeat;
                    Call(i.owner, i.method);
                }
            }
            ResumeCoroutines(false);
            DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, deltaTime);
            foreach (MonoBehaviour b in Live())
            {
                if (b.isOn)
                {
                    Call(b, "OnGUI");
                }
            }
            ResumeCoroutines(true);
            inFrame = false;
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                End(o);
            }
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
        }

        static List<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed).ToList();

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                if (c.Due(endOfFrame))
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour b in Live())
            {
                MethodInfo m = b.isOn ? FindMethod(b.GetType(), message, value) : null;
                if (m != null)
                {
                    Invoke(b, m, value);
                }
            }
        }

        // Ends a game object with its children, or a single component: OnDisable, then OnDestroy.
        static void End(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList())
                {
                    End(child.gameObject);
                }
                foreach (Component c in g.components.ToList())
                {
                    End(c);
                }
                g.destroyed = true;
                g.transform.parentTransform?.children.Remove(g.transform);
                objects.Remove(g);
                return;
            }
            var component = (Component)o;
            if (component is MonoBehaviour b)
            {
                if (b.isOn)
                {
                    b.isOn = false;
                    Call(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
                behaviours.Remove(b);
                invokes.RemoveAll(i => i.owner == b);
            }
            component.destroyed = true;
            if (!(component is Transform))
            {
                component.gameObject.components.Remove(component);
            }
        }

        // Sends Awake, OnEnable and OnDisable to the scripts of an object and its children as their
        // activation changes.
        internal static void Refresh(GameObject g)
        {
            if (loading || g.destroyed)
            {
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Notify(b);
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Notify(MonoBehaviour b)
        {
            if (loading || b.destroyed)
            {
                return;
            }
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool on = b.awoken && b.isActiveAndEnabled && !b.destroyed;
            if (on != b.isOn)
            {
                b.isOn = on;
                Call(b, on ? "OnEnable" : "OnDisable");
            }
        }

        static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, null);
            if (m != null)
            {
                Invoke(b, m, null);
            }
        }

        // The method of that name taking no argument, or one that takes the value given.
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            var key = (type, name, value?.GetType());
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    MethodInfo[] named = t.GetMethods(Members).Where(m => m.Name == name).ToArray();
                    found = named.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)
                        && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                        ?? named.FirstOrDefault(m => m.GetParameters().Length <= 1);
                }
                methods[key] = found;
            }
            return found;
        }

        // Calls a script's method; what it throws is logged, as the engine does, and the caller goes on.
        internal static object Invoke(Component target, MethodInfo method, object value)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { value ?? (parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null) };
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static FieldInfo[] Serialized(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] list))
            {
                var found = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    found.AddRange(t.GetFields(Members).Where(f => !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }
                fields[type] = list = found.ToArray();
            }
            return list;
        }

        static bool IsSerializableClass(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t.Namespace?.StartsWith("System") != true && t.GetConstructor(Type.EmptyTypes) != null;

        // As the engine deserializes a new script: null arrays become empty, lists new, strings "",
        // serializable class fields a new instance.
        internal static void SetSerializationDefaults(object target)
        {
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsSerializableClass(t))
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialized(from.GetType()))
            {
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value != null && IsSerializableClass(value.GetType()))
            {
                object copy = Activator.CreateInstance(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
