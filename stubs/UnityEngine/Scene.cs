// A plain stand-in for the Unity engine, the host that these scripts run in; it is not the engine.
// It holds the members that the project's scripts, its start and its tests call, and no more: a
// scene of GameObjects, a frame loop (Awake, OnEnable, Start, FixedUpdate, Update, coroutines,
// Destroy at the end of the frame), Instantiate of prefabs and input that the host feeds each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal virtual bool alive => !destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj is not null && obj.alive;

        public static void Destroy(Object obj) => Engine.pending.Add(obj);

        /// <summary>
        /// The allowDestroyingAssets flag is ignored here; Unity refuses to destroy an asset unless
        /// it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Engine.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        /// <summary>
        /// Copies the hierarchy with its components; references inside it point at the copies. The
        /// copy joins the running scene and is awoken at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, parent, copies);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object target && copies.TryGetValue(target, out Object mapped))
                            field.SetValue(component, mapped);
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.localRotation = parent == null ? rotation : Quaternion.Inverse(parent.rotation) * rotation;
            foreach (GameObject go in copies.Values.OfType<GameObject>())
                Engine.Awaken(go);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var go = new GameObject(original.name) { layer = original.layer };
            go.SetActive(original.activeSelf);
            go.components.Clear();
            copies[original] = go;
            foreach (Component component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = go;
                if (clone is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                go.components.Add(clone);
                copies[component] = clone;
            }
            go.transform = (Transform)copies[original.transform];
            go.transform.children = new List<Transform>();
            go.transform.parentTransform = null;
            go.transform.parent = parent;
            foreach (Transform child in original.transform)
                Copy(child.gameObject, go.transform, copies);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; internal set; }
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A RectTransform among the types replaces the Transform, as for UI objects.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// This stub only sets the flag, whereas Unity also runs Awake, OnEnable or OnDisable on
        /// the change. Here Awake and OnEnable wait for the next RunFrame, and OnDisable never
        /// runs.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity runs Awake and OnEnable of a new MonoBehaviour inside AddComponent; this stub runs
        /// them at the next RunFrame, and only if the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool alive => !destroyed && gameObject.alive;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>Keeps the local values, so callers set localPosition after it.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position and rotation instead, so objects
            // reparented here keep their local offsets and can jump in world space.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Unscale(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
        }

        public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>The host's side: it builds a scene, marks prefabs and runs frames with the input held.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pending = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator body, object wait, float until, int frame)> routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        static int frame;

        public static void Reset()
        {
            objects.Clear();
            pending.Clear();
            routines.Clear();
            frame = 0;
            Time.time = 0f;
            Input.Feed(new KeyCode[0], new Dictionary<string, float>());
            RenderTexture.active = null;
        }

        /// <summary>Takes a hierarchy out of the running scene; only its copies run.</summary>
        public static void Prefab(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform)
                Prefab(child.gameObject);
        }

        public static void RunFrame(IEnumerable<KeyCode> keys, IDictionary<string, float> axes)
        {
            Input.Feed(keys, axes);
            foreach (GameObject go in objects.ToArray())
                Awaken(go);
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per frame here; Unity runs it once per fixed timestep,
            // which can be zero or several times in a frame.
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
                Send(behaviour, "FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                body.Step();
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
                agent.Step();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
                Send(behaviour, "Update");
            Resume(false);
            Resume(true);
            foreach (Object obj in pending.ToArray())
                DestroyNow(obj);
            pending.Clear();
            Time.time += Time.deltaTime;
            frame++;
        }

        static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToArray();

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
                if (behaviour.enabled)
                    Send(behaviour, "OnEnable");
            }
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            if (!behaviour)
                return;
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // The return value is dropped, so a Start or other message written as a coroutine
            // never runs its body here; Unity starts it as a coroutine.
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
                routines.Add((owner, body, body.Current, Time.time + ((body.Current as WaitForSeconds)?.seconds ?? 0f), frame));
        }

        /// <summary>After Update: routines that wait a frame or seconds; at the end of the frame: WaitForEndOfFrame.</summary>
        static void Resume(bool endOfFrame)
        {
            foreach (var routine in routines.ToArray())
            {
                if ((routine.wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && (routine.frame == frame || Time.time < routine.until)))
                    continue;
                routines.Remove(routine);
                if (routine.owner)
                    Run(routine.owner, routine.body);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            // No OnDisable or OnDestroy message is sent here, unlike Unity.
            obj.destroyed = true;
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform)
                Remove(child.gameObject);
        }
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Feed(IEnumerable<KeyCode> keys, IDictionary<string, float> values)
        {
            before = held;
            held = new HashSet<KeyCode>(keys);
            axes = new Dictionary<string, float>(values);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>Held now and not in the frame before.</summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);

        /// <summary>
        /// Only button 0 is backed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && GetKey(KeyCode.Mouse0);

        /// <summary>
        /// There is no smoothing here: Unity's GetAxis eases keyboard axes toward their target,
        /// while this returns the same value as GetAxisRaw.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
                return (GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.A) ? 1f : 0f);
            if (axisName == "Vertical")
                return (GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.S) ? 1f : 0f);
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }

    public enum KeyCode
    {
        A, D, E, F, P, Q, S, W, Space, LeftShift, Escape, Mouse0,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is a fixed step; Unity measures deltaTime for each frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }
}
