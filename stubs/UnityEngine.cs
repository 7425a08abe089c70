// Stand-in for the Unity engine: a plain stand-in holding only the members the game's scripts call,
// plus the host's side (Host: the frame loop and reported contacts). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction takes effect at once here and no OnDestroy is called; Unity destroys at the
        /// end of the current frame and sends OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.SetActive(false);
                go.transform.Attach(null);
                go.MarkDestroyed();
            }
            obj.destroyed = true;
        }

        // Clones the object, its children and their components; the root is named "X(Clone)".
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be cloned here, and copied fields still point at the
            // original's objects. Unity also clones components and other objects, and redirects
            // references inside the cloned hierarchy to the copies.
            GameObject clone = CloneTree((GameObject)(Object)original);
            bool active = clone.activeSelf;
            clone.activeSelf = false;
            clone.name += "(Clone)";
            clone.transform.Attach(parent);
            clone.SetActive(active);
            return (T)(Object)clone;
        }

        static GameObject CloneTree(GameObject original)
        {
            var clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf, liveState = false };
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.rotation = original.transform.rotation;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)((Object)c).MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour mb)
                {
                    mb.awoken = mb.started = false;
                    MonoBehaviour.all.Add(mb);
                }
                clone.components.Add(copy);
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject);
                childClone.transform.Attach(clone.transform);
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        // The active state last passed on to the behaviours.
        internal bool liveState = true;

        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        // Awake and OnEnable when the object becomes active in the hierarchy, OnDisable when it stops.
        internal void Refresh()
        {
            bool now = activeInHierarchy;
            if (now == liveState)
            {
                return;
            }
            liveState = now;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                mb.SetLive(now);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                MonoBehaviour.all.Add(mb);
                if (liveState)
                {
                    mb.SetLive(true);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // The host reports contacts this way; each behaviour with the method receives it.
        public void SendMessage(string methodName, object value)
        {
            // A message that no behaviour handles is dropped silently, whereas Unity's SendMessage
            // logs an error when nothing receives it.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                mb.Call(methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            all.Remove(this);
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.MarkDestroyed());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.gameObject.components.OfType<T>());
            t.children.ForEach(c => Collect(c, found, includeInactive));
        }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;
        readonly List<(float due, string method)> invokes = new List<(float, string)>();
        readonly List<(float due, IEnumerator routine)> routines = new List<(float, IEnumerator)>();

        internal bool Live => !destroyed && gameObject.activeInHierarchy;

        // Message methods may be private, so they are called by name, as Unity does.
        internal void Call(string methodName, object value = null)
        {
            var key = (GetType(), methodName);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                methods[key] = m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            object[] args = m == null || m.GetParameters().Length == 0 ? null : new[] { value };
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal void SetLive(bool live)
        {
            if (live)
            {
                if (!awoken)
                {
                    awoken = true;
                    Call("Awake");
                }
                Call("OnEnable");
            }
            else if (awoken)
            {
                routines.Clear();
                Call("OnDisable");
            }
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add((Time.time + time, methodName));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Step(routine);
        }

        void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // A routine that yields null is due at the current Time.time. When it is started
                // within a frame, RunTimers therefore resumes it before that frame ends, whereas
                // Unity resumes it on the next frame.
                float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                routines.Add((Time.time + wait, routine));
            }
        }

        internal void RunTimers()
        {
            foreach (var due in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(due);
                Call(due.method);
            }
            foreach (var due in routines.Where(r => r.due <= Time.time).ToArray())
            {
                routines.Remove(due);
                Step(due.routine);
            }
        }
    }

    // The host's side: Unity's frame loop, 60 frames a second, and the contacts that physics reports.
    public static class Host
    {
        public static void Frame()
        {
            MonoBehaviour.all.RemoveAll(b => b.destroyed);
            MonoBehaviour[] behaviours = MonoBehaviour.all.ToArray();
            foreach (MonoBehaviour b in behaviours.Where(b => b.Live && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (GameObject go in GameObject.all.Where(g => g.activeInHierarchy).ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null)
                {
                    // Bodies only move by their velocity, with no gravity, useGravity unread, no
                    // drag, no collisions and no FixedUpdate, unlike Unity's physics. Contacts
                    // arise only from Host.Hit.
                    go.transform.position += body.velocity * Time.deltaTime;
                }
            }
            Time.time += Time.deltaTime;
            Each(behaviours, "Update");
            foreach (MonoBehaviour b in behaviours.Where(b => !b.destroyed))
            {
                b.RunTimers();
            }
            Each(behaviours, "LateUpdate");
            Input.EndFrame();
        }

        static void Each(MonoBehaviour[] behaviours, string methodName)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => b.Live && b.started))
            {
                b.Call(methodName);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                Frame();
            }
        }

        // A contact between the ball and another object: a trigger, or a collision in which a
        // struck body with a Rigidbody is tipped 90 degrees about X, as a knocked pin falls.
        public static void Hit(GameObject ball, GameObject other)
        {
            Collider collider = other.GetComponent<Collider>();
            if (collider.isTrigger)
            {
                ball.SendMessage("OnTriggerEnter", collider);
                other.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
                return;
            }
            if (other.GetComponent<Rigidbody>() != null)
            {
                other.transform.Rotate(90, 0, 0, Space.World);
            }
            other.SendMessage("OnCollisionEnter", new Collision { gameObject = ball });
            ball.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            // World position is the sum of the parents' local positions, ignoring the rotation and
            // scale that Unity's Transform applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles => new Vector3(Wrap(rotation.eulerAngles.x), Wrap(rotation.eulerAngles.y), Wrap(rotation.eulerAngles.z));

        static float Wrap(float angle) => (angle % 360 + 360) % 360;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                Attach(value);
                position = world;
                gameObject.Refresh();
            }
        }

        // Links the transform under a new parent, keeping its local position, with no lifecycle calls.
        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            // The angles are simply added and relativeTo is ignored, whereas Unity composes the
            // rotation in the given space.
            rotation.eulerAngles += new Vector3(x, y, z);
        }

        public void Translate(float x, float y, float z)
        {
            // Adds straight to the local position whatever the rotation; Unity's Translate moves
            // along the object's own axes by default.
            localPosition += new Vector3(x, y, z);
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public float sqrMagnitude => x * x + y * y + z * z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

        public static Vector3 ClampMagnitude(Vector3 v, float maxLength)
        {
            float length = (float)Math.Sqrt(v.sqrMagnitude);
            return length > maxLength ? v * (maxLength / length) : v;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    // Holds the euler angles themselves: nothing here composes rotations.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Tests each active object's position against the sphere, where Unity tests collider
            // shapes.
            return GameObject.all.Where(g => g.activeInHierarchy && (g.transform.position - position).sqrMagnitude <= radius * radius)
                .Select(g => g.GetComponent<Collider>()).Where(c => c != null).ToArray();
        }
    }

    // The host sets the pointer; GetMouseButtonDown holds for the first frame of a press.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        static bool heldLastFrame;

        /// <summary>
        /// The button index is ignored, unlike Unity, which tracks each mouse button separately.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseHeld;
        public static bool GetMouseButtonDown(int button) => mouseHeld && !heldLastFrame;
        internal static void EndFrame() => heldLastFrame = mouseHeld;
    }

    public static class Screen
    {
        public static int width = 1125;
        public static int height = 2436;
    }

    public static class Time
    {
        public static float deltaTime = 1 / 60f;
        public static float time;
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        Unknown
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh": return SystemLanguage.Chinese;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    // Kept in a file beside the program, so progress stays between runs.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, int>();
            File.Delete(file);
        }
    }

    public class Camera : MonoBehaviour
    {
        public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class MeshRenderer : Component
    {
        Material[] mats = new Material[0];

        public Material[] materials
        {
            get => (Material[])mats.Clone();
            set => mats = value;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true once set and clip is not checked; in Unity it turns false when
        /// playback ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;

        /// <summary>
        /// Does nothing, unlike Unity, which resizes the image to its sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : Component
    {
        public string text = "";
        public int fontSize;
    }
}
