// Stand-in for Unity's player loop: messages, coroutines, frames, destroy, prefab instances,
// and the host entry (Host) that the example and the tests drive it with. Not Unity API.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static bool Building;
        internal static int FrameCount;
        internal static double Now;
        internal static Thread MainThread = Thread.CurrentThread;
        internal static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        internal static HistoricalScheduler Scheduler = new HistoricalScheduler(Epoch);
        internal static readonly ConcurrentQueue<IEnumerator> FromOtherThreads = new ConcurrentQueue<IEnumerator>();
        internal static Component GuiOwner;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        internal static void Reset()
        {
            // Objects from the old scene are only marked destroyed, and no OnDisable or OnDestroy
            // is sent to them, unlike a scene unload in Unity.
            foreach (var obj in Objects)
            {
                obj.destroyed = true;
                obj.components.ForEach(c => c.destroyed = true);
            }
            Objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            FromOtherThreads.Clear();
            DG.Tweening.DOTween.Clear();
            Now = 0;
            FrameCount = 0;
            Time.deltaTime = 0;
            Scheduler = new HistoricalScheduler(Epoch);
            MainThread = Thread.CurrentThread;
            PlayerPrefs.Reload();
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        }

        /// <summary>Calls the most-derived method of that name, of any visibility.</summary>
        internal static bool Send(Component component, string name, params object[] args)
        {
            var key = (component.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = component.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method == null || args.Length == 1 && !method.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]))
            {
                return false;
            }
            try
            {
                method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Awaken(Component component)
        {
            component.awoken = true;
            Send(component, "Awake");
            if (component is Behaviour behaviour && behaviour.enabled && !component.destroyed)
            {
                Send(component, "OnEnable");
            }
        }

        private static IEnumerable<GameObject> ActiveTree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList().Where(c => c.gameObject.activeSelf))
            {
                foreach (var obj in ActiveTree(child.gameObject))
                {
                    yield return obj;
                }
            }
        }

        internal static void ActiveChanged(GameObject obj, bool was)
        {
            var now = obj.activeInHierarchy;
            if (Building || obj.prefabText != null || now == was)
            {
                return;
            }
            foreach (var component in ActiveTree(obj).SelectMany(o => o.components.ToList()))
            {
                if (now && !component.awoken)
                {
                    Awaken(component);
                }
                else if (component.awoken && component is Behaviour behaviour && behaviour.enabled)
                {
                    Send(component, now ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!(obj is null) && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                list.ForEach(DestroyNow);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.children.ToList().ForEach(c => DestroyNow(c.gameObject));
                var active = go.activeInHierarchy;
                go.components.ToList().ForEach(c => DestroyComponent(c, active));
                go.transform.parent?.children.Remove(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    // Destroying a Transform silently does nothing here; Unity refuses it and logs
                    // an error.
                    return;
                }
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component component, bool active)
        {
            if (active && component.awoken && component is Behaviour behaviour && behaviour.enabled)
            {
                Send(component, "OnDisable");
            }
            if (component.awoken)
            {
                Send(component, "OnDestroy");
            }
            component.destroyed = true;
        }

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        private static void Step(Coroutine co)
        {
            try
            {
                co.done = !co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
            }
            if (!co.done)
            {
                // A yielded Coroutine or IEnumerator is not run or waited on here. Anything other
                // than WaitForSeconds, WaitForEndOfFrame or WaitUntil resumes on the next frame,
                // whereas Unity waits for a yielded coroutine to finish.
                co.waitFor = co.routine.Current;
                co.readyFrame = FrameCount + 1;
                co.resumeAt = Now + (co.waitFor is WaitForSeconds wait ? wait.seconds : 0);
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.owner != null && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy))
            {
                co.done = true;
                return false;
            }
            if (co.waitFor is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || FrameCount < co.readyFrame || Now + 1e-6 < co.resumeAt)
            {
                return false;
            }
            return !(co.waitFor is WaitUntil until) || until.predicate();
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (!co.done && Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static List<MonoBehaviour> Live() => Objects.ToList().Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.ToList()).OfType<MonoBehaviour>().ToList();

        private static void ForEachLive(string message)
        {
            foreach (var c in Live().Where(c => c.started))
            {
                if (c.isActiveAndEnabled && !c.destroyed)
                {
                    GuiOwner = c;
                    Send(c, message);
                }
            }
            GuiOwner = null;
        }

        internal static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.deltaTime = deltaTime;
            Now += deltaTime;
            while (FromOtherThreads.TryDequeue(out var routine))
            {
                StartCoroutine(routine, null);
            }
            for (var any = true; any;)
            {
                any = false;
                foreach (var c in Live().Where(c => c.awoken && !c.started && c.isActiveAndEnabled && !c.destroyed))
                {
                    c.started = any = true;
                    Send(c, "Start");
                }
            }
            // No FixedUpdate is ever sent and no physics step runs, so triggers and collisions
            // arrive only through Host.Touch.
            ForEachLive("Update");
            Scheduler.AdvanceTo(Epoch + TimeSpan.FromSeconds(Now + 1e-6));
            DG.Tweening.DOTween.Update(deltaTime);
            RunCoroutines(false);
            ForEachLive("LateUpdate");
            Objects.SelectMany(o => o.components).ToList().ForEach(c => c.labels.Clear());
            // OnGUI runs exactly once per frame here; Unity may call it several times a frame,
            // once per GUI event such as layout and repaint.
            ForEachLive("OnGUI");
            RunCoroutines(true);
            FlushDestroy();
        }

        internal static Object Instantiate(Object original)
        {
            // Only a prefab asset with prefab text can be cloned. Unity's Instantiate also copies
            // scene objects and single components, and throws only when the original is null.
            if (!(original is GameObject asset) || asset.prefabText == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null or not a prefab.");
            }
            GameObject root = null;
            var made = new Dictionary<string, GameObject>();
            Building = true;
            try
            {
                var fields = new List<string[]>();
                foreach (var raw in asset.prefabText.Split('\n'))
                {
                    var line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    if (line.Contains(" = "))
                    {
                        fields.Add(line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries));
                        continue;
                    }
                    var sides = line.Split(new[] { " : " }, StringSplitOptions.None);
                    var words = sides[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var path = words[0];
                    var slash = path.LastIndexOf('/');
                    var go = new GameObject(path == "." ? asset.name + "(Clone)" : path.Substring(slash + 1));
                    if (path == ".")
                    {
                        root = go;
                    }
                    else
                    {
                        go.transform.SetParent(made[slash < 0 ? "." : path.Substring(0, slash)].transform, false);
                    }
                    foreach (var word in words.Skip(1))
                    {
                        if (word == "-inactive")
                        {
                            go.SetActive(false);
                        }
                        else if (word.StartsWith("#"))
                        {
                            go.tag = word.Substring(1);
                        }
                    }
                    foreach (var typeName in sides.Length > 1 ? sides[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
                    {
                        go.AddComponent(ComponentType(typeName));
                    }
                    made[path] = go;
                }
                // "<path> <Type>.<field> = <value>"
                foreach (var f in fields)
                {
                    var dot = f[1].IndexOf('.');
                    var component = made[f[0]].GetComponent(ComponentType(f[1].Substring(0, dot)));
                    var name = f[1].Substring(dot + 1);
                    var field = component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (field == null)
                    {
                        var property = component.GetType().GetProperty(name);
                        property.SetValue(component, FieldValue(property.PropertyType, f[3], made));
                        continue;
                    }
                    field.SetValue(component, FieldValue(field.FieldType, f[3], made));
                }
            }
            finally
            {
                Building = false;
            }
            foreach (var component in ActiveTree(root).SelectMany(o => o.components.ToList()))
            {
                Awaken(component);
            }
            return root;
        }

        private static object FieldValue(Type type, string value, Dictionary<string, GameObject> made)
        {
            if (type == typeof(string))
            {
                return value.Trim('"');
            }
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(double.Parse(value, CultureInfo.InvariantCulture), type);
            }
            var target = made[value];
            return type == typeof(GameObject) ? target : (object)target.GetComponent(type);
        }

        private static Type ComponentType(string name)
        {
            if (!componentTypes.TryGetValue(name, out var type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
                    ?? throw new ArgumentException("no component type " + name);
                componentTypes[name] = type;
            }
            return type;
        }

        internal static GameObject Find(string path)
        {
            var parts = path.Trim('"').Split('/');
            return Match(Objects.Where(o => o.transform.parent == null).Select(o => o.transform).ToList(), parts, 0);
        }

        /// <summary>A part may end with #n to take the n-th active child of that name.</summary>
        private static GameObject Match(List<Transform> candidates, string[] parts, int i)
        {
            var name = parts[i];
            var index = 0;
            var hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
            {
                name = name.Substring(0, hash);
            }
            var seen = 0;
            foreach (var t in candidates.Where(t => t != null && t.gameObject.activeSelf && t.gameObject.name == name))
            {
                if (index > 0 && ++seen != index)
                {
                    continue;
                }
                var found = i == parts.Length - 1 ? t.gameObject : Match(t.children.ToList(), parts, i + 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static void Print(StringBuilder sb, GameObject obj, int depth)
        {
            if (!obj.activeSelf)
            {
                return;
            }
            var t = obj.transform;
            sb.Append(new string(' ', depth * 2)).Append(obj.name).Append(' ').Append(t.position);
            if (t is RectTransform rect)
            {
                sb.Append(" anchored ").Append(rect.anchoredPosition);
            }
            if (t.rotation != Quaternion.identity)
            {
                sb.Append(" rotation ").Append(t.rotation.eulerAngles);
            }
            if (t.localScale != Vector3.one)
            {
                sb.Append(" scale ").Append(t.localScale);
            }
            foreach (var component in obj.components)
            {
                var state = component.Describe();
                if (state != null)
                {
                    sb.Append(" | ").Append(state);
                }
                component.labels.ForEach(l => sb.Append(" | GUI ").Append(l));
            }
            sb.AppendLine();
            t.children.ToList().ForEach(c => Print(sb, c.gameObject, depth + 1));
        }
    }

    /// <summary>
    /// Host entry, not Unity API: what Unity itself does for a player (make the scene, run frames,
    /// pass input). The example and the tests call it; nothing in the game does.
    /// </summary>
    public static class Host
    {
        /// <summary>How many exceptions the game has logged since the scene began.</summary>
        public static int Exceptions { get; internal set; }

        public static void NewScene()
        {
            Engine.Reset();
            Exceptions = 0;
        }

        public static void Frame(float deltaTime) => Engine.Frame(deltaTime);

        /// <summary>Runs frames of 1/60 s for that much game time.</summary>
        public static void Wait(float seconds)
        {
            for (var i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Engine.Frame(1f / 60);
            }
        }

        public static GameObject Find(string path) => Engine.Find(path);

        private static bool Pointer(string path, Action<Component, PointerEventData> send)
        {
            var obj = Engine.Find(path);
            if (obj == null)
            {
                return false;
            }
            // Each event goes straight to the handlers on this one object, with no raycast and no
            // passing up to parents. Unity's EventSystem picks the object under the pointer and
            // sends the event to the nearest object up the hierarchy that handles it.
            foreach (var component in obj.components.ToList())
            {
                send(component, new PointerEventData());
            }
            Engine.FlushDestroy();
            return true;
        }

        public static bool Press(string path) =>
            Pointer(path, (c, e) => (c as IPointerDownHandler)?.OnPointerDown(e));

        public static bool Release(string path) =>
            Pointer(path, (c, e) => (c as IPointerUpHandler)?.OnPointerUp(e));

        public static bool Tap(string path) => Press(path) && Release(path) &&
            Pointer(path, (c, e) => (c as IPointerClickHandler)?.OnPointerClick(e));

        /// <summary>A contact between two objects; none where either has no enabled Collider.</summary>
        public static bool Touch(string pathA, string pathB)
        {
            var a = Engine.Find(pathA);
            var b = Engine.Find(pathB);
            var colliderA = a?.components.OfType<Collider>().FirstOrDefault(c => c.enabled);
            var colliderB = b?.components.OfType<Collider>().FirstOrDefault(c => c.enabled);
            if (colliderA == null || colliderB == null)
            {
                return false;
            }
            foreach (var (self, other) in new[] { (a, colliderB), (b, colliderA) })
            {
                foreach (var component in self.components.ToList())
                {
                    // OnTriggerEnter and OnCollisionEnter both go to every component on both
                    // objects, whatever the colliders' isTrigger, and no Rigidbody is needed.
                    // Unity sends only one of the two, chosen by isTrigger, and only when a
                    // Rigidbody is involved.
                    Engine.Send(component, "OnTriggerEnter", other);
                    Engine.Send(component, "OnCollisionEnter", new Collision(other));
                }
            }
            Engine.FlushDestroy();
            return true;
        }

        /// <summary>One line per active object: world position and its components' state.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            var roots = path == null ? Engine.Objects.Where(o => o.transform.parent == null).ToList() : new List<GameObject> { Engine.Find(path) };
            roots.Where(o => o != null).ToList().ForEach(o => Engine.Print(sb, o, 0));
            return sb.ToString();
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent; nothing is disabled or destroyed afterwards, so
            // OnDisable and OnDestroy never follow, as they do when a Unity player quits.
            foreach (var component in Engine.Objects.ToList().SelectMany(o => o.components.ToList()))
            {
                Engine.Send(component, "OnApplicationQuit");
            }
        }
    }
}
