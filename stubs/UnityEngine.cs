// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the objects, components,
// messages, frames, scenes and resources that the game's scripts call, with no renderer. The host
// builds scenes and prefabs in code, runs frames with Engine.Frame and reads the screen as text with
// Engine.Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({Engine.Number(x)}, {Engine.Number(y)})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({Engine.Number(x)}, {Engine.Number(y)}, {Engine.Number(z)})";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, parent, position, rotation);

        /// <summary>
        /// Takes effect at the end of the frame in which it is due.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Time.time + t));

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (!Engine.asset)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)Engine.Attach(this, typeof(T), !Engine.building);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.Tree(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// The first active object of the scene with this name, for the host.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// What a player would see of this component, or null.
        /// </summary>
        internal virtual string Show() => null;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * Vector3.right;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
        }

        internal override string Show()
        {
            Vector3 s = localScale;
            return s.x == 1 && s.y == 1 && s.z == 1 ? null : "scale " + (s.x == s.y && s.y == s.z ? Engine.Number(s.x) : s.ToString());
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class ScriptableObject : Object { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Component
    {
        [SerializeField]
        private string state = "Idle";
        private Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        private Dictionary<string, StateMachineBehaviour> behaviours = new Dictionary<string, StateMachineBehaviour>();

        /// <summary>
        /// Attaches a behaviour to a state, as the editor's animator controller does.
        /// </summary>
        public void AddBehaviour(string stateName, StateMachineBehaviour behaviour) => behaviours[stateName] = behaviour;

        public void Play(string stateName)
        {
            state = stateName;
            if (behaviours.TryGetValue(stateName, out StateMachineBehaviour behaviour))
            {
                behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
            }
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        internal override string Show() => "state " + state;
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public float pixelsPerUnit { get; set; } = 100;
        public Vector4 border { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Vector2 size;
        internal override string Show() => "sprite " + (sprite == null ? "none" : sprite.name) + (size.x == 0 && size.y == 0 ? "" : " sized " + size);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        internal override string Show() => "alpha " + Engine.Number(alpha);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        internal override string Show() => isPlaying ? "particles playing" : null;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float fixedTime;
        internal static float time;
        internal static int frameCount;
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>
        /// Leaves out max.
        /// </summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;

        /// <summary>
        /// Includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (float)(generator.Next() / (double)(int.MaxValue - 1));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Resources
    {
        private static Dictionary<string, object> assets = new Dictionary<string, object>();
        private static JsonSerializerSettings tables = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false }
        };

        /// <summary>
        /// Registers a prefab, a sprite array or any asset at a path, as the project's Resources
        /// folders hold them.
        /// </summary>
        public static void Add(string path, object asset) => assets[path] = asset;

        internal static void Clear() => assets.Clear();

        /// <summary>
        /// A ScriptableObject that nobody registered is read from Resources/path.json beside the
        /// program.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!assets.TryGetValue(path, out object asset) && typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file))
            {
                asset = assets[path] = JsonConvert.DeserializeObject(File.ReadAllText(file), typeof(T), tables);
            }
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return prefab.GetComponent<T>();
            }
            return asset as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object => assets.TryGetValue(path, out object asset) ? (T[])asset : new T[0];
    }

    /// <summary>
    /// The host's side of the engine: scenes, prefabs, frames and the screen.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object target, float time)> destroys = new List<(Object, float)>();
        internal static bool building, asset;
        internal static int? pendingScene;
        internal static int activeScene;
        private static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The builders of the scenes, by build index.
        /// </summary>
        public static Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        internal static string Number(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);

        /// <summary>
        /// Drops every object, asset, tween and press, as a fresh start of the game.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            destroys.Clear();
            pendingScene = null;
            Scenes.Clear();
            Resources.Clear();
            DG.Tweening.DOTween.Clear();
            Rewired.ReInput.players.Clear();
        }

        /// <summary>
        /// Builds a prefab outside the scene: it gets no messages until it is instantiated.
        /// </summary>
        public static GameObject Asset(string name, Action<GameObject> build)
        {
            asset = building = true;
            try
            {
                var go = new GameObject(name);
                build(go);
                return go;
            }
            finally
            {
                asset = building = false;
            }
        }

        /// <summary>
        /// Destroys the scene's objects, builds the scene with that index and wakes its components.
        /// </summary>
        public static void Load(int buildIndex)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            activeScene = buildIndex;
            building = true;
            try
            {
                Scenes[buildIndex]();
            }
            finally
            {
                building = false;
            }
            foreach (var b in objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()))
            {
                Send(b, "Awake");
            }
        }

        /// <summary>
        /// Runs one frame: Start on new components, FixedUpdate and Update on active ones, the
        /// tweens, then due destroys and a pending scene load.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.fixedTime = Time.time;

            List<MonoBehaviour> fresh;
            while ((fresh = Live<MonoBehaviour>().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var b in fresh.Where(b => !b.destroyed && b.gameObject.activeInHierarchy && !b.started))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (var b in Live<MonoBehaviour>().Where(b => b.started).ToList())
                {
                    if (!b.destroyed && b.gameObject.activeInHierarchy)
                    {
                        Send(b, message);
                    }
                }
            }
            DG.Tweening.DOTween.Update(seconds);

            var due = destroys.Where(d => d.time <= Time.time).ToList();
            destroys.RemoveAll(due.Contains);
            due.ForEach(d => DestroyNow(d.target));

            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                Load(index);
            }
        }

        /// <summary>
        /// The active objects as an indented tree, or only those whose name holds filter, with
        /// what a player would see on each.
        /// </summary>
        public static string Screen(string filter = null)
        {
            var text = new StringBuilder();
            foreach (var root in objects.Where(o => o.transform.parent == null))
            {
                Write(root, 0, filter, text);
            }
            return text.ToString();
        }

        private static void Write(GameObject go, int depth, string filter, StringBuilder text)
        {
            if (!go.active)
            {
                return;
            }
            bool shown = filter == null || go.name.Contains(filter);
            if (shown)
            {
                var parts = go.components.Select(c => c.Show()).Where(s => s != null).ToList();
                if (depth == 0)
                {
                    parts.Insert(0, "at " + go.transform.position);
                }
                text.Append(new string(' ', depth * 2)).Append(go.name);
                text.AppendLine(parts.Count > 0 ? ": " + string.Join(", ", parts) : "");
            }
            foreach (Transform child in go.transform)
            {
                Write(child.gameObject, shown ? depth + 1 : depth, shown ? null : filter, text);
            }
        }

        /// <summary>
        /// The object and its descendants, leaving out inactive ones and all below them unless all
        /// are asked for.
        /// </summary>
        internal static IEnumerable<GameObject> Tree(GameObject go, bool all = false) => go.active || all ? new[] { go }.Concat(go.transform.children.SelectMany(c => Tree(c.gameObject, all))) : new GameObject[0];

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        internal static void Send(Component c, string message)
        {
            if (!messages.TryGetValue((c.GetType(), message), out MethodInfo method))
            {
                for (Type t = c.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(c.GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"Exception in {c.GetType().Name}.{message}: {e.InnerException}");
            }
        }

        internal static Component Attach(GameObject go, Type type, bool awake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            foreach (var field in Serialised(type).Where(f => f.GetValue(c) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType))))
            {
                field.SetValue(c, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
            }
            if (awake && c is MonoBehaviour)
            {
                Send(c, "Awake");
            }
            return c;
        }

        private static IEnumerable<FieldInfo> Serialised(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (var field in Serialised(pair.Key.GetType()))
                {
                    field.SetValue(pair.Value, Map(field.GetValue(pair.Key), field.FieldType, map));
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (var b in map.Values.OfType<MonoBehaviour>().ToList())
            {
                Send(b, "Awake");
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active };
            var from = (RectTransform)source.transform;
            var to = (RectTransform)go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            map[source] = go;
            map[from] = to;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = Attach(go, c.GetType(), false);
            }
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, map).transform.SetParent(to, false);
            }
            return go;
        }

        private static object Map(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Map(array.GetValue(i), type.GetElementType(), map), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(Map(item, type.GetGenericArguments()[0], map));
                }
                return copy;
            }
            return value;
        }

        private static void DestroyNow(Object target)
        {
            if (ReferenceEquals(target, null) || target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                go.components.ToList().ForEach(DestroyNow);
                go.destroyed = go.transform.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (target is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    Send(c, "OnDestroy");
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene is loaded at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
