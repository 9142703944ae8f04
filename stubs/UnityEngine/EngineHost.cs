// Engine stand-in: the host side of the engine - the frame loop, scenes, prefabs and input that Unity's player would provide.
//
// For the rest of the engine stand-in:
//   EngineHost.Live<T>()  - components of type T on live scene objects that are active in the hierarchy
//                           (not prefabs), in the order the objects were made; the caller checks `enabled`.
// For the start: build a prefab inactive (SetActive(false) before adding its scripts) so they get no Awake;
// RegisterPrefab then takes it out of the scene and quietly marks it active again, and each Instantiate of it
// makes a live, active copy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStep = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string activeScene = "";
        static string pendingScene;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public bool done;
        }

        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroys = new List<Object>();

        static List<string> screen = new List<string>();
        static List<string> pass;
        static string pendingClick;

        // Registration by the start

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneNames.Add(name);
            scenes[name] = build;
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            MakeTemplate(prefab);
            prefab.activeSelfField = true;
            prefabs[path] = prefab;
        }

        static void MakeTemplate(GameObject go)
        {
            go.template = true;
            RemoveRef(objects, go);
            foreach (Transform child in go.transform.children)
                MakeTemplate(child.gameObject);
        }

        internal static GameObject Prefab(string path)
        {
            GameObject go;
            return prefabs.TryGetValue(path, out go) ? go : null;
        }

        // Input for the coming frame(s)

        public static void ClickButton(string label)
        {
            pendingClick = label;
        }

        public static void PointerDown(Vector3 screenPos)
        {
            Input.PointerDown(screenPos);
        }

        public static void PointerUp()
        {
            Input.PointerUp();
        }

        public static void HoldKey(KeyCode key, float seconds)
        {
            Input.HoldKey(key, seconds);
        }

        // What the last OnGUI pass showed, front-most script first.
        public static List<string> Screen()
        {
            return new List<string>(screen);
        }

        // The frame

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 0.001f);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// <summary>
        /// Unity steps physics before Update and resumes coroutines between Update and LateUpdate.
        /// Here both come after LateUpdate and the invokes, so Update sees the previous frame's
        /// physics step, and LateUpdate sees coroutine changes a frame late.
        /// </summary>
        public static void RunFrame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            foreach (MonoBehaviour mb in Behaviours("Update"))
                if (Running(mb)) mb.Call("Update");
            foreach (MonoBehaviour mb in Behaviours("LateUpdate"))
                if (Running(mb)) mb.Call("LateUpdate");
            RunInvokes();
            RunCoroutines();
            Physics.Step();
            RunGUI();
            RunDestroys();
            if (pendingScene != null) LoadPendingScene();
        }

        static bool Running(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.started && mb.enabledField && mb.gameObject.activeInHierarchy;
        }

        // The scripts on live objects that have the message, in the order the objects were made.
        static List<MonoBehaviour> Behaviours(string message)
        {
            // Scripts are called in the order their objects were made, then in component order
            // within an object. Unity promises no order unless a script execution order is set.
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && (message == null || MonoBehaviour.HasMessage(mb.GetType(), message))) list.Add(mb);
                }
            }
            return list;
        }

        // Start for each script that is awake, enabled and active and has not started (also those made by a Start).
        static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Behaviours(null))
                {
                    if (mb.started || !mb.awoken || mb.destroyed || !mb.enabledField || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    any = true;
                    mb.Call("Start");
                }
                if (!any) return;
            }
        }

        static void RunGUI()
        {
            pass = new List<string>();
            // Front-most first (lowest GUI.depth of the script's last pass), so a click goes to the top
            // button with that label, as Unity's input goes to the top GUI; ties in the order the objects were made.
            foreach (MonoBehaviour mb in Behaviours("OnGUI").OrderBy(b => b.guiDepth))
            {
                if (!Running(mb)) continue;
                GUI.BeginPass();
                // Each script gets one OnGUI call per frame. Unity calls OnGUI several times per
                // frame: for layout, for repaint and for each input event.
                mb.Call("OnGUI");
                mb.guiDepth = GUI.depth;
            }
            GUI.BeginPass();
            screen = pass;
            pass = null;
            if (pendingClick != null)
            {
                Debug.LogWarning("No button \"" + pendingClick + "\" on the screen");
                pendingClick = null;
            }
        }

        internal static void Record(string line)
        {
            if (pass != null) pass.Add(line);
        }

        internal static bool TakeClick(string label)
        {
            if (pendingClick == null || string.IsNullOrEmpty(label) || label != pendingClick) return false;
            pendingClick = null;
            return true;
        }

        // Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (e.target == target && e.method == method) e.done = true;
        }

        // Due invokes (scaled time) call their method by name, unless the script was destroyed or the
        // invoke cancelled.
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.done || e.target.destroyed) { e.done = true; continue; }
                if (Time.time < e.due) continue;
                e.done = true;
                if (!e.target.Call(e.method))
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
            invokes.RemoveAll(e => e.done);
        }

        // Coroutines

        internal static void AddCoroutine(Coroutine co)
        {
            coroutines.Add(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        // A coroutine ends with its script or when its object goes inactive, as in Unity.
        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(co => co.done);
        }

        // Objects

        internal static void AddObject(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Objects()
        {
            return objects.ToArray();
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is T && !c.destroyed) yield return (T)c;
            }
        }

        // FindObjectOfType / FindObjectsOfType: active objects, or the components on them.
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            destroys.Add(obj);
        }

        static void RunDestroys()
        {
            Object[] due = destroys.ToArray();
            destroys.Clear();
            foreach (Object obj in due)
                if (obj) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) GameObject.SendDisable(go);
                SendDestroy(go);
                go.transform.AttachTo(null);
                MarkDestroyed(go);
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.awoken && c.gameObject.activeInHierarchy) mb.SendDisabled();
                    if (mb.awoken) mb.Call("OnDestroy");
                }
                c.destroyed = true;
                RemoveRef(c.gameObject.components, c);
                return;
            }
            obj.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed) mb.Call("OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray())
                SendDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
                c.destroyed = true;
            go.destroyed = true;
            RemoveRef(objects, go);
        }

        // Lists of the engine's objects go by reference: a destroyed object equals null, and so every other destroyed one.
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
                if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0) list.RemoveAt(i);
        }

        // An exception in a script is logged and the frame goes on, as in Unity (without the reflection frames).
        internal static void Report(Exception e)
        {
            var lines = new List<string> { e.GetType().FullName + ": " + e.Message };
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_")) continue;
                if (line.Trim().Length > 0) lines.Add(line.TrimEnd());
            }
            Debug.LogError(string.Join("\n", lines));
        }

        // Scenes

        internal static int BuildIndex(string name)
        {
            // Unity takes the index from the build settings. Here GameLoader and MainMenu are
            // pinned to 0 and 1, and the other scenes are numbered from 2 in registration order,
            // so the second other scene registered gets 3 and an unregistered name gets -1.
            if (name == "GameLoader") return 0;
            if (name == "MainMenu") return 1;
            int index = 2;
            foreach (string s in sceneNames)
            {
                if (s == "GameLoader" || s == "MainMenu") continue;
                if (s == name) return index;
                index++;
            }
            return -1;
        }

        internal static void RequestScene(string name)
        {
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = name;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                    DestroyNow(go);
            }
            activeScene = name;
            try
            {
                scenes[name]();
            }
            catch (Exception e)
            {
                Report(e);
            }
            // What the new scene's Awake destroyed goes before anything starts.
            RunDestroys();
        }

        // Quitting and resetting

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours("OnApplicationQuit"))
                if (mb.awoken && !mb.destroyed) mb.Call("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.transform.parent != null) continue;
                try { DestroyNow(go); }
                catch (Exception e) { Report(e); }
            }
            foreach (GameObject go in objects.ToArray())
                MarkDestroyed(go);
            foreach (GameObject prefab in prefabs.Values)
                MarkDestroyed(prefab);
            objects.Clear();
            prefabs.Clear();
            scenes.Clear();
            sceneNames.Clear();
            activeScene = "";
            pendingScene = null;
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            screen = new List<string>();
            pass = null;
            pendingClick = null;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
