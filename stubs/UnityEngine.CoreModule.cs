// Stand-in for Unity's UnityEngine.CoreModule: objects and components, the lifecycle messages found by
// reflection, activation, coroutines, Instantiate with serialized-field copy and reference remapping, deferred
// Destroy, the transform hierarchy, and the engine services the scripts call (Time, Debug, Random, Application,
// Screen, QualitySettings, PlayerPrefs, Resources, Cursor, LayerMask). StandIn.Host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("Example")]

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, while Unity's HeaderAttribute keeps it in its
        /// header field for the Inspector to draw.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped in this stub, while Unity's RangeAttribute keeps them in its min
        /// and max fields, which the Inspector uses to draw a slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is dropped in this stub, while Unity's TooltipAttribute keeps it in its
        /// tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public class Object
    {
        internal bool m_Destroyed;
        private readonly int m_InstanceId = ++Engine.NextInstanceId;
        private string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.IsDontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    found.Add(g);
                }
                foreach (var c in go.m_Components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>
        /// A prefab asset: never in the scene, so it and its children get no messages.
        /// </summary>
        internal bool IsAsset;
        internal bool IsDontDestroyOnLoad;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Components.Add(new Transform { m_GameObject = this });
            Engine.AllObjects.Add(this);
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            IsAsset = asset;
            m_Components.Add(new Transform { m_GameObject = this });
            Engine.AllObjects.Add(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        /// <summary>
        /// This stub keeps any int as the layer, while Unity accepts only 0 to 31 and logs an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string as a tag, while Unity's tag setter throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || IsAsset || m_Destroyed)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = Attach(componentType);
            Engine.AwakeIfActive(c);
            return c;
        }

        /// <summary>
        /// Adds the component without any message; a RectTransform takes the Transform's place.
        /// </summary>
        internal Component Attach(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rt = new RectTransform { m_GameObject = this };
                rt.TakeOver(transform);
                m_Components[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.Behaviours.Add(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(m_Components.OfType<T>());
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.m_Components.OfType<T>());
            foreach (var child in go.transform.m_Children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        /// <summary>
        /// Calls a one-argument message on every enabled behaviour of this object (used for physics
        /// messages).
        /// </summary>
        internal void SendMessageToBehaviours(string method, object arg)
        {
            foreach (var c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled && !mb.m_Destroyed)
                {
                    Engine.Send(mb, method, arg);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.m_Awoken && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Engine.Enable(mb);
                    }
                    else
                    {
                        Engine.Disable(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_OnEnableSent;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub starts and steps the routine even when the owner's object is inactive,
            // while Unity refuses and logs an error that the coroutine couldn't be started.
            var co = new Coroutine(this, routine);
            co.Step();
            if (!co.m_Done)
            {
                Engine.Coroutines.Add(co);
            }
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.Coroutines)
            {
                if (co.m_Owner == this)
                {
                    co.m_Done = true;
                }
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        internal void TakeOver(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            m_Parent = old.m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            }
            m_Children.AddRange(old.m_Children);
            foreach (var child in m_Children)
            {
                child.m_Parent = this;
            }
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent
        {
            get { return m_Parent; }
        }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToList().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) && ReferenceEquals(m_Parent, null) || ReferenceEquals(p, m_Parent))
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            Engine.ActivationChanged(gameObject, was);
        }

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            position = pos;
            rotation = rot;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = m_LocalRotation * Quaternion.Euler(eulers);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null)
            {
                p = m_Parent.InverseTransformPoint(p);
            }
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(v.x / m_LocalScale.x, v.y / m_LocalScale.y, v.z / m_LocalScale.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Anchors are taken to sit at the parent's pivot, so the anchored position is the local one.
        /// </summary>
        public Vector3 anchoredPosition3D { get { return localPosition; } }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This stub always reports done, so a coroutine waiting on it resumes on the next frame,
        /// while Unity's isDone stays false until the operation finishes.
        /// </summary>
        public virtual bool isDone { get { return true; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        private object m_Wait;
        private int m_YieldFrame;
        private float m_ResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready()
        {
            if (Time.frameCount <= m_YieldFrame)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.time >= m_ResumeTime;
            }
            if (m_Wait is AsyncOperation op)
            {
                return op.isDone;
            }
            if (m_Wait is Coroutine co)
            {
                return co.m_Done;
            }
            return true;
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded IEnumerator runs nested at once.
        /// </summary>
        internal void Step()
        {
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                m_YieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    m_ResumeTime = Time.time + wait.m_Seconds;
                }
                return;
            }
            m_Done = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        static void Write(string line)
        {
            Host.Logs.Add(line);
            Console.WriteLine(line);
        }

        static string Format(string format, object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Write(Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(Format(format, args)); }
        /// <summary>
        /// This stub marks warnings, errors and exceptions only by a text prefix on the logged
        /// line, while Unity logs the message unchanged with a separate log type.
        /// </summary>
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }

        /// <summary>
        /// These draw nothing in this stub, while Unity draws the line in the Scene view for the
        /// given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] internal uint s0;
            [SerializeField] internal uint s1;
            [SerializeField] internal uint s2;
            [SerializeField] internal uint s3;
        }

        private static State s_State;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static State state { get { return s_State; } set { s_State = value; } }

        /// <summary>
        /// Seeds a xorshift128 generator; the same seed gives the same sequence.
        /// </summary>
        public static void InitState(int seed)
        {
            uint s = (uint)seed;
            s_State.s0 = s;
            s_State.s1 = s = s * 1664525u + 1013904223u;
            s_State.s2 = s = s * 1664525u + 1013904223u;
            s_State.s3 = s * 1664525u + 1013904223u;
            if ((s_State.s0 | s_State.s1 | s_State.s2 | s_State.s3) == 0)
            {
                s_State.s3 = 1;
            }
        }

        static uint Next()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }

        /// <summary>
        /// 0 to 1, both ends included.
        /// </summary>
        public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// The upper end is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + (int)(Next() % (uint)(max - min));
        }
    }

    public static class Application
    {

        public static void Quit()
        {
            // This stub only sets a flag on Host, while Unity's player shuts the application down.
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // This stub logs the URL instead of opening it, while Unity opens it in the system's
            // browser.
            Debug.Log("OpenURL: " + url);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        internal static Resolution[] s_Resolutions;

        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static bool fullScreen { get; set; }

        /// <summary>
        /// Sorted by size, a size repeated for each refresh rate it supports.
        /// </summary>
        public static Resolution[] resolutions { get { return (Resolution[])s_Resolutions.Clone(); } }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            // The new size takes effect at once in this stub, while Unity switches resolution only
            // when the current frame ends.
            width = w;
            height = h;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            s_Resolutions = new[]
            {
                new Resolution { width = 1280, height = 720, refreshRate = 60 },
                new Resolution { width = 1280, height = 720, refreshRate = 75 },
                new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 144 },
            };
            width = 1920;
            height = 1080;
            fullScreen = false;
        }
    }

    public static class QualitySettings
    {
        private static int s_Level;

        public static string[] names { get; internal set; }
        public static int vSyncCount { get; set; }

        public static int GetQualityLevel()
        {
            return s_Level;
        }

        public static void SetQualityLevel(int index)
        {
            s_Level = Mathf.Clamp(index, 0, names.Length - 1);
        }

        internal static void Reset()
        {
            names = new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
            s_Level = 3;
            vSyncCount = 1;
        }
    }

    /// <summary>
    /// Kept in a text file (one "type, key, value" line each), written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, KeyValuePair<char, string>> s_Values;

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, KeyValuePair<char, string>>();
                    if (File.Exists(Host.PlayerPrefsPath))
                    {
                        foreach (var line in File.ReadAllLines(Host.PlayerPrefsPath))
                        {
                            var parts = line.Split('\t');
                            if (parts.Length == 3)
                            {
                                s_Values[parts[1]] = new KeyValuePair<char, string>(parts[0][0], parts[2]);
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        internal static void Reload()
        {
            s_Values = null;
        }

        static void Put(char type, string key, string value)
        {
            // This stub writes the whole file on every Set call, while Unity writes PlayerPrefs to
            // disk only on Save or when the application quits.
            Values[key] = new KeyValuePair<char, string>(type, value);
            Save();
        }

        static string Get(char type, string key)
        {
            return Values.TryGetValue(key, out var v) && v.Key == type ? v.Value : null;
        }

        public static void Save()
        {
            File.WriteAllLines(Host.PlayerPrefsPath, Values.Select(kv => kv.Value.Key + "\t" + kv.Key + "\t" + kv.Value.Value));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Put('i', key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Put('f', key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Put('s', key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get('i', key);
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key)
        {
            string v = Get('f', key);
            return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key)
        {
            return Get('s', key) ?? "";
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>
    /// Loads from the Resources folder beside the program.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // This stub loads only TextAsset, so any other T gives null, while Unity loads any
            // asset type found under a Resources folder.
            if (typeof(T) != typeof(TextAsset))
            {
                return null;
            }
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv" })
            {
                string file = Path.Combine(dir, path + ext);
                if (File.Exists(file))
                {
                    return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    [Serializable]
    public struct LayerMask
    {
        internal static readonly string[] s_Names = new string[32];

        [SerializeField] private int m_Mask;

        public int value { get { return m_Mask; } }

        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }

        internal static void Reset()
        {
            Array.Clear(s_Names, 0, s_Names.Length);
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }
    }
}

namespace StandIn
{
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>
    /// The engine's world: every object, the behaviours, coroutines and pending destroys, and the message
    /// dispatch.
    /// </summary>
    internal static class Engine
    {
        internal static int NextInstanceId;
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> MessageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>
        /// Every live scene object (prefab assets left out).
        /// </summary>
        internal static IEnumerable<GameObject> Objects
        {
            get { return AllObjects.Where(go => !go.m_Destroyed && !go.transform.root.gameObject.IsAsset).ToList(); }
        }

        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            if (!MessageCache.TryGetValue(type, out var methods))
            {
                MessageCache[type] = methods = new Dictionary<string, MethodInfo>();
            }
            string key = name + argCount;
            if (!methods.TryGetValue(key, out var found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>
        /// Calls a message if the object's type has it; an IEnumerator result runs as a coroutine. An
        /// exception is logged and the world goes on, as in Unity.
        /// </summary>
        internal static void Send(Object target, string name, object arg)
        {
            MethodInfo m = FindMessage(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(target, arg == null ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void AwakeIfActive(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake", null);
                if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    Enable(mb);
                }
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableSent)
            {
                return;
            }
            mb.m_OnEnableSent = true;
            if (!mb.m_Started && !PendingStart.Contains(mb))
            {
                PendingStart.Add(mb);
            }
            Send(mb, "OnEnable", null);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableSent)
            {
                return;
            }
            mb.m_OnEnableSent = false;
            Send(mb, "OnDisable", null);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (!mb.m_Awoken)
                    {
                        AwakeIfActive(mb);
                    }
                    else if (mb.m_Enabled)
                    {
                        Enable(mb);
                    }
                }
            }
            foreach (var child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
            foreach (var child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                {
                    parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                DestroyComponent(c, true);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                Send(obj, "OnDestroy", null);
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                DestroyComponent(c, false);
            }
            foreach (var child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.m_Destroyed = true;
            AllObjects.Remove(go);
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c is MonoBehaviour mb)
            {
                if (disable)
                {
                    Disable(mb);
                }
                mb.StopAllCoroutines();
                if (mb.m_Awoken)
                {
                    Send(mb, "OnDestroy", null);
                }
                Behaviours.Remove(mb);
                PendingStart.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        internal static void RunStarts()
        {
            var pending = PendingStart.ToArray();
            PendingStart.Clear();
            foreach (var mb in pending)
            {
                if (!mb.m_Destroyed && !mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Send(mb, "Start", null);
                }
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (var mb in Behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    Send(mb, message, null);
                }
            }
        }

        internal static void RunCoroutines()
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (!co.m_Done && co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                }
                if (!co.m_Done && co.Ready())
                {
                    co.Step();
                }
            }
            Coroutines.RemoveAll(co => co.m_Done);
        }

        internal static void RunDestroys()
        {
            var due = PendingDestroy.Where(kv => kv.Value <= Time.time).ToList();
            PendingDestroy.RemoveAll(kv => kv.Value <= Time.time);
            foreach (var kv in due)
            {
                DestroyNow(kv.Key);
            }
        }

        /// <summary>
        /// Unloads everything as Unity does when play stops: OnDisable and OnDestroy, then nothing is left.
        /// </summary>
        internal static void Reset()
        {
            foreach (var go in AllObjects.ToArray())
            {
                if (go.transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
            AllObjects.Clear();
            Behaviours.Clear();
            PendingStart.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
        }
    }

    /// <summary>
    /// Instantiate: clones a hierarchy, copying serialized fields and pointing references into the original at
    /// the clone.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                Engine.Send(copy, "Awake", null);
                Engine.Send(copy, "OnEnable", null);
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var kv in map)
            {
                if (kv.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, kv.Value, map);
                }
            }
            clone.m_ActiveSelf = false;
            clone.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            clone.SetActive(source.m_ActiveSelf);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { layer = source.layer, tag = source.tag };
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            Transform st = source.transform;
            if (st is RectTransform srt)
            {
                var rt = (RectTransform)go.Attach(typeof(RectTransform));
                rt.sizeDelta = srt.sizeDelta;
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                rt.pivot = srt.pivot;
            }
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (var c in source.m_Components.Skip(1))
            {
                var cc = go.Attach(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).m_Enabled = b.m_Enabled;
                }
                map[c] = cc;
            }
            foreach (var child in st.m_Children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childClone.transform);
            }
            return go;
        }

        static bool IsStandInType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        /// <summary>
        /// Serialized fields: public or [SerializeField], not static, readonly or [NonSerialized]. The
        /// stand-in's own engine types copy all their state.
        /// </summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !IsStandInType(t))
                    {
                        continue;
                    }
                    if (IsStandInType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        yield return f;
                    }
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                if (!IsStandInType(f.DeclaringType) && !IsSerializableType(f.FieldType))
                {
                    continue;
                }
                f.SetValue(to, CopyValue(f.GetValue(from), map, IsStandInType(f.DeclaringType)));
            }
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engineState)
        {
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, engineState), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, map, engineState));
                }
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !IsStandInType(t) || t.IsValueType && !IsStandInType(t))
            {
                object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, true));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
