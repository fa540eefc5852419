using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Synovik;
using Synovik.Meta.Data;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// Each test starts a new process state: a fresh engine, no game statics, an empty save folder.
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            // Each test gets a fresh folder named by a 32-hex-digit Guid, so no test reads
            // another's saves.
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            // This variable and the game statics are process-wide, which is why parallel test runs
            // are disabled.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", DataPath);
            NewProcess();
        }

        /// What a new start of the program has: no engine objects and no static state of the game.
        protected static void NewProcess()
        {
            UnityHost.Reset();
            UnityEngine.Random.InitState(1);
            var game = typeof(Initializator).Assembly;
            // Open generic types are skipped because their static fields cannot be read or set by
            // reflection.
            foreach (var type in game.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Constants and readonly fields keep their values. Of the rest, delegates,
                    // engine objects, value types and fields named _instance are reset; other
                    // reference fields are not.
                    if (field.IsLiteral || field.IsInitOnly) continue;
                    var fieldType = field.FieldType;
                    if (typeof(Delegate).IsAssignableFrom(fieldType) || typeof(UnityEngine.Object).IsAssignableFrom(fieldType) ||
                        fieldType.IsValueType || field.Name == "_instance")
                    {
                        field.SetValue(null, fieldType.IsValueType ? Activator.CreateInstance(fieldType) : null);
                    }
                }
            }

            // Each closed ManagerSingleton<T> holds its own _instance, and the loop above sees
            // only the open definition, so each one is reached through its manager's base type.
            foreach (var manager in game.GetTypes().Where(t => !t.IsGenericType && t.BaseType is { IsGenericType: true } b &&
                                                               b.GetGenericTypeDefinition() == typeof(ManagerSingleton<>)))
            {
                manager.BaseType.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }

        protected static PlayerDataManager Player => ManagerSingleton<PlayerDataManager>.Instance;
        protected static StatisticsDataManager Stats => ManagerSingleton<StatisticsDataManager>.Instance;

        /// Runs frames until the condition holds, for at most that many seconds of game time.
        protected static void RunUntil(Func<bool> condition, float seconds = 60f)
        {
            // Steps are 1/60 s, so the default 60 s allow up to 3600 frames. The condition runs
            // once more for the assert, so any side effects in it repeat.
            for (float t = 0; t < seconds && !condition(); t += 1f / 60f) UnityHost.Frame();
            Assert.True(condition());
        }

        /// A player's click: only a live, interactable button reacts.
        protected static void Click(UnityEngine.UI.Button button)
        {
            button.OnPointerClick(null);
            UnityHost.Frame();
        }

        /// Starts the program as the example does: the loader scene, then frames until "ProdGame" is built.
        protected static void StartGame()
        {
            GameScenes.Register();
            GameScenes.BuildLoader();
            UnityHost.Run(1f);
        }

        /// Starts the game with the tutorial passed and presses Start; the runner is running afterwards.
        protected static void StartRun(bool tutorialPassed = true)
        {
            StartGame();
            ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed = tutorialPassed;
            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1f);
        }

        protected static void Swipe(Vector2 delta)
        {
            // Began and Ended fall in separate frames. The 300-pixel deltas the tests pass read as
            // swipes; the same point twice, as Tap does, makes no swipe.
            UnityHost.Touch(new Vector2(500, 500), TouchPhase.Began);
            UnityHost.Frame();
            UnityHost.Touch(new Vector2(500, 500) + delta, TouchPhase.Ended);
            UnityHost.Frame();
        }

        protected static void Tap()
        {
            UnityHost.Touch(new Vector2(500, 500), TouchPhase.Began);
            UnityHost.Frame();
            UnityHost.Touch(new Vector2(500, 500), TouchPhase.Ended);
            UnityHost.Frame();
        }

        /// The physics engine's part: a contact between the runner and an object.
        protected static void Touch(Component obj) =>
            obj.gameObject.SendMessage("OnTriggerEnter", GameScenes.Runner.GetComponent<Collider>());

        public void Dispose()
        {
            UnityHost.Reset();
            // Only an IOException from the delete is ignored, so a folder that cannot be removed
            // does not fail the test.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
