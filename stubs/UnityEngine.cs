// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement).
// Not the engine: a plain host that runs the scripts as the engine does (serialized fields, activation,
// Awake/OnEnable/Start/Update/OnDisable, coroutines, Invoke, messages, scenes, time), with only the members
// that the scripts use. The host's own part is Engine.Frame and SceneManager.Builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.persistent = true;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// This stub accepts any tag string; Unity throws when code sets a tag that is not defined
        /// in its tag manager.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool persistent;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            // The name is copied once here, so renaming the GameObject later leaves its
            // components' names behind. In Unity, a component's name is always its GameObject's
            // name.
            component.name = name;
            component.gameObject = this;
            components.Add(component);
            Engine.Serialize(component);
            if (!Engine.building)
                Engine.Enable(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!Engine.building && was != activeInHierarchy)
                Engine.Activate(this, value);
        }

        public void SendMessage(string methodName, object value)
        {
            if (!Send(methodName, value))
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
                received |= t.gameObject.Send(methodName, null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        bool Send(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Call(b, methodName, value);
            return received;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field in this stub, unrelated to the parent. In Unity, position is the world
        /// position, derived from the parent chain.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Unlike Unity, the old parent keeps this transform in its children list, and a null
        /// parent throws instead of making the object a root.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent = newParent;
            newParent.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, enabledNow, started;

        /// <summary>
        /// No check for an inactive object here; Unity refuses to start a coroutine on an inactive
        /// GameObject and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Delay(methodName, time)).invoke = true;
        }

        IEnumerator Delay(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName, null);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, invoke;
        internal int frame;
        internal double until;
        internal Coroutine waitFor;

        internal bool Ready
        {
            get { return !done && Engine.frame >= frame && Engine.time >= until && (waitFor == null || waitFor.done); }
        }

        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                done = true;
            }
            if (done)
                return;
            // WaitForEndOfFrame and WaitForFixedUpdate are treated like yield null here, resuming
            // in the next frame's coroutine pass. Unity resumes WaitForEndOfFrame at the end of
            // the current frame.
            WaitForSeconds seconds = routine.Current as WaitForSeconds;
            frame = Engine.frame + 1;
            until = Engine.time + (seconds != null ? seconds.seconds : 0);
            waitFor = routine.Current as Coroutine;
        }
    }

    /// <summary>
    /// The host's side of the stand-in: the live objects and coroutines, and one frame at a time.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static bool building;
        internal static int frame;
        internal static double time;

        /// <summary>
        /// Runs one frame of the given length: Start where due, Update, then the coroutines and
        /// Invoke calls that are due.
        /// </summary>
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            List<MonoBehaviour> live = objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in live)
            {
                if (b.enabledNow && !b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.enabledNow && b.started)
                    Call(b, "Update", null);
            }
            foreach (Coroutine c in routines.ToList())
            {
                if (c.Ready)
                    c.Step();
            }
            routines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Calls the method of that name, private too, whose parameters fit the argument. Like the
        /// engine, it logs an exception from the script and goes on.
        /// </summary>
        internal static bool Call(object target, string methodName, object arg)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] p = m.GetParameters();
                    if (m.Name != methodName || p.Length != (arg == null ? 0 : 1) || (arg != null && !p[0].ParameterType.IsInstanceOfType(arg)))
                        continue;
                    try
                    {
                        m.Invoke(target, arg == null ? null : new object[] { arg });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log(e.InnerException);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves null public fields as the serializer does: empty strings, arrays, lists and
        /// [Serializable] classes such as UnityEvent.
        /// </summary>
        internal static void Serialize(Component component)
        {
            foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.GetValue(component) != null)
                    continue;
                if (t == typeof(string))
                    f.SetValue(component, string.Empty);
                else if (t.IsArray)
                    f.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)))
                    f.SetValue(component, Activator.CreateInstance(t));
            }
        }

        internal static void Enable(Component component)
        {
            MonoBehaviour b = component as MonoBehaviour;
            if (b == null || !b.gameObject.activeInHierarchy)
                return;
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake", null);
            }
            if (!b.enabledNow && b.gameObject.activeInHierarchy)
            {
                b.enabledNow = true;
                Call(b, "OnEnable", null);
            }
        }

        /// <summary>
        /// OnDisable, and the coroutines stop; Invoke calls stop too when the object is unloaded.
        /// </summary>
        internal static void Disable(Component component, bool unload)
        {
            MonoBehaviour b = component as MonoBehaviour;
            if (b == null)
                return;
            routines.ForEach(c => c.done |= c.owner == b && (unload || !c.invoke));
            if (!b.enabledNow)
                return;
            b.enabledNow = false;
            Call(b, "OnDisable", null);
        }

        internal static void Activate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToList())
            {
                if (active)
                    Enable(c);
                else
                    Disable(c, false);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject, active);
            }
        }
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
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ", " + w + ")";
        }
    }

    public struct Quaternion { }

    public struct Color
    {
        public float a;
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
    }

    public enum KeyCode { Escape }

    // No keyboard reaches the stand-in: no key is ever released.
    public static class Input
    {
        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void Save()
        {
        }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Fixed in this stub; Unity reports the platform the game is actually running on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url)
        {
            // Only logged here; Unity opens the URL with the system's default handler.
            Debug.Log("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Collider : Component { }

    public class Renderer : Component
    {
        public int lightmapIndex;
        public Vector4 lightmapScaleOffset;
    }

    public class AudioClip : Object { }

    public class Material : Object { }

    // Plays no sound: only the state that the scripts read.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame { }

    public class WaitForFixedUpdate { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        /// <summary>
        /// Color here defaults to all zeros, alpha 0; a Unity Image starts white with alpha 1.
        /// </summary>
        public Color color;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
                call();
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
        /// <summary>
        /// The host's part: a build action per scene name, run when that scene loads.
        /// </summary>
        public static Dictionary<string, Action> Builds = new Dictionary<string, Action>();
        static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadSceneAsync(string sceneName)
        {
            // Loads at once and returns nothing here; Unity's LoadSceneAsync returns an
            // AsyncOperation and finishes over later frames.
            LoadScene(sceneName);
        }

        public static void LoadScene(string sceneName)
        {
            // Unity completes a LoadScene call in the next frame, not during the call as here.
            // Unity also calls OnDestroy on the objects it unloads, which this stub never does.
            foreach (GameObject go in Engine.objects.ToList())
            {
                Transform root = go.transform;
                while (root.parent != null)
                    root = root.parent;
                if (root.gameObject.persistent)
                    continue;
                go.components.ForEach(c => Engine.Disable(c, true));
                Engine.objects.Remove(go);
            }
            // The name is set even when no build is registered, leaving an empty scene. Unity logs
            // an error for a scene that is not in the build and loads nothing.
            active.name = sceneName;
            Action build;
            Engine.building = true;
            if (Builds.TryGetValue(sceneName, out build))
                build();
            Engine.building = false;
            foreach (GameObject go in Engine.objects.ToList())
                go.components.ToList().ForEach(Engine.Enable);
        }
    }
}
