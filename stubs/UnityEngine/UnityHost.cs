// Stand-in for what the Unity engine itself does as the host: runs frames, loads scenes through registered builders, delivers touches, pauses, quits and resets its state.
using System;

namespace UnityEngine
{
    public static class UnityHost
    {
        public static void Reset()
        {
            PlayerLoop.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Physics.Reset();
            Debug.Reset();
            StandInResets.ResetAll();
        }

        public static void Frame(float deltaTime = 1f / 60f) => PlayerLoop.Frame(deltaTime);

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (double elapsed = 0; elapsed < seconds - 1e-6; elapsed += deltaTime) Frame(deltaTime);
        }

        public static void RegisterScene(string name, Action build) => PlayerLoop.SceneBuilders[name] = build;

        public static void Touch(Vector2 position, TouchPhase phase) => Input.Deliver(position, phase);

        public static GameObject Prefab(string name) => new GameObject(name) { isAssetRoot = true };

        public static void Pause(bool paused) => PlayerLoop.Broadcast("OnApplicationPause", paused);

        public static void Quit() => PlayerLoop.Broadcast("OnApplicationQuit");
    }
}
