/*
 * Loads the "ProdGame" scene behind a loading screen. The first instance to run Start becomes the
 * static instance and starts the load coroutine, which fills _slider, then hides the screen and
 * unloads unused assets. LoadGame and LoadMenuAsync reach fields through that instance, so Start
 * must have run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Synovik
{
    public class SceneController : MonoBehaviour
    {
        [SerializeField] private GameObject loadingScreen;
        [SerializeField] private Slider _slider;

        private static SceneController instance;

        private void Start() {
            // A later copy destroys only this component and leaves the first instance in charge.
            if (instance != null) {
                Destroy(this);
                return;
            }
            else if (instance == null) {
                instance = this;
                LoadGame();
            }
        }
        public static void LoadGame()
        {
            instance.LoadGameAsync();
        }
        public void LoadGameAsync()
        {
            StartCoroutine(LoadMenuAsync());
        }

        public static void LoadGameMode()
        {
            
            SceneManager.LoadScene("Game", LoadSceneMode.Additive);
        }

        public static void LoadMenu()
        {
            SceneManager.LoadScene("ProdGame");
        }

        

        public static IEnumerator LoadMenuAsync()
        {
            
            instance._slider.value = 0;
            // The bar stays at 0 until Initializator reports ready, which is checked once per
            // frame.
            while (!Initializator.Instance.IsInitialized) {
                yield return null;
            }
            instance._slider.value = 0.1f;
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("ProdGame");

                while (!asyncLoad.isDone) {
                    // Progress fills the 0.1–1 range, so 0.5 gives 0.1 + 0.45 = 0.55. It updates
                    // every 0.3 s of unscaled time.
                    instance._slider.value = 0.1f + 0.9f * asyncLoad.progress;                 
                    yield return new WaitForSecondsRealtime(0.3f);
                }
                instance._slider.value = 1;
            if (instance.loadingScreen != null) {
                instance.loadingScreen.SetActive(false);
            }
   
            Resources.UnloadUnusedAssets();
        }
    }
}
