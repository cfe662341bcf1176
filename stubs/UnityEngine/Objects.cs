// Stand-in for the Unity engine's objects: Object, GameObject, Component, Transform and MonoBehaviour, with only the
// members that src/ calls, behaving for those calls as the engine does. Scenes are built in code by the host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// This is true for any non-null reference; Unity's operator also gives false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;

        /// <summary>Clones the object with its components, unparented, as a prefab is instantiated.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            // Only the object itself is copied here, not its children, whereas Unity's Instantiate
            // clones the children too.
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            clone.SetActive(original.activeSelf);
            clone.transform.position = original.transform.position;
            clone.transform.rotation = original.transform.rotation;
            foreach (var component in original.components.Where(c => c is not Transform))
                clone.components.Add(component.CloneTo(clone));
            return clone;
        }
    }

    public class GameObject : Object
    {
        /// <summary>Every object of the loaded scene, assets among them.</summary>
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unity's AddComponent runs Awake at once on a new behaviour of an active object; this
        /// stub runs none.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            (includeInactive || activeInHierarchy ? components.OfType<T>() : Enumerable.Empty<T>())
            .Concat(transform.Cast<Transform>().SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive)))
            .ToArray();

        /// <summary>
        /// This matches the name only; Unity's Find also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal Component CloneTo(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    /// <summary>
    /// A child keeps its offset from its parent, so it follows the parent's position; rotation is the object's own.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPosition;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            PlayerLoop.InvokeRepeating(this, methodName, time, repeatRate);
    }
}
