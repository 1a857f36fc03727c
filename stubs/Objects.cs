// Stand-in for the game engine's objects, components and transforms: not the engine, only what
// src/ calls (see shared/ENGINE.md). The frames, scenes and calls by name are in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        /// <summary>
        /// A destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent, go => { });
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, null, go =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float seconds) => Engine.ScheduleDestroy(obj, seconds);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.ActiveObjects().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// The scene of a root object; null for a prefab.
        /// </summary>
        internal SceneData scene;
        internal bool active = true;

        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, which throws when the tag is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "GameObject") : this(name, Engine.TargetScene)
        {
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            this.AddComponent(typeof(Transform));
            Engine.AddRoot(this, scene);
        }

        public Transform transform => (Transform)this.components[0];
        internal SceneData Scene => this.transform.parent == null ? this.scene : this.transform.parent.gameObject.Scene;
        public bool activeSelf => this.active;
        public bool activeInHierarchy => this.active && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (this.active != value)
            {
                this.active = value;
                Engine.Refresh(this);
            }
        }

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)this.AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!this.components.Any(need.type.IsInstanceOfType))
                {
                    this.AddComponent(need.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            this.components.Add(component);
            Engine.Refresh(this);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;

        public string tag
        {
            get { return this.gameObject.tag; }
            set { this.gameObject.tag = value; }
        }

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return this.m_Enabled; }
            set
            {
                if (this.m_Enabled != value)
                {
                    this.m_Enabled = value;
                    Engine.Refresh(this.gameObject);
                }
            }
        }

        public bool isActiveAndEnabled => this.m_Enabled && this.gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => this.parentTransform;

        public Vector3 position
        {
            get { return this.parent == null ? this.localPosition : this.parent.TransformPoint(this.localPosition); }
            set { this.localPosition = this.parent == null ? value : this.parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return this.parent == null ? this.localRotation : this.parent.rotation * this.localRotation; }
            set { this.localRotation = this.parent == null ? value : Quaternion.Inverse(this.parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return this.rotation.eulerAngles; }
            set { this.rotation = Quaternion.Euler(value); }
        }

        public Vector3 TransformPoint(Vector3 point) => this.position + this.rotation * Vector3.Scale(this.LossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(this.rotation) * (point - this.position);
            Vector3 scale = this.LossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        private Vector3 LossyScale => this.parent == null ? this.localScale : Vector3.Scale(this.parent.LossyScale, this.localScale);

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation) => this.position += this.rotation * translation;

        /// <summary>
        /// A direct child by name.
        /// </summary>
        public Transform Find(string childName) => this.children.FirstOrDefault(c => c.name == childName);

        public void SetParent(Transform newParent) => this.SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = this.position;
            Quaternion worldRotation = this.rotation;
            SceneData oldScene = this.gameObject.Scene;
            Engine.Detach(this.gameObject);
            this.parentTransform = newParent;
            if (newParent == null)
            {
                Engine.AddRoot(this.gameObject, oldScene ?? Engine.TargetScene);
            }
            else
            {
                newParent.children.Add(this);
            }
            // Only world position and rotation are kept here, unlike Unity, which also changes
            // localScale so that the world scale stays as close as it can.
            if (worldPositionStays)
            {
                this.position = worldPosition;
                this.rotation = worldRotation;
            }
            Engine.Refresh(this.gameObject);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal bool atEndOfFrame;
        internal int readyFrame;
        internal double readyTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class Tooltip : Attribute
    {
        /// <summary>
        /// The text is dropped, unlike Unity's tooltip attribute, which keeps it in a field.
        /// </summary>
        public Tooltip(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class Range : Attribute
    {
        /// <summary>
        /// The bounds are dropped, unlike Unity's range attribute, which keeps min and max in
        /// fields.
        /// </summary>
        public Range(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
