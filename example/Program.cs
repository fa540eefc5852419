// The start: does the host's (Unity's) part — loads the loader scene, runs frames, delivers what a player and the
// physics engine would — and prints what the game shows as it goes.
using System;
using Synovik.Core;
using Synovik.Meta.Data;
using UnityEngine;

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

            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1.5f);
            Print("running");

            Swipe(new Vector2(0, 0), new Vector2(-300, 0));
            UnityHost.Run(0.5f);
            Print("swiped left");
            Swipe(new Vector2(0, 0), new Vector2(0, 300));
            UnityHost.Run(0.5f);
            Print("jumped");

            var coin = GameScenes.CoinPrefab.Spawn(GameScenes.Runner.transform.position);
            coin.gameObject.SendMessage("OnTriggerEnter", GameScenes.Runner.GetComponent<Collider>());
            UnityHost.Frame();
            Print("coin collected");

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

        private static void Print(string what)
        {
            var player = ManagerSingleton<PlayerDataManager>.Instance;
            var stats = GameManager.GameStatistics;
            Console.WriteLine($"[{what}] screen: {GameScenes.UI.CurrentScreen.name}/{GameScenes.RewardsUI.CurrentScreen.name}, " +
                              $"track: {GameManager.PlayerCharacter?.CurrentTrack}, score: {stats?.Score}, " +
                              $"coins: {stats?.CoinsPicked}, lives: {GameManager.PlayerCharacter?.NumberOfLives}, gold: {player.Gold}");
        }
    }
}
