// Stand-in for the Unity engine (not Unity itself): MonoBehaviour, coroutines, the scene and the player loop the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _onEnabled, _started;
        [NonSerialized] internal string[] _leftEmpty = new string[0];

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            Coroutine c = new Coroutine(this, routine);
            c.Resume();
            if (!c._done) Scene.Coroutines.Add(c);
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine._done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in Scene.Coroutines) if (c._owner == this) c._done = true; }

        static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        internal object Call(string method, params object[] args)
        {
            string key = GetType().AssemblyQualifiedName + "." + method;
            MethodInfo m;
            lock (_methods)
                if (!_methods.TryGetValue(key, out m))
                {
                    for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                        m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
                    _methods[key] = m;
                }
            if (m == null) return null;
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal void Sync()
        {
            bool on = gameObject.activeInHierarchy && !_destroyed;
            // On a placeholder object, Wire fills empty fields with blank strings, collections,
            // sprites, textures or child objects before Awake. Unity does nothing like this and
            // leaves unassigned references null.
            if (on && !_awoken) { _awoken = true; Scene.Wire(this); Call("Awake"); }
            if (on && enabled && !_onEnabled) { _onEnabled = true; Call("OnEnable"); }
            else if ((!on || !enabled) && _onEnabled) { _onEnabled = false; Call("OnDisable"); }
            if (!on) StopAllCoroutines();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool _isDone;
        public bool isDone { get { return _isDone; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal bool _done;
        Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _wait;
        float _until;
        int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; _stack.Push(routine); }

        internal bool Ready(bool endOfFrame)
        {
            if (_done) return false;
            if (_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= _frame) return false;
            if (_wait is WaitForSeconds) return Time.time >= _until;
            if (_wait is Coroutine) return ((Coroutine)_wait)._done;
            if (_wait is AsyncOperation) return ((AsyncOperation)_wait).isDone;
            return true;
        }

        internal void Resume()
        {
            _frame = Time.frameCount;
            while (_stack.Count > 0)
            {
                bool more;
                try { more = _stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); _done = true; return; }
                if (!more) { _stack.Pop(); continue; }
                _wait = _stack.Peek().Current;
                if (_wait is IEnumerator) { _stack.Push((IEnumerator)_wait); continue; }
                if (_wait is WaitForSeconds) _until = Time.time + ((WaitForSeconds)_wait)._seconds;
                return;
            }
            _done = true;
        }
    }

    internal static class Scene
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Coroutine> Coroutines = new List<Coroutine>();
        internal static List<Object> ToDestroy = new List<Object>();
        internal static bool Loading;

        internal static IEnumerable<Component> Components(bool activeOnly)
        {
            foreach (GameObject go in Objects.ToArray())
                if (!activeOnly || go.activeInHierarchy)
                    foreach (Component c in go._components.ToArray()) if (!c._destroyed) yield return c;
        }
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return Objects.Where(go => go.activeInHierarchy).ToArray();
            return Components(true).Where(type.IsInstanceOfType).ToArray();
        }

        internal static void Refresh(GameObject go)
        {
            if (Loading || go == null) return;
            foreach (Component c in go._components.ToArray()) if (c is MonoBehaviour) ((MonoBehaviour)c).Sync();
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            if (!immediate) { ToDestroy.Add(obj); return; }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform) Destroy(child.gameObject, true);
                go._active = false;
                foreach (Component c in go._components.ToArray()) if (!(c is Transform)) Destroy(c, true);
                go.transform._destroyed = true;
                go.transform.SetParent(null);
                go._destroyed = true;
                Objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) { Destroy(comp.gameObject, true); return; }
            if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb._onEnabled) { mb._onEnabled = false; mb.Call("OnDisable"); }
                if (mb != null) mb.StopAllCoroutines();
                if (mb != null && mb._awoken) mb.Call("OnDestroy");
                comp._destroyed = true;
                comp.gameObject._components.Remove(comp);
                return;
            }
            obj._destroyed = true;
        }

        // The fields Unity's serializer keeps: these are copied by Instantiate and wired for a placeholder.
        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || !Serializable(f.FieldType)) return false;
            return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }
        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);
        }
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays = false)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool loading = Loading;
            Loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component)
                        foreach (FieldInfo f in Fields(pair.Key.GetType())) f.SetValue(pair.Value, CloneValue(f.GetValue(pair.Key), map));
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            }
            finally { Loading = loading; }
            Refresh(copy);
            return map[original];
        }
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy._placeholder = source._placeholder;
            copy._active = source._active;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source._components)
                if (!(c is Transform) && !c._destroyed)
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    if (c is MonoBehaviour) ((MonoBehaviour)cc)._leftEmpty = ((MonoBehaviour)c)._leftEmpty;
                    copy.Attach(cc);
                    map[c] = cc;
                }
            foreach (Transform child in source.transform) CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            Object o = value as Object;
            if (o != null) { Object c; return map.TryGetValue(o, out c) ? c : o; }
            Array a = value as Array;
            if (a != null)
            {
                Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CloneValue(a.GetValue(i), map), i);
                return c;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList c = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value) c.Add(CloneValue(e, map));
                return c;
            }
            if (t.IsSerializable && t.Assembly != typeof(object).Assembly)
            {
                object c = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Fields(t)) f.SetValue(c, CloneValue(f.GetValue(value), map));
                return c;
            }
            return value;
        }

        internal static void Wire(MonoBehaviour mb)
        {
            if (!mb.gameObject._placeholder) return;
            foreach (FieldInfo f in Fields(mb.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly && !f.IsDefined(typeof(PlaceholderAttribute), false)) continue;
                if (mb._leftEmpty.Contains(f.Name)) continue;
                object v = f.GetValue(mb);
                Type t = f.FieldType;
                if (v is Object ? (Object)v != null : v != null) continue;
                if (t == typeof(string)) f.SetValue(mb, "");
                else if (t.IsArray) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(mb, Activator.CreateInstance(t));
                else if (t == typeof(Sprite)) f.SetValue(mb, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
                else if (t == typeof(Texture2D)) f.SetValue(mb, new Texture2D(1, 1));
                else if (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly == typeof(Object).Assembly))
                {
                    GameObject child = new GameObject(f.Name);
                    child._placeholder = true;
                    child.transform.SetParent(mb.transform, false);
                    f.SetValue(mb, t == typeof(GameObject) ? child : (object)child.GetComponent(t));
                }
                else if (typeof(MonoBehaviour).IsAssignableFrom(t))
                {
                    Object[] found = FindObjects(t).ToArray();
                    if (found.Length == 1) f.SetValue(mb, found[0]);
                }
                else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(mb, Activator.CreateInstance(t));
            }
        }

        internal static void Frame()
        {
            Time.Tick();
            MonoBehaviour[] all = Components(true).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour mb in all)
                if (!mb._started && mb.isActiveAndEnabled && !mb._destroyed)
                {
                    mb._started = true;
                    IEnumerator r = mb.Call("Start") as IEnumerator;
                    if (r != null) mb.StartCoroutine(r);
                }
            // FixedUpdate runs exactly once per frame here. In Unity it runs on a fixed timestep,
            // zero or more times per frame.
            Each(all, "FixedUpdate");
            Each(all, "Update");
            RunCoroutines(false);
            Each(all, "LateUpdate");
            RunCoroutines(true);
            foreach (Object o in ToDestroy.ToArray()) Destroy(o, true);
            ToDestroy.Clear();
            Input.EndFrame();
        }
        static void Each(MonoBehaviour[] all, string method)
        {
            foreach (MonoBehaviour mb in all)
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed && mb.GetType().Assembly != typeof(Object).Assembly) mb.Call(method);
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray()) if (c.Ready(endOfFrame)) c.Resume();
            Coroutines.RemoveAll(c => c._done);
        }
    }

    public static class PlayerLoop
    {
        // A new start of the player: no quit asked, the settings read again.
        public static void LoadScene(Action build)
        {
            Application._quitCode = null;
            PlayerPrefs._prefs = null;
            // HttpClient's https requests (the vendor's) go through the vendor server as their proxy.
            Environment.SetEnvironmentVariable("https_proxy", Application.Setting("UNITY_VENDOR_SERVER", null));
            Scene.Loading = true;
            try { build(); }
            finally { Scene.Loading = false; }
            foreach (GameObject go in Scene.Objects.ToArray()) if (go.transform.parent == null) Scene.Refresh(go);
        }

        public static GameObject Prefab(string name, params Type[] components)
        {
            bool loading = Scene.Loading;
            Scene.Loading = true;
            GameObject go = new GameObject(name, components);
            go._prefab = true;
            go._placeholder = true;
            Scene.Loading = loading;
            return go;
        }

        // Fields of a script on a placeholder that its prefab leaves empty (set at run time): no blank is wired to them.
        public static void LeaveEmpty(MonoBehaviour script, params string[] fields) { script._leftEmpty = fields; }

        public static bool Step()
        {
            Scene.Frame();
            if (Application._quitCode == null) return true;
            foreach (MonoBehaviour mb in Scene.Components(true).OfType<MonoBehaviour>().ToArray()) { mb.Call("OnApplicationPause", true); mb.Call("OnApplicationQuit"); }
            foreach (GameObject go in Scene.Objects.ToArray()) if (go.transform.parent == null) Scene.Destroy(go, true);
            PlayerPrefs.Save();
            return false;
        }

        public static int Run()
        {
            int frameMs = 1000 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            while (true)
            {
                DateTime start = DateTime.Now;
                if (!Step()) return Application._quitCode.Value;
                int rest = frameMs - (int)(DateTime.Now - start).TotalMilliseconds;
                if (rest > 0) Thread.Sleep(rest);
            }
        }
    }
}
