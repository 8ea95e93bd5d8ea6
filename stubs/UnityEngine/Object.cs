// Stand-in for the Unity engine: objects, the scene graph and its components.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        static readonly List<(Object target, float time)> pendingDestroy = new();
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) pendingDestroy.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) obj.Kill();
        }

        /// <summary>
        /// Passing a component throws an invalid cast here, whereas Unity accepts a component and
        /// keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        internal virtual void Kill() => destroyed = true;

        internal static void EndFrame()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.time <= Time.time) { pendingDestroy.Remove(p); DestroyImmediate(p.target); }
        }

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            source.CloneTree(map, parent);
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            T clone = Instantiate(original, parent);
            Transform t = (clone as GameObject)?.transform ?? ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        // What Unity's serializer keeps: public and [SerializeField] fields, references into the copy re-pointed.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in l) list.Add(Remap(e, map));
                    return list;
                // Any other reference, such as an instance of a plain class, is shared between the
                // original and the clone here, whereas Unity's serializer gives the clone its own
                // copy of a [Serializable] class.
                default:
                    return value;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();
        internal bool keep;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            all.Add(this);
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public Component AddComponent(Type type)
        {
            // No message is sent here, whereas Unity runs Awake and OnEnable on an active object's
            // new script before AddComponent returns.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        /// <summary>
        /// Only the flag changes; Unity also sends OnEnable or OnDisable to the scripts affected.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// The name is matched whole, whereas Unity treats a name containing '/' as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A message that no script answers does nothing here, whereas Unity's default options log
        /// an error for a missing receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
        }

        internal static IEnumerable<T> ActiveComponents<T>() =>
            all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal void CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            // The copy keeps the original's name, whereas Unity appends "(Clone)" to the cloned
            // root.
            var copy = new GameObject(name, transform.GetType()) { tag = tag, layer = layer, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            foreach (var c in components)
                if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in transform) child.gameObject.CloneTree(map, copy.transform);
        }

        /// <summary>
        /// No OnDestroy message is sent here, unlike Unity.
        /// </summary>
        internal override void Kill()
        {
            transform.parent?.children.Remove(transform);
            foreach (Transform child in transform) child.gameObject.Kill();
            foreach (var c in components) c.destroyed = true;
            all.Remove(this);
            base.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

        internal override void Kill()
        {
            gameObject.components.Remove(this);
            base.Kill();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(routine);

        // Unity's messages (Awake, Update, OnMouseDown...): an exception is logged and play goes on.
        internal void Call(string method, object arg = null)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        Transform parentTransform;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value.normalized; }
        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>
        /// Only position and rotation are kept; Unity also adjusts localScale so that the world
        /// scale stays the same.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return Vector3.Scale(Quaternion.Inverse(rotation) * (p - position), new Vector3(1 / s.x, 1 / s.y, 1 / s.z));
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);

        // Turns the forward axis toward the target, keeping the world's up.
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            // The worldUp argument is ignored, so the roll is always zero, whereas Unity uses it
            // to orient the up axis.
            Vector3 d = worldPosition - position;
            if (d == Vector3.zero) return;
            rotation = Quaternion.Euler(-Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched by name, whereas Unity also accepts a path such as
        /// "a/b".
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        IEnumerable<Transform> Hierarchy() => children.SelectMany(c => c.Hierarchy()).Prepend(this);

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    // A UI rectangle centred on its position; on a screen-space canvas its world units are pixels.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// The rotation is ignored, whereas Unity's corners follow the rectangle's rotation.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 half = Vector3.Scale(lossyScale, new Vector3(sizeDelta.x, sizeDelta.y, 0)) / 2, p = position;
            fourCornersArray[0] = p - half;
            fourCornersArray[1] = new Vector3(p.x - half.x, p.y + half.y, p.z);
            fourCornersArray[2] = p + half;
            fourCornersArray[3] = new Vector3(p.x + half.x, p.y - half.y, p.z);
        }

        internal bool Contains(Vector2 point)
        {
            var c = new Vector3[4];
            GetWorldCorners(c);
            return point.x >= c[0].x && point.x <= c[2].x && point.y >= c[0].y && point.y <= c[2].y;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
}
