// Stand-in for Unity's player loop (frames, coroutines, WaitForSeconds, Input and
// SceneManager.LoadScene). Unity is not on these machines: the host plays each frame with
// Engine.PlayFrame, and the clock moves on a fixed step, with no real waiting.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Seconds of game time a frame takes.
        /// </summary>
        public const float Step = 0.02f;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static int frame;
        internal static int sceneToLoad = -1;

        /// <summary>
        /// The index of the last scene loaded, -1 before any.
        /// </summary>
        public static int LoadedScene { get; private set; } = -1;

        private static double Time
        {
            get { return frame * (double)Step; }
        }

        /// <summary>
        /// Plays one frame: Start for behaviours not yet started, Update for those on active
        /// objects, then the coroutines that are due, then a scene load asked for. True while a
        /// coroutine is still waiting.
        /// </summary>
        public static bool PlayFrame()
        {
            frame++;
            List<MonoBehaviour> behaviours = GameObject.roots.ToList().SelectMany(r => r.Tree())
                .Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && !b.destroyed))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.destroyed))
            {
                behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.Owner.destroyed && frame >= coroutine.Frame && Time >= coroutine.Until - 1e-6)
                {
                    Advance(coroutine);
                }
            }
            Input.released.Clear();
            if (sceneToLoad >= 0)
            {
                Unload(false);
                LoadedScene = sceneToLoad;
                sceneToLoad = -1;
            }
            coroutines.RemoveAll(c => c.Owner.destroyed);
            return coroutines.Count > 0;
        }

        /// <summary>
        /// Destroys the root objects, all of them or those that DontDestroyOnLoad did not keep.
        /// </summary>
        public static void Unload(bool all)
        {
            foreach (GameObject root in GameObject.roots.ToList().Where(r => all || !r.kept))
            {
                Object.Destroy(root);
            }
        }

        /// <summary>
        /// A fresh start: no objects, coroutines, keys or loaded scene.
        /// </summary>
        public static void Reset()
        {
            Unload(true);
            coroutines.Clear();
            Input.released.Clear();
            LoadedScene = sceneToLoad = -1;
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { Owner = owner, Routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
        }

        private static void Advance(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            WaitForSeconds wait = coroutine.Routine.Current as WaitForSeconds;
            coroutine.Frame = frame + 1;
            coroutine.Until = wait == null ? 0 : Time + wait.seconds;
        }

        private sealed class Coroutine
        {
            public MonoBehaviour Owner;
            public IEnumerator Routine;
            public int Frame;
            public double Until;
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

    public enum KeyCode
    {
        Escape,
        Menu
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        /// <summary>
        /// Where the host last put the pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// True in the frame after the host released the key.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        /// <summary>
        /// The host's side: the player lets go of the key.
        /// </summary>
        public static void ReleaseKey(KeyCode key)
        {
            released.Add(key);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Scenes are not written here: at the end of the frame the scene's objects go and the
        /// index becomes Engine.LoadedScene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
