// Stand-in for the Unity engine's player: Application (scenes, quit) and the frame loop that the
// engine runs. There are no scene files: the host registers a builder for each scene with AddScene,
// and calls RunFrame for each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal class Invocation
    {
        public string method;
        public float next;
        public float rate;
    }

    public static class Application
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static int frame;
        static List<string> s_SceneNames = new List<string>();
        static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static string s_PendingLevel;

        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; }

        /// <summary>Set by Quit; the host ends the run when it sees it.</summary>
        public static bool hasQuit { get; private set; }

        /// <summary>Registers the code that builds a scene's objects, as a scene file would.</summary>
        public static void AddScene(int index, string name, Action build)
        {
            while (s_SceneNames.Count <= index) s_SceneNames.Add(null);
            s_SceneNames[index] = name;
            s_Scenes[name] = build;
        }

        public static void LoadLevel(int index)
        {
            s_PendingLevel = s_SceneNames[index];
        }

        public static void LoadLevel(string name)
        {
            s_PendingLevel = name;
        }

        /// <summary>
        /// This stub returns nothing and loads the scene at the end of the frame, as LoadLevel
        /// does; Unity's LoadLevelAsync returns an AsyncOperation and loads the scene in the
        /// background.
        /// </summary>
        public static void LoadLevelAsync(string name)
        {
            s_PendingLevel = name;
        }

        /// <summary>
        /// This stub only sets hasQuit and the game goes on running frames until the host stops; in
        /// Unity's built player, Quit closes the application.
        /// </summary>
        public static void Quit()
        {
            hasQuit = true;
        }

        /// <summary>
        /// One frame: Start for behaviours that have not started, Update, due invokes, coroutines;
        /// then destroyed objects go and a requested scene replaces every object.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            List<MonoBehaviour> waiting = Live(false);
            while (waiting.Count > 0)
            {
                foreach (MonoBehaviour b in waiting)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
                waiting = Live(false);
            }
            foreach (MonoBehaviour b in Live(true))
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update", null);
            }
            foreach (MonoBehaviour b in Live(true))
            {
                foreach (Invocation i in b.invokes.ToArray())
                {
                    while (Time.time >= i.next && !b.IsGone && b.gameObject.activeInHierarchy)
                    {
                        i.next += i.rate > 0 ? i.rate : float.PositiveInfinity;
                        Call(b, i.method, null);
                    }
                }
                foreach (KeyValuePair<IEnumerator, int> c in b.coroutines.ToArray())
                {
                    if (c.Value < frame && !b.IsGone && b.gameObject.activeInHierarchy && !c.Key.MoveNext())
                    {
                        b.coroutines.Remove(c);
                    }
                }
            }
            foreach (GameObject go in doomed.ToArray())
            {
                go.transform.parent = null;
                Remove(go);
            }
            doomed.Clear();
            if (s_PendingLevel != null)
            {
                string name = s_PendingLevel;
                s_PendingLevel = null;
                foreach (GameObject go in objects.ToArray()) Remove(go);
                loadedLevel = s_SceneNames.IndexOf(name);
                loadedLevelName = name;
                s_Scenes[name]();
            }
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
        }

        // Started (or not yet started) behaviours on live, active objects.
        static List<MonoBehaviour> Live(bool started)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.started == started && (started || b.enabled)) found.Add(b);
                }
            }
            return found;
        }

        /// <summary>Calls a method by name, whatever its access, with the value if it takes one.</summary>
        internal static object Call(object target, string methodName, object value)
        {
            (Type, string) key = (target.GetType(), methodName);
            MethodInfo m;
            if (!s_Methods.TryGetValue(key, out m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == methodName && mi.GetParameters().Length <= 1) m = mi;
                    }
                }
                s_Methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }
    }
}
