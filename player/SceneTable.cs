// The scene table: what each of the game's scenes holds at its root, since the scenes themselves are
// not here. Each entry builds the scene's root components; every serialized reference left null gets
// a placeholder when the scene is built (shared/DESIGN.md). Where a scene must hold values that the
// code needs, the table gives the plainest values that let its jobs run, and says so.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class SceneTable
{
    /// <summary>Registers the scenes in the build order of k.Scenes, and the prefabs the game loads by path.</summary>
    public static void RegisterAll()
    {
        SceneManager.Register(k.Scenes.BRAVELOR_SPLASH, () =>
        {
            Camera();
            // LuckySplash takes its two sounds from the first two AudioSources on its object.
            Root<LuckySplash>().gameObject.AddComponents<AudioSource>(2);
        });
        SceneManager.Register(k.Scenes.SPLASH_SCREEN, () =>
        {
            Camera();
            // turtleSplash takes its two wooshes from the first two AudioSources on its object.
            Root<turtleSplash>().gameObject.AddComponents<AudioSource>(2);
        });
        SceneManager.Register(k.Scenes.TITLE_SCREEN, BuildTitleScreen);
        SceneManager.Register(k.Scenes.PLAYER_SHIP, BuildPlayerShip);
        SceneManager.Register(k.Scenes.GAME, BuildGame);
        SceneManager.Register(k.Scenes.GARAGE, BuildGarage);
        SceneManager.Register(k.Scenes.SHOP, BuildShop);
        SceneManager.Register(k.Scenes.TAVERN, BuildTavern);
        SceneManager.Register(k.Scenes.SETTINGS, BuildSettings);
        SceneManager.Register(k.Scenes.DESCENT, BuildDescent);
        SceneManager.Register(k.Scenes.CREDITS, BuildCredits);
        RegisterPrefabs();
    }

    static T Root<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static T Child<T>(this Component parent, string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static void AddComponents<T>(this GameObject go, int count) where T : Component
    {
        for (int i = 0; i < count; i++) go.AddComponent<T>();
    }

    static Camera Camera()
    {
        var go = new GameObject("Main Camera");
        go.tag = R.Tag.MainCamera;
        return go.AddComponent<Camera>();
    }
}
