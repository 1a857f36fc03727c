// Stand-in for the game engine's player: the frames, scenes, lifecycle calls by name, coroutines
// and destruction that src/ rests on, and the host's few members (Host) that the example and the
// tests use to give the scenes, step frames, set input and fields, and print the screen.
// See shared/ENGINE.md; it is no renderer, no physics solver and no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal string path;
        internal Action build;
        internal bool loaded;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    internal static class Engine
    {
        internal static readonly List<SceneData> build = new List<SceneData>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active;
        internal static SceneData loading;
        internal static readonly List<(string name, LoadSceneMode mode)> loads = new List<(string, LoadSceneMode)>();
        internal static readonly List<SceneData> unloads = new List<SceneData>();
        internal static readonly Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
        internal static string[] layers = new string[0];
        internal static int frame;
        internal static double time;
        private static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool endOfFrame;
        private const double Epsilon = 1e-6;

        internal static SceneData TargetScene => loading ?? active;

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go.scene = scene;
            scene?.roots.Add(go);
        }

        internal static void Detach(GameObject go)
        {
            Transform parent = go.transform.parent;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            go.scene?.roots.Remove(go);
            go.scene = null;
        }

        internal static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        internal static IEnumerable<GameObject> LiveObjects() => loaded.ToArray().SelectMany(s => s.roots.ToArray()).SelectMany(Tree);

        internal static IEnumerable<GameObject> ActiveObjects() => LiveObjects().Where(g => g.activeInHierarchy);

        /// <summary>
        /// Every instance field of the type and its bases, down to but not including stop.
        /// </summary>
        internal static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != stop; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        private static List<MonoBehaviour> Behaviours() => LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>
        /// Calls a message such as Update by name on a behaviour, private or public; an exception is
        /// logged and play goes on, as the engine does.
        /// </summary>
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                Type[] types = args.Select(a => a.GetType()).ToArray();
                for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                }
                methods[key] = method;
            }
            try
            {
                method?.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Brings each behaviour in the hierarchy in line with its object's state: Awake and OnEnable
        /// once live and active, OnDisable when that ends; deactivation stops its coroutines.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool Live() => go.Scene != null && go.Scene.loaded && go.activeInHierarchy && !go.destroyed;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (Live() && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool on = Live() && mb.enabled && !mb.destroyed;
                if (on != mb.onEnabled)
                {
                    mb.onEnabled = on;
                    Call(mb, on ? "OnEnable" : "OnDisable");
                }
                if (!Live())
                {
                    routines.ForEach(r => r.done |= r.owner == mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static T Instantiate<T>(T original, Transform parent, Action<GameObject> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            place(copy);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                AddRoot(copy, TargetScene);
                Refresh(copy);
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, null) { tag = source.tag, layer = source.layer, active = source.activeSelf };
            Transform from = source.transform;
            Transform to = go.transform;
            map[source] = go;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (parent != null)
            {
                to.parentTransform = parent;
                parent.children.Add(to);
            }
            foreach (Component component in source.components.Skip(1))
            {
                var added = (Component)Activator.CreateInstance(component.GetType());
                added.gameObject = go;
                go.components.Add(added);
                map[component] = added;
            }
            foreach (Transform child in from.children)
            {
                Copy(child.gameObject, to, map);
            }
            return go;
        }

        /// <summary>
        /// Copies the public and serialized fields, pointing references into the copied hierarchy at
        /// their copies; events keep the new instance's own, empty ones.
        /// </summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType(), typeof(Component)))
            {
                // Unlike Unity, which gives the clone a new copy of each serialized list or array
                // and leaves NonSerialized public fields at their defaults, this copies every
                // public field and hands the clone the same list or array object; an event's
                // persistent listeners are not carried over either, where Unity's are.
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    object value = f.GetValue(from);
                    f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float seconds)
        {
            if (obj)
            {
                destroys.Add((obj, time + seconds));
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            var go = obj as GameObject;
            List<GameObject> objects = go != null ? Tree(go).ToList() : new List<GameObject>();
            IEnumerable<Component> components = go != null ? objects.SelectMany(g => g.components).ToList() : new[] { (Component)obj };
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>())
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            if (go != null)
            {
                Detach(go);
            }
            else
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
            objects.ForEach(g => g.destroyed = true);
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            routines.ForEach(r => r.done |= !r.owner);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            routines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            bool more = false;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            co.done |= !more;
            object current = more ? co.routine.Current : null;
            // Any yielded value other than WaitForEndOfFrame or WaitForSeconds waits one frame
            // here, so yielding a nested coroutine or IEnumerator does not wait for it to finish
            // as it does in Unity.
            co.atEndOfFrame = current is WaitForEndOfFrame;
            co.readyFrame = co.atEndOfFrame && !endOfFrame ? frame : frame + 1;
            co.readyTime = time + ((current as WaitForSeconds)?.seconds ?? 0);
        }

        private static void RunRoutines(bool atEndOfFrame)
        {
            endOfFrame = atEndOfFrame;
            foreach (Coroutine co in routines.ToArray())
            {
                if (!co.done && co.atEndOfFrame == atEndOfFrame && co.readyFrame <= frame && time >= co.readyTime - Epsilon)
                {
                    Advance(co);
                }
            }
            routines.RemoveAll(r => r.done);
            endOfFrame = false;
        }

        internal static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            (string name, LoadSceneMode mode)[] requested = loads.ToArray();
            loads.Clear();
            foreach ((string name, LoadSceneMode mode) in requested)
            {
                Load(name, mode);
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.onEnabled && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // Physics steps exactly once per frame here, whereas Unity runs its fixed-timestep
            // physics zero or more times per frame depending on the frame time.
            Physics2D.Step();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.onEnabled && mb.started)
                {
                    Call(mb, "Update");
                }
            }
            RunRoutines(false);
            RunRoutines(true);
            unloads.ToList().ForEach(Unload);
            unloads.Clear();
            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].due <= time + Epsilon)
                {
                    Object obj = destroys[i].obj;
                    destroys.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            SceneData def = build.FirstOrDefault(s => s.name == name || s.path == name);
            if (def == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                loaded.ToList().ForEach(Unload);
            }
            var scene = new SceneData { name = def.name, path = def.path };
            loading = scene;
            try
            {
                def.build();
            }
            finally
            {
                loading = null;
            }
            scene.loaded = true;
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null)
            {
                active = scene;
            }
            scene.roots.ToList().ForEach(Refresh);
            SceneManager.OnSceneLoaded(new Scene { data = scene }, mode);
        }

        internal static void Unload(SceneData scene)
        {
            scene.roots.ToList().ForEach(DestroyNow);
            scene.loaded = false;
            loaded.Remove(scene);
            if (active == scene)
            {
                active = loaded.FirstOrDefault();
            }
        }

        internal static void Clear()
        {
            loaded.ToList().ForEach(Unload);
            build.Clear();
            loads.Clear();
            unloads.Clear();
            resources.Clear();
            destroys.Clear();
            routines.Clear();
            SceneManager.ClearListeners();
            active = null;
            frame = 0;
            time = 0;
        }
    }

    /// <summary>
    /// The host's side of the stand-in: what a player's host gives and does. The example and the
    /// tests use only these.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Starts a new world: no scenes, no input, time 0, and the project's layer names.
        /// </summary>
        public static void Init(params string[] layerNames)
        {
            Engine.Clear();
            Engine.layers = layerNames;
            Input.Clear();
        }

        /// <summary>
        /// Adds a build scene, such as "Assets/Scenes/Level_1.unity"; the builder creates its objects.
        /// </summary>
        public static void AddScene(string path, Action build)
        {
            Engine.build.Add(new SceneData { name = System.IO.Path.GetFileNameWithoutExtension(path), path = path, build = build });
        }

        /// <summary>
        /// Makes the object a prefab: in no scene, getting no calls.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            Engine.Detach(go);
            return go;
        }

        public static void AddResource(string path, Object asset)
        {
            if (!Engine.resources.ContainsKey(path))
            {
                Engine.resources[path] = new List<Object>();
            }
            Engine.resources[path].Add(asset);
        }

        public static string DataPath
        {
            set { Application.persistentDataPath = value; }
        }

        public static float DeltaTime
        {
            set { Time.deltaTime = value; }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>
        /// Sets fields by name, private ones too, as a scene file or the editor does, and calls
        /// OnValidate after each: Set(component, "Field", value, "Other", value2).
        /// </summary>
        public static void Set(Object target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                var name = (string)namesAndValues[i];
                FieldInfo field = Engine.Fields(target.GetType(), null).FirstOrDefault(f => f.Name == name)
                    ?? throw new MissingFieldException(target.GetType().Name, name);
                object value = namesAndValues[i + 1];
                field.SetValue(target, field.FieldType.IsPrimitive ? Convert.ChangeType(value, field.FieldType) : value);
                if (target is MonoBehaviour mb)
                {
                    Engine.Call(mb, "OnValidate");
                }
            }
        }

        public static void Axis(string name, float value) => Input.axes[name] = value;

        public static void Mouse(bool down, Vector3 position)
        {
            Input.mouseDown = down;
            Input.mousePosition = position;
        }

        /// <summary>
        /// The touches held on the screen; none lifts them all.
        /// </summary>
        public static void Touches(params Touch[] touches) => Input.touches = touches;

        public static void Enter(GameObject go) => Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(new PointerEventData()));

        public static void Click(GameObject go) => Send<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData()));

        public static void Exit(GameObject go) => Send<IPointerExitHandler>(go, h => h.OnPointerExit(new PointerEventData()));

        private static void Send<T>(GameObject go, Action<T> send)
        {
            if (go != null && go.activeInHierarchy)
            {
                // Every handler on the object gets the event, even a disabled behaviour, and
                // nothing passes to parents; Unity's event system skips behaviours that are not
                // active and enabled and sends a click up to the nearest parent that handles it.
                foreach (T handler in go.components.OfType<T>().ToArray())
                {
                    send(handler);
                }
            }
        }

        /// <summary>
        /// The first object of that name in the loaded scenes, active or not.
        /// </summary>
        public static GameObject Find(string name) => Engine.LiveObjects().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// The screen: the loaded scenes, then each active object with its position, its z angle
        /// when it is turned, and what its Text, Slider and Button show.
        /// </summary>
        public static string Print()
        {
            var sb = new StringBuilder("Scenes: " + string.Join(", ", Engine.loaded.Select(s => s == Engine.active ? s.name + " (active)" : s.name)) + "\n");
            void Line(GameObject go, string indent)
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                sb.Append(indent + go.name + " " + (Vector2)go.transform.position);
                double angle = Math.Round(go.transform.eulerAngles.z, 2) % 360;
                sb.Append(angle != 0 ? " " + angle + "°" : "");
                Text text = go.GetComponent<Text>();
                Slider slider = go.GetComponent<Slider>();
                Button button = go.GetComponent<Button>();
                sb.Append(text != null ? " \"" + text.text.Replace("\n", "|") + "\"" : "");
                sb.Append(slider != null ? " slider=" + slider.value : "");
                sb.Append(button != null ? (button.enabled ? " [button]" : " [button locked]") : "");
                sb.Append("\n");
                foreach (Transform child in go.transform.children)
                {
                    Line(child.gameObject, indent + "  ");
                }
            }
            foreach (SceneData scene in Engine.loaded)
            {
                sb.Append("[" + scene.name + "]\n");
                scene.roots.ForEach(r => Line(r, "  "));
            }
            return sb.ToString();
        }
    }
}
