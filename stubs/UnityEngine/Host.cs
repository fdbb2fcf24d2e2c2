/*
 * Stand-in for the Unity engine (see Object.cs): the host's side of it, the part that the Unity
 * editor and player do. The host registers scene builders, starts a scene and runs frames; the
 * engine calls the scripts' Awake, OnEnable, OnDisable, Start and Update, runs coroutines, loads
 * scenes and destroys objects. What the engine says is kept in log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        public static readonly List<string> log = new List<string>();
        public static string prefsFile = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AvatarCreator", "PlayerPrefs.json");
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<WWW> downloads = new List<WWW>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static int loading, level = -1, pendingLevel = -1;
        internal static float time;
        internal const float frameTime = 1f / 30f;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> roots => objects.Where(o => o.transform.parent == null).ToList();

        public static IEnumerable<Component> ComponentsOf(GameObject o) => o.components.ToList();

        public static void Say(string line) => log.Add(line);

        public static void Press(KeyCode key) => keysDown.Add(key);

        // Everything goes, the kept objects too, so that a test starts as a new program does.
        public static void Reset()
        {
            foreach (GameObject o in roots) DestroyNow(o);
            coroutines.Clear();
            downloads.Clear();
            destroyQueue.Clear();
            keysDown.Clear();
            log.Clear();
            quit = false;
            level = pendingLevel = -1;
        }

        public static void LoadNow(int index)
        {
            foreach (GameObject o in roots) if (!o.dontDestroy) DestroyNow(o);
            loading++;
            try { scenes[index].build(); } finally { loading--; }
            level = index;
            Say("Loaded scene " + scenes[index].name);
            foreach (GameObject o in roots) Refresh(o);
        }

        /// <summary>
        /// Only Start, Update and coroutines run here; Unity also calls FixedUpdate, LateUpdate and
        /// other messages each frame.
        /// </summary>
        public static void Frame()
        {
            if (pendingLevel >= 0)
            {
                int next = pendingLevel;
                pendingLevel = -1;
                LoadNow(next);
            }
            time += frameTime;
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.started && b.owner.live && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.started && b.owner.live && !b.destroyed) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.done);
            keysDown.Clear();
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        // Frames until the downloads are done and two seconds more have passed with none.
        public static void Run()
        {
            for (int idle = 0; idle < 60;)
            {
                Frame();
                downloads.RemoveAll(d => d.isDone);
                if (downloads.Count > 0 || pendingLevel >= 0)
                {
                    idle = 0;
                    System.Threading.Thread.Sleep(1);
                }
                else idle++;
            }
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        // What Unity's loading gives a field that the scene left empty.
        internal static void SetDefaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && depth < 7 && t.IsDefined(typeof(SerializableAttribute), false)
                         && !typeof(Object).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true)
                {
                    object value = Activator.CreateInstance(t, true);
                    SetDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void Attach(GameObject owner, Component c)
        {
            c.owner = owner;
            owner.components.Add(c);
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (owner.live) Activate(b);
            }
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            Call(b, "OnEnable");
        }

        // Fires OnEnable and OnDisable where an object became active or inactive in the hierarchy.
        internal static void Refresh(GameObject o)
        {
            if (loading > 0 || o.destroyed) return;
            bool now = o.activeInHierarchy;
            if (now != o.live)
            {
                o.live = now;
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Activate(b);
                    else
                    {
                        Call(b, "OnDisable");
                        StopCoroutines(b, null);
                    }
                }
            }
            foreach (Transform child in o.transform.children.ToList()) Refresh(child.gameObject);
        }

        /// <summary>
        /// OnDestroy is never called here, unlike Unity, which calls it on each destroyed script.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                g.active = false;
                Refresh(g);
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                g.transform.parent?.children.Remove(g.transform);
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.owner.components.Remove(c);
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b, null);
                    behaviours.Remove(b);
                }
            }
            o.destroyed = true;
        }

        // A copy of the object and its children; references inside the copy point into the copy.
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject copy = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                {
                    object value = f.GetValue(pair.Key);
                    // Values that are not engine objects, such as arrays, lists and serializable
                    // classes, are shared with the original here. Unity's Instantiate copies them.
                    f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object inCopy) ? inCopy : value);
                }
            loading--;
            copy.name = source.name + "(Clone)";
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        // An exception in a script is logged and the engine goes on, as in Unity.
        internal static void Call(MonoBehaviour b, string method)
        {
            // A Start that returns IEnumerator is called, but its result is dropped, so unlike
            // Unity it doesn't run as a coroutine.
            try { FindMethod(b.GetType(), method)?.Invoke(b, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e) => Say("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.owner.live)
            {
                Say("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, name = name, routine = routine };
            c.Step();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (name == null || c.name == name)) c.done = true;
        }
    }
}
