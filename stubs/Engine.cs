// Stand-in for the Unity engine's player loop (not the engine): scenes, frames, coroutines,
// destroys and 2D physics messages. The host registers scenes, starts one and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        private const float Gravity = -9.81f, Gap = 1e-4f;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<GameObject, float> doomed = new Dictionary<GameObject, float>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static string pendingScene;
        private static int frame;

        public static string sceneName { get; private set; }

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Clears everything, kept objects too, and loads the scene as the player's first.</summary>
        public static void Start(string scene)
        {
            foreach (var go in objects.ToArray()) Kill(go);
            routines.Clear();
            doomed.Clear();
            contacts.Clear();
            pendingScene = null;
            Time.timeScale = 1f;
            Input.Reset();
            Load(scene);
        }

        /// <summary>Takes a built object out of the scene: a prefab that only its clones bring in.</summary>
        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            foreach (var child in go.transform.children) Prefab(child.gameObject);
            return go;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        internal static void LoadScene(string name) => pendingScene = name;

        private static void Load(string name)
        {
            // An unregistered name throws here, whereas Unity's SceneManager.LoadScene logs an
            // error and loads nothing.
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException($"Scene '{name}' is not registered");
            foreach (var go in objects.ToArray())
                if (!Kept(go)) Kill(go);
            sceneName = name;
            int first = objects.Count;
            build();
            WakeFrom(first);
            EndOfFrame();
        }

        private static void Frame()
        {
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
            frame++;
            Time.unscaledTime += FrameTime;
            if (Time.deltaTime > 0) Physics();

            var live = objects.Where(go => go.activeInHierarchy).ToList();
            live.ForEach(Wake);
            var behaviours = live.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
                Call(behaviour, "Update");

            foreach (var routine in routines.ToArray())
            {
                // A routine whose object is inactive is only held here and resumes once the object
                // is active again; Unity instead stops every coroutine of a deactivated object.
                if (routine.frame == frame || !routines.Contains(routine) || !routine.owner.gameObject.activeInHierarchy) continue;
                routine.wait -= Time.deltaTime;
                if (routine.wait <= 0) Advance(routine);
            }
            foreach (var go in doomed.Keys.ToArray()) doomed[go] -= Time.deltaTime;
            EndOfFrame();
            Input.EndFrame();
        }

        private static void EndOfFrame()
        {
            foreach (var (go, left) in doomed.ToArray())
                if (left <= 0) Kill(go);
            routines.RemoveAll(r => !r.owner.Alive);
        }

        private static bool Kept(GameObject go) => go.kept || (go.transform.parent is not null && Kept(go.transform.parent.gameObject));

        /// <summary>
        /// No OnDisable or OnDestroy reaches the object's behaviours, unlike Unity, which sends
        /// both when it destroys an object.
        /// </summary>
        private static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            doomed.Remove(go);
            foreach (var child in go.transform.children) Kill(child.gameObject);
        }

        internal static void Destroy(GameObject go, float delay)
        {
            if (go.Alive && (!doomed.TryGetValue(go, out var left) || delay < left)) doomed[go] = delay;
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            int first = objects.Count;
            var clone = Clone(original, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            WakeFrom(first);
            return clone;
        }

        private static GameObject Clone(GameObject original, Transform parent)
        {
            var go = new GameObject(original.name) { tag = original.tag, active = original.active };
            go.transform.parent = parent;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.rotation = original.transform.rotation;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var copy = (Component)component.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            foreach (var child in original.transform.children) Clone(child.gameObject, go.transform);
            return go;
        }

        // Awake for the objects created from the index on: a scene just built, or a clone.
        private static void WakeFrom(int first) => objects.Skip(first).ToList().ForEach(Wake);

        private static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        internal static void Call(MonoBehaviour behaviour, string method, params object[] args) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);

        /// <summary>What the serializer guarantees: serialized arrays, lists and events are never null.</summary>
        internal static void SerializedDefaults(Component component)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.GetValue(component) != null) continue;
                Type type = field.FieldType;
                Type generic = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
                if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (generic == typeof(List<>) || generic == typeof(UnityEvent<>))
                    field.SetValue(component, Activator.CreateInstance(type));
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body, frame = frame };
            routines.Add(routine);
            Advance(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        private static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext()) routines.Remove(routine);
            else routine.wait = routine.body.Current is WaitForSeconds wait ? wait.seconds : 0f;
        }

        // Bodies fall and move; boxes that overlap, one of them with a body, touch. A body that hits a
        // box without a body stops against it.
        private static void Physics()
        {
            float dt = Time.deltaTime;
            var live = objects.Where(go => go.activeInHierarchy).ToList();
            foreach (var body in live.Select(go => go.GetComponent<Rigidbody2D>()).Where(b => b is not null))
            {
                body.linearVelocity.y += Gravity * body.gravityScale * dt;
                body.transform.position += new Vector3(body.linearVelocity.x * dt, body.linearVelocity.y * dt, 0);
            }

            var boxes = live.SelectMany(go => go.components.OfType<BoxCollider2D>()).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    var bodyA = a.GetComponent<Rigidbody2D>();
                    var bodyB = b.GetComponent<Rigidbody2D>();
                    if ((bodyA is null && bodyB is null) || !Overlap(a, b, out _, out _)) continue;
                    now.Add((a, b));
                    // Two bodies that meet get only OnCollisionEnter2D and go on through each
                    // other, unlike Unity, where dynamic bodies push apart.
                    if (!a.isTrigger && !b.isTrigger && (bodyA is null) != (bodyB is null))
                        StopAgainst(bodyA ?? bodyB, bodyA is null ? b : a, bodyA is null ? a : b);
                }

            foreach (var (a, b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                if (!contacts.Contains((a, b))) Touch(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger);
                else if (trigger) Touch(a, b, "OnTriggerStay2D", true);
            }
            // Only triggers get an exit message and no OnCollisionStay2D is sent, while Unity also
            // sends OnCollisionStay2D and OnCollisionExit2D.
            foreach (var (a, b) in contacts)
                if (!now.Contains((a, b)) && a.Alive && b.Alive && (a.isTrigger || b.isTrigger))
                    Touch(a, b, "OnTriggerExit2D", true);
            contacts = now;
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b, out float pushX, out float pushY)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            pushX = (a.size.x + b.size.x) / 2 - Math.Abs(pa.x - pb.x);
            pushY = (a.size.y + b.size.y) / 2 - Math.Abs(pa.y - pb.y);
            return pushX >= -Gap && pushY >= -Gap;
        }

        private static void StopAgainst(Rigidbody2D body, BoxCollider2D box, BoxCollider2D wall)
        {
            Overlap(box, wall, out float pushX, out float pushY);
            Vector3 p = body.transform.position, w = wall.transform.position;
            if (pushY <= pushX) p.y += p.y >= w.y ? pushY : -pushY;
            else p.x += p.x >= w.x ? pushX : -pushX;
            body.transform.position = p;
            body.linearVelocity = Vector2.zero;
        }

        private static void Touch(BoxCollider2D a, BoxCollider2D b, string message, bool trigger)
        {
            a.gameObject.SendMessage(message, trigger ? b : new Collision2D(b));
            b.gameObject.SendMessage(message, trigger ? a : new Collision2D(a));
        }
    }
}
