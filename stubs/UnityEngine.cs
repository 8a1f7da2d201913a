// Stand-in for the Unity engine's core (UnityEngine): objects, the scene's game objects and components, the transform hierarchy, assets, input, and the host's calls that run a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;

namespace UnityEngine
{
    public readonly record struct EntityId(int Value);

    public class Object
    {
        private static int _lastId;
        private int _id = ++_lastId;

        public virtual string name { get; set; }

        public EntityId GetEntityId() => new EntityId(_id);

        /// <summary>
        /// Clones the game object of the original with its components; a clone of a component is
        /// the same component on the new game object.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)") { layer = source.layer };
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.Components.Where(c => c is not Transform))
            {
                Component copy = (Component)component.MemberwiseClone();
                copy._id = ++_lastId;
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour) behaviour.Awoken = behaviour.Started = false;
                clone.Components.Add(copy);
            }
            clone.SetActive(source.activeSelf);
            return original is GameObject ? clone as T : (T)(Object)clone.Components[source.Components.IndexOf((Component)(Object)original)];
        }

        /// <summary>
        /// Takes a game object out of the scene, calling OnDestroy on its awoken behaviours.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is not GameObject gameObject || !GameObject.Scene.Remove(gameObject)) return;
            foreach (MonoBehaviour behaviour in gameObject.Components.OfType<MonoBehaviour>().Where(b => b.Awoken))
                EngineHost.Call(behaviour, "OnDestroy");
        }

        /// <summary>
        /// There is only one scene here, so nothing is unloaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();

        public int layer;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Components.Add(component);
            return component;
        }

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool Awoken;
        internal bool Started;
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world pose, as Unity does.
        /// </summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                _parent = value;
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Transform root => _parent == null ? this : _parent.root;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 unrotated = Quaternion.Inverse(localRotation) * ((_parent == null ? point : _parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(unrotated.x / localScale.x, unrotated.y / localScale.y, unrotated.z / localScale.z);
        }
    }

    public class Camera : Component
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float unscaledDeltaTime { get; internal set; }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => _assets.GetValueOrDefault(path) as T;

        /// <summary>
        /// The host's call: puts an asset where a Resources folder would hold it.
        /// </summary>
        public static void Put(string path, Object asset) => _assets[path] = asset;
    }

    public static class Input
    {
        private static readonly HashSet<int> _buttonsDown = new HashSet<int>();

        public static bool GetMouseButtonDown(int button) => _buttonsDown.Contains(button);

        /// <summary>
        /// The host's call: the mouse button goes down in the next frame.
        /// </summary>
        public static void PressMouseButton(int button) => _buttonsDown.Add(button);

        internal static void EndFrame() => _buttonsDown.Clear();
    }

    /// <summary>
    /// Unity's own part, done by the host: running a frame, and starting a new scene.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>
        /// Sets the frame's time, runs Awake, then Start, on the active behaviours that have not
        /// had them, and resumes what waits for this frame.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => !b.Awoken))
            {
                behaviour.Awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => !b.Started))
            {
                behaviour.Started = true;
                Call(behaviour, "Start");
            }
            PlayerLoop.RunFrame();
            Input.EndFrame();
        }

        /// <summary>
        /// Destroys every game object and drops what waited on the old scene's frames.
        /// </summary>
        public static void NewScene()
        {
            foreach (GameObject gameObject in GameObject.Scene.ToList()) Object.Destroy(gameObject);
            PlayerLoop.Clear();
        }

        internal static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);

        private static MonoBehaviour[] ActiveBehaviours() => Object.FindObjectsOfType<MonoBehaviour>();
    }
}
