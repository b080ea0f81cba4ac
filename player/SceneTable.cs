// The scene table: what each of the game's scenes holds at its root, since the scenes themselves are
// not here. Each entry builds the scene's root components; every serialized reference left null gets
// a placeholder when the scene is built (shared/DESIGN.md). Where a scene must hold values that the
// code needs, the table gives the plainest values that let its jobs run, and says so.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneTable
{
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
        SceneManager.Register(k.Scenes.TITLE_SCREEN, () => { Camera(); Root<titlescreenUI>(); });
        SceneManager.Register(k.Scenes.PLAYER_SHIP, () => { Camera(); Root<PlayerShipEvents>(); });
        SceneManager.Register(k.Scenes.GAME, () => { Camera(); Root<Game>(); });
        SceneManager.Register(k.Scenes.GARAGE, () => { Camera(); Root<GarageEvents>(); });
        SceneManager.Register(k.Scenes.SHOP, () => { Camera(); Root<Shop>(); });
        SceneManager.Register(k.Scenes.TAVERN, () => { Camera(); Root<Tavern>(); });
        SceneManager.Register(k.Scenes.SETTINGS, () => { Camera(); Root<SettingsEvents>(); });
        SceneManager.Register(k.Scenes.DESCENT, () => { Camera(); Root<Descent>(); });
        SceneManager.Register(k.Scenes.CREDITS, () => { Camera(); Root<CreditsEvents>(); });
    }

    static T Root<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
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
