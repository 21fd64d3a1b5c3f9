// Plain stand-in for the Unity engine: objects, components, input, a camera, box physics and the frame loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => this * (1 / magnitude);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => zero - a;
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Abs(float f) => MathF.Abs(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here; in Unity, deltaTime is the measured length of the last frame, and
        /// only fixedDeltaTime defaults to 0.02.
        /// </summary>
        public const float deltaTime = 0.02f;
    }

    public static class Screen
    {
        public const int width = 800, height = 600;
    }

    public enum KeyCode { Space }
    public enum ForceMode { Impulse }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class WaitForSeconds(float seconds)
    {
        public float seconds = seconds;
    }

    /// <summary>Input of the current frame, which the example sets.</summary>
    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool mouseDown;
        public static Vector3 mousePosition;

        /// <summary>
        /// An axis name that was never set gives 0 here, where Unity throws an ArgumentException;
        /// the value is also used raw, without the smoothing of Unity's keyboard axes.
        /// </summary>
        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public class GameObject
    {
        public static List<GameObject> scene = new List<GameObject>();
        public string name, tag = "Untagged";
        public bool active = true;
        public Transform transform;
        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf => active;
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public override string ToString() => name;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that was never defined simply matches nothing here, where Unity throws; both skip
        /// inactive objects.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.active && g.tag == tag).ToArray();
        internal static List<T> Active<T>() => scene.Where(g => g.active).SelectMany(g => g.components.OfType<T>()).ToList();
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;

        // Nothing is rotated here, so a local direction is already the world one.
        public Vector3 TransformDirection(Vector3 direction) => direction;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal List<(IEnumerator routine, float wait)> routines = new List<(IEnumerator, float)>();

        // Runs to the first yield now; a WaitForSeconds makes the frame loop resume it that much later.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((routine, (routine.Current as WaitForSeconds)?.seconds ?? 0));
        }
    }

    /// <summary>A body of mass 1 that falls, moves by its velocity and stops on the top of a box below it.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;

        public void MovePosition(Vector3 position) => transform.position = position;
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;

        internal void Step()
        {
            if (isKinematic) return;
            if (useGravity) velocity.y -= 9.81f * Time.deltaTime;
            var position = transform.position + velocity * Time.deltaTime;
            float half = (GetComponent<BoxCollider>()?.size.y ?? 0) / 2;
            var ground = GameObject.Active<BoxCollider>().FirstOrDefault(b => b.gameObject != gameObject && b.Contains(position + Vector3.down * half));
            if (velocity.y < 0 && ground != null)
            {
                position.y = ground.transform.position.y + ground.size.y / 2 + half;
                velocity.y = 0;
            }
            transform.position = position;
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 size;

        internal bool Contains(Vector3 point)
        {
            var d = point - transform.position;
            return Mathf.Abs(d.x) <= size.x / 2 && Mathf.Abs(d.y) <= size.y / 2 && Mathf.Abs(d.z) <= size.z / 2;
        }
    }

    public static class Physics
    {
        // Like Unity's, the ray does not see a collider that it starts inside.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var boxes = GameObject.Active<BoxCollider>().Where(b => !b.Contains(origin)).ToList();
            for (int i = 0; i <= 100; i++)
            {
                if (boxes.Any(b => b.Contains(origin + direction * (maxDistance * i / 100)))) return true;
            }
            return false;
        }
    }

    /// <summary>A perspective camera 60 degrees high that looks along +z.</summary>
    public class Camera : Component
    {
        static readonly float focal = Screen.height / 2 / MathF.Tan(MathF.PI / 6);

        /// <summary>
        /// With no object tagged MainCamera this throws a NullReferenceException, where Unity's
        /// Camera.main gives null.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var d = point - transform.position;
            return new Vector3(Screen.width / 2 + focal * d.x / d.z, Screen.height / 2 + focal * d.y / d.z, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) =>
            transform.position + new Vector3((point.x - Screen.width / 2) * point.z / focal, (point.y - Screen.height / 2) * point.z / focal, point.z);
    }

    /// <summary>Unity's player loop: the example calls Frame once a frame.</summary>
    public static class Engine
    {
        public static void Frame()
        {
            var behaviours = GameObject.Active<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            behaviours.ForEach(b => Call(b, "Update"));
            foreach (var b in behaviours)
            {
                var due = b.routines.Select(r => (r.routine, wait: r.wait - Time.deltaTime)).ToList();
                b.routines = due.Where(r => r.wait > 0).ToList();
                due.Where(r => r.wait <= 0).ToList().ForEach(r => b.StartCoroutine(r.routine));
            }
            // FixedUpdate and the physics step run exactly once per frame, after Update, here;
            // Unity runs them before Update, zero or more times per frame.
            behaviours.ForEach(b => Call(b, "FixedUpdate"));
            GameObject.Active<Rigidbody>().ForEach(r => r.Step());
            Input.keysDown.Clear();
            Input.mouseDown = false;
        }

        static void Call(MonoBehaviour b, string name) =>
            b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
    }
}
