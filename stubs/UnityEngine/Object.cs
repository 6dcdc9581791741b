// Stand-in for the Unity engine: objects, components and transforms, with copying and finding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies a game object's whole hierarchy. References that point inside the copied
        /// hierarchy point at the copy; game scripts keep their public fields, as the engine keeps
        /// serialized ones. The copy is woken when it is active.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: any other Object fails this cast, while the
            // engine, given a component, copies its whole object and returns the matching
            // component.
            var copy = CopyTree((GameObject)original, null, map);
            foreach(var pair in map)
            {
                if(pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, (Component)pair.Value, map);
                }
            }
            copy.name = original.name + "(Clone)";
            if(copy.activeSelf)
            {
                Host.Wake(copy);
            }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Components on objects active in the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.Attach(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach(var component in source.components.Skip(1))
            {
                var added = (Component)Activator.CreateInstance(component.GetType(), true);
                added.gameObject = copy;
                copy.components.Add(added);
                map[component] = added;
            }
            foreach(var child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for(var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach(var field in type.GetFields(flags))
                {
                    // Game scripts keep their public fields; the engine's own components keep all.
                    if(!field.IsPublic && type.Namespace != "UnityEngine")
                    {
                        // Private fields marked for serialization are skipped too, unlike the
                        // engine, which copies them.
                        continue;
                    }
                    var value = field.GetValue(source);
                    if(value is Object reference && map.TryGetValue(reference, out var inside))
                    {
                        value = inside;
                    }
                    else if(value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        var items = (Array)array.Clone();
                        for(int i = 0; i < items.Length; i++)
                        {
                            if(items.GetValue(i) is Object item && map.TryGetValue(item, out var insideItem))
                            {
                                items.SetValue(insideItem, i);
                            }
                        }
                        value = items;
                    }
                    // Any other reference, such as a list or an array of numbers, ends up shared
                    // by source and copy; the engine's serialization gives the copy its own.
                    field.SetValue(copy, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.scene.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get => active;
            internal set => active = value;
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activating wakes the objects that become active at once; deactivating lets them get
        /// OnEnable again when next woken.
        /// </summary>
        public void SetActive(bool value)
        {
            if(active == value)
            {
                return;
            }
            active = value;
            if(isAsset)
            {
                return;
            }
            if(!value)
            {
                Host.Sleep(this);
            }
            else if(activeInHierarchy)
            {
                Host.Wake(this);
            }
        }

        /// <summary>
        /// Adds a component without waking it; the next frame step or activation wakes it.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike the engine, where adding a script to an active object runs its Awake and
            // OnEnable at once.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool enableSent;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Looks on this object first, then down through its children.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach(var child in transform.children)
            {
                if(found != null)
                {
                    break;
                }
                // Inactive children are searched as well, unlike the engine's default, which
                // passes over inactive objects.
                found = child.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var keptPosition = position;
                var keptRotation = rotation;
                Attach(value);
                position = keptPosition;
                // World scale is not kept: localScale stays as it was, so under a scaled parent
                // the size changes, unlike the engine, which also adjusts localScale.
                rotation = keptRotation;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }
}
