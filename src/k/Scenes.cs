/*
 * Holds scene name constants and computes the next build index after the active scene, wrapping
 * back to the first scene.
 */
using UnityEngine.SceneManagement;

namespace k
{
    public static class Scenes
    {

        public const string BRAVELOR_SPLASH = "BraveLorSplash";
        public const string SPLASH_SCREEN = "SplashScreen";
        public const string TITLE_SCREEN = "TitleScreen";
        public const string PLAYER_SHIP = "PlayerShip";
        public const string GAME = "Game";
        public const string GARAGE = "Garage";
        public const string SHOP = "Shop";
        public const string TAVERN = "Tavern";
        public const string SETTINGS = "Settings";
        public const string DESCENT = "Descent";
        public const string CREDITS = "Credits";

        /// <summary>
        /// The literal 11 matches the count of name constants above. It is not read from
        /// SceneManager, so it must track the build list.
        /// </summary>
        public const int TOTAL_SCENES = 11;

        public static int nextSceneIndex ()
        {
            int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;

            // With active index 10, 10 + 1 == 11, so the method returns 0. Index 3 returns 4.
            bool lastScene = (currentSceneIndex + 1) == TOTAL_SCENES;

            if (lastScene) return 0;

            return currentSceneIndex + 1;
        }
    }
}
