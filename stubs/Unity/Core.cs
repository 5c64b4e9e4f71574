// Заглушка Unity: объекты сцены, компоненты и цикл кадров вместо движка.
// Awake вызывается сразу при добавлении компонента, Start и Update вызывает EngineLoop.Frame,
// Destroy выполняется в конце кадра, а уничтоженный объект равен null, как в Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => EngineLoop.pendingDestroy.Add(obj);

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            // Components are copied with MemberwiseClone, a shallow copy: clones share arrays and
            // lists and keep references into the original. Unity instead copies serialized data
            // and points references inside the copied hierarchy at the copy.
            foreach (var component in original.components)
                if (!(component is Transform))
                    copy.Add((Component)component.MemberwiseClone());
            foreach (var child in original.transform.children)
                Instantiate(child.gameObject, copy.transform);
            copy.transform.parent = parent;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Component => GameObject.all.SelectMany(go => go.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Add(transform);
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.started = false;
                behaviour.Send("Awake");
            }
            return component;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            foreach (var component in components)
                if (component is T found)
                    return found;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    // Позиция и поворот хранятся в мировых координатах; родитель задаёт только порядок детей
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.GetEnumerator();

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int startFrame;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)?.Invoke(this, null);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine, startFrame = EngineLoop.frameCount };
            if (routine.MoveNext())
                EngineLoop.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => EngineLoop.coroutines.Remove(coroutine);
    }

    // Цикл кадров заглушки: его вызывает хост (пример, тесты) вместо движка
    public static class EngineLoop
    {
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;

        /// <summary>
        /// deltaTime is whatever the host passes, 1/60 by default, unlike Unity, which measures
        /// real frame time.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            foreach (var behaviour in Behaviours())
                if (!behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            foreach (var behaviour in Behaviours())
                if (behaviour.started && !behaviour.destroyed)
                    behaviour.Send("Update");
            // Yielded values are never read, so each coroutine advances once per frame after
            // Update. A yielded WaitForSeconds resumes on the next frame, unlike Unity, which
            // waits the given time.
            foreach (var coroutine in coroutines.ToArray())
                if (coroutine.startFrame < frameCount && coroutines.Contains(coroutine)
                    && (coroutine.owner.destroyed || !coroutine.routine.MoveNext()))
                    coroutines.Remove(coroutine);
            foreach (var obj in pendingDestroy.ToArray())
                DestroyNow(obj);
            pendingDestroy.Clear();
            Input.EndFrame();
            frameCount++;
        }

        // Выгружает сцену целиком, как загрузка новой сцены в Unity
        public static void Clear()
        {
            foreach (var go in GameObject.all.ToArray())
                DestroyNow(go);
            pendingDestroy.Clear();
            coroutines.Clear();
        }

        private static List<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();

        private static void DestroyNow(Object obj)
        {
            // No OnDestroy is sent here, and a destroyed component stays in its GameObject's list.
            // Unity calls OnDestroy and removes the component.
            if (!(obj is GameObject go) || go.destroyed)
            {
                obj.destroyed = true;
                return;
            }
            foreach (var child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            go.transform.parent = null;
            foreach (var component in go.components)
                component.destroyed = true;
            go.destroyed = true;
            GameObject.all.Remove(go);
        }
    }
}
