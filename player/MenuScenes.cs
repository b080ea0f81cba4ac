// The TitleScreen, Shop, Settings, Tavern and Credits scenes of the scene table (see SceneTable.cs).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void BuildTitleScreen()
    {
        Camera();
        var title = Root<titlescreenUI>();
        // Stands for the scene's cross promotion: its panel and close button each scale out, and
        // HideModal waits for the first and deactivates on the others.
        title.promoUI = title.Child<CrossPromoUI>("Cross Promo");
        title.promoUI.menuItems = new[] { title.promoUI.Child<MenuScaleTween>("Panel"), title.promoUI.Child<MenuScaleTween>("Close Button") };
    }

    static void BuildShop()
    {
        Camera();
        var shop = Root<Shop>();
        // Stands for the scene's product buttons: the four coin packs (the first one first) and
        // the free-checkpoints product.
        foreach (var iap in new[] { InAppPurchase.CoinPack1, InAppPurchase.CoinPack2, InAppPurchase.CoinPack3, InAppPurchase.CoinPack4, InAppPurchase.FreeCheckpoints })
            shop.Child<IAPButton>(iap + " Button").iap = iap;
        LoadingModal();
    }

    static void BuildSettings()
    {
        Camera();
        Root<SettingsEvents>();
        var settings = Root<Settings>();
        // Stands for the scene's reference to the modal prefab (Awake takes the live modal instead).
        settings.modalUI = Resources.Load<GameObject>("UI Modal").GetComponent<ModalUI>();
        // Stands for the scene's two toggles, each calling its handler with its new value.
        settings.toggleButton = settings.Child<Toggle>("Battery Saver Toggle");
        settings.toggleButton.onValueChanged.AddListener(settings.BatterySaverToggleChanged);
        settings.bananaToggle = settings.Child<Toggle>("Banana Toggle");
        settings.bananaToggle.onValueChanged.AddListener(settings.BananaToggleChanged);
        // Stands for the scene's log-out button, hidden until Settings finds a signed-in account.
        settings.logoutButton = UiButton(settings, "Logout", settings.LogoutSocial).gameObject;
        settings.logoutButton.SetActive(false);
        // Stands for the scene's sound buttons: AudioSystem indexes four sprites (effects on/off,
        // music on/off).
        Root<AudioSystem>().audioButtons = Blank<Sprite>(4);
        LoadingModal();
    }

    /// <summary>
    /// Stands for a scene's loading modal: HideLoadingModal deactivates it when its item has scaled
    /// out.
    /// </summary>
    static void LoadingModal()
    {
        var modal = Root<LoadingModalUI>();
        modal.menuItems = new[] { modal.Child<MenuScaleTween>("Spinner") };
    }

    static void BuildTavern() { Camera(); Root<Tavern>(); }

    static void BuildCredits()
    {
        Camera();
        Root<CreditsEvents>();
        // Stands for the scene's hidden developer button.
        Root<SecretDEVCluck>();
    }
}
