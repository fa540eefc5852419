// The start: does the host's (Unity's) part — loads the loader scene, runs frames, delivers what a player and the
// physics engine would — and prints what the game shows as it goes.
using System;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core;
using Synovik.Core.Props;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using Synovik.Meta.Data;
using UILogic;
using UILogic.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            GameScenes.Register();
            GameScenes.BuildLoader();
            UnityHost.Run(1f);
            Print("loaded");

            // The event over the whole screen hides the main screen; closing it shows the main screen again.
            GameScenes.EventHideButton.onClick.Invoke();
            GameScenes.EventCloseButton.onClick.Invoke();
            Print("event closed");

            // Each reward screen of the main screen, and back.
            var opened = new List<string>();
            foreach (var button in new[] { GameScenes.FreeRewardsButton, GameScenes.WheelButton, GameScenes.TasksButton,
                         GameScenes.AchievementsButton, GameScenes.EventsButton })
            {
                button.onClick.Invoke();
                opened.Add(GameScenes.UI.CurrentScreen.name);
                Back();
            }
            Print("opened and left " + string.Join(", ", opened));

            // The music that the main screen started, at the music slider's volume.
            GameScenes.SettingsButton.onClick.Invoke();
            GameScenes.MusicSlider.value = 0.5f;
            Back();
            Print($"music {(GameScenes.MusicSource.isPlaying ? "playing" : "silent")}, volume {GameScenes.MusicSource.volume}");

            // Every weapon of the content is in the shop: the last one listed is bought, then equipped from the inventory.
            GameScenes.ShopButton.onClick.Invoke();
            var weapons = GameScenes.ShopItemsParent.GetComponentsInChildren<ShopContainer>();
            Print("shop weapons: " + string.Join(", ", weapons.Select(weapon => Child<Text>(weapon, "Name").text)));
            var bought = Child<Text>(weapons.Last(), "Name").text;
            Child<Button>(weapons.Last(), "Buy").onClick.Invoke();
            Back();
            GameScenes.WeaponsButton.onClick.Invoke();
            var cell = GameScenes.WeaponsInventory.Items.GetComponentsInChildren<UIInventoryContainer>().First(c => c.Data.Name == bought);
            Child<Button>(cell, "Select").onClick.Invoke();
            GameScenes.WeaponsInventory.Action.onClick.Invoke();
            Back();
            Print("equipped " + GameScenes.Runner.CurrentMeleeWeapon.name);

            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1.5f);
            Print("running");

            Swipe(new Vector2(0, 0), new Vector2(-300, 0));
            UnityHost.Run(0.5f);
            Print("swiped left");
            Swipe(new Vector2(0, 0), new Vector2(0, 300));
            UnityHost.Run(0.5f);
            Print("jumped");

            Touch(GameScenes.CoinPrefab.Spawn(GameScenes.Runner.transform.position));
            UnityHost.Frame();
            Print("coin collected");

            // The obstacle chunk: a blocker closes the left track, the van on the right track refuses a move into it,
            // the blocker's partner frees the left track again.
            var barriers = ChunkAhead("Barriers");
            Meet(barriers.ParentedTrackBlockers[0]);
            Swipe(new Vector2(0, 0), new Vector2(-300, 0));
            Print("left track blocked");
            RunTo(barriers.GetComponentInChildren<VolumetricObstacle>());
            Swipe(new Vector2(0, 0), new Vector2(300, 0));
            Print("van on the right");
            Meet(barriers.ParentedTrackBlockers[1]);
            Swipe(new Vector2(0, 0), new Vector2(-300, 0));
            Print("left track free");

            // A turn on the way, met on the right track: its rotator turns the runner round the corner.
            Swipe(new Vector2(0, 0), new Vector2(300, 0));
            Swipe(new Vector2(0, 0), new Vector2(300, 0));
            Meet(ChunkAhead("Turn").GetComponentInChildren<ChunkRotator>());
            UnityHost.Run(1f);
            Print("turned");

            GameScenes.PauseButton.onClick.Invoke();
            Print("paused");
            GameScenes.ExitButton.onClick.Invoke();
            UnityHost.Frame();
            Print("run ended");

            UnityHost.Quit();
            Console.WriteLine($"saved gold {ManagerSingleton<PlayerDataManager>.Instance.Gold} to {Synovik.Meta.SaveSystem.SaveManager.BinarySavePath}");
        }

        private static void Swipe(Vector2 from, Vector2 to)
        {
            UnityHost.Touch(from, TouchPhase.Began);
            UnityHost.Frame();
            UnityHost.Touch(to, TouchPhase.Ended);
            UnityHost.Frame();
        }

        private static void Back() => Child<Button>(GameScenes.UI.CurrentScreen, "Back").onClick.Invoke();

        private static T Child<T>(Component parent, string name) where T : Component =>
            parent.GetComponentsInChildren<T>().First(child => child.name == name);

        /// The physics engine's part: the runner's contact with the object.
        private static void Touch(Component target) =>
            target.gameObject.SendMessage("OnTriggerEnter", GameScenes.Runner.GetComponent<Collider>());

        private static void RunUntil(Func<bool> condition)
        {
            for (int frame = 0; frame < 7200 && !condition(); frame++) UnityHost.Frame();
        }

        private static float Ahead(Component target) =>
            Vector3.Dot(target.transform.position - GameScenes.Runner.transform.position, GameScenes.Runner.transform.forward);

        /// Runs until a chunk of that prefab lies ahead on the runner's way.
        private static Chunk ChunkAhead(string prefab)
        {
            Chunk found = null;
            RunUntil(() => (found = GameManager.WorldGenerator.GeneratedChunks.FirstOrDefault(chunk => chunk.name == prefab + "(Clone)" &&
                Vector3.Dot(chunk.ForwardDirectionNormalized, GameScenes.Runner.transform.forward) > 0.99f && Ahead(chunk) > 0)) != null);
            return found;
        }

        private static void RunTo(Component target) => RunUntil(() => Ahead(target) < 0);

        /// Runs until the runner is level with the object, which it touches if the object's box reaches across to it.
        private static void Meet(Component target)
        {
            RunTo(target);
            var across = Vector3.Dot(GameScenes.Runner.transform.position - target.transform.position, target.transform.right);
            if (Mathf.Abs(across) < target.GetComponent<BoxCollider>().size.x / 2) Touch(target);
        }

        private static void Print(string what)
        {
            var player = ManagerSingleton<PlayerDataManager>.Instance;
            var stats = GameManager.GameStatistics;
            Console.WriteLine($"[{what}] screen: {GameScenes.UI.CurrentScreen.name}/{GameScenes.RewardsUI.CurrentScreen.name}, " +
                              $"track: {GameManager.PlayerCharacter?.CurrentTrack}, heading: {GameManager.PlayerCharacter?.transform.eulerAngles.y:0}, " +
                              $"score: {stats?.Score}, coins: {stats?.CoinsPicked}, lives: {GameManager.PlayerCharacter?.NumberOfLives}, gold: {player.Gold}");
        }
    }
}
