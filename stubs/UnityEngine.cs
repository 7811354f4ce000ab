// Stand-in for the Unity engine: objects, components, their lifecycle, coroutines and the frame loop,
// enough to run the game's scripts as Unity would. Engine is the host's side of it: build a scene,
// wake it, run frames, report contacts. There is no renderer, no sound and no physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Engine.Clone(original, parent, original.transform.localPosition, original.transform.rotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, null, position, rotation);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only a GameObject is ever queued; passing a component or another Object does nothing
            // in this stub, whereas Unity removes that component or object.
            if (obj is GameObject go) Engine.pendingDestroys.Add((go, Time.time + t));
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        /// <summary>
        /// This stub ignores the call; in Unity the object is kept when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddQuietly<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = AddQuietly<T>();
            Engine.Activate(this);
            return component;
        }

        internal T AddQuietly<T>() where T : Component
        {
            return (T)AddQuietly(typeof(T));
        }

        internal Component AddQuietly(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Engine.Fill(component);
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even while the object is inactive, whereas
            // Unity's GetComponentInChildren returns only components found on active objects.
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children.Where(c => c.gameObject.activeInHierarchy))
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just gives null in this stub, unlike Unity, which throws for a tag
            // that is not defined.
            return all.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
        }

        // How the host reaches a method, as a UnityEvent or an animation event does.
        public void SendMessage(string methodName, object value = null)
        {
            if (!Engine.Message(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledCalled, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it runs no OnEnable or OnDisable as Unity's enabled
        /// property does, and coroutines pause while it is false, where Unity keeps running them.
        /// </summary>
        public bool enabled = true;
    }

    public sealed class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        private class Routine
        {
            public IEnumerator Body;
            public string InvokeName;
            public bool Done;
            public int Frame;
            public float ResumeAt;
        }

        private readonly List<Routine> _routines = new List<Routine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Begin(routine, null);
            return new Coroutine();
        }

        public void StopAllCoroutines()
        {
            foreach (var r in _routines.Where(r => r.InvokeName == null)) r.Done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Begin(Repeat(methodName, time, repeatRate), methodName);
        }

        public void CancelInvoke(string methodName)
        {
            foreach (var r in _routines.Where(r => r.InvokeName == methodName)) r.Done = true;
        }

        private IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Call(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        private void Begin(IEnumerator body, string invokeName)
        {
            var routine = new Routine { Body = body, InvokeName = invokeName };
            _routines.Add(routine);
            Advance(routine);
        }

        private void Advance(Routine routine)
        {
            if (!routine.Body.MoveNext())
            {
                routine.Done = true;
                return;
            }
            routine.Frame = Time.frameCount;
            // Only WaitForSeconds and WaitUntil are understood; any other yielded value, including
            // a nested IEnumerator or a Coroutine, resumes the next frame, whereas Unity waits for
            // a yielded coroutine to finish.
            routine.ResumeAt = Time.time + ((routine.Body.Current as WaitForSeconds)?.seconds ?? 0f);
        }

        // Resumes each coroutine whose wait is over, at most once a frame and never in the frame it yielded.
        internal void StepRoutines()
        {
            foreach (var r in _routines.ToArray())
            {
                if (r.Done || r.Frame >= Time.frameCount) continue;
                var until = r.Body.Current as WaitUntil;
                if (until != null ? until.predicate() : Time.time + Engine.Epsilon >= r.ResumeAt) Advance(r);
            }
            _routines.RemoveAll(r => r.Done);
        }

        internal void KillRoutines()
        {
            _routines.Clear();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // World position is just the sum of local positions up the chain; parent rotation and
            // scale are ignored, unlike Unity.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                SetParentKeepingLocal(value);
                position = world;
            }
        }

        internal void SetParentKeepingLocal(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Awake and OnEnable are not called on the new asset, whereas Unity's CreateInstance
            // calls them.
            var asset = Activator.CreateInstance<T>();
            Engine.Fill(asset);
            return asset;
        }
    }

    /// <summary>
    /// The host's side of the engine: builds and wakes a scene, runs frames of 1/60 s, reports contacts.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal const float Epsilon = 1e-4f;
        internal static readonly List<(GameObject go, float at)> pendingDestroys = new List<(GameObject, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static float _fixedTime;

        /// <summary>While true, as in a scene being loaded, nothing is woken: Wake does it for the whole scene.</summary>
        public static bool Loading { get; private set; } = true;

        public static IEnumerable<GameObject> Objects { get { return GameObject.all; } }

        /// <summary>Empties the scene and restores time, input and the services, ready to build another scene.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) MarkDestroyed(go);
            pendingDestroys.Clear();
            Loading = true;
            Time.time = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            _fixedTime = 0f;
            Input.Clear();
            Application.isPlaying = true;
            Advertisements.Advertisement.Ready = true;
            Advertisements.Advertisement.NextResult = Advertisements.ShowResult.Finished;
            VoxelBusters.NativePlugins.NPBinding.GameServices.Available = true;
        }

        /// <summary>Runs Awake and OnEnable on every active object of the scene built so far.</summary>
        public static void Wake()
        {
            Loading = false;
            foreach (var go in GameObject.all.Where(go => go.transform.parent == null).ToArray()) Activate(go);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Each(c =>
            {
                if (c.started) return;
                c.started = true;
                Call(c, "Start");
            });

            var frameDelta = Time.deltaTime;
            _fixedTime += frameDelta;
            while (Time.fixedDeltaTime > 0f && _fixedTime >= Time.fixedDeltaTime)
            {
                _fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each(c => Call(c, "FixedUpdate"));
            }
            Time.deltaTime = frameDelta;

            Each(c => Call(c, "Update"));
            Each(c => (c as MonoBehaviour)?.StepRoutines());

            foreach (var due in pendingDestroys.Where(d => d.at <= Time.time + Epsilon).ToArray())
            {
                pendingDestroys.Remove(due);
                DestroyNow(due.go);
            }
            Input.EndFrame();
        }

        /// <summary>The physics reports that two objects start touching.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            Contact(a, b, "Enter2D");
        }

        /// <summary>The physics reports that two objects stop touching.</summary>
        public static void Part(GameObject a, GameObject b)
        {
            Contact(a, b, "Exit2D");
        }

        private static void Contact(GameObject a, GameObject b, string phase)
        {
            var colliderA = a.GetComponent<Collider2D>();
            var colliderB = b.GetComponent<Collider2D>();
            bool trigger = (colliderA != null && colliderA.isTrigger) || (colliderB != null && colliderB.isTrigger);
            var kind = trigger ? "OnTrigger" : "OnCollision";
            if (a.activeInHierarchy) Message(a, kind + phase, trigger ? (object)colliderB : new Collision2D(b));
            if (b.activeInHierarchy) Message(b, kind + phase, trigger ? (object)colliderA : new Collision2D(a));
        }

        private static void Each(Action<Component> action)
        {
            foreach (var go in GameObject.all.ToArray())
            {
                foreach (var c in go.components.ToArray())
                {
                    if (go.activeInHierarchy && c.awoken && !c.destroyed && (!(c is Behaviour b) || b.enabled)) action(c);
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (Loading || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    Call(c, "Awake");
                }
                if (!c.enabledCalled && go.activeInHierarchy)
                {
                    c.enabledCalled = true;
                    Call(c, "OnEnable");
                }
            }
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.Where(c => c.enabledCalled).ToArray())
            {
                c.enabledCalled = false;
                Call(c, "OnDisable");
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            Deactivate(go);
            go.transform.SetParentKeepingLocal(null);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            GameObject.all.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                (c as MonoBehaviour)?.KillRoutines();
            }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void Call(object target, string method)
        {
            var type = target.GetType();
            if (!_methods.TryGetValue((type, method), out var info))
            {
                for (var t = type; info == null && t != null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _methods[(type, method)] = info;
            }
            // Only a parameterless method is found and its return value is dropped, so a Start
            // written as an IEnumerator only builds its iterator and never runs, whereas Unity
            // runs such a Start as a coroutine.
            info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static bool Message(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                var info = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (value == null ? 0 : 1));
                if (info == null) continue;
                object[] args = null;
                if (value != null)
                {
                    var type = info.GetParameters()[0].ParameterType;
                    args = new[] { value is string s && type != typeof(string) ? Convert.ChangeType(s, type, CultureInfo.InvariantCulture) : value };
                }
                info.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                received = true;
            }
            return received;
        }

        // Instantiate: a deep copy of the object and its children, references inside it pointed at the copies.
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 localPosition, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(original, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray()) CopyFields(pair.Key, pair.Value, map);
            clone.name = original.name + "(Clone)";
            clone.transform.SetParentKeepingLocal(parent);
            clone.transform.localPosition = localPosition;
            clone.transform.rotation = rotation;
            Activate(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            if (!original.activeSelf) copy.SetActive(false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(c => !(c is Transform))) map[c] = copy.AddQuietly(c.GetType());
            foreach (var child in original.transform.children) CloneTree(child.gameObject, map).transform.SetParentKeepingLocal(copy.transform);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value != null && IsNested(value.GetType()))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        // As Unity's serializer does for a loaded or new object: no serialized string, list or nested record is null.
        internal static void Fill(object target)
        {
            foreach (var f in SerializedFields(target.GetType()).Where(f => f.GetValue(target) == null))
            {
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if ((typeof(IList).IsAssignableFrom(t) && !t.IsArray) || IsNested(t))
                {
                    var value = Activator.CreateInstance(t, true);
                    Fill(value);
                    f.SetValue(target, value);
                }
            }
        }

        private static bool IsNested(Type t)
        {
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
                }
            }
        }
    }
}
