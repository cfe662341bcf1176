// Stand-in for the Unity engine's player loop, which the host drives: Load resets the engine and the game's statics
// (as a domain reload does) before a scene is built, Awake wakes the built scene, and each Frame runs the delayed
// invokes that are due, the host's UI events, then Start before a behaviour's first Update, then every Update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<(MonoBehaviour target, string method, double due, float rate)> invokes = new();
        private static double time;

        public static bool quitRequested => Application.quitRequested;

        public static void Load(string version, Assembly game)
        {
            GameObject.all.Clear();
            started.Clear();
            invokes.Clear();
            time = 0;
            Application.version = version;
            Application.quitRequested = false;
            foreach (var initializer in game.GetTypes().Select(t => t.TypeInitializer).Where(i => i != null))
            {
                // Runs the static initializer again, which reflection's Invoke does not do once it has run.
                var reload = new DynamicMethod("Reload", null, Type.EmptyTypes, game.ManifestModule, true);
                var il = reload.GetILGenerator();
                il.Emit(OpCodes.Call, initializer);
                il.Emit(OpCodes.Ret);
                reload.Invoke(null, null);
            }
        }

        public static void Awake()
        {
            foreach (var behaviour in Behaviours()) Call(behaviour, "Awake");
        }

        /// <summary>One frame; the mouse and key states set for it last this frame only.</summary>
        public static void Frame(float deltaTime, Vector3 mousePosition, bool mouseDown = false, bool mouseUp = false,
            KeyCode? keyDown = null, Action uiEvent = null)
        {
            Time.deltaTime = deltaTime;
            (Input.mousePosition, Input.mouseDown, Input.mouseUp, Input.keyDown) = (mousePosition, mouseDown, mouseUp, keyDown);
            for (var i = 0; i < invokes.Count; i++)
            {
                if (invokes[i].due > time + 1e-6) continue;
                invokes[i] = invokes[i] with { due = invokes[i].due + invokes[i].rate };
                Call(invokes[i].target, invokes[i].method);
            }

            uiEvent?.Invoke();
            var behaviours = Behaviours();
            foreach (var behaviour in behaviours.Where(started.Add)) Call(behaviour, "Start");
            foreach (var behaviour in behaviours) Call(behaviour, "Update");
            time += deltaTime;
        }

        internal static void InvokeRepeating(MonoBehaviour target, string method, float delay, float rate) =>
            invokes.Add((target, method, time + delay, rate));

        private static List<MonoBehaviour> Behaviours() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        private static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
