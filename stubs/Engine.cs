// Stand-in for the Unity engine, which can't run here: objects, components and the player loop
// that the host calls once a frame. Only what src/, example/ and tests/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Unity also clones the children, keeps the original's active state and points references
        /// inside the copied hierarchy at the copies; this copies only the root's components,
        /// shallowly, onto an active object.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            foreach (var component in original.components.Where(c => c is not Transform))
                copy.components.Add(component.CopyTo(copy));
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame, or of the frame in which t seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f) PlayerLoop.Run(null, PlayerLoop.DestroyAfter(obj, t));
            else PlayerLoop.destroying.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() => PlayerLoop.Live<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Send(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        internal bool isActive => !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Run(this, routine);
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Invoking(methodName, time, repeatRate));

        IEnumerator Invoking(string methodName, float time, float repeatRate)
        {
            for (var wait = time; wait >= 0f; wait = repeatRate)
            {
                yield return new WaitForSeconds(wait);
                Send(methodName);
            }
        }

        /// <summary>
        /// Calls the script's own method of that name, private or not, as the engine does for
        /// Awake, Start, Update and the physics messages.
        /// </summary>
        internal void Send(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && !destroyed)
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public enum Space { World }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world value here, so children don't move with their parent as they do in Unity.
        /// </summary>
        public Vector3 position;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        float yaw;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 forward => new Vector3(MathF.Sin(yaw * MathF.PI / 180f), 0f, MathF.Cos(yaw * MathF.PI / 180f));
        public void Translate(Vector3 translation, Space relativeTo) => position += translation;
        /// <summary>
        /// Only the y angle is kept; Unity rotates about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => yaw += yAngle;
        /// <summary>
        /// Only direct children by exact name; Unity's Find also takes paths such as "a/b".
        /// </summary>
        public Transform Find(string n) => children.Find(child => child.gameObject.name == n);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { LeftShift, RightShift, LeftArrow, RightArrow, UpArrow, DownArrow, W, A, S, D }

    public static class Input
    {
        /// <summary>The game's axis settings, handed in by the host: which keys make -1 and 1.</summary>
        public static readonly Dictionary<string, (KeyCode negative, KeyCode positive)> axes = new Dictionary<string, (KeyCode, KeyCode)>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Holds these keys, and only these, from the next frame on.</summary>
        public static void Hold(params KeyCode[] keys)
        {
            down = keys.Except(held).ToHashSet();
            held = keys.ToHashSet();
        }

        /// <summary>
        /// Gives -1, 0 or 1 at once, while Unity's GetAxis eases toward those values by the axis's
        /// sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) => (held.Contains(axes[axisName].positive) ? 1f : 0f) - (held.Contains(axes[axisName].negative) ? 1f : 0f);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// What the engine does each frame: Awake and Start for new scripts, physics messages,
    /// Update, coroutines and invokes, then destruction and scene loads at the frame's end.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;

        class Routine
        {
            public Component owner;
            public IEnumerator steps;
            public float until;
            public int frame;
        }

        internal static List<T> Live<T>() => objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Run(Component owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            if (Step(routine)) routines.Add(routine);
        }

        static bool Step(Routine routine)
        {
            if (!routine.steps.MoveNext()) return false;
            routine.until = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0f);
            routine.frame = frame;
            return true;
        }

        internal static IEnumerator DestroyAfter(Object obj, float t)
        {
            yield return new WaitForSeconds(t);
            destroying.Add(obj);
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            // Awake waits for the next frame here, while Unity calls it as soon as an active
            // object's script is created or instantiated.
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => !b.started && b.isActive))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            Physics.Simulate();
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => b.started))
                if (behaviour.isActive) behaviour.Send("Update");

            foreach (var routine in routines.ToList())
            {
                // Coroutines stop here only when their owner is destroyed; Unity also stops them
                // when the object is deactivated.
                if (routine.owner != null && routine.owner.destroyed) routines.Remove(routine);
                else if (routine.frame < frame && Time.time >= routine.until && !Step(routine)) routines.Remove(routine);
            }
            Input.down.Clear();

            var scene = SceneManager.loading;
            if (scene != null) destroying.AddRange(objects);
            foreach (var obj in destroying)
            {
                obj.destroyed = true;
                if (obj is GameObject gameObject && objects.Remove(gameObject))
                    gameObject.components.ForEach(c => c.destroyed = true);
            }
            destroying.Clear();
            if (scene != null)
            {
                SceneManager.loading = null;
                SceneManager.active = new Scene { name = scene };
                SceneManager.sceneBuilder(scene);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The host's: builds the named scene's objects with their fields set.</summary>
        public static Action<string> sceneBuilder;
        internal static Scene active;
        internal static string loading;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => loading = sceneName;
    }
}
