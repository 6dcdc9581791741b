// Stand-in for the Unity engine: the host's frame step, the messages sent to scripts, a box physics
// step and the registered prefabs. No renderer or physics engine is rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does around the scripts; the host program calls it.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Empties the scene, the prefabs, the layers and the input, for a new scene.
        /// </summary>
        public static void Clear()
        {
            scene.Clear();
            Resources.prefabs.Clear();
            LayerMask.layers.RemoveRange(1, LayerMask.layers.Count - 1);
            touching.Clear();
            Input.Clear();
            Input.mouseHeld = false;
            Application.quitCalled = false;
        }

        /// <summary>
        /// One frame: wakes what became active, runs Update, then the physics step.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach(var root in scene.Where(o => o.transform.parent == null && o.activeSelf).ToList())
            {
                Wake(root);
            }
            foreach(var behaviour in scene.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if(behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "Update");
                }
            }
            Simulate(deltaTime);
            Input.Clear();
        }

        /// <summary>
        /// Sends Awake once and OnEnable at each activation to an active object and its active
        /// children.
        /// </summary>
        internal static void Wake(GameObject target)
        {
            foreach(var component in target.components.ToList())
            {
                if(!target.activeInHierarchy)
                {
                    return;
                }
                if(!component.awoken)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
                if(!component.enableSent && target.activeInHierarchy)
                {
                    component.enableSent = true;
                    Send(component, "OnEnable");
                }
            }
            foreach(var child in target.transform.children.ToList().Where(c => c.gameObject.activeSelf))
            {
                Wake(child.gameObject);
            }
        }

        internal static void Sleep(GameObject target)
        {
            target.components.ForEach(c => c.enableSent = false);
            target.transform.children.ForEach(c => Sleep(c.gameObject));
        }

        private static void Send(Component target, string message, params object[] arguments)
        {
            if(!(target is MonoBehaviour))
            {
                return;
            }
            var key = (target.GetType(), message);
            if(!messages.TryGetValue(key, out var method))
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for(var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, flags);
                }
                messages[key] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Moves each rigidbody by its velocity, not into a solid collider that has no rigidbody,
        /// then tells both objects of each pair that began to overlap.
        /// </summary>
        private static void Simulate(float deltaTime)
        {
            var colliders = scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
            var walls = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody>() == null).ToList();
            foreach(var body in scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
            {
                var own = body.GetComponent<Collider>();
                var move = body.velocity * deltaTime;
                foreach(var step in new[] { new Vector3(move.x, 0, 0), new Vector3(0, move.y, 0), new Vector3(0, 0, move.z) })
                {
                    body.transform.position += step;
                    if(own != null && !own.isTrigger && walls.Any(wall => Overlaps(own, wall)))
                    {
                        body.transform.position -= step;
                    }
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            for(int i = 0; i < colliders.Count; i++)
            {
                for(int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if(a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null || !Overlaps(a, b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if(touching.Contains((a, b)) || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    foreach(var (target, other) in new[] { (a, b), (b, a) })
                    {
                        foreach(var script in target.gameObject.components.OfType<MonoBehaviour>().ToList())
                        {
                            Send(script, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? other : new Collision(other));
                        }
                    }
                }
            }
            // A pair whose object was switched off begins again when both are back.
            now.RemoveWhere(p => !p.Item1.gameObject.activeInHierarchy || !p.Item2.gameObject.activeInHierarchy);
            touching = now;
        }

        private static bool Overlaps(Collider a, Collider b)
        {
            Vector3 gap = a.transform.position - b.transform.position;
            Vector3 sizeA = Vector3.Scale(a.size, a.transform.lossyScale), sizeB = Vector3.Scale(b.size, b.transform.lossyScale);
            return Math.Abs(gap.x) * 2 < Math.Abs(sizeA.x) + Math.Abs(sizeB.x)
                   && Math.Abs(gap.y) * 2 < Math.Abs(sizeA.y) + Math.Abs(sizeB.y)
                   && Math.Abs(gap.z) * 2 < Math.Abs(sizeA.z) + Math.Abs(sizeB.z);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Registers a prefab: an asset outside the scene, sent no messages and not found.
        /// </summary>
        public static void Add(string name, GameObject prefab)
        {
            var tree = new List<GameObject> { prefab };
            for(int i = 0; i < tree.Count; i++)
            {
                tree[i].isAsset = true;
                Host.scene.Remove(tree[i]);
                tree.AddRange(tree[i].transform.children.Select(c => c.gameObject));
            }
            prefabs[name] = prefab;
        }

        public static Object Load(string name) => prefabs.GetValueOrDefault(name);
    }
}
