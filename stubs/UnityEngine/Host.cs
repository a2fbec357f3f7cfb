// Stands in for the Unity engine (not rebuilt): the player loop that Unity runs around the scripts
// (scene list and loading, frames and their messages, coroutines, time, input, application), driven
// by a host program through the public members of Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Runs a headless imitation of Unity's player loop for a host program. Host builds scenes from
    /// a list of actions and steps frames. Each frame advances Time by a fixed amount, applies
    /// queued key presses to Input, and calls Start, FixedUpdate, Update and OnGUI through
    /// reflection. It also resumes coroutines by what they yielded, and carries out delayed
    /// destroys and pending loads. Host has internal hooks for registering objects and for changes
    /// in activation, enabling and destruction, through which it sends Awake, OnEnable, OnDisable
    /// and OnDestroy.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Each frame advances time by exactly this length, so deltaTime never depends on real
        /// time, unlike Unity, where it is the measured length of the last frame.
        /// </summary>
        public const float FrameLength = 1f / 60f;

        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly HashSet<string> up = new HashSet<string>();

        internal static string KeyName(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.LeftShift: return "left shift";
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                default: return key.ToString().ToLowerInvariant();
            }
        }

        private static string ButtonKey(string button)
        {
            // Only Jump and Fire are mapped, and any other button name is read as a key name,
            // unlike Unity, which throws an ArgumentException for a button not set up in the Input
            // Manager.
            return button == "Jump" ? "space" : button == "Fire" ? "x" : button;
        }

        public static bool GetKey(string name) { return held.Contains(name); }
        public static bool GetKey(KeyCode key) { return GetKey(KeyName(key)); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
        public static bool GetKeyUp(string name) { return up.Contains(name); }
        public static bool GetKeyUp(KeyCode key) { return GetKeyUp(KeyName(key)); }
        public static bool GetButton(string button) { return GetKey(ButtonKey(button)); }
        public static bool GetButtonDown(string button) { return GetKeyDown(ButtonKey(button)); }

        /// <summary>"DPadX": -1 for the left key, 1 for the right key.</summary>
        public static float GetAxis(string axis)
        {
            // Only this axis exists here, and any other name gives 0, unlike Unity, which throws
            // an ArgumentException for an axis that is not set up.
            if (axis != "DPadX") return 0;
            return (GetKey("right") ? 1 : 0) - (GetKey("left") ? 1 : 0);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index)
        {
            Host.pendingLoad = index;
        }

        public static void Quit()
        {
            // In this stub this only sets the flag that makes Host.Frames stop stepping, unlike a
            // built Unity player, which closes the application.
            Host.QuitRequested = true;
        }
    }

    /// <summary>
    /// What the host program drives: the scene list, loading, frames, keys, fingers and clicks, and
    /// the GUI labels of the last frame.
    /// </summary>
    public static class Host
    {
        /// <summary>The scene list (as Build Settings): each entry puts its scene together.</summary>
        public static readonly List<Action> Scenes = new List<Action>();
        /// <summary>The labels and textures GUI drew in the last frame, one line each.</summary>
        public static readonly List<string> GuiLabels = new List<string>();
        public static bool QuitRequested;
        public static event Action<int> SceneLoaded;

        internal static int pendingLoad = -1;
        private static bool loading;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<KeyValuePair<string, bool>> pendingKeys = new List<KeyValuePair<string, bool>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Clears every object, the time, the input and the stored-prefs cache.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            pendingKeys.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            GuiLabels.Clear();
            pendingLoad = -1;
            QuitRequested = false;
            SceneLoaded = null;
            Time.timeScale = 1;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Application.loadedLevel = 0;
            PlayerPrefs.Reload();
        }

        /// <summary>Seeds UnityEngine.Random, so a run can be repeated.</summary>
        public static void Seed(int seed)
        {
            Random.InitState(seed);
        }

        /// <summary>Keeps an object and its children outside the scene: not found, not updated.</summary>
        public static void Prefab(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform) Prefab(child.gameObject);
        }

        /// <summary>Loads scene n now: the old scene's objects go (but those kept), the new one is built whole, then woken.</summary>
        public static void Load(int index)
        {
            pendingLoad = -1;
            foreach (GameObject go in new List<GameObject>(objects))
                if (!go.transform.root.gameObject.kept) DestroyNow(go);
            Application.loadedLevel = index;
            loading = true;
            int first = objects.Count;
            try
            {
                if (index >= 0 && index < Scenes.Count && Scenes[index] != null) Scenes[index]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (go.inScene && go.activeInHierarchy) Wake(go, false);
            SceneLoaded?.Invoke(index);
        }

        /// <summary>
        /// Ends the run as Unity does on quit: every loaded object (kept ones too) gets OnDisable, then
        /// OnDestroy, and only then are PlayerPrefs saved.
        /// </summary>
        public static void Quit()
        {
            // OnApplicationQuit is not sent here, unlike Unity, which sends it to scripts before
            // their OnDisable and OnDestroy.
            QuitRequested = true;
            foreach (GameObject go in SceneObjects())
                if (go.transform.parent == null) Sleep(go);
            foreach (GameObject go in SceneObjects()) DestroyNow(go);
            PlayerPrefs.Save();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void KeyDown(string key) { pendingKeys.Add(new KeyValuePair<string, bool>(key, true)); }
        public static void KeyUp(string key) { pendingKeys.Add(new KeyValuePair<string, bool>(key, false)); }

        /// <summary>A finger down on an object: its pointer-down handlers, or its nearest parent's.</summary>
        public static void PointerDown(GameObject go)
        {
            StartPending();
            IPointerDownHandler handler = Handler<IPointerDownHandler>(go);
            if (handler != null) handler.OnPointerDown(Press(go));
        }

        public static void PointerUp(GameObject go)
        {
            StartPending();
            IPointerUpHandler handler = Handler<IPointerUpHandler>(go);
            if (handler != null) handler.OnPointerUp(Press(go));
        }

        private static PointerEventData Press(GameObject go)
        {
            PointerEventData data = new PointerEventData(null);
            data.pointerPressRaycast.gameObject = go;
            return data;
        }

        /// <summary>A tap on a UI button: its onClick runs when the button is active and interactable.</summary>
        public static bool Click(GameObject go)
        {
            StartPending();
            UI.Button button = go == null ? null : go.GetComponent<UI.Button>();
            if (button == null || !button.isActiveAndEnabled || !button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>A scene object by name or path ("A/B"), inactive ones too.</summary>
        public static GameObject Find(string path)
        {
            return GameObject.Find(path, false);
        }

        /// <summary>An Inspector edit was made to the component: its OnValidate runs.</summary>
        public static void Validate(Component component)
        {
            Call(component, "OnValidate", null);
        }

        private static T Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (c is T handler && (!(c is Behaviour b) || b.enabled)) return handler;
            }
            return null;
        }

        private static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = Time.FrameLength;
            Time.deltaTime = Time.FrameLength * Time.timeScale;
            Time.time += Time.deltaTime;

            Input.down.Clear();
            Input.up.Clear();
            foreach (KeyValuePair<string, bool> k in pendingKeys)
            {
                if (k.Value && Input.held.Add(k.Key)) Input.down.Add(k.Key);
                if (!k.Value && Input.held.Remove(k.Key)) Input.up.Add(k.Key);
            }
            pendingKeys.Clear();

            StartPending();
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero or
            // more times per frame to keep pace with its fixed timestep.
            Run("FixedUpdate");
            Resume(c => c.waitingOn is WaitForFixedUpdate);
            Physics2D.Simulate();
            Run("Update");
            Resume(c => c.waitingOn == null || c.waitingOn is WaitForSeconds || c.waitingOn is Coroutine);
            Animator.Tick();
            Camera.UpdateVisibility();
            GuiLabels.Clear();
            Run("OnGUI");
            Resume(c => c.waitingOn is WaitForEndOfFrame);

            foreach (KeyValuePair<Object, float> d in new List<KeyValuePair<Object, float>>(toDestroy))
            {
                if (d.Value > Time.time) continue;
                toDestroy.Remove(d);
                if (d.Key is GameObject go) DestroyNow(go);
                else if (d.Key is Component c) DestroyComponent(c);
            }
            if (pendingLoad >= 0) Load(pendingLoad);
        }

        private static void Run(string message)
        {
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
            {
                if (!m.enabled || m.destroyed || !m.gameObject.activeInHierarchy) continue;
                EnsureStarted(m);
                Call(m, message, null);
            }
        }

        /// <summary>Start runs before anything of a frame, input events too.</summary>
        private static void StartPending()
        {
            foreach (MonoBehaviour m in Live<MonoBehaviour>()) EnsureStarted(m);
        }

        private static void EnsureStarted(MonoBehaviour m)
        {
            if (m.started || !m.enabled || !m.awoken) return;
            m.started = true;
            Call(m, "Start", null);
        }

        // ---- objects and components ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return new List<GameObject>(objects);
        }

        /// <summary>Components of type T on active scene objects, in creation order (a snapshot).</summary>
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) list.Add(t);
            }
            return list;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            foreach (FieldInfo f in SerializedFields(type))
                if (f.GetValue(c) == null && Fillable(f.FieldType)) f.SetValue(c, Empty(f.FieldType));
            go.components.Add(c);
            if (!loading && go.inScene && go.activeInHierarchy) WakeComponent(c);
            return c;
        }

        private static bool Fillable(Type t)
        {
            if (t.IsArray || t == typeof(string)) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.IsSerializable || t.FullName == "UnityEngine.GUIStyle");
        }

        private static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            return Activator.CreateInstance(t, true);
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        private static void Wake(GameObject go, bool recurse)
        {
            foreach (Component c in new List<Component>(go.components)) WakeComponent(c);
            if (recurse)
                foreach (Transform child in go.transform)
                    if (child.gameObject.activeInHierarchy) Wake(child.gameObject, true);
        }

        private static void WakeComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.onEnableCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        private static void Sleep(GameObject go)
        {
            foreach (Component c in new List<Component>(go.components))
            {
                if (c is Behaviour b && b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    Call(b, "OnDisable", null);
                }
                if (c is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (Transform child in go.transform) Sleep(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (!go.inScene || loading) return;
            if (go.activeInHierarchy) Wake(go, true);
            else Sleep(go);
        }

        internal static void EnableChanged(Behaviour b)
        {
            if (b.enabled) WakeComponent(b);
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable", null);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in new List<Transform>(go.transform.children)) DestroyNow(child.gameObject);
            foreach (Component c in new List<Component>(go.components)) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    Call(b, "OnDisable", null);
                }
                if (b.awoken) Call(b, "OnDestroy", null);
                if (b is MonoBehaviour m) StopCoroutines(m);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        // ---- messages ----

        /// <summary>Calls a message (public or private, with no or one parameter) on every script of the object.</summary>
        internal static void SendToScripts(GameObject go, string message, object arg)
        {
            foreach (Component c in new List<Component>(go.components))
                if (c is MonoBehaviour && !c.destroyed) Call(c, message, arg);
        }

        private static void Call(Component c, string message, object arg)
        {
            MethodInfo method = Message(c.GetType(), message);
            if (method == null) return;
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
            try
            {
                object result = method.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour m) StartCoroutine(m, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + c.GetType().Name + "." + message
                    + "\n" + e.InnerException.StackTrace);
            }
        }

        private static MethodInfo Message(Type type, string message)
        {
            (Type, string) key = (type, message);
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == message && m.GetParameters().Length <= 1) { found = m; break; }
            messages[key] = found;
            return found;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in a coroutine of " + c.owner.GetType().Name + "\n" + e.StackTrace);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.waitingOn = c.routine.Current;
            c.resumeFrame = Time.frameCount + 1;
            if (c.waitingOn is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        private static void Resume(Predicate<Coroutine> phase)
        {
            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                if (c.done || !phase(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                bool ready = c.waitingOn is WaitForEndOfFrame ? Time.frameCount >= c.resumeFrame - 1 : Time.frameCount >= c.resumeFrame;
                if (c.waitingOn is WaitForSeconds) ready = ready && Time.time >= c.resumeAt;
                if (c.waitingOn is Coroutine inner) ready = inner.done;
                if (ready) Step(c);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component from)
                        foreach (FieldInfo f in SerializedFields(from.GetType()))
                            if (f.DeclaringType != typeof(Transform)) f.SetValue(pair.Value, CopyValue(f.GetValue(from), map, 0));
            }
            finally
            {
                loading = wasLoading;
            }
            if (!loading && copy.activeInHierarchy) Wake(copy, true);
            return original is GameObject ? copy : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            Transform st = source.transform;
            Transform t = (Transform)Activator.CreateInstance(st.GetType(), true);
            GameObject go = new GameObject(source.name, t);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localEulerAngles = st.localEulerAngles;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                if (child.destroyed) continue;
                GameObject cgo = CloneTree(child.gameObject, map);
                cgo.transform.SetParent(t);
                cgo.transform.localPosition = child.localPosition;
                cgo.transform.localScale = child.localScale;
            }
            return go;
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string || value is Delegate || depth > 8) return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!t.IsSerializable && t.FullName != "UnityEngine.GUIStyle") return value;
            object clone = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in SerializedFields(t)) f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
            return clone;
        }
    }
}
