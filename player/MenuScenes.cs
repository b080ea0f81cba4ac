// The TitleScreen, Shop, Settings, Tavern and Credits scenes of the scene table (see SceneTable.cs).
using UnityEngine;

public static partial class SceneTable
{
    static void BuildTitleScreen() { Camera(); Root<titlescreenUI>(); }

    static void BuildShop() { Camera(); Root<Shop>(); }

    static void BuildSettings() { Camera(); Root<SettingsEvents>(); }

    static void BuildTavern() { Camera(); Root<Tavern>(); }

    static void BuildCredits() { Camera(); Root<CreditsEvents>(); }
}
