// Stand-in for the Unity engine: the frame loop, time, coroutines, input and the player's services.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // The host's part, which Unity keeps to itself: a start calls Frame() or Run() to play.
    public static class Engine
    {
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Physics.Step(Time.deltaTime);
            // Awake comes at the next Frame here, unlike Unity, which calls it as soon as an
            // active object is created.
            Send("Awake", b => !b.awoken && (b.awoken = true));
            Send("Start", b => !b.started && (b.started = true));
            Input.Dispatch();
            Send("Update", b => b.started);
            Coroutine.Step();
            Object.EndFrame();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (float end = Time.time + seconds - Time.deltaTime / 2; Time.time < end;) Frame();
        }

        internal static void Send(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (var b in GameObject.ActiveComponents<MonoBehaviour>())
                if (b && b.enabled && b.gameObject.activeInHierarchy && when(b)) b.Call(message);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 here, unlike Unity, where it is the real length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float unscaledTime => time;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new();
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        bool done;
        int frame;
        float resumeAt;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            running.Add(c);
            c.Next();
            return c;
        }

        internal void Stop() => done = true;
        internal static void Stop(IEnumerator routine) => running.FindAll(c => c.routine == routine).ForEach(c => c.Stop());

        void Next()
        {
            try
            {
                done |= !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
            }
            frame = Time.frameCount;
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        // Resumed after Update, from the next frame on; a deactivated or destroyed owner ends them.
        internal static void Step()
        {
            foreach (var c in running.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (!c.done && c.frame < Time.frameCount && Time.time >= c.resumeAt) c.Next();
                if (c.done) running.Remove(c);
            }
        }
    }

    public static class Input
    {
        static bool pending, down;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only the left button can be down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        // A left click at a screen point, played in the next frame.
        public static void Click(Vector2 point)
        {
            mousePosition = point;
            pending = true;
        }

        internal static void Dispatch()
        {
            if (!(down = pending)) return;
            pending = false;
            if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out RaycastHit hit))
                hit.collider.gameObject.SendMessage("OnMouseDown");
            // Every active click handler whose rectangle holds the point gets the click here.
            // Unity's event system sends it only to the topmost hit.
            foreach (var handler in GameObject.ActiveComponents<IPointerClickHandler>())
                if (((Component)handler).transform is RectTransform r && r.Contains(mousePosition))
                    handler.OnPointerClick(new PointerEventData { position = mousePosition });
        }

        internal static void EndFrame() => down = false;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        // No mail client or browser here: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        /// <summary>
        /// This only sends OnApplicationQuit here; unlike in Unity's player, nothing exits.
        /// </summary>
        public static void Quit() => Engine.Send("OnApplicationQuit", b => true);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only, so none outlive the process, unlike Unity, which saves
        /// them.
        /// </summary>
        static readonly Dictionary<string, int> ints = new();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Resources
    {
        // What a build would hold under Resources/, registered by the start.
        public static readonly Dictionary<string, Object> assets = new();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) ? a as T : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // How each scene is built, registered by the start as the editor would save it.
        public static readonly Dictionary<string, Action> builders = new();
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            foreach (var go in GameObject.all.ToArray())
                if (go.transform.parent is null && !go.keep) Object.DestroyImmediate(go);
            active = new Scene { name = sceneName };
            builders[sceneName]();
        }
    }
}
