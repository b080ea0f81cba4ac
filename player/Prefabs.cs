// The prefabs that the game loads by path from Resources and that must hold more than a blank
// placeholder for their jobs to run: the plainest values that let them run.
using System;
using System.Linq;
using UnityEngine;

public static partial class SceneTable
{
    static void RegisterPrefabs()
    {
        Resources.Register("ResourceSystem", go =>
        {
            var resources = go.AddComponent<ResourceSystem>();
            // One blank sprite and colour per Trophy value, five engine sounds (CarControl plays
            // indexes 0 to 4) and one driver per DriverSpriteResource: the plainest arrays the game indexes.
            int trophies = Enum.GetValues(typeof(Trophy)).Length;
            resources.trophyImages = Blank<Sprite>(trophies);
            resources.trophyColors = Enumerable.Repeat(Color.white, trophies).ToArray();
            resources.engineClips = Blank<AudioClip>(5);
            resources.driverSprites = Blank<Sprite>(Math.Max(2, Enum.GetValues(typeof(DriverSpriteResource)).Length));
            // The loot crate's prefab (ShipScenes.cs).
            resources.lootChest = Resources.Load<GameObject>("Loot Chest");
        });
        Resources.Register("UI Modal", go =>
        {
            var modal = go.AddComponent<ModalUI>();
            // HideModal waits for the first item's tween, so the dialog holds one.
            modal.menuItems = new[] { modal.Child<MenuScaleTween>("Panel") };
            modal.panel = modal.menuItems[0].gameObject;
            // The dialog's title, body and confirm label, and the dimmer behind it (a canvas group
            // with its pattern image), which ShowModal and HideModal fade.
            modal.modalTitle = modal.panel.transform.Child<TMPro.TextMeshProUGUI>("Title");
            modal.modalBody = modal.panel.transform.Child<TMPro.TextMeshProUGUI>("Body");
            modal.confirmLabel = modal.panel.transform.Child<TMPro.TextMeshProUGUI>("Confirm Label");
            modal.dimmerPanel = modal.Child<DimmerPanel>("Dimmer");
            modal.dimmerPanel.dimmer = modal.dimmerPanel.gameObject.AddComponent<CanvasGroup>();
            modal.dimmerPanel.pattern = modal.dimmerPanel.Child<UnityEngine.UI.Image>("Pattern");
        });
        RegisterShipPrefabs();
        RegisterCarPrefabs();
        RegisterTrackPrefabs();
    }

    static T[] Blank<T>(int count) where T : UnityEngine.Object, new()
    {
        return Enumerable.Range(0, count).Select(i => new T { name = typeof(T).Name + " " + i }).ToArray();
    }
}
