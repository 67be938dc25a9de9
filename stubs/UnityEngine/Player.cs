// Stand-in for the Unity engine, not Unity's own code: the player's part (loading a scene, Awake,
// Start, FixedUpdate, coroutines) and the runtime services that the app's scripts call. The caller
// gives each frame's length, so a host can run frames at the wall clock's pace and tests faster.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Player {
        public static List<GameObject> Objects = new List<GameObject>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<MonoBehaviour> notStarted = new List<MonoBehaviour>();

        /// <summary>Coroutines that have not ended yet.</summary>
        public static int Running { get { return routines.Count; } }

        /// <summary>Loads a scene made of these root objects and calls Awake on its behaviours.</summary>
        public static void Load(params GameObject[] roots) {
            Objects.Clear();
            routines.Clear();
            notStarted.Clear();
            Time.time = 0;
            foreach (GameObject root in roots) Add(root);
        }

        internal static void Add(GameObject root) {
            List<GameObject> tree = root.Tree().ToList();
            Objects.AddRange(tree);
            foreach (MonoBehaviour b in tree.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) {
                notStarted.Add(b);
                Call(b, "Awake");
            }
        }

        /// <summary>Runs one frame: Start where it is due, FixedUpdate, then the coroutines whose wait is over.</summary>
        public static void Frame(float deltaTime) {
            Coroutine[] due = routines.ToArray();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour b in notStarted.ToArray()) {
                notStarted.Remove(b);
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                if (b.enabled) Call(b, "FixedUpdate");
            foreach (Coroutine c in due) {
                // Unity stops an object's coroutines when the object is deactivated.
                if (!c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (Ready(c)) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        static void Call(MonoBehaviour b, string method) {
            try {
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
            }
            catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            if (!c.done) routines.Add(c);
            return c;
        }

        static bool Ready(Coroutine c) {
            switch (c.routine.Current) {
                case WaitForSeconds w: return Time.time >= c.resumeAt;
                case WWW w: return w.isDone;
                case Coroutine w:
                    // A coroutine that ended with an exception ends those waiting on it.
                    c.done = c.failed = w.failed;
                    return w.done && !w.failed;
                default: return true;
            }
        }

        /// <summary>Runs the coroutine to its next yield; an exception is printed and ends it.</summary>
        static void Step(Coroutine c) {
            try {
                if (!c.routine.MoveNext()) c.done = true;
                else if (c.routine.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            }
            catch (Exception e) {
                Console.Error.WriteLine(e);
                c.done = c.failed = true;
            }
        }
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, failed;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time {
        public static float deltaTime, time;
    }

    public static class Input {
        /// <summary>The pointer's position, which the host sets.</summary>
        public static Vector3 mousePosition;
    }

    public static class Random {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Application {
        public static string persistentDataPath = ".";
        public static event Action quitting;
        public static void Quit() { quitting?.Invoke(); }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    /// <summary>The device's full-screen player: records what it is given and returns as a movie that has ended.</summary>
    public static class Handheld {
        public static string LastMovie;
        public static int MovieCount;

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
            LastMovie = path;
            MovieCount++;
            return true;
        }
    }
}
