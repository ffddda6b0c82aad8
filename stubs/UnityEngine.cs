// Stand-in for the Unity engine (UnityEngine): only the members that the scripts call, behaving as
// Unity does, for a player that draws nothing. Its player loop is in PlayerLoop.cs, its UI in UnityUI.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object drops out of GameObject.all and its flags are set during the call, unlike
    /// Unity, which destroys objects at the end of the current frame.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                foreach (GameObject part in gameObject.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
                {
                    part.destroyed = true;
                    part.components.ForEach(c => c.destroyed = true);
                    GameObject.all.Remove(part);
                }
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        // Copies the object with its components and children; the copy comes alive in the next frame.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // The rotation argument is ignored, because Quaternion holds no values in this stub;
            // Unity applies the rotation to the copy.
            GameObject copy = original.Copy(parent);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal List<Component> components = new();

        public string tag = "Untagged";
        // Not Unity's: marks a prefab, which lives outside the scene until it is instantiated.
        public bool asset;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            all.Add(this);
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !(transform.parent == null ? asset : transform.parent.gameObject.asset);

        /// <summary>
        /// This only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts
        /// during the call.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // DisallowMultipleComponent is not checked and Awake is not run during this call;
            // Unity refuses a second such component and wakes a new script at once on an active
            // object.
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new(name) { tag = tag, activeSelf = activeSelf };
            copy.components = components.Select(c => c.Copy(copy)).ToList();
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component Copy(GameObject owner)
        {
            // MemberwiseClone copies fields shallowly, so references in the copy still lead to the
            // original's objects; Unity's Instantiate points references inside the copied
            // hierarchy at the new copies.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = copy.started = false;
            if (copy is Transform transform) transform.Detach();
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new();
        Transform parentTransform;

        /// <summary>
        /// This is a plain stored value, so moving a parent leaves its children where they are; in
        /// Unity, position is in world space and follows the parent.
        /// </summary>
        public Vector3 position { get; set; }
        public Transform parent => parentTransform;

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal void Detach()
        {
            children = new();
            parentTransform = null;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new(100, 100);
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            // Uses sizeDelta as the rectangle's size and ignores scale and rotation, which Unity's
            // version takes into account.
            float left = rect.position.x - rect.pivot.x * rect.sizeDelta.x, bottom = rect.position.y - rect.pivot.y * rect.sizeDelta.y;
            return screenPoint.x >= left && screenPoint.x <= left + rect.sizeDelta.x && screenPoint.y >= bottom && screenPoint.y <= bottom + rect.sizeDelta.y;
        }
    }

    public class Canvas : Behaviour { }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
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

    public struct Quaternion
    {
        public static Quaternion identity => new();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new(0, 0, 0);
        public static Color white => new(1, 1, 1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), Environment.StackTrace, LogType.Log);
        public static void LogError(object message) => Application.Log(message?.ToString(), Environment.StackTrace, LogType.Error);
        public static void LogException(Exception exception) => Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static readonly Assembly player = Assembly.GetEntryAssembly();

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static string productName => Path.GetFileNameWithoutExtension(player.Location);
        public static string dataPath => Path.Combine(Path.GetDirectoryName(player.Location), productName + "_Data").Replace('\\', '/');
        public static string version => player.GetName().Version.ToString();
        public static RuntimePlatform platform => Environment.OSVersion.Platform == PlatformID.Unix ? RuntimePlatform.LinuxPlayer : RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static NetworkReachability internetReachability => NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        // The player's log goes to standard error.
        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.Error.WriteLine("[" + type + "] " + condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static void Quit()
        {
            quitting?.Invoke();
            PlayerLoop.Stop();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Resources
    {
        // Inactive objects and prefabs too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return GameObject.all.SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public static class Input
    {
        // Set by the player, which moves the pointer.
        public static Vector3 mousePosition { get; set; }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class Coroutine : YieldInstruction { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }
    public class DisallowMultipleComponent : Attribute { }

    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}
