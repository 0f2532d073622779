// Stand-in for the Unity engine, which is not here: the objects, components, player loop, coroutines,
// scenes and PlayerPrefs that the game's scripts call, and no more. What a player would see or hear
// prints one line when it changes. Engine.Run is the host's entry to the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only null counts as false here, while Unity's operator also gives false for a destroyed
        /// object.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.components.Where(c => c.gameObject.activeInHierarchy).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
            foreach (var type in components)
                AddComponent(type);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (value != active)
                Engine.Print(name + (value ? " shown" : " hidden"));
            active = value;
        }

        /// <summary>
        /// A method no behaviour has is skipped silently here, whereas Unity's SendMessage logs an
        /// error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in GetComponents<MonoBehaviour>())
                Engine.Call(behaviour, methodName, value);
        }

        /// <summary>
        /// Only an exact name matches here, whereas Unity's GameObject.Find also accepts a
        /// slash-separated path.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 forward;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        /// <summary>
        /// Only a direct child's exact name matches, whereas Unity's Transform.Find also accepts a
        /// path.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void LookAt(Vector3 target)
        {
            float d = Vector3.Distance(target, position);
            forward = new Vector3((target.x - position.x) / d, (target.y - position.y) / d, (target.z - position.z) / d);
        }
    }

    public class Behaviour : Component
    {
        public virtual bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
        public void StartCoroutine(string methodName, object value = null) =>
            Engine.Start(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.body == routine);
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Routine { owner = this, name = methodName, due = Time.scaled + time });
    }

    /// <summary>The player loop, in frames of 0.02 s, and the scenes that the host's builder makes.</summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public int frame;
            public bool realtime;
            public double due;
        }

        public static Action<int> Build;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Routine> invokes = new List<Routine>();
        internal static int scene, pendingScene = -1;
        static int frame;
        static bool building;

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / 0.02f); n > 0; n--)
                Frame();
        }

        static void Frame()
        {
            frame++;
            Time.real += 0.02;
            Time.scaled += Time.deltaTime;
            if (pendingScene >= 0)
                Load();
            // Awake runs at the frame after an object is made, not on creation as in Unity, so
            // state set in Awake is missing until the host's first wait.
            Each(b => !b.awoken, b => { b.awoken = true; Call(b, "Awake"); });
            Each(b => b.enabled && !b.started, b => { b.started = true; Call(b, "Start"); });
            Each(b => b.enabled && b.started, b => Call(b, "Update"));
            foreach (var r in routines.ToList())
            {
                if (!r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (routines.Contains(r) && r.frame < frame && (r.realtime ? Time.real : Time.scaled) + 1e-4 >= r.due)
                    Step(r);
            }
            foreach (var invoke in invokes.Where(i => Time.scaled + 1e-4 >= i.due).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.owner, invoke.name);
            }
        }

        static void Each(Func<MonoBehaviour, bool> ready, Action<MonoBehaviour> act)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                if (b.gameObject.activeInHierarchy && ready(b))
                    act(b);
        }

        static void Load()
        {
            scene = pendingScene;
            pendingScene = -1;
            objects.Clear();
            components.Clear();
            routines.Clear();
            invokes.Clear();
            Print("Scene " + scene + " loaded");
            building = true;
            try { Build(scene); }
            finally { building = false; }
        }

        internal static void Start(MonoBehaviour owner, IEnumerator body, string name)
        {
            var routine = new Routine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.realtime = !(r.body.Current is WaitForSeconds);
            r.due = r.body.Current switch
            {
                WaitForSeconds wait => Time.scaled + wait.seconds,
                WaitForSecondsRealtime wait => Time.real + wait.seconds,
                _ => 0
            };
        }

        internal static object Call(object target, string method, object value = null)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Print(string line)
        {
            if (!building)
                Console.WriteLine(line);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Every frame lasts a fixed 0.02 s here, whereas Unity's deltaTime is the measured frame
        /// time times timeScale.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
        internal static double scaled, real;
    }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        /// <summary>
        /// Prefs live in a text file in the working directory, read once and rewritten on every
        /// Set. Unity instead keeps them in platform storage and writes them on Save or quit.
        /// </summary>
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        public static event Action quitting;
        public static int loadedLevel => Engine.scene;
        public static void OpenURL(string url) => Engine.Print("Open " + url);

        public static void Quit()
        {
            Engine.Print("Application quit");
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message.ToString());
    }

    public static class Screen
    {
        /// <summary>
        /// This does nothing here, whereas Unity changes the screen resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class Cursor
    {
        public static bool visible;
    }

    public static class RenderSettings
    {
        static bool fogOn;
        static Color light;

        public static bool fog
        {
            get => fogOn;
            set { if (value != fogOn) Engine.Print("RenderSettings fog " + (value ? "on" : "off")); fogOn = value; }
        }

        public static Color ambientLight
        {
            get => light;
            set { if (!value.Equals(light)) Engine.Print("RenderSettings ambient light " + value); light = value; }
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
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

        public static float Distance(Vector3 a, Vector3 b) =>
            MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public override string ToString() => FormattableString.Invariant($"RGB({r:F1}, {g:F1}, {b:F1})");
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class AudioListener : Behaviour { }
    public class Collider : Component { public bool enabled = true; }
    public class Rigidbody : Component { public float drag; }

    public class AudioSource : Behaviour
    {
        public void Play() => Engine.Print(name + " plays");
        public void PlayOneShot(AudioClip clip) => Engine.Print(name + " plays " + clip.name);
        /// <summary>
        /// This does nothing and prints nothing here, whereas Unity stops the playing clip.
        /// </summary>
        public void Stop() { }
    }

    public class Camera : Behaviour
    {
        public override bool enabled
        {
            get => base.enabled;
            set { if (value != base.enabled) Engine.Print(name + " camera " + (value ? "on" : "off")); base.enabled = value; }
        }
    }

    public class Animation : Behaviour
    {
        public void Play() => Engine.Print(name + " animates");
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            if (bools.GetValueOrDefault(name) != value)
                Engine.Print(this.name + " " + name + " " + value);
            bools[name] = value;
        }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string shown = "";

        public string text
        {
            get => shown;
            set { if (value != shown) Engine.Print(name + ": " + value); shown = value; }
        }
    }

    public class Image : Behaviour
    {
        public float fillAmount;
        public bool raycastTarget = true;
    }

    public class Button : Behaviour
    {
        bool on = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        public bool interactable
        {
            get => on;
            set { if (value != on) Engine.Print(name + (value ? " enabled" : " disabled")); on = value; }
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
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}
