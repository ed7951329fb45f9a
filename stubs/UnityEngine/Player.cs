// Stand-in of the Unity engine: the player's frame loop that a host drives (scenes, Awake/Start,
// FixedUpdate, physics, Update, animators, coroutines, destroys), Instantiate and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Player
    {
        internal const float FixedStep = 0.02f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(string Name, Action Build)> Scenes = new List<(string, Action)>();
        internal static int Scene = -1, PendingScene = -1, Frame;
        internal static double GameTime, FixedTime;
        internal static bool Building;

        class Routine { public MonoBehaviour Owner; public IEnumerator It; public object Wait; public double Until; public int Frame; public bool Done; }
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object Obj, double Time)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int cloning;

        #region Scenes
        /// <summary>
        /// A name not in Scenes gives -1, so nothing is left pending, no scene loads and nothing is
        /// logged. Unity reports an error for a scene it can't load.
        /// </summary>
        internal static void LoadScene(string name) => PendingScene = Scenes.FindIndex(s => s.Name == name);

        static void DoLoadScene()
        {
            Scene = PendingScene;
            PendingScene = -1;
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyNow(go);
            int first = Objects.Count;
            Building = true;
            Scenes[Scene].Build();
            Building = false;
            var built = Objects.Skip(first).ToArray();
            foreach (var go in built) Wake(go);
            foreach (var go in built) Send(go, "OnApplicationPause", new object[] { false }, SendMessageOptions.DontRequireReceiver);
        }

        // A fresh player: every object, routine and scene of an earlier run is gone.
        internal static void Reset()
        {
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            routines.Clear();
            pendingStart.Clear();
            destroys.Clear();
            Scenes.Clear();
            Scene = PendingScene = -1;
            Time.timeScale = 1;
        }

        internal static GameObject Root(Object o) => (o as GameObject ?? ((Component)o).go).transform.root.go;

        // A prefab: no messages, no physics, kept over scene loads, only ever copied.
        internal static void MakeAsset(GameObject go)
        {
            go.asset = true;
            Objects.Remove(go);
            foreach (var child in go.transform.children) MakeAsset(child.go);
        }
        #endregion

        #region Frame
        internal static void Step(float deltaTime)
        {
            Frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            GameTime += Time.deltaTime;
            Time.time = (float)GameTime;
            RunStarts();
            // Fixed steps catch up with no limit, so one long Step runs every FixedUpdate and
            // physics pass that fits (about 50 for a 1 s step at time scale 1). Unity caps the
            // catch-up by Time.maximumDeltaTime.
            if (Time.timeScale > 0)
                while (FixedTime + FixedStep <= GameTime)
                {
                    FixedTime += FixedStep;
                    Broadcast("FixedUpdate");
                    Physics2D.Step(FixedStep);
                }
            RunStarts();
            // No LateUpdate is ever broadcast, unlike Unity, which calls it after Update and
            // animation each frame.
            Broadcast("Update");
            foreach (var animator in Live<Animator>()) animator.Tick(Time.deltaTime);
            foreach (var r in routines.ToArray())
                if (!r.Done && (!r.Owner || !r.Owner.go.activeInHierarchy)) r.Done = true;
                else if (!r.Done && Ready(r)) Advance(r);
            routines.RemoveAll(r => r.Done);
            foreach (var d in destroys.ToArray())
                if (d.Time <= GameTime)
                {
                    destroys.Remove(d);
                    if (d.Obj) DestroyNow(d.Obj);
                }
            if (PendingScene >= 0) DoLoadScene();
            Input.keysDown.Clear();
        }

        static void RunStarts()
        {
            while (true)
            {
                var ready = pendingStart.Where(b => !b || b.go.activeInHierarchy).ToArray();
                if (ready.Length == 0) return;
                foreach (var b in ready)
                {
                    pendingStart.Remove(b);
                    if (!b) continue;
                    b.started = true;
                    Invoke(b, "Start", new object[0]);
                }
            }
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is T t && !t.destroyed) yield return t;
        }

        static void Broadcast(string message)
        {
            // Behaviour.enabled is never checked. A disabled behaviour still gets FixedUpdate and
            // Update, and RunStarts still gives it Start; Unity sends none of these to a disabled
            // behaviour.
            foreach (var b in Live<MonoBehaviour>())
                if (b.started) Invoke(b, message, new object[0]);
        }
        #endregion

        #region Messages
        internal static void Wake(GameObject go)
        {
            if (Building || cloning > 0 || go.asset || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    pendingStart.Add(b);
                    // Awake is sent with no OnEnable after it, whereas Unity calls OnEnable right
                    // after Awake on an enabled behaviour.
                    Invoke(b, "Awake", new object[0]);
                }
            foreach (var child in go.transform.children.ToArray()) Wake(child.go);
        }

        internal static void Send(GameObject go, string name, object[] args, SendMessageOptions options)
        {
            bool received = false;
            if (!go.asset && go.activeInHierarchy)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) received |= Invoke(b, name, args);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log($"SendMessage {name} has no receiver on {go.name}!");
        }

        // Messages are found by name on the behaviour's own type and its bases, private ones too.
        static bool Invoke(MonoBehaviour b, string name, object[] args)
        {
            var key = (b.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            if (method == null) return false;
            try { method.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { Owner = owner, It = routine };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var r in routines)
                if (r.Owner == owner && r.It == routine) r.Done = true;
        }

        static bool Ready(Routine r)
        {
            if (r.Frame == Frame) return false;
            switch (r.Wait)
            {
                case WaitForSeconds w: return GameTime >= r.Until;
                case WaitWhile w: return !w.predicate();
                // Anything else yielded only waits one frame, including a nested IEnumerator or a
                // Coroutine. Unity waits until that nested coroutine has finished.
                default: return true;
            }
        }

        static void Advance(Routine r)
        {
            try
            {
                if (!r.It.MoveNext()) { r.Done = true; return; }
            }
            catch (Exception e)
            {
                r.Done = true;
                Debug.LogException(e);
                return;
            }
            r.Wait = r.It.Current;
            r.Frame = Frame;
            if (r.Wait is WaitForSeconds w) r.Until = GameTime + w.seconds;
        }
        #endregion

        #region Lifetime
        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add((obj, GameTime + t));
        }

        // OnDestroy reaches each behaviour that woke up.
        static void DestroyNow(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component c)
            {
                c.go.components.Remove(c);
                if (c is MonoBehaviour b && b.awoken) Invoke(b, "OnDestroy", new object[0]);
                return;
            }
            var go = (GameObject)obj;
            foreach (var comp in go.components)
            {
                comp.destroyed = true;
                if (comp is MonoBehaviour b && b.awoken) Invoke(b, "OnDestroy", new object[0]);
            }
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.go);
            go.transform.parentT?.children.Remove(go.transform);
            Objects.Remove(go);
        }

        // Copies the whole hierarchy, each component field by field, pointing every field that
        // points into the copied hierarchy at its copy; Awake then runs on the copies.
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            cloning++;
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                // The rotation is applied as the local rotation, so under a rotated parent the
                // copy faces differently from Unity, which applies Instantiate's rotation in world
                // space.
                copy.transform.localRotation = rotation;
            }
            cloning--;
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = go;
            Transform from = source.transform;
            if (from is RectTransform rect)
            {
                var to = go.AddComponent<RectTransform>();
                to.offsetMin = rect.offsetMin;
                to.offsetMax = rect.offsetMax;
                to.anchoredPosition = rect.anchoredPosition;
            }
            go.transform.localPosition = from.localPosition;
            go.transform.localEuler = from.localEuler;
            go.transform.localScale = from.localScale;
            map[from] = go.transform;
            foreach (var c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in from.children)
                CopyTree(child.go, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) result.Add(Remap(item, map));
                return result;
            }
            return value;
        }
        #endregion
    }
}
